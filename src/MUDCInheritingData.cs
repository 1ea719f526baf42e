/*
 * Runs the dialog where a player enters a takeover code and password to bring existing game data
 * onto this device. Edits raise the text-changed events so listeners can re-check
 * decidebuttonActive, and Decide sends both values with the platform name and device id through
 * MUServerApi. Codes 9110 and 9109 lead to a retry dialog or a close-only dialog. Only a zero
 * response code reinitializes the game manager and shows a success notice that leads to the Home
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Weltavan.ServerApi.SApis.MUServerApisInheritingData;

public class MUDCInheritingData : MUDialogContent
{
    [SerializeField]
    private InputField _code;
    [SerializeField]
    private InputField _pass;

    public event System.Action onTextChanged = null;
    public event System.Action onRepeatTextChanged = null;

    public void OnValueChanged()
    {
        // Raises onTextChanged then onRepeatTextChanged; either may have no subscribers.
        if (onTextChanged != null) onTextChanged();
        if (onRepeatTextChanged != null) onRepeatTextChanged();
    }

    public string code
    {
        get { return _code.text; }
        set { _code.text = value; }
    }

    public string pass
    {
        get { return _pass.text; }
        set { _pass.text = value; }
    }

    /// <summary>
    /// 決定ボタンの判定
    /// </summary>
    public bool decidebuttonActive()
    {
        
        if (string.IsNullOrEmpty(pass))
        {            
            return false;
        }
        // Lengths of 7 or less fail, so a password needs at least 8 characters; the empty check
        // above runs first.
        if (pass.Length <= 7)
        {            
            
            return false;
        }
        if (string.IsNullOrEmpty(code))
        {            
            return false;
        }
        // The code needs at least 16 characters: 15 fails, 16 passes.
        if (code.Length < 16)
        {        
            return false;
        }
        return true;
    }

    public static MUDCInheritingData GetContent()
    {
        return MUDCInheritingData.InstantiateAndGetComponent<MUDCInheritingData>("Dialog/MUDCInheritingData");
    }

    /// <summary>
    /// コードの入力補助用プリセット
    /// </summary>
    public void SetContent(string code_,string pass_)
    {
        code = code_;
        pass = pass_;
    }

    public void Decide()
    {
        var jsonSendData = new TakeOverSendData();
        jsonSendData.os         = PRITALIX.DeviceInfo.platform.ToString().ToLower();
        jsonSendData.ids        = _code.text;
        jsonSendData.password   = _pass.text;
        jsonSendData.deviceid   = MUDeviceId.id;

        // Stays 0 unless the response callback stores a nonzero code, and any nonzero value makes
        // the completion callback return before the success path.
        int code = 0;
        MUServerApi.instance.InvokeWWW(new TakeOverData(jsonSendData, (api, responce) =>
        {
            code = responce.code;
            if (responce.code == 9110)
            {
                MUDialogs.Show("引き継ぎ失敗", "引き継ぎに失敗しました。\n「引き継ぎコード」及び「パスワード」が\n正しいものが入力されているかご確認ください。",
                    () =>
                    {
                        // Reopens the input dialog prefilled with the code and password just sent.
                        MUInheritingDataDialog.ShowInheritingDataDialogTakeDataInput("引き継ぎコード入力",jsonSendData.ids, jsonSendData.password);
                    }, "再入力");
            }

            if (responce.code == 9109)
            {
                MUDialogs.Show("引き継ぎ失敗", "既にプレイヤー名の登録を行っているため\nこのゲームデータに引き継ぎを\n行うことが出来ません。"
                    , null, "閉じる");
            }
                   
        }), () =>
        {
            if (code != 0) return;
            MUGameManager.instance.Init(delegate (int responseCode, int policyVersion)
            {}, true);
            MUDialogs.Show("引き継ぎ成功", "データの引き継ぎが完了しました\n <color=red><size=28>使用した引き継ぎコードは無効となりましたので、\n再度同じゲームデータの引き継ぎを行う際には\nまた新たにゲーム内のメニューの\n「データ引き継ぎ」より引き継ぎコードの発行と\nパスワードの設定を行ってください。</size></color>", () => { CallBack(); }, "閉じる");
        });
    }

    public void CallBack()
    {
        MUGame.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar);
    }


}
