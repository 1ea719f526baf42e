/*
 * A scroll view cell that shows one item's message and tints itself when its data index is the
 * context's selected index. It forwards button presses to the context. Its place in the scroll is
 * set by scrubbing a paused animation to the normalized position the scroll view passes in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FancyScrollViewExamples
{
    /// <summary>
    /// Example 02 ScrollView のセル
    /// </summary>
    public class Example02ScrollViewCell : FancyScrollViewCell<Example02CellDto, Example02ScrollViewContext>
    {
        [SerializeField] Animator animator = default;
        [SerializeField] Text message = default;
        [SerializeField] Image image = default;
        [SerializeField] Button button = default;

        readonly int scrollTriggerHash = Animator.StringToHash("scroll");
        Example02ScrollViewContext context;

        void Start()
        {
            // Stretches the cell over its parent and clears its offset, then UpdatePosition(0)
            // shows the animation's start pose before any scroll update arrives.
            var rectTransform = transform as RectTransform;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchoredPosition3D = Vector3.zero;
            UpdatePosition(0);

            button.onClick.AddListener(OnPressedCell);
        }

        public override void SetContext(Example02ScrollViewContext context)
        {
            this.context = context;
        }

        public override void UpdateContent(Example02CellDto itemData)
        {
            message.text = itemData.Message;

            // Without a context the tint is left unchanged, so SetContext has to run first for the
            // selection to show.
            if (context != null)
            {
                // 選択中のセルだけ色を変える
                image.color = context.SelectedIndex == DataIndex ? new Color(0f, 1f, 1f, 0.4f) : new Color(1f, 1f, 1f, 0.3f);
            }
        }

        public override void UpdatePosition(float position)
        {
            // Jumps the scroll state to the normalized time position on all layers (-1), then sets
            // speed 0 so the pose stays where the scroll value puts it instead of playing on.
            animator.Play(scrollTriggerHash, -1, position);
            animator.speed = 0;
        }

        void OnPressedCell()
        {
            // Presses that come before SetContext are dropped.
            if (context != null)
            {
                context.OnPressedCell(this);
            }
        }
    }
}
