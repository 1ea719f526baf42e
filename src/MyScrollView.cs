/*
 * Context-free scroll view: Awake runs base setup, then subscribes UpdatePosition to the
 * controller; UpdateData swaps the list, sends its count to the controller and redraws.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyScrollView : FancyScrollView<MyCellDto>
{
    [SerializeField] ScrollPositionController scrollPositionController = default;
    
    protected override void Awake()
    {
        base.Awake();
        // ScrollPositionController のスクロール位置の更新処理登録
        scrollPositionController.OnUpdatePosition(UpdatePosition);
    }

    /// <summary>
    /// データ更新
    /// </summary>
    public void UpdateData(List<MyCellDto> data)
    {
        cellData = data;

        // スクロールコントローラーにデータ数を渡す
        scrollPositionController.SetDataCount(cellData.Count);

        // 表示更新
        UpdateContents();
    }
}
