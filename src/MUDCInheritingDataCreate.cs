/*
 * Runs the dialog that sets a password for an issued takeover code and submits both to the server.
 * decidebuttonActive checks the fields in order and writes a hint to the help text, stopping at
 * the first problem. TestCall repeats the empty and match checks and sends SetIdAndPassword when
 * they pass. Otherwise it reopens this dialog through MUInheritingDataDialog with the same code so
 * the player can re-enter.
 */
using UnityEngine;
using UnityEngine.UI;
using Weltavan.ServerApi.SApis.MUServerApisInheritingData;


public class MUDCInheritingDataCreate : MUDialogContent
{
    [SerializeField]
    private InputField _password;
    [SerializeField]
    private InputField _passwordagain;
    [SerializeField]
    private Text _code;

    [SerializeField]
    private Text _help;

    /// <summary>
    /// Text値が変更された時のイベント
    /// </summary>
    public event System.Action onTextChanged = null;

    /// <summary>
    /// リピートtext変更時のイベント
    /// </summary>
    public event System.Action onRepeatTextChanged = null;

    public static MUDCInheritingDataCreate GetContent()
    {
        return MUDCInheritingDataCreate.InstantiateAndGetComponent<MUDCInheritingDataCreate>("Dialog/MUDCInheritingDataCreate");
    }

    public bool decidebuttonActive()
    {
        // Checks run in order and only the first failing one sets the hint, e.g. a 5-character
        // password shows the length hint even if the confirmation is empty.
        if (string.IsNullOrEmpty(pass))
        {
            _help.text = "パスワードを入力してください";
            return false;
        }
        // 7 characters or fewer fails, so 8 is the minimum.
        if (pass.Length <= 7)
        {
            _help.text = "パスワードの文字数を８文字以上にしてください";
            return false;
        }
        if (string.IsNullOrEmpty(passagain))
        {
            _help.text = "確認用パスワードを入力してください";
            return false;
        }
        // Compared with ordinal string equality, so any difference in case or character width
        // counts as a mismatch.
        if (pass != passagain)
        {
            _help.text = "パスワードと確認用パスワードが違います";
            return false;
        }

        _help.text = "設定ボタンをタップしてください";
        return true;
    }

    public void OnValueChanged()
    {
        if (onTextChanged != null) onTextChanged();
        if (onRepeatTextChanged != null) onRepeatTextChanged();
    }

    public string pass
    {
        get { return _password.text; }
        set { _password.text = value; }
    }
    public string passagain
    {
        get { return _passwordagain.text; }
        set { _passwordagain.text = value; }
    }

    /// <summary>
    /// IDをプリセットする用
    /// </summary>
    public void SetContent(string code_)
    {
        _code.text = code_;
    }

    public void TestCall()
    {
        // Either field empty leads to a failure dialog whose retry button reopens the create
        // dialog with the current code.
        if (_password.text.Length == 0 || _passwordagain.text.Length == 0)
        {
            MUDialogs.Show("発行失敗", "パスワードを入力してください", 
                     () => {
                         MUInheritingDataDialog.ShowInheritingDataDialogCreate("引き継ぎコード発行", _code.text);
                     }, "再入力", null, "閉じる");
            
        }
        else if(_password.text==_passwordagain.text)
        {
            var data = new SetIdAndPasswordSendData();
            data.ids = _code.text;
            data.password = _password.text;

            // A nonzero response code shows a failure dialog with a retry; the completion callback
            // opens the result dialog with the sent code and password.
            MUServerApi.instance.InvokeWWW(new SetIdAndPassword(data, (api, responce) => {
                if (responce.code != 0)
                {
                    MUDialogs.Show("発行失敗", "パスワードに不備があります",
                     () => {
                         MUInheritingDataDialog.ShowInheritingDataDialogCreate("引き継ぎコード発行", _code.text);
                     }, "再入力", null, "閉じる");
                }
            }), () => {
                MUInheritingDataDialog.ShowInheritingDataDialogCreateSucces(data.ids,data.password);
             });  
        }
        else
        {
            MUDialogs.Show("発行失敗", "パスワードと確認用パスワードが違います",
                                () => {
                                    MUInheritingDataDialog.ShowInheritingDataDialogCreate("引き継ぎコード発行", _code.text);
                                }, "再入力", null, "閉じる");
        }
    }

    
}
