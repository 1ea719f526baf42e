/*
 * Refreshes the home header: the base status first, then, if own user data exists, the name, the
 * rank and the experience bar from exp and nextExp.
 */
using UnityEngine;
using UnityEngine.UI;
using PRITALIX;

public class MUHomeUIUserStatus : MUUIUserStatus
{
    [SerializeField]
    private Text _userNameText;

    [SerializeField]
    private Text _rankNumberText;

    [SerializeField]
    private MUUIExpBar _expBar;

    public override void UpdateStatus()
    {
        base.UpdateStatus();

        var playerData = MUGameManager.instance.ownUserData;

        if (playerData != null)
        {
            this._userNameText.text = playerData.name;
            this._rankNumberText.text = playerData.rank.ToString();
            this._expBar.SetExp(playerData.exp,playerData.nextExp);
        }
    }

}
