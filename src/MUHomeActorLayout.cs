/*
 * Groups the home-screen actors and ties them to an Animator. Child MUHomeActor components are
 * sorted on first access into one favorite and the rest, and FindActor searches both by charaId.
 * selectedPositionNo reads and writes an Animator integer. Start hooks state events so that
 * entering the Select state raises onSelected. Lock and Unlock only raise onLockActorSelection
 * with true or false.
 */
using UnityEngine;
using System.Collections.Generic;

public class MUHomeActorLayout : MonoBehaviour
{
	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private Transform[] _cameraTransforms;

	public Transform[] cameraTransforms
	{
		get { return _cameraTransforms; }
	}

	public static readonly int HASH_SelectedPositionNo = Animator.StringToHash("SelectedPositionNo");

	private MUHomeActor[] _otherActors;
	public MUHomeActor[] otherActors
	{
		get
		{
			InitActors();

			return _otherActors;
		}
	}

	private MUHomeActor _favoriteActor;
	public MUHomeActor favoriteActor
	{
		get
		{
			InitActors();

			return _favoriteActor;
		}
	}

	public MUHomeActor FindActor(int charaId)
	{
		InitActors();

		if (_favoriteActor != null && _favoriteActor.charaId == charaId)
		{
			return _favoriteActor;
		}

		foreach (var actor in otherActors)
		{
			if (actor != null && actor.charaId == charaId)
			{
				return actor;
			}
		}
		return null;
	}

	private void InitActors()
	{
		// A null favorite marks the scan as not done, so with no favorite child the scan repeats
		// on every access. Only the first favorite-flagged child becomes the favorite; any others
		// join otherActors.
		if (_favoriteActor == null)
		{
			var actors = GetComponentsInChildren<MUHomeActor>();
			List<MUHomeActor> otherActors = new List<MUHomeActor>();
			foreach (var actor in actors)
			{
				if (_favoriteActor == null && actor.favoriteActor)
				{
					_favoriteActor = actor;
				}
				else
				{
					otherActors.Add(actor);
				}
			}
			_otherActors = otherActors.ToArray();
		}
	}

	public int selectedPositionNo
	{
		get { return _animator.GetInteger(HASH_SelectedPositionNo); }
		set { _animator.SetInteger(HASH_SelectedPositionNo, value); }
	}

	public event System.Action<bool> onLockActorSelection;
	public event System.Action onSelected;

	private void Start()
	{
		var SMBEvents = _animator.GetBehaviours<MUSMBEvent>();
		foreach (var SMBEvent in SMBEvents)
		{
			// States are matched by each MUSMBEvent's eventName string; other names are ignored.
			switch (SMBEvent.eventName)
			{
				case "Idle":
					SMBEvent.onStateEnter += Idle_onStateEnter;
					SMBEvent.onStateExit += Idle_onStateExit;
					break;
				case "Select":
					SMBEvent.onStateEnter += Select_onStateEnter;
					SMBEvent.onStateExit += Select_onStateExit;
					break;
			}
		}
	}

	private void Idle_onStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

	private void Idle_onStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

	private void Select_onStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (onSelected != null)
		{
			onSelected();
		}
	}

	private void Select_onStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

	public void LockActorSelection()
	{
		if (onLockActorSelection != null) onLockActorSelection(true);
	}

	public void UnlockActorSelection()
	{
		if (onLockActorSelection != null) onLockActorSelection(false);
	}
}
