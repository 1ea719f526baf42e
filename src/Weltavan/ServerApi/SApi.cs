/*
 * Base class for one server API call. It builds the request path from the configured server path,
 * "api/method/" and the subclass's name. It starts the shared network progress in OnSend, and
 * OnResponse ends it. OnResponse handles the network-retry, maintenance, forced-upgrade and ban
 * codes itself with system dialogs, sending the player to the title scene when away from it. It
 * passes any other code to the callback given to the constructor.
 */
using System;
using UnityEngine;

namespace Weltavan.ServerApi
{
	public class SApi : UUServerApi.IApi
	{
		protected UUServerApi.InvokeSequenceMode _sequenceMode;
		
		protected SApi(UUServerApi.OnResponse onResponse_)
		{
			// The callback is attached as an event handler and is invoked only for codes that
			// OnResponse does not handle itself.
			onResponse += onResponse_;
		}
		
		private event UUServerApi.OnResponse onResponse;
		
		public virtual string name
		{
			get { return string.Empty; }
		}
		
		public virtual string basePath
		{
			get { return "api/method/"; }
		}
		
		public virtual string fullPath
		{
			get { return MUGameSetting.instance.apiDirection.path + basePath + name; }
		}
		
		public virtual string json
		{
			get { return string.Empty; }
		}
		
		public UUServerApi.InvokeSequenceMode sequenceMode
		{
			get { return _sequenceMode; }
		}
		
		public virtual void OnSend()
		{
			MUGameManager.instance.BeginWWWProgress();
		}
		
		public virtual void Completion(UUServerApi.Response response, Action completion)
		{
			// The default calls completion immediately; subclasses can override this to defer it.
			completion();
		}
		
		private string GetMessage(UUServerApi.Response response)
		{
			object o;
			
			// A missing "msg" gives an empty string, and a non-string value gives null.
			if (response.rootData.TryGetValue("msg", out o))
			{
				return o as string;
			}
			else
			{
				return string.Empty;
			}
		}
		
		private string GetUrl(UUServerApi.Response response)
		{
			object o;
			
			if (response.rootData.TryGetValue("url", out o))
			{
				return o as string;
			}
			else
			{
				return string.Empty;
			}
		}
		
		private bool ForcedGotoTitle(string title, string message)
		{
			// Returns true when a scene change is under way or the current scene is not Title,
			// after showing a dialog that leads to the title scene. On the title scene it returns
			// false, so the caller shows the server's own message instead.
			if (MUGameManager.instance.isTransitioningScene ||
			    MUGameManager.instance.currentScene != MUSceneID.Title)
			{
				MUDialogs.ShowSystem(
					title,
					message,
					delegate() {
						MUGameManager.instance.ForcedChangeScene(
							MUSceneID.Title,
							null,
							MUSceneTransitionType.QuickStar,
							true);
					});
				
				return true;
			}
			
			return false;
		}
		
		private void OnResponseMaintenance(UUServerApi.Response response)
		{
			if (ForcedGotoTitle(
				"メンテナンス中",
				"メンテナンス時間となりました。\nタイトル画面へ移動します。"))
			{
			}
			else
			{
				MUDialogs.ShowSystem(
					"メンテナンス中",
					GetMessage(response));
			}
		}
		
		private void OnResponseAppUpgradeMust(UUServerApi.Response response)
		{
			if (ForcedGotoTitle(
				"アプリバージョンアップ",
				"アプリバージョンが更新されました。\nタイトル画面へ移動します。"))
			{
			}
			else
			{
				MUDialogs.ShowSystem(
					"アプリバージョンアップ",
					GetMessage(response),
					delegate() {
						// Opens the URL read from the response's "url" field.
						Application.OpenURL(GetUrl(response));
					},
					"ストアへ");
			}
		}
		
		private void OnResponseBanAccountCaution(UUServerApi.Response response)
		{
			if (ForcedGotoTitle(
				"ご利用制限中",
				"タイトル画面へ移動します。"))
			{
			}
			else
			{
				MUDialogs.ShowSystemScrollText(
					"ご利用制限中",
					GetMessage(response),
					delegate() {
						// Sends CancelBan with this device's id. The confirmation dialog is shown
						// whatever code that call returns.
						MUServerApi.instance.InvokeWWW(
							new SApis.User.CancelBan(
								MUDeviceId.id,
								delegate(UUServerApi.IApi api, UUServerApi.Response response2) {
									MUDialogs.ShowSystem(
										"ご利用制限解除",
										"禁止行為を行なわないことを\n" + 
										"お約束頂きましたので\n" +
										"ご利用制限を解除いたしました。");
								}));
					},
					"約束する",
					null,
					"約束しない");
			}
		}
		
		private void OnResponseBanAccountStop(UUServerApi.Response response)
		{
			if (ForcedGotoTitle(
				"ご利用制限中",
				"タイトル画面へ移動します。"))
			{
			}
			else
			{
				MUDialogs.ShowSystemScrollText(
					"ご利用制限中",
					GetMessage(response));
			}
		}
		
		public void OnResponse(UUServerApi.Response response)
		{
			switch (response.code)
			{
			case -3:	// リトライ
			case -2:	// リトライ
			case -1:	// リトライ
			{
				// Shows a network error whose retry action resends the request through
				// response.Retry.
				MUDialogs.ShowNetworkError(response.code, response.data as string, response.Retry);
			}
			break;
			
			case MUServerApi.ResponseCode.CODE_MAINTENANCE:
			{
				OnResponseMaintenance(response);
			}
			break;
			
			case MUServerApi.ResponseCode.CODE_APP_UPGRADE_MUST:
			{
				OnResponseAppUpgradeMust(response);
			}
			break;
			
			case MUServerApi.ResponseCode.CODE_BAN_ACCOUNT_CAUTION:
			{
				OnResponseBanAccountCaution(response);
			}
			break;
			
			case MUServerApi.ResponseCode.CODE_BAN_ACCOUNT_STOP:
			{
				OnResponseBanAccountStop(response);
			}
			break;
			
			default:
			{
				if (onResponse != null)
				{
					onResponse(this, response);
				}
			}
			break;
			}
			
			// Reached after every branch, balancing the BeginWWWProgress call made in OnSend.
			MUGameManager.instance.EndWWWProgress();
		}
	}
}
