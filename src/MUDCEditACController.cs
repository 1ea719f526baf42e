/// <summary>
/// コンテンツダイアログ(操作設定版).
/// </summary>
public class MUDCEditACController : MUDialogContent {
	public static MUDCEditACController GetContent() {
		return (UUMonoBehaviour.InstantiateAndGetComponent<MUDCEditACController>("Dialog/MUDCEditACController"));
	}

	/// <summary>
	/// Opens the controls settings dialog with a single close button and no callback on closing.
	/// </summary>
	public static void Show() {
		MUContentDialog.GetContentDialog().ShowWithButton("操作設定", GetContent(), null, "閉じる");
	}
}
