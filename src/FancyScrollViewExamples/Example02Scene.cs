using System.Linq;
using UnityEngine;

namespace FancyScrollViewExamples
{
    /// <summary>
    /// Example 02 画面
    /// </summary>
    public class Example02Scene : MonoBehaviour
    {
        /// <summary>
        /// ScrollView
        /// </summary>
        [SerializeField] Example02ScrollView scrollView = default;

        /// <summary>
        /// 起動時に呼ばれる Unity イベント関数
        /// </summary>
        void Start()
        {
            // スクロールさせるダミーデータを生成
            var cellData = Enumerable.Range(0, 20)
                .Select(i => new Example02CellDto { Message = "Cell " + i })
                .ToList();

            // 初期化時にスクロールデータを渡す
            scrollView.UpdateData(cellData);
        }
    }
}
