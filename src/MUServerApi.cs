/*
 * Server API client built on UUServerApi. It keeps one persistent instance and supplies the base
 * path and Basic authorization from MUGameSetting. Its JsonToSendJson appends appVersion, userId
 * and the current access token to the request JSON. Each response first passes through
 * PreReadResponse, which stores the server time and any new access token. A session-invalid code
 * clears the token, logs in again a frame later and retries the original call, while every other
 * code is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MUServerApi : UUServerApi
{
	/// <summary>
	/// Result codes the server puts in a response. SApi.OnResponse handles the maintenance,
	/// forced-upgrade and two ban codes itself, and PreReadResponse here handles
	/// CODE_SESSION_INVALID.
	/// </summary>
	public static class ResponseCode
	{
		public const int Success = 0;

		public const int ERROR_DB = -1;
		public const int ERROR_PARAM = -1;

		public const int STATUS_CODE_SUCCESS = 0;
		public const int CODE_SUCCESS = 0;
		
		// 共通
		public const int DB_NOT_FOUND_MASTER_DATA = 10;	// マスタデータに存在しないデータを参照した
		public const int DB_NOT_FOUND_USER_DATA = 11;	// 所持ユーザー情報から取得した値に該当するデータが存在しない

		// 所持ジェム不足
		public const int GEM_LACK = 20;

		// 所持課金通貨不足
		public const int MONEY_LACK = 21;
		
		// 所持メダル不足
		public const int MEDAL_LACK = 22;

		// メンテナンス
		public const int CODE_MAINTENANCE = 100;

		// 強制アップデート
		public const int CODE_APP_UPGRADE_MUST = 200;

		// 任意アップデート
		public const int CODE_APP_UPGRADE_EXISTS = 201;
		
		// アプリバージョンの形式がおかしい
		public const int CODE_APP_VERSION_FORMAT = 202;

		// 規約バージョンが最新化されている
		public const int CODE_POLICY_UPDATE = 204;

		// 規約バージョンがサーバーに存在しない
		public const int CODE_POLICY_VERSION_ERROR = 205;

		// ユーザーがsqlに存在しないエラー
		public const int CODE_USER_NOT_EXISTS = 300;

		// ユーザーが既に存在している時のエラー
		public const int CODE_USER_EXISTS = 301;

		public const int CODE_USER_TAKEOVER = 302;

		// 危険レート
		public const int CODE_BAN_ACCOUNT_CAUTION = 304;

		// 制限レート
		public const int CODE_BAN_ACCOUNT_STOP = 305;

		// 危険レート超えたけれど、センサーに異様に引っかかる
		public const int CODE_BAN_DATA_ERROR = 306;

		public const int CODE_SESSION_INVALID = 310;
		public const int CODE_PLAYER_NAME_EMPTY = 400;
		public const int CODE_PLAYER_NAME_LENGTH = 401;
		public const int CODE_PLAYER_NAME_FORBIDDEN = 402;


		// ガチャ "500" アイテム総数制限オーバー
		public const int ITEM_LIMIT = 500;

		// ガチャ "501" 受け取っていないアイテムあり
		public const int NO_RECEIVED_ITEM = 501;

		// ガチャ "510" 衣装所持上限オーバーエラー
		public const int COSTUME_LIMIT = 510;

		// ガチャ "520" アクセサリ所持上限オーバーエラー
		public const int ACCESSORY_LIMIT = 520;

		// ガチャ "530" 訓練枠所持上限オーバーエラー
		public const int TRAINING_LIMIT = 530;

		// レシピの期限切れ
		public const int COSTUME_RECIPE_OUT_OF_DATE = 600;

		// コンバートは一日１回
		public const int CONVERSION_TIME_OF_THE_DAY = 700;

		// ログインボーナス（日毎）は受け取り済み
		public const int GIVED_LOGIN_BONUS_THE_DAY = 800;

		// ログインボーナス（集計）は受け取り済み
		public const int NO_LOGIN_BONUS_AGGREGATE_RESULT = 801;

		// プレイチケットの枚数が足りない
		public const int PLAY_TICKET_LACK = 1001;
		
		// プレイイベント
		// プレイイベントセッション以外の時にアクセスした
		public const int PLAY_EVENT_NOT_IN_SESSION = 1011;
		
		// プレイ中でないのにプレイ中のAPIにアクセスした
		public const int PLAY_EVENT_NOT_IN_PLAYING = 1012;
		
		//遊びレパートリー現在設定されているものと違う
		public const int INVALID_REPERTOIRE = 1013;
		
		// ショップ購入 購入期間外
		public const int SHOP_OUT_OF_TERM = 2001;
		
		// ショップ購入 購入限度額オーバー
		public const int SHOP_LIMIT_EXCEEDED = 2002;
		
		// ショップ購入 アイテムのユーザーデータ登録失敗
		public const int SHOP_STORAGE_FAILED = 2003;
		
		// ショップ購入 チケット最大所持失敗
		public const int SHOP_TICKET_MAX = 2004;
		
		public const int MISSION_ACCEPT_INVALID = 3001;
		
		public const int TRAINING_COUNT_OVER = 8001;

		// 課金処理で、メリに登録されているパスのデータがPOSTされていない時のエラー
		public const int CODE_PURCHASE_DATA_ERROR = 9001;

		// Billingトランザクションが正常に更新できないエラー
		public const int CODE_PURCHASE_UPDATE_ERROR = 9002;

		// すでに承認済みであるトランザクションID使われているときのエラー
		public const int CODE_PURCHASE_USED_RECEIPT = 9003;

		// 外部の認証サーバーで認証しきれなかった場合のエラー
		public const int CODE_PURCHASE_VERIFY_FAILURE = 9004;

		// 認証サーバーがビジーでリトライ多発になる場合
		public const int CODE_PURCHASE_BUSY_SERVER = 9005;

		// キャンペーン時間切れ
		public const int CODE_PURCHASE_CAMPAIGN = 9006;

		// 不明なプロダクトID
		public const int CODE_PURCHASE_LIMIT_UNDEFINED = 9010;

		// 購入回数が満タンである
		public const int CODE_PURCHASE_LIMIT_OVER = 9011;

		// 引き継ぎのコードが一致しない場合
		public const int CODE_TAKEOVER_PW_INVALD = 9101;

		public const int CODE_TAKEOVER_DEVICE_INVALID = 9102;

		// 引き継ぎのユーザーが既に存在している場合
		public const int TAKEOVER_USER_PLAING = 9109;

		// 引継ぎ認証は存在しないユーザー
		public const int TAKEOVER_NOT_EXIST = 9110;

		public const int USER_NOT_EXISTS = 9103;
		public const int USER_TAKEOVER = 9104;

		// DBへの接続に失敗
		public const int CODE_DB_CONNECT = 9998;
		
		// unknown エラー
		public const int CODE_UNKNOWN = 9999;
		
		// フォロー制限
		public const int FRIEND_FOLLOW_MAX = 11001;
		
		// フォロワー制限
		public const int FRIEND_FOLLOWER_MAX = 11002;
		
		// フォロー済みユーザ
		public const int FRIEND_ALREADY_FOLLOW = 11003;
		
		// フォローしていないユーザに対してキックをしようとしている
		public const int FRIEND_NOT_FOLLOW = 11004;

		// すでにこんにちはをしているユーザーにこんにちはをする場合
		public const int FRIEND_HELLO_MAX = 11005;

		// こんにちはしようとしているユーザーが存在しないかブロックされているかblacklist入りしている
		public const int FRIEND_HELLO_USER = 11006;
	}
	
	/// <summary>
	/// Set by the first Awake to run; any later copies destroy themselves.
	/// </summary>
	private static MUServerApi s_instance;

	/// <summary>
	/// Null until a response carries an accessToken, and cleared again on CODE_SESSION_INVALID.
	/// </summary>
	private string _accessToken;

	public MUServerApi() {}

	protected override string basePath
	{
		get { return MUGameSetting.instance.apiDirection.path; }
	}
	
	protected override string authorization
	{
		get
		{
			MUGameSetting.ServerApiInfo.ApiDirection direction = MUGameSetting.instance.apiDirection;
			
			if (string.IsNullOrEmpty(direction.id))
			{
				return null; 
			}
			else
			{
				// Uses the standard HTTP Basic scheme: the Base64 of the ASCII bytes of "id:pass".
				// With no id, null is returned instead.
				return "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(direction.id + ":" + direction.pass));
			}
		}
	}
	
	public static MUServerApi instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject obj = new GameObject("mu_serverApi");
				// AddComponent runs Awake at once, which stores this component as s_instance and
				// marks its object to survive scene loads.
				s_instance = obj.AddComponent<MUServerApi>();
			}
			
			return s_instance;
		}
	}

	protected override bool hasEncrypt
	{
		get { return false; }
	}

	protected override void Awake()
	{
		base.Awake();
		
		if (s_instance == null)
		{
			s_instance = this;
			
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			// Destroying duplicates keeps exactly one instance across scene loads.
			Destroy(this.gameObject);
		}
	}
	
	private void UpdateAccessToken(Dictionary<string, object> data)
	{
		if (data == null) return;
		
		object temp;
		
        if (data.TryGetValue("accessToken", out temp))
        {
			// The token is replaced only when the key is present, and a non-string value becomes
			// null through the as cast.
			_accessToken = temp as string;
		}
	}
	
	/// <summary>
	/// Splices extra fields into a JSON object by dropping its closing brace and appending new
	/// members. For {"a":1} with appVersion v, userId 5 and token t, the result is
	/// {"a":1,"appVersion":"v","userId":"5","accessToken":"t"}. Empty input or {} becomes
	/// {"appVersion":"v",...} with no leading comma. The input is assumed to end with a closing
	/// brace.
	/// </summary>
	protected override string JsonToSendJson(string json)
	{
		int userId = MUGameManager.instance.ownUserData.userId;
		
		if (string.IsNullOrEmpty(json))
		{
			json = "{";
		}
		else
		{
			json = json.Remove(json.Length - 1, 1);
		}
		
		// A length of one means only the opening brace remains, so no separator is needed.
		if (json.Length > 1)
		{
			json += ",";
		}
		
		json += "\"appVersion\":\"" + MUGameManager.appVersion + "\"";
		
		// A userId of zero is left out; any other id is sent as a quoted string.
		if (userId != 0)
		{
			json += ",\"userId\":\"" + userId + "\"";
		}
		
		if (_accessToken != null)
		{
			json += ",\"accessToken\":\"" + _accessToken + "\"";
		}
		
		json += "}";
		
		return json;
	}
	
	protected override UUServerApi.Response PreReadResponse(UUServerApi.IApi api, Dictionary<string, object> jsonDictionary, UUServerApi.OnResponse completion)
	{
		// A null from the base is passed on without storing the time or the token.
		UUServerApi.Response response = base.PreReadResponse(api, jsonDictionary, completion);
		
		if (response == null)
		{
			return null;
		}
		
		// 開始時のサーバーの時間を保存しておく
		MUGameTime.baseServerTime = PRITALIX.SafeValue.GetDateTime(jsonDictionary, "time");

		UpdateAccessToken(response.data as Dictionary<string, object>);

		switch (response.code)
		{
		case ResponseCode.CODE_SESSION_INVALID:
		{
			// アクセストークンの有効期限が切れたので
			// 1フレーム待ってからReLoginして、成功したら元のAPIをリトライする
			_accessToken = null;
			UUExtEventDelegator.DelayActionWithFrameCount(
                this,
                delegate () {
                    InvokeWWW(new Weltavan.ServerApi.SApis.General.Login(
                    delegate(UUServerApi.IApi loginApi, UUServerApi.Response response2)
                    {
                        // On login success, the original api is resent with its original
                        // completion callback.
                        if (response2.code == 0)
                        {
                             RetryWWW(api, completion);
                        }
                        else
                        {// loginAPI失敗時にはretryをしてなおしてみる
                            response.Retry();
                        }
                    }));
                },
                1
			);

			// Returns null in place of the response, the same as when the base returns null.
			return null;
		}
		
		default:
		{
			return response;
		}
		}
	}
}
