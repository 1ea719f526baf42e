using System;

namespace FancyScrollViewExamples
{
    /// <summary>
    /// Example 03 ScrollView Context クラス
    /// </summary>
    public class Example03ScrollViewContext
    {
        /// <summary>
        /// Cell が押されたときの通知
        /// </summary>
        public Action<Example03ScrollViewCell> OnPressedCell;
        /// <summary>
        /// 選択位置
        /// </summary>
        public int SelectedIndex;
    }
}
