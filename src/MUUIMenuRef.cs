/*
 * Queues a load of the shared menu prefab and, once it arrives, adds it as a child and wires it
 * up. Its button clicks are forwarded through this object's onClickButton. Its popup-menu request
 * shows a content dialog holding a new MUDCMenuDialog. The cast footer prefab is handed to
 * SetActiveFooterCast when one is set. uiMenu stays null until the load callback has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーンに置く共通メニューの参照. 読み込んだメニューを子に持ち、ボタンを中継する.
/// </summary>
public class MUUIMenuRef : MonoBehaviour
{
    private const string MenuPath = "UI/MUUIMenu";

    [SerializeField]
    private GameObject _prefabMenuFooterCast;

    private MUUIMenu _uiMenu;

    public event MUButtonAction onClickButton;

    public MUUIMenu uiMenu
    {
        get { return _uiMenu; }
    }

    public GameObject prefabMenuFooterCast
    {
        get { return _prefabMenuFooterCast; }
    }

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        requests.Add(new UUResources.Request<GameObject>(MenuPath, (result) =>
        {
            // A failed load leaves uiMenu null and hooks nothing up.
            if (result.asset == null)
                return;
            _uiMenu = this.AddChild<MUUIMenu>(result.asset);
            _uiMenu.onClickButton += (button) =>
            {
                if (onClickButton != null)
                    onClickButton(button);
            };
            _uiMenu.onPopupMenu += () =>
            {
                MUContentDialog.GetContentDialog().ShowWithButton("メニュー", UUMonoBehaviour.InstantiateAndGetComponent<MUDCMenuDialog>("Dialog/MUDCMenuDialog"), null, "閉じる");
            };
            if (_prefabMenuFooterCast != null)
                _uiMenu.SetActiveFooterCast(_prefabMenuFooterCast, false);
        }));
    }
}
