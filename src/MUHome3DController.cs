/*
 * Drives the home-screen 3D camera from pointer input. A press either picks the MUHomeActor under
 * the pointer or, when rotation is on, eases the camera toward the pressed point. The click that
 * follows reports the picked actor through onSelectedActor. A drag turns the camera every frame
 * toward the pointer until OnEndDrag flips a flag shared through _onEndDrag. The look direction is
 * held within 30 degrees of _direction, which only the cameraTransform setter writes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MUHome3DController : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler, IPointerDownHandler {	
	//
	// properties
	//

	[SerializeField]
	private Camera _camera3D;

	private UUUpdate _moveAnim;
	private UUUpdate _rotationAnim;

	public event System.Action<MUHomeActor> onSelectedActor;

	private MUHomeActor _pickActor;

	public Vector3 cameraPosition
	{
		get { return _camera3D != null ? _camera3D.transform.position : Vector3.zero; }
	}

	public Quaternion cameraRotation
	{
		get { return _camera3D != null ? _camera3D.transform.rotation : Quaternion.identity; }
	}

	public Vector3 cameraDirection
	{
		get { return _camera3D != null ? _camera3D.transform.rotation * Vector3.forward : Vector3.forward; }
	}

	/// <summary>
	/// Center of the 30-degree look clamp. It stays zero until cameraTransform is set, and
	/// Vector3.Angle returns 0 for a zero vector, so no clamping happens before then.
	/// </summary>
	private Vector3	_direction;

	private bool _canRotation;
	public bool canRotation
	{
		get { return _canRotation; }
		set { _canRotation = value; }
	}

	private bool _canActorSelection;
	public bool canActorSelection
	{
		get { return _canActorSelection; }
		set { _canActorSelection = value; }
	}

	public Transform cameraTransform
	{
		get { return _camera3D.transform; }
		set
		{
			_camera3D.transform.SetTransform(value);

			_direction = value.rotation * Vector3.forward;
		}
	}

	//
	// methods
	//

	public void OnPointerClick(PointerEventData eventData)
	{
		if (_pickActor != null && onSelectedActor != null)
		{
			onSelectedActor(_pickActor);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Ray ray = _camera3D.ScreenPointToRay(eventData.position);

		RaycastHit hit;
		// A hit whose collider has no MUHomeActor above it leaves _pickActor null. A miss, or
		// selection being off, falls to the else branch, so tapping empty space turns the camera
		// when rotation is on.
		if (_canActorSelection && Physics.Raycast(ray, out hit))
		{
			_pickActor = hit.collider.gameObject.GetComponentInParent<MUHomeActor>();
		}
		else
		{
			_pickActor = null;
			if (_canRotation == true)
			{
				var dir = ClampVector(ray.direction, _direction, 30f);
				RotateCamera(dir);
			}
		}
	}

	private System.Action _onEndDrag;

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (_canRotation == true)
		{
			_pickActor = null;

			UUUpdate.Stop(ref _rotationAnim);

			bool loop = true;
			// The lambda and the per-frame body share the captured local, so once OnEndDrag runs
			// it, the body returns false.
			_onEndDrag = () =>
				{
					loop = false;
				};

			this.Loop(() =>
			{
				Ray ray = _camera3D.ScreenPointToRay(Input.mousePosition);
				var dir = ClampVector(ray.direction, _direction, 30f);

				var sourceRot = _camera3D.transform.rotation;
				var destRot = Quaternion.LookRotation(dir, Vector3.up);

				// Lerping by deltaTime*2 covers a fraction of the remaining angle each frame,
				// about 3 percent at 60 fps, so the camera trails the pointer.
				_camera3D.transform.rotation = Quaternion.Lerp(sourceRot, destRot, Time.deltaTime * 2f);

				return loop;
			}, true);
		}
	}

	/// <summary>
	/// The EventSystem picks the drag target by IDragHandler, so this empty method is what lets
	/// OnBeginDrag and OnEndDrag arrive.
	/// </summary>
	public void OnDrag(PointerEventData eventData)
	{
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (_onEndDrag != null)
		{
			_onEndDrag();
		}
		_onEndDrag = null;
	}

	public void RotateCamera(Vector3 dir)
	{
		UUUpdate.Stop(_rotationAnim);

		var sourceRot = _camera3D.transform.rotation;
		var destRot = Quaternion.LookRotation(dir, Vector3.up);

		float time = 1f;
		var anim = UUAnimation.NewEaseInOut(time,
			d =>
			{
				_camera3D.transform.rotation = Quaternion.LerpUnclamped(sourceRot, destRot, d);
			},
			finished =>
			{
				_rotationAnim = null;
			});

		_rotationAnim = anim;
		this.Loop(() => { return anim.Update(Time.deltaTime); });
	}

	public float MoveCamera(Vector3 target, float distance, System.Action<bool> completion = null)
	{
		return MoveCamera(target, distance, Vector3.zero, completion);
	}

	/// <summary>
	/// Returns 0.1 times the distance travelled. Example: with the camera at the origin, target
	/// (0,0,10) and distance 4, destPos is (0,0,6), the travel is 6 and the result is 0.6. A zero
	/// direction faces along the travel line.
	/// </summary>
	public float MoveCamera(Vector3 target, float distance, Vector3 direction, System.Action<bool> completion = null)
	{
		UUUpdate.Stop(_moveAnim);

		var sourcePos = _camera3D.transform.position;
		var dir = (target - sourcePos).normalized;
		var destPos = target - dir * distance;
		var moveDistance = (destPos - sourcePos).magnitude;
		
		var sourceRot = _camera3D.transform.rotation;
		var destRot = Quaternion.LookRotation(direction == Vector3.zero ? dir : direction.normalized, Vector3.up);

		var rotDiff = 0.1f * moveDistance;

		float time = 1f;
		var anim = UUAnimation.NewEaseInOut(time,
			d =>
			{
				_camera3D.transform.position = Vector3.Lerp(sourcePos, destPos, d);
				_camera3D.transform.rotation = Quaternion.LerpUnclamped(sourceRot, destRot, d);
			},
			finished =>
			{
				if (completion != null)
				{
					completion(finished);
				}
				_moveAnim = null;
			});
		this.Loop(() =>
			{
				return anim.Update(Time.deltaTime);
			}, true);
		_moveAnim = anim;

		return rotDiff;
	}

	/// <summary>
	/// When the vectors are more than maxAngle apart, moves the unit direction along the straight
	/// line toward the unit center by the fraction maxAngle/angle. Example: at 60 degrees apart
	/// with a limit of 30, the result is their midpoint, exactly 30 degrees off center but not unit
	/// length.
	/// </summary>
	private Vector3 ClampVector(Vector3 direction, Vector3 center, float maxAngle)
	{
		var angle = Vector3.Angle(center, direction);
		if (angle > maxAngle)
		{
			direction.Normalize();
			center.Normalize();

			var crossVec = (direction - center) / angle;
			return crossVec * maxAngle + center;
		}
		return direction;
	}
}
