using System.Collections.Generic;
using UnityEngine;

namespace FancyScrollViewExamples
{
    /// <summary>
    /// Example 03 ScrollView クラス
    /// </summary>
    public class Example03ScrollView : FancyScrollView<Example03CellDto, Example03ScrollViewContext>
    {
        /// <summary>
        /// スクロール位置コントローラー
        /// </summary>
        [SerializeField] ScrollPositionController scrollPositionController = default;

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Awake()
        {
            // ScrollPositionController のスクロール位置の更新処理登録
            scrollPositionController.OnUpdatePosition(UpdatePosition);

            // Context 初期化
            SetContext(new Example03ScrollViewContext
            {
                // CellView が押されたときの処理追加
                OnPressedCell = OnPressedCell
            });

            // FancyScrollView 初期化
            base.Awake();
        }

        /// <summary>
        /// データ更新
        /// </summary>
        public void UpdateData(List<Example03CellDto> data)
        {
            // The caller's list itself is stored, not a copy, so later edits to it do not reach
            // the controller's count until UpdateData runs again. A null list throws at the Count
            // read, and an empty one passes zero.
            cellData = data;

            // スクロールコントローラーにデータ数を渡す
            scrollPositionController.SetDataCount(cellData.Count);

            // 表示更新
            UpdateContents();
        }

        /// <summary>
        /// CellView が押されたときの処理
        /// </summary>
        void OnPressedCell(Example03ScrollViewCell cell)
        {
            // 押した CellView のデータインデックスの位置までスクロールさせる
            scrollPositionController.SnapTo(cell.DataIndex);

            // 押した CellView のデータインデックスをContext の SelectedIndex に設定
            context.SelectedIndex = cell.DataIndex;

            // 表示更新
            UpdateContents();
        }
    }
}
