/*
 * Drives the waiting room's 3D view. It tweens the camera between three look angles, swaps the
 * shown actor's appearance and motions, plays a walk-out and walk-in animation around that swap,
 * and shows a random facial expression. Completion callbacks run after fixed waits that match the
 * tween durations, and _isAction keeps expression coroutines from overlapping.
 */
using UnityEngine;
using System.Collections;

public class MUWaitingRoom3D : MonoBehaviour {

	[SerializeField]
	Camera _camera;
	[SerializeField]
	MUActorController _actor;

	bool _isAction;
	System.Collections.Generic.List<ActorAction> _actorActionList;

	/// <summary>
	/// Length has no branch in LookCameraPosChange; passing it tweens toward (1,1,1) degrees.
	/// </summary>
	public enum LookPos
	{
		Center,
		Left,
		Right,
		Length
	}


	public int GetActorId()
	{
		return _actor.charaId;
	}

	/// <summary>
	/// Tweens from the current local rotation over 1.5 s: Right turns 12 degrees about y, Left -12,
	/// and Center back to zero. The completion waits the same 1.5 s in a coroutine rather than
	/// hooking the tween.
	/// </summary>
	public void LookCameraPosChange (LookPos look, System.Action completion = null)
	{
		float time = 1.5f;
		Vector3 lookRotation = Vector3.one;

		if (look == LookPos.Center) {

			lookRotation = Vector3.zero;

		}

		if (look == LookPos.Right) {

			lookRotation = Vector3.up * 12f;

		}

		if (look == LookPos.Left) {

			lookRotation = Vector3.up * -12f;
		}

		uTools.uTweenRotation.Begin (_camera.gameObject, _camera.transform.localRotation.eulerAngles, lookRotation, time, 0f).easeType = uTools.EaseType.easeOutQuart;

		if (completion != null)
			StartCoroutine (coLookCameraCompletion (time, completion));

	}

	IEnumerator coLookCameraCompletion (float wait, System.Action completion)
	{
		yield return new WaitForSeconds (wait);
		completion ();
	}


	public void ChangeActor (int id)
	{
		ChangeActor ((MUChara.ID)id);

	}

	public void ChangeActor (MUChara.ID id)
	{
		// Hibiki is shown with one fixed costume id; other characters get appearances built from
		// the owned costumes and motions fetched for the actor's charaId.
		if (id == MUChara.ID.Hibiki) {
			SetSingerAppearance (new System.Collections.Generic.List<int> () { 900913153 });
		}else {
			var actorData = MUGameManager.instance.ownUserData.GetActorData (id);
			_actor.appearances = actorData.GetActorAppearances (MUGameManager.instance.ownUserData.costumes);
			MUActor.GetMotions (_actor.charaId, result => {
				_actor.actor.SetOverrideMotions (result);
			});
		}
		

	}

	/// <summary>
	/// Expects at least one id. One id sets a single appearance; otherwise only the first two fill
	/// two slots, and only the first gets its chara set. A missing master entry returns before
	/// anything changes, and the first costume's actorId picks the motions.
	/// </summary>
	public void SetSingerAppearance (System.Collections.Generic.List<int> costumeId)
	{
		int id = 0;
		if (costumeId.Count == 1) {
			var colist = MUCostumeMasterData.cache.AtId (costumeId [0]);
			if (colist == null)
				return;

			Debug.Log ("hoge");
			var tmpElement = new MUActorAppearance.Elements(colist.appearanceId);
			tmpElement.chara = colist.actorId;
			id = colist.actorId;
			_actor.appearance = tmpElement;

		} else {
			MUActorAppearances tmpAppearances = new MUActorAppearances ();
			var colist = MUCostumeMasterData.cache.AtId (costumeId [0]);
			var colist2 = MUCostumeMasterData.cache.AtId (costumeId [1]);
			if (colist == null || colist2 == null)
				return;


			MUActorAppearance.Elements tmpElements = new MUActorAppearance.Elements (colist.appearanceId);
			MUActorAppearance.Elements tmpElements2 = new MUActorAppearance.Elements (colist2.appearanceId);
			tmpElements.chara = colist.actorId;
			id = colist.actorId;
			tmpAppearances [0] = tmpElements;
			tmpAppearances [1] = tmpElements2;

			_actor.appearances = tmpAppearances;

		}

		MUActor.GetMotions (id, result => {
			_actor.actor.SetOverrideMotions (result);
		});

	}

	public void MoveActor (int id, System.Action completion)
	{
		 StartCoroutine (coMoveActor (id, completion));
	}

	/// <summary>
	/// Turns to 270 degrees in 0.5 s, walks 10 units left in 1 s, swaps the actor there, snaps to
	/// 90 degrees, walks back to the origin in 1 s, stops, turns to 180 in 0.5 s and then calls
	/// completion, about 3 s in all.
	/// </summary>
	IEnumerator coMoveActor (int id, System.Action completion)
	{
		var actorObj = _actor.actor.gameObject;

		//回転
		uTools.uTweenRotation.Begin (actorObj, actorObj.transform.localRotation.eulerAngles, Vector3.up * 270, 0.5f, 0f).easeType = uTools.EaseType.easeOutQuad;
		yield return new WaitForSeconds (0.5f);

		//移動開始
		_actor.moveSpeed = 1f;

		//移動
		uTools.uTweenPosition.Begin (actorObj, actorObj.transform.localPosition, Vector3.left * 10, 1f, 0f).easeType = uTools.EaseType.easeInQuad;
		yield return new WaitForSeconds (1f);

		ChangeActor (id);

		uTools.uTweenRotation.Begin (actorObj, actorObj.transform.localRotation.eulerAngles, Vector3.up * 90, 0f, 0f);
		uTools.uTweenPosition.Begin (actorObj, actorObj.transform.localPosition, Vector3.zero, 1f, 0f).easeType = uTools.EaseType.easeInQuad;
		yield return new WaitForSeconds (1f);

		_actor.moveSpeed = 0;

		//回転
		uTools.uTweenRotation.Begin (actorObj, actorObj.transform.localRotation.eulerAngles, Vector3.up * 180, 0.5f, 0f).easeType = uTools.EaseType.easeOutQuad;
		yield return new WaitForSeconds (0.5f);



		completion.Invoke ();


	}


	void Start()
	{
		_actorActionList = new System.Collections.Generic.List<ActorAction> (){
			new ActorAction(MUActor.EyeType.Smile, MUActor.MouthType.Smile),
			new ActorAction(MUActor.EyeType.Angry, MUActor.MouthType.Angry), 
			new ActorAction(MUActor.EyeType.Surprise, MUActor.MouthType.Surprise)
		};
	}

	public void RandomActorAction()
	{
		//コルーチン実行中なら何もしない
		if (_isAction)
			return;
		
		//動作開始
		_isAction = true;
		// Random.Range with ints excludes the upper bound, so indexes 0 to 2 match the three
		// actions built in Start.
		int index = Random.Range (0, 3);
		StartCoroutine (coRandomActorAction(_actorActionList[index]));
	}

	/// <summary>
	/// Eye and mouth are set again every frame for about 1.5 s, then a further 0.5 s passes before
	/// the guard clears, so calls within about 2 s are ignored.
	/// </summary>
	IEnumerator coRandomActorAction(ActorAction action)
	{
		//ちょっと時間待ってみる
		float time = 1.5f;

		//表情を変更して待つ
		while (time > 0) {
			_actor.actor.eye = action.eye;
			_actor.actor.mouth = action.mouth;
			time -= Time.deltaTime;
			yield return null;
		}

		//少し待つ
		yield return new WaitForSeconds (0.5f);

		//動作終了
		_isAction = false;

	}



	/// <summary>
	/// An immutable pair of eye and mouth types.
	/// </summary>
	public class ActorAction
	{
		MUActor.EyeType _eye;
		MUActor.MouthType _mouth;



		public ActorAction(MUActor.EyeType eye, MUActor.MouthType mouth)
		{
			_eye = eye;
			_mouth = mouth;

		}

		public MUActor.EyeType eye {
			get {
				return _eye;
			}
		}

		public MUActor.MouthType mouth {
			get {
				return _mouth;
			}
		}
	}


}
