/*
 * One row of the how-to list. HowtoInfo is read by key with text, tips and movie url, and it
 * carries events that the row's two buttons raise. Each button is shown only when its field is
 * non-empty. The click handlers look up the row's info when pressed, so reused rows raise the
 * events of the info they currently show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 遊び方の一行. TIPSボタンと動画ボタンを持つ.
/// </summary>
public class MUDCHowtoItemView : MUUIListItemView
{
	/// <summary>
	/// 遊び方の項目. tipsはMUTutorialSlide.SlideTypeの名前、movieUrlは動画のURL.
	/// </summary>
	[Serializable]
	public class HowtoInfo : MUUIListItemView.Info
	{
		private string _tips;
		private string _movieUrl;

		public event Action onTips;
		public event Action onMovie;

		public string tips { get { return _tips; } }
		public string movieUrl { get { return _movieUrl; } }

		/// <summary>
		/// Callers can drop all handlers before subscribing again, so repeated setups do not fire a
		/// handler twice.
		/// </summary>
		public void ClearEvents()
		{
			onTips = null;
			onMovie = null;
		}

		internal void InvokeTips()
		{
			if (onTips != null) onTips();
		}

		internal void InvokeMovie()
		{
			if (onMovie != null) onMovie();
		}

		protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
		{
			proc.Property("text", ref _text);
			proc.Property("tips", ref _tips);
			proc.Property("movieUrl", ref _movieUrl);
		}
	}

	[SerializeField]
	private Button _tipsButton;
	[SerializeField]
	private Button _movieButton;

	void Awake()
	{
		_tipsButton.onClick.AddListener(() => {
			var howtoInfo = info as HowtoInfo;
			if (howtoInfo != null) howtoInfo.InvokeTips();
		});
		_movieButton.onClick.AddListener(() => {
			var howtoInfo = info as HowtoInfo;
			if (howtoInfo != null) howtoInfo.InvokeMovie();
		});
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();
		var howtoInfo = info as HowtoInfo;
		_tipsButton.SetActive(howtoInfo != null && !string.IsNullOrEmpty(howtoInfo.tips));
		_movieButton.SetActive(howtoInfo != null && !string.IsNullOrEmpty(howtoInfo.movieUrl));
	}
}
