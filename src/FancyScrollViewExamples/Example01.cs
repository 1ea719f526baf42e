/*
 * Builds two cell records in the scene's Awake and hands them to the scroll view. The scroll view
 * stores them as its cell data, tells its position controller how many there are and redraws the
 * cells. The controller reports scroll movement back through UpdatePosition. Each cell stretches
 * to fill its parent and shows its scroll position by holding an animation at a point in time
 * rather than moving its transform.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FancyScrollViewExamples
{
    public class Example01Scene : MonoBehaviour
    {
        [SerializeField] Example01ScrollView scrollView = default;

        void Awake()
        {
            var data = Enumerable.Range(0, 2)
                .Select(i => new Example01CellDto { Message = "Cell " + i })
                .ToList();

            scrollView.UpdateData(data);
        }
    }

    public class Example01ScrollView : FancyScrollView<Example01CellDto>
    {
        [SerializeField] ScrollPositionController scrollPositionController = default;

        protected override void Awake()
        {
            base.Awake();
            // Registers this view's UpdatePosition with the controller so scroll movement reaches
            // the cells.
            scrollPositionController.OnUpdatePosition(UpdatePosition);
        }

        public void UpdateData(List<Example01CellDto> data)
        {
            cellData = data;

            // The controller gets the new count so its scroll range matches cellData before the
            // cells are redrawn.
            scrollPositionController.SetDataCount(cellData.Count);
            UpdateContents();
        }
    }

    public class Example01ScrollViewCell : FancyScrollViewCell<Example01CellDto>
    {
        [SerializeField] Animator animator = default;
        [SerializeField] UnityEngine.UI.Text message = default;

        readonly int scrollTriggerHash = Animator.StringToHash("scroll");

        void Start()
        {
            var r = transform as RectTransform;
            r.anchorMax = Vector2.one;
            r.anchorMin = Vector2.zero;
            r.anchoredPosition3D = Vector3.zero;

            // Starts the cell at the pose for position 0 until the first scroll update arrives.
            UpdatePosition(0);
        }

        public override void UpdateContent(Example01CellDto itemData)
        {
            message.text = itemData.Message;
        }

        public override void UpdatePosition(float position)
        {
            // Jumps the "scroll" state to normalized time position, and speed 0 freezes it there,
            // so the pose follows the scroll position instead of playing on.
            animator.Play(scrollTriggerHash, -1, position);
            animator.speed = 0;
        }
    }
}
