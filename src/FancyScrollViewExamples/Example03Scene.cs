using System.Linq;
using UnityEngine;

namespace FancyScrollViewExamples
{
    /// <summary>
    /// Example 03 画面
    /// </summary>
    public class Example03Scene : MonoBehaviour
    {
        /// <summary>
        /// ScrollView
        /// </summary>
        [SerializeField] Example03ScrollView scrollView = default;

        /// <summary>
        /// 起動時に呼ばれる Unity イベント関数
        /// </summary>
        void Start()
        {
            // スクロールさせるダミーデータを生成
            var cellData = Enumerable.Range(0, 20)
                .Select(i => new Example03CellDto { Message = "Cell " + i })
                .ToList();

            // 初期化時にスクロールデータを渡す
            scrollView.UpdateData(cellData);
        }
    }
}
