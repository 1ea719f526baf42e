/*
 * Wraps a MUUIPager and fades the whole banner in and out.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ホームのバナー. ページャーにフェードの表示切り替えを加える.
/// </summary>
public class MUUIBanner : MonoBehaviour
{
	[SerializeField]
	private MUUIPager _pager;

	private int _pageCount;

	public int pageCount
	{
		get { return _pageCount; }
	}

	public void AddResourcesRequests(List<MUUIPager.PageInfo> pageInfos, List<UUResources.IRequest> requests)
	{
		// The page count is taken from the infos when requests are queued, before any resource has
		// loaded.
		_pageCount = pageInfos.Count;
		_pager.AddResourcesRequests(pageInfos, requests);
	}

	public void Show(float duration)
	{
		// Show and Hide fade the same alpha component toward 1 or 0.
		gameObject.ForceGetComponent<UUUIAlphaAnimationCanvasGroup>().Fade(1f, duration);
	}

	public void Hide(float duration)
	{
		gameObject.ForceGetComponent<UUUIAlphaAnimationCanvasGroup>().Fade(0f, duration);
	}
}
