/*
 * Runs the profile scene. SetupScene fetches the costume series master data, then the user's
 * profile, then loads all screen resources before it initializes the top menu. Button handlers
 * later change the favorite actor, nickname or comment through server calls and refresh the top
 * menu from the replies. The API callbacks set _pd and _seriesList, and Init on the top menu reads
 * both, so they must be loaded before it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Weltavan.ServerApi.SApis;
using Weltavan.ServerApi.SApis.Profile;
using Weltavan.ServerApi.SApis.MUServerApisEditCostume;

public class MUProfileManager : MUScene {
	
	[SerializeField]
	private MUProfileUIMenu _uiCanvas = null;

	[SerializeField]
	private MUProfileBackGround _bgCanvas = null;

	[SerializeField]
	private MUProfileTop _topMenuCanvas = null;

	[SerializeField]
	private MUActorCastSelect _castSelectCanvas = null;


    [SerializeField]
    private List<MUTutorialSlideDialog.SlideInfo> _desList = null;

    protected override GameObject GetDialogRoot() {
		return _uiCanvas.dialogRoot;
	}

	private MUProfileJWData.ProfileData _pd = null;
	private MUCostumeSettingJWData.CostumeSettingSeriesList _seriesList = null;

	/// <summary>
	/// The calls are nested so that the series list is stored before the profile is fetched, and
	/// both are set before resource loading starts. Progress reports 0.1, then 0.2, then the load's
	/// own progress mapped into the range 0.2 to 1.0.
	/// </summary>
	public override void SetupScene(object data,System.Action<float> progress, System.Action completion) {
		CallCostumeMasterDataApi(() => {
			progress(0.1f);
			CallUserDataApi(() => {
				progress(0.2f);
				List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
				AddCostumeTextureRequest(requests);
				_bgCanvas.AddResourcesRequests(requests);
				_uiCanvas.AddResourcesRequests(requests);

				MUTutorialSlide tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(
					MUTutorialSlide.SlideType.Profile, requests
				);

				UUResources.RequestGroup.LoadGroup(requests.ToArray(),
					(result) => {
						// Drawing of the cast picker is switched off before the top menu is set up
						// with the favorite actor from the fetched profile. The tutorial slide is
						// shown only after the resources are loaded.
						_castSelectCanvas.SetDrawMode(false);
						_topMenuCanvas.Init(_pd,_seriesList,_castSelectCanvas.GetSelectActor(_pd.favoriteActor.actorId));

						MUTutorialSlide.Show(tutorialSlide, null, true);

						completion();
					},
					(pv) => {
						// Example: a load that is halfway done (pv 0.5) reports 0.2 + 0.4 = 0.6.
						progress(0.2f + (pv * 0.8f));
					}
				);

			});
		});
	}

	private void CallUserDataApi(Action completion){
		MUServerApi.instance.InvokeWWW (
			new UUServerApi.IApi[] {
				new ProfileGet(MUGameManager.instance.ownUserData.userId,
					(api,responce) => {
						_pd = PRITALIX.JWData.Create<MUProfileJWData.ProfileData> (PRITALIX.SafeValue.AsDictionary (responce.data), "profile");
					}
				)
			}, () => {
				completion();
			}
		);
	}

	private void CallCostumeMasterDataApi(Action completion){
		MUServerApi.instance.InvokeWWW (
			new UUServerApi.IApi[] {
				new MasterSeriesList (new MUCostumeSettingJWData.CostumeSettingSeriesListSendData (),
					(api, responce) => {
						this._seriesList = PRITALIX.JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(PRITALIX.SafeValue.AsDictionary(responce.data),"result");
					})
			},
			() => {
				completion();
			}
		);
	}

	/// <summary>
	/// Loads only the favorite actor's appearance request and calls completion when the group
	/// finishes. It is used after the favorite actor changes.
	/// </summary>
	private void CallCostumeTextureRequest(Action completion){
		List<UUResources.IRequest> requests = new List<UUResources.IRequest>();

		AddCostumeTextureRequest(requests);

		UUResources.RequestGroup.LoadGroup(requests.ToArray(),result => {
			completion();
		});
	}

	/// <summary>
	/// Builds the request from the own user's favorite appearances. When it completes, the callback
	/// applies the loaded appearance and motions to the top menu's actor.
	/// </summary>
	private void AddCostumeTextureRequest(List<UUResources.IRequest> requests){
		MUActorAppearances ownAppearances = MUGameManager.instance.ownUserData.favoriteActorAppearances;
		requests.Add(MUActor.GetLoadRequests(ownAppearances, MUActSetData.def,
			(code, ars, motions)=> {
				_topMenuCanvas.actor.SetAppearance(ars, motions);
			}
		));
	}

	public void OnPushSelectCastActorButton(){

		// id is captured by the nested callbacks, so SetMotion can use the chosen character after
		// the profile has been fetched again.
		int id = 0;

		MUCastSelectDialog.GetContentDialog().ShowWithButton("お気に入り選択",
			() => {
				// When the dialog opens, the cast picker starts drawing with the current favorite
				// preselected.
				_castSelectCanvas.SetDrawMode(true, null, (int)MUGameManager.instance.ownUserData.favoriteActorId);
			},
			() => {
				// Confirm runs in this order: send the new favorite, fetch the profile again,
				// store the returned actor id locally, reload the textures, then reinitialize the
				// top menu.
				id = _castSelectCanvas.GetAppearance().chara;
				MUServerApi.instance.InvokeWWW (
					new UUServerApi.IApi[] {
						new SetFavoriteActor(id,(api, responce) => {
						})
					},
					() => {
						MUServerApi.instance.InvokeWWW (
							new UUServerApi.IApi[] {
								new ProfileGet(MUGameManager.instance.ownUserData.userId,
									(apii,responcee) => {
										_pd = PRITALIX.JWData.Create<MUProfileJWData.ProfileData> (PRITALIX.SafeValue.AsDictionary (responcee.data), "profile");
									}
								)
							}, () => {
								MUGameManager.instance.ownUserData.favoriteActorId = (MUChara.ID)this._pd.favoriteActor.actorId;


                                CallCostumeTextureRequest(() => {
                                    _topMenuCanvas.Init(_pd, _seriesList, _castSelectCanvas.GetSelectActor(_pd.favoriteActor.actorId));
                                    _topMenuCanvas.SetMotion(id);
                                });
							}
						);
					}
				);

				// This runs right after the first request is started, not after it finishes, so
				// the picker stops drawing while the calls are still in progress.
				_castSelectCanvas.SetDrawMode(false);
		},"設定",() => {
			_castSelectCanvas.SetDrawMode(false);
		},"戻る",null);

	}

	public void OnPushChangeName(){
		MUOwnUserData user = MUGameManager.instance.ownUserData;
		MUDialogs.ShowEditUserName(user.name, 
			(newName) => {
				MUServerApi.instance.InvokeWWW (
					new UUServerApi.IApi[] {
						new SetNickName(newName,
							(api, responce) => {
                                // Code 0 updates the local name and the labels. Code 402 shows the
                                // inappropriate-wording error. Any other code shows nothing.
                                if (responce.code == 0) {
                                    user.name = newName;
                                    _topMenuCanvas.UpdateUserName();
                                    MUDialogs.Show("名前変更","　　　プレイヤー名を変更しました　　　");
                                } else if (responce.code == 402) {
                                    MUDialogs.Show("登録エラー", "不適切な表現が含まれています。");
                                }
							}
						)
					}, () => {
					}
				);
			},null,null);
	}

	public void OnPushEditComment(){
		MUProfileDialogs.ShowComment (
			(newComment) => {
				MUServerApi.instance.InvokeWWW (
					new UUServerApi.IApi[] {
						new SetComment(newComment,
							(api, responce) => {
                                // Uses the same codes as the name change. On success only the
                                // displayed comment changes; _pd keeps the old comment.
                                if (responce.code == 0) {
                                    _topMenuCanvas.UpdateComment(newComment);
                                    MUDialogs.Show("自己紹介編集","　　　編集完了しました　　　");

                                } else if (responce.code == 402) {
                                    MUDialogs.Show("登録エラー", "不適切な表現が含まれています。");
                                }
							}
						)
					}, () => {
					}
				);
			},null,
			() => {
			}
		);
	}

	public void OnPushReturnButton(){
		MUGameManager.instance.GoBackToPrevScene();
	}
}
