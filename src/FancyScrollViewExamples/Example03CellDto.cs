namespace FancyScrollViewExamples
{
    /// <summary>
    /// Example 03 セルのデータ
    /// </summary>
    public class Example03CellDto
    {
        /// <summary>
        /// 表示するメッセージ
        /// </summary>
        public string Message;
    }
}
