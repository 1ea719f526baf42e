/*
 * Builds a slope from bounds and a height: it positions the element, fills a rotated child with
 * blocks taken from a shared instance cache, and sets an edge collider from the origin to (width,
 * height). OnRelease returns each block to that cache before the base release.
 */
using Weltavan.ActionPart.Stage;
using UnityEngine;

public class MUACSOSlope : MUACStageElement
{
    [SerializeField]
    private GameObject _blocks;

    private ElementManager.InstanceCache _instanceCache;
    private MUCList<MUACStageElement>.Item[] _blockItems;
    private float _length;

    public override ElementType elementType
    {
        get { return ElementType.Slope; }
    }

    public override float length
    {
        get { return _length; }
    }

    protected override void OnRelease()
    {
        foreach (var blockItem in _blockItems)
        {
            // Blocks go back to the same cache they were taken from in Init.
            _instanceCache.instances.Release(blockItem);
        }
        _blockItems = null;
        base.OnRelease();
    }

    public void Init(ElementManager.InstanceCache instanceCache, MUBounds1 bounds, float y, float h, int length)
    {
        transform.SetLocalPositionXY(bounds.min, y);
        _instanceCache = instanceCache;

        var w = bounds.size * length;
        _length = w;
        var d = Mathf.Sqrt(w * w + h * h);
        const float blockSize = 15.36f;
        // Rounds the diagonal to the nearest whole number of 15.36-long blocks, with a minimum of
        // 1. For example, width 40 and height 30 give diagonal 50; the leftover 3.92 is not over
        // 7.68, so the count is 3, each block is 16.67 wide and the scale multiplier is about
        // 1.085.
        var blockCount = Mathf.FloorToInt(d / blockSize);
        var over = d - blockCount * blockSize;
        if (over > blockSize * 0.5f)
        {
            blockCount++;
        }
        if (blockCount == 0)
        {
            blockCount = 1;
        }
        var bw = d / blockCount;
        var bScaleMul = bw / blockSize;

        _blockItems = new MUCList<MUACStageElement>.Item[blockCount];
        for (var i = 0; i < blockCount; i++)
        {
            var blockItem = _instanceCache.instances.SafePop();
            _blockItems[i] = blockItem;
            var block = blockItem.value;
            block.transform.SetParent(_blocks.transform, false);
            // Blocks are 6 apart before scaling; the x scale of 2.56·bScaleMul turns that spacing
            // into bw, since 6·2.56 = 15.36.
            block.transform.localPosition = new Vector3(i * 6.0f, 0, 0);
        }

        // Rotates the block row to the slope angle, atan2(h, w), converted to degrees.
        _blocks.SetLocalEulerAngleZ(Mathf.Atan2(h, w) * 180f / Mathf.PI);
        _blocks.transform.localScale = new Vector3(2.56f * bScaleMul, 2.56f, 2.56f);

        var edgeCollider = GetComponent<EdgeCollider2D>();
        Vector2[] points = {
            Vector2.zero,
            new Vector2(w, h),
        };
        edgeCollider.points = points;
    }
}
