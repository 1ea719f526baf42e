/*
 * Drives a looping horizontal page carousel that moves its pages instead of duplicating them.
 * _position is a scroll offset wrapped into the range from 0 to page count × width. SetPosition
 * shifts the contents only by the part within the current page, and UpdateLayout places the
 * current page at x = 0 with the others following in wrap-around order. Dragging feeds
 * SetPosition, releasing snaps to the nearest page through Move, and each finished move restarts
 * the auto-paging wait.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// カルーセルPager
/// </summary>
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(RectTransform))]
public class UUUICarouselPager : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, ICancelHandler
{
    [SerializeField] RectTransform _contents;
    /// <summary>
    /// Seconds between automatic page turns: zero disables them, a positive value moves forward,
    /// and a negative one moves backward after its absolute value.
    /// </summary>
    [SerializeField] int _autoPagingSec;

    float _position;
    int _pagePosition;
    float _contentsWidth;
    UUUpdate _update;

    RectTransform _rectTransform;
    List<MUUIPagerPage> _pages = new List<MUUIPagerPage>();

    // ==========================================================

    public UnityEvent onFinishedMove;
    public UnityEvent onChangePagePosition;

    // ==========================================================

    public Vector2 size { get { return _rectTransform.sizeDelta; } }
    bool isMovable { get { return _pages.Count > 1; } }
    float contentsPosition { get { return _position; } set { SetPosition(value); } }
    int autoPagingSec { get { return _autoPagingSec; } set { _autoPagingSec = value; } }
    public int pagePosition { get { return _pagePosition; } }
    public int pageCount { get { return _pages.Count; } }

    // ==========================================================
    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }
    // ==========================================================
    public virtual void SetPages(List<MUUIPagerPage> pages_)
    {
        _pages = pages_;
        foreach (var z in _pages)
        {
            z.transform.SetParent(_contents.transform);
        }

        // The contents only span two pages, because layout always starts at the current page.
        // _contentsWidth is the full loop length used for wrapping.
        _contents.sizeDelta = new Vector2(size.x * 2, size.y);
        _contentsWidth = _pages.Count * size.x;

        UpdateLayout();
        AutoPaging();
    }

    // ==========================================================
    void AutoPaging()
    {
        if (!isMovable)
        {
            return;
        }

        if (autoPagingSec == 0)
        {
            return;
        }

        UUUpdate.Stop(_update);

        _update = UUUpdateWait.New(Mathf.Abs(autoPagingSec), delegate (bool finished)
        {
            _update = null;
            if (finished)
            {
                if (autoPagingSec > 0)
                {
                    Next();
                }
                else if (autoPagingSec < 0)
                {
                    Prev();
                }
            }
        });

        this.Loop(_update);
    }

    public void Next()
    {
        if (!isMovable)
        {
            return;
        }

        // Targets the page after the nearest one. With width 100 and _position 130 the nearest
        // page is 1, so the target is 200. SetPosition wraps targets past either end.
        Move(size.x * (Mathf.RoundToInt(_position / size.x) + 1));
    }

    public void Prev()
    {
        if (!isMovable)
        {
            return;
        }

        Move(size.x * (Mathf.RoundToInt(_position / size.x) - 1));
    }

    void Move(float x, float durationRate = 1f)
    {
        float from = contentsPosition;
        UUUpdate.Stop(_update);
        // The base half second is scaled by durationRate. Eased progress d from 0 to 1 is lerped
        // to an unwrapped position, which SetPosition wraps on every step.
        _update = UUAnimation.NewEaseInOut(0.5f * durationRate, delegate (float d)
        {
            SetPosition(Mathf.Lerp(from, x, d));
        }, delegate (bool finished)
        {
            _update = null;
            if (finished)
            {
                AutoPaging();
                onFinishedMove.Invoke();
            }
        });
        this.Loop(_update);
    }

    void UpdateLayout()
    {
        // Pages are placed at 0, width, 2 × width and so on, starting from the current page. With
        // 4 pages and _pagePosition 3 the order is 3, 0, 1, 2.
        int pageIndex = _pagePosition;
        int countPage = _pages.Count;
        float pageWidth = _rectTransform.sizeDelta.x;

        for (int i = 0; i < countPage; i++)
        {
            _pages[pageIndex % countPage].transform.localPosition = new Vector3(i * pageWidth, 0, 0);
            pageIndex++;
        }
    }

    void SetPosition(float x)
	{
		int countPage = _pages.Count;
		float pageWidth = size.x;
		int prevPagePosition = _pagePosition;

		// Wraps x into the loop. With 3 pages of width 100, x = -50 becomes 250 and x = 320
		// becomes 20.
		if (x < 0)
		{
			x += Mathf.CeilToInt(-x / _contentsWidth) * _contentsWidth;
		}
		else if (x >= _contentsWidth)
		{
			x -= Mathf.FloorToInt(x / _contentsWidth) * _contentsWidth;
		}

		_position = x;
		// x = 250 gives page 2, and the remaining 50 becomes a local offset of -50.
		_pagePosition = ((int)(x / pageWidth)) % countPage;

		x -= (int)(x / pageWidth) * pageWidth;
		_contents.transform.localPosition = new Vector3(-x, 0, 0);

		if (prevPagePosition != _pagePosition)
		{
			UpdateLayout();
			onChangePagePosition.Invoke();
		}
	}

	// ==========================================================
	public void OnPointerClick(PointerEventData eventData) { }
	public void OnPointerDown(PointerEventData eventData) { }
	public void OnCancel(BaseEventData eventData) { }
	public void OnPointerUp(PointerEventData eventData) { }
	// ==========================================================

	public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isMovable)
        {
            return;
        }

        UUUpdate.Stop(_update);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isMovable)
        {
            return;
        }

        // A rightward drag has a positive delta, which lowers _position toward the earlier page.
        SetPosition(_position - eventData.delta.x);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isMovable)
        {
            return;
        }

        float from = _position;
        float pageWidth = size.x;
        // Snaps to the nearest page, with a duration proportional to the distance, so half a page
        // takes the full 0.5 s. With width 100, _position 230 snaps to 200 at rate 0.6, which
        // takes 0.3 s.
        float to = Mathf.RoundToInt(from / pageWidth) * pageWidth;

        Move(to, Mathf.Abs(to - from) / (pageWidth * 0.5f));
    }
}
