/*
 * Creates a named child under parent and loads the avatar prefab of that name. It builds an
 * MUActor from it, with the root turned -90 degrees on X and scaled by 30, and attaches this
 * component. Walk moves the object in a straight line in local XY, turning about Z to face the
 * target and raising onChangePosition every step.
 */
using UnityEngine;
using System;

public class MUFieldActor : UUMonoBehaviour {
	MUActor _actor;

	public event Action<Transform>	onChangePosition;

	public static MUFieldActor Create(string name, Transform parent) {
		{
			GameObject avatar = parent.AddChildWithName(name);
			GameObject prefab = null;
			// prefab is read right after this call, so it holds the asset only if the callback has
			// already run.
			MUResources.LoadAvatar(name, (UUResources.Result<GameObject> result) => {
				prefab = result.asset;
			});
			MUActor actor = avatar.AddChild<MUActor>(prefab);
			actor.rootTransform.localEulerAngles = new Vector3(-90, 0, 0);
			actor.rootTransform.localScale       = new Vector3(30, 30, 30);

			if (actor != null) {
				MUFieldActor fieldActor = avatar.AddComponent<MUFieldActor>();
				fieldActor._actor = actor;

				return fieldActor;
			}
		}
		return null;
	}

	private void Awake() {
	}

	private void Update() {
	}

	public void Walk(Vector2 target, Action<bool> completion) {
		UUAnimation anim = new UUAnimation();
		Vector3  st = transform.localPosition;
		Vector3  ed = target;

		Vector3 v = ed - st;
		_actor.moveSpeed = 0.2f;

		// Duration is distance/100; walking from (0,0) to (300,400) covers 500 units in 5 seconds,
		// facing about 53 degrees.
		float dura = (ed - st).magnitude / 100.0f;
		transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(v.y, v.x) * 180 / Mathf.PI);
		anim.PlayEaseInOut(dura, 0, (float d) => {
			transform.localPosition = (1 - d) * st + d * ed;
			if (onChangePosition != null) {
				onChangePosition(transform);
			}
		}, completion);

		UUExtEventDelegator.FixedLoop(this, () => {return anim.Update(Time.deltaTime);}, true);
	}
}
