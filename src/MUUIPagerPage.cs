using UnityEngine;

/// <summary>
/// One page of a UUUICarouselPager; the pager lays pages out side by side by their transforms.
/// </summary>
public class MUUIPagerPage : MonoBehaviour
{
}
