/// <summary>
/// 画面遷移の識別子
/// </summary>
public enum MUSceneTransitionType {
	/// <summary>
	/// None is 0 and is the default when no transition is specified.
	/// </summary>
	None,
	Fade,
	WhiteFade,
	QuickStar,
	Star,
	ActionPart
}
