/*
 * Entry scene for a character story. SetupScene builds a display title, has the manager queue the
 * story's resource requests, and loads them five at a time while reporting progress and completion
 * to the caller. With no novelNo the story starts locally with the BGM stopped; otherwise a Start
 * server call comes first. When the manager reports the end, OnCompletion calls NovelFinish, which
 * may show a first-reward dialog, and then changes scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Weltavan;
using Weltavan.ServerApi.SApis.Novel;

public class PRIVITRAScene : MUScene {

	/// <summary>
	/// Binds the name, roman_alphabet and default_id keys to these fields, each with an
	/// empty-string default.
	/// </summary>
	public class DefaultCharaInfo : PRITALIX.JWData{
		public string cName;
		public string romanAlphabet;
		public string defaultCostumeID;

		protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent){
			proc.Property("name",ref cName,string.Empty);
			proc.Property("roman_alphabet",ref romanAlphabet,string.Empty);
			proc.Property("default_id",ref defaultCostumeID,string.Empty);
		}
	}

	[SerializeField] private PRIVITRAManager _manager;
	[SerializeField] private GameObject _dialogRoot;

	public MUCharacterStoryManager.SetupData _csSetupData;

	protected override UnityEngine.GameObject GetDialogRoot() {
		return _dialogRoot;
	}

	void ApiStart(){
		
	}

	// スタンド時のデータ
	protected override object GetStandAloneData ()
	{
		// Used when the scene runs without caller data; only characterID is set.
		return new MUCharacterStoryManager.SetupData () {
			characterID=6
		};
	}

	public override void SetupScene (object data, Action<float> progress, Action completion)
	{
		_csSetupData = data as MUCharacterStoryManager.SetupData;

		string character;
		// An unknown ID leaves character null, so only 「name」 is shown; a known ID puts the
		// character two lines above it.
		PRIVITRACharacterID.characterID.TryGetValue(_csSetupData.characterID,out character);
		string displayName = string.Empty;

		if (!string.IsNullOrEmpty (character)) {
			displayName += character + "\n\n";
		}

		displayName += "「" + _csSetupData.name + "」"; 

		if (string.IsNullOrEmpty (_csSetupData.novelNo)) {
			// 1回もやっていない（チュートリアル）

			MUGameManager.instance.audioBGM.Stop ();

			List<UUResources.IRequest> requestBundles = new List<UUResources.IRequest>();

			_manager.InitAndAddResourcesRequests (_csSetupData.storyValue, displayName, () => OnCompletion (), requestBundles);

			UUResources.RequestGroup.LoadGroup (
				requestBundles.ToArray(),
				result => {
					completion.Invoke();
				}, 
				(pv) => {
					progress.Invoke(pv);
				},
				loadCapacity_:5
			);
		} else {
			// それ以外
			MUServerApi.instance.InvokeWWW(
				new Start(
					int.Parse(_csSetupData.novelNo),
					(api, responce) => {
						MetapsAnalyticsScript.TrackEvent("AdventurePart","Start");
						progress.Invoke(0.1f);
						List<UUResources.IRequest> requestBundles = new List<UUResources.IRequest>();

						_manager.InitAndAddResourcesRequests (_csSetupData.storyValue, displayName, () => OnCompletion (), requestBundles);
					
						UUResources.RequestGroup.LoadGroup (
							requestBundles.ToArray(),
							(result) =>{
								completion.Invoke();
							},
							(pv) => {
								// The server call counts as the first 10%, so loading maps onto
								// 0.1–1.0; half loaded reports 0.55.
								progress.Invoke(0.1f + pv * 0.9f);
							},
							loadCapacity_:5
						);
					}
				)
			);
		}
	}

	void NovelFinish(Action completion){
		// Without a novel number, no finish call is made.
		if (string.IsNullOrEmpty (_csSetupData.novelNo)) {
			completion.Invoke ();
		} else {
			MUServerApi.instance.InvokeWWW (
				new Finish (
					_csSetupData.novelNo.SafeParseInt(),
					(api,responce)=>{
						var data = PRITALIX.JWData.Create<MUCharacterStoryManager.CharacterStoryData.Info>(responce.data);
						// A reward marks a first clear, and the dialog runs completion when it is
						// closed; no reward is tracked as a repeat.
						if ((data != null) && (data.rewardData != null)) {
							
							MUCommonItemInfoDialogContent.Show("初回報酬",data.rewardData.resourceId,data.rewardData.name,MUItemData.ItemType.Takaratto,data.rewardData.summary,data.rewardData.num,completion,"閉じる");

						} else {
							MetapsAnalyticsScript.TrackEvent("AdventurePart","Repeat");
							completion.Invoke ();
						}
		
					}
				)
			);
		}
	}

	void OnCompletion(){
		NovelFinish(() =>{

			// Tutorial stories go to Mission; other stories return to the previous scene, falling
			// back to Home.
			if(_csSetupData != null && _csSetupData.isTutorial){
				MUGameManager.instance.ChangeScene(MUSceneID.Mission, null, MUSceneTransitionType.QuickStar, false);	
			} else if (!MUGameManager.instance.GoBackToPrevScene (_csSetupData)) {
				MUGameManager.instance.ChangeScene(MUSceneID.Home, null, MUSceneTransitionType.QuickStar, true);
			}
		});
	}
}
