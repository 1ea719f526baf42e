using UnityEngine;

/// <summary>
/// sort data を変数に代入して使用します
/// </summary>
public class MUTradeTab : MUUITabButtonBase
{
    /// <summary>
    /// The display type sent to the server when this tab is chosen.
    /// </summary>
    public MUTradeData.DisplayType itemtype;
}
