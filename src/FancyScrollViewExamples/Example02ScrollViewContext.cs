using System;

namespace FancyScrollViewExamples
{
    /// <summary>
    /// Example 02 ScrollView Context クラス
    /// </summary>
    public class Example02ScrollViewContext
    {
        /// <summary>
        /// Cell が押されたときの通知
        /// </summary>
        public Action<Example02ScrollViewCell> OnPressedCell;
        /// <summary>
        /// 選択位置
        /// </summary>
        public int SelectedIndex;
    }
}
