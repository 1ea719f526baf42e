/*
 * A home-screen character that can hop in place when picked and exposes a point on its body for
 * the camera to aim at.
 */
using UnityEngine;

public class MUHomeActor : MUActorController {
	//
	// properties
	//

	[SerializeField]
	private int _positionNo;
	public int positionNo
	{
		get { return _positionNo; }
	}

	[SerializeField]
	private bool _favoriteActor;
	public bool favoriteActor
	{
		get { return _favoriteActor; }
	}

	private UUUpdate _pickAnim;

	public Vector3 lookAtPosition
	{
		// Root position raised by 40 percent of the bounds height; an actor 1.5 units tall gives
		// 0.6 above the root.
		get { return _actor.rootTransform.position + new Vector3(0f, _actor.bounds.size.y * 0.4f, 0f); }
	}

	protected override bool autoCreateActor
	{
		get { return true; }
	}

	protected override bool autoLoading
	{
		get { return false; }
	}

	//
	// methods
	//

	public void PickAnimation()
	{
		var pos = transform.position;
		var anim = UUStandardAnimation.GetJump(0.2f, 0f, pos, pos, -200f,
			v =>
			{
				transform.position = v;
			},
			finished =>
			{
				_pickAnim = null;
			});

		UUUpdate.Stop(_pickAnim);
		_pickAnim = anim;
		this.FixedLoop(() =>
			{
				return anim.Update(deltaTime);
			}, true);
	}
}
