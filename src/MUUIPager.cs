/*
 * Shows one texture at a time in a RawImage and moves to the next page every _pagingSec seconds.
 * AddResourcesRequests swaps in the page list, resets the index and timer, and queues one load per
 * page. Each load callback stores its page's texture and redraws the current page. If the current
 * page has no texture yet, the previous image stays on screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像を一枚ずつ見せるページャー. 読み込んだページを_pagingSec秒ごとに送る.
/// </summary>
public class MUUIPager : MonoBehaviour
{
	/// <summary>
	/// ページの情報. imageUrlはResourcesのパスかURL.
	/// </summary>
	public class PageInfo
	{
		private string _imageUrl;
		private string _category;
		private Texture _texture;

		public PageInfo(string imageUrl, string category)
		{
			_imageUrl = imageUrl;
			_category = category;
		}

		public string imageUrl { get { return _imageUrl; } }
		public Texture texture { get { return _texture; } set { _texture = value; } }
	}

	[SerializeField]
	private RawImage _image;
	[SerializeField]
	private float _pagingSec = 5f;

	private List<PageInfo> _pageInfos = new List<PageInfo>();
	private int _index;
	private float _elapsed;

	/// <summary>
	/// ページ画像の読み込みをrequestsに加える. 読み込めたページから表示される.
	/// </summary>
	public void AddResourcesRequests(List<PageInfo> pageInfos, List<UUResources.IRequest> requests)
	{
		_pageInfos = pageInfos;
		_index = 0;
		_elapsed = 0f;
		foreach (var pageInfo in pageInfos)
		{
			var info = pageInfo;
			requests.Add(new UUResources.Request<Texture>(info.imageUrl, (result) => {
				info.texture = result.asset;
				// This only changes the image if the page now current has a texture, so later
				// pages loading first do not show early.
				ShowPage();
			}, null));
		}
	}

	void Update()
	{
		if (_pageInfos.Count < 2 || _pagingSec <= 0f)
		{
			return;
		}
		_elapsed += Time.deltaTime;
		if (_elapsed >= _pagingSec)
		{
			_elapsed = 0f;
			// Wraps back to the first page after the last one: with 3 pages the index goes 0, 1,
			// 2, 0.
			_index = (_index + 1) % _pageInfos.Count;
			ShowPage();
		}
	}

	private void ShowPage()
	{
		var info = _pageInfos.SafeGet(_index);
		if (info != null && info.texture != null)
		{
			_image.texture = info.texture;
		}
	}
}
