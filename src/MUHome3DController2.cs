/*
 * Drives the home-screen 3D camera from touch and mouse input, keeping each pressed pointer by id
 * in _pointers. A lone press picks the MUHomeActor under it, and the following click reports that
 * actor before onClick fires. Dragging one pointer turns the camera so the grabbed point stays
 * under it, clamped to 30 degrees of _direction. With two pointers, changing their spacing zooms
 * by field of view. Pointer up removes one entry. Cancel and MUGameManager's event-system toggle
 * clear them all.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MUHome3DController2 : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, ICancelHandler {	
	//
	// properties
	//

	[SerializeField]
	private Camera _camera3D;

	private UUUpdate _moveAnim;
	private UUUpdate _rotationAnim;

	public event System.Action<MUHomeActor> onSelectedActor;

	private MUHomeActor		_pickActor;

	/// <summary>
	/// Screen position of each pressed pointer by pointerId; the count decides between pick, rotate
	/// and pinch.
	/// </summary>
	private Dictionary<int, Vector2>	_pointers = new Dictionary<int, Vector2>();

	/// <summary>
	/// Finger spacing and field of view captured when the second pointer goes down; OnDrag zooms
	/// relative to them.
	/// </summary>
	private float		_beginFOVForTwoFinger;
	private float		_beginDistanceForTwoFinger;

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

	private void Awake()
	{
		MUGameManager.instance.onChangedEventSystemEnabled += OnChangedEventSystemEnabled;
	}

	private void OnDestroy()
	{
		MUGameManager.instance.onChangedEventSystemEnabled -= OnChangedEventSystemEnabled;
	}

	private void OnChangedEventSystemEnabled()
	{
		// Pointers lifted while the event system was off get no OnPointerUp. Left in place, they
		// would keep Count too high and block single-pointer rotation.
		_pointers.Clear();
	}

	//
	// methods
	//

	public UnityEvent onClick;

	public void OnPointerClick(PointerEventData eventData)
	{
		if (_pickActor != null && onSelectedActor != null)
		{
			onSelectedActor(_pickActor);
		}

		if (onClick != null)
		{
			onClick.Invoke();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		_pointers.SafeAdd(eventData.pointerId, eventData.position);

		// Only a lone press can pick. A second finger clears the pick, so a pinch selects nothing.
		if (_pointers.Count == 1)
		{
			Ray ray = _camera3D.ScreenPointToRay(eventData.position);

			RaycastHit hit;
			if (_canActorSelection && Physics.Raycast(ray, out hit))
			{
				_pickActor = hit.collider.gameObject.GetComponentInParent<MUHomeActor>();
			}
			else
			{
				_pickActor = null;
			}
		}
		else
		{
			_pickActor = null;
		}

		// Exactly two pointers: a third finger keeps the baseline taken at the second.
		if (_pointers.Count == 2)
		{
			_beginDistanceForTwoFinger = CalcFingersDistance();
			_beginFOVForTwoFinger = _camera3D.fieldOfView;
		}
	}

	public void OnCancel(BaseEventData eventData)
	{
		_pointers.Clear();
	}

	/// <summary>
	/// Distance between the first two entries the dictionary yields. Further pointers are ignored,
	/// and fewer than two give 0.
	/// </summary>
	private float CalcFingersDistance()
	{
		if (_pointers.Count > 1)
		{
			Vector2 beginPoint = new Vector2();
			int n = 0;
			foreach (var p in _pointers)
			{
				if (n == 0)
				{
					beginPoint = p.Value;
				}
				else
				{
					var diffV = p.Value - beginPoint;
					return diffV.magnitude;
				}
				n++;
			}
		}
		return 0f;
	}

	private System.Action _onEndDrag;

	public void OnPointerUp(PointerEventData eventData)
	{
		_pointers.Remove(eventData.pointerId);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// Needs exactly one pointer, so a pinch never starts a rotation.
		if (_pointers.Count == 1 && _canRotation == true)
		{
			_pickActor = null;

			UUUpdate.Stop(ref _rotationAnim);

			bool loop = true;
			_onEndDrag = () =>
			{
				loop = false;
			};

			Ray beginRay = _camera3D.ScreenPointToRay(Input.mousePosition);

			Quaternion beginRot = _camera3D.transform.rotation;
			Vector3 beginDir = beginRot * Vector3.forward;

			this.Loop(() =>
				{
					// Resetting to beginRot first makes the new ray come from the same camera pose
					// as beginRay. Without it, the ray would shift with the rotation it produces.
					_camera3D.transform.rotation = beginRot;

					Ray ray = _camera3D.ScreenPointToRay(Input.mousePosition);

					// rr turns the current ray onto the begin ray. Applied to the begin forward,
					// it turns the view against the pointer's motion, so the grabbed point follows
					// the finger.
					Quaternion rr = Quaternion.FromToRotation(ray.direction, beginRay.direction);
					var tmpDir = rr * beginDir;
					var dir = ClampVector(tmpDir, _direction, 30f);
					_camera3D.transform.rotation = Quaternion.LookRotation(dir, Vector3.up);

					return loop;
				}, true);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		_pointers.SafeSet(eventData.pointerId, eventData.position);

		// Spreading the fingers shrinks the field of view. Example: a begin FOV of 60 with fingers
		// 200 pixels further apart gives 60 - 200*0.1 = 40, clamped to the bounds GetFieldOfView
		// returns for 30 and 80.
		if (_pointers.Count > 1)
		{
			var diffF = CalcFingersDistance() - _beginDistanceForTwoFinger;
			var minFOV = MUGameManager.instance.GetFieldOfView(30f);
			var maxFOV = MUGameManager.instance.GetFieldOfView(80f);
			_camera3D.fieldOfView = Mathf.Clamp(_beginFOVForTwoFinger - diffF * 0.1f, minFOV, maxFOV);
		}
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
	/// Target (0,0,10) from the origin with distance 4 ends at (0,0,6) and returns 0.6, a tenth of
	/// the travel.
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
	/// Over the limit, blends the unit vectors by maxAngle/angle; 60 degrees apart with a limit of
	/// 30 gives the midpoint.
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
