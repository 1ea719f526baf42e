/*
 * Owns the rehearsal stage's performer model and its camera. Init, SetPerformer and the appearance
 * setters fill the actor controller's appearances from the owning user's data. Each of them then
 * requests the motion set for the current character and applies it as override motions when the
 * asynchronous callback arrives. The scene manager reads the performer id back through
 * GetPerformerId to drive status windows, cast selection and the start data.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUStoryRehearsalActor : MUBaseCanvas {
	[SerializeField]
	private MUActorController _performer;

	[SerializeField]
	private Camera _camera;

	public int GetPerformerId(){
		// The performer id is the character of the controller's current appearance. It changes
		// whenever the appearances are reassigned.
		return _performer.appearance.chara;
	}

	public MUActorAppearance GetPerformerApparance(){
		return _performer.appearance;
	}

	public MUActorAppearances GetPerformerApparances(){
		return _performer.appearances;
	}

	public void Init(){
		
		// Uses the user's favourite appearances, so the default performer is the favourite actor.
		_performer.appearances = MUGameManager.instance.ownUserData.favoriteActorAppearances; 

		var _actorData = MUGameManager.instance.ownUserData.GetActorData ((MUChara.ID)_performer.appearance.chara);
		
		int __chara = _performer.appearance.chara;
		// The motions are applied only when the callback fires, which can happen after Init has
		// already returned.
		MUActor.GetMotions (__chara, (result) => {
			_performer.actor.SetOverrideMotions (result);
		});


	}

	/// <summary>
	/// Reloads the override motions for the character of the current appearance. Only the last
	/// assignment to __chara reaches GetMotions.
	/// </summary>
	public void SetPerformerAppearance(List<int> useId){

		MUActorData _actorData = null;

		int __chara = MUGameManager.instance.ownUserData.favoriteActorAppearance.chara;

		__chara = _performer.appearance.chara;


		MUActor.GetMotions (__chara, (result) => {
			_performer.actor.SetOverrideMotions (result);
		});



	}

	public void SetPerformer(MUSelectPerformanceJWData.PlayLastLogData logData){

		// A repertoireId of zero means there is no logged play, so the favourite appearances from
		// Init are used. Otherwise the logged performer's appearances are built from that actor's
		// data and the owned costumes.
		if (logData.repertoireId != 0) {
			var _actorData = MUGameManager.instance.ownUserData.GetActorData ((MUChara.ID)logData.performerId);
			_performer.appearances = _actorData.GetActorAppearances (MUGameManager.instance.ownUserData.costumes);

			int __chara = _performer.appearance.chara;

			Debug.Log (__chara);

			MUActor.GetMotions (__chara, (result) => {
				_performer.actor.SetOverrideMotions (result);
			});

		} else {
			Init ();
		}
	}

	public void SetPerformerAppearance(){

	}

	/// <summary>
	/// Only appearance.chara is read. The appearances are rebuilt from that character's stored
	/// actor data and owned costumes, not from the passed appearance itself.
	/// </summary>
	public void SetPerformerAppearance(MUActorAppearance appearance){
		var _actorData = MUGameManager.instance.ownUserData.GetActorData ((MUChara.ID)appearance.chara);

		_performer.appearances = _actorData.GetActorAppearances (MUGameManager.instance.ownUserData.costumes);


		MUActor.GetMotions (appearance.chara, (result) => {
			_performer.actor.SetOverrideMotions (result);
		});
	}

	/// <summary>
	/// Does a linear membership test and returns false for an empty list. The overload below
	/// compares against each controller's GetId.
	/// </summary>
	private bool isExitId(int id,List<int> ids){
		foreach (var _id in ids) {
			if (id == _id) {
				return true;
			}
		}
		return false;
	}

	private bool isExitId(int id,List<MUSelectPerformanceActorController> singerList){
		foreach (var _id in singerList) {
			if (id == _id.GetId()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Shows or hides the performer camera by toggling its whole GameObject. The manager turns it
	/// on for cast selection and off on return to the top menu.
	/// </summary>
	public void SetCameraActive(bool isActive){
		_camera.gameObject.SetActive (isActive);
	}
}
