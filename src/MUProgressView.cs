/*
 * Shows a single modal progress indicator loaded from a Resources prefab. The static Show, Hide
 * and progress members all work through one static instance. LoadAndInstantiate first hides any
 * existing view and then records the new one, and setting progress creates a view when none
 * exists. A view fades in its body and a background filter when shown, and when hidden it plays a
 * shrink and fade before destroying its own game object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 進行状況を伝えるUI.
/// </summary>
public class MUProgressView : MUUIWidget
{
	/// <summary>
	/// Full bar width; progress maps 0..1 onto widths 22..264.
	/// </summary>
	private const float barWidthMax = 264f;

	private static MUProgressView _onlyView;

	// エディタから設定するオブジェクト達.
	[SerializeField] protected MUUIWidget _body;
	[SerializeField] private RectTransform _progressBar;

	// 生成されるオブジェクト達
	private MUUIWidget _disableFilter;

	/// <summary>
	/// このUIが、隠されたか.
	/// </summary>
	private bool _hide;

	#region public 静的メソッド群

	/// <summary>
	/// インスタンス化を行う.
	/// </summary>
	public static MUProgressView LoadAndInstantiate()
	{
		GameObject prefab = Resources.Load<GameObject>("UI/MUUIProgressView");
		MUProgressView view;

		if (prefab != null)
		{
			GameObject go = Instantiate(prefab);
			view = go.GetComponent<MUProgressView>();

			// Weltavanの、ダイアログ用の親が既に見つかっていれば、そこを生成した親にする
			GameObject dialogRoot = MUScene.dialogRoot;

			// 存在しなければ、キャンバスを検索して、親に設定.
			if (dialogRoot == null)
			{
				Canvas canvas = FindObjectOfType<Canvas>();

				if (canvas != null)
				{
					dialogRoot = canvas.gameObject;
				}
			}

			// 親に設定した物のレイヤーを継承して反映させる.
			if (dialogRoot != null)
			{
				// Copies the parent's layer onto every object ActionForAll visits, so the view
				// shares the layer of its new parent.
				view.ActionForAll(o =>
				                  {
					o.layer = dialogRoot.gameObject.layer;
				});
				
				// Passing false for worldPositionStays keeps the prefab's local position, rotation
				// and scale relative to the new parent.
				go.transform.SetParent(dialogRoot.transform, false);
			}
		}
		else
		{
			view = null;
		}
		
		// Runs before _onlyView is replaced, so any previous view plays its hide animation and is
		// destroyed rather than being left without a reference.
		Hide();

		_onlyView = view;

		return view;
	}

	/// <summary>
	/// 表示されていない場合に、表示する.
	/// </summary>
	public static void Show(Action onDidShow = null)
	{
		if (_onlyView != null)
		{
			return;
		}

		MUProgressView view = LoadAndInstantiate();
		view.PlayShow(onDidShow);
	}
	
	/// <summary>
	/// ダイアログを隠す.
	/// </summary>
	public static void Hide()
	{
		if (_onlyView != null)
		{
			_onlyView.PlayHide();
			_onlyView = null;
		}
	}

	/// <summary>
	/// 表示されているかどうか.
	/// </summary>
	public static bool shownProgress
	{
		get { return _onlyView != null; }
	}

	/// <summary>
	/// プログレスの進捗値を操作する.
	/// </summary>
	public static float progress
	{
		// Reads the bar width as a fraction of 264, so a width of 132 reads as 0.5.
		get { return _onlyView != null ? _onlyView._progressBar.sizeDelta.x / barWidthMax : 0f; }
		set
		{
			if (_onlyView == null)
			{
				Show();
			}
			
			if(_onlyView != null)
			{
				// Mathf.Lerp clamps value to 0..1. A value of 0 gives width 22, 0.5 gives 143 and
				// 1 gives 264.
				_onlyView._progressBar.SetWidth(Mathf.Lerp (22f, barWidthMax, value));
			}
		}
	}
	#endregion

	#region protected メソッド群

	protected virtual void Awake()
	{
		// The filter must exist before Reset runs, because Reset sets its alpha to zero.
		AddBGFilter();
		Reset();
	}

	protected virtual void Reset()
	{
		_body.alpha = 0f;
		_body.transform.localScale = Vector3.zero;
		_disableFilter.alpha = 0f;
	}

	private void AddBGFilter()
	{
		GameObject prefab = Resources.Load<GameObject>("Dialog/MUDialogBGFilter");
		
		if (prefab != null)
		{
			_disableFilter = this.AddChild<MUUIWidget>(prefab);
			_disableFilter.transform.SetSiblingIndex(0);
		}
	}

	/// <summary>
	/// Animates the body scale from its current value to one with a bounce, fades the body alpha to
	/// 1 and raises the filter alpha to a quarter. onDidShow is called from the completion
	/// callback.
	/// </summary>
	protected void PlayShow(Action onDidShow)
	{
		Transform target = _body.gameObject.transform;
		float time = 0.2f;

		UUUpdates updates = new UUUpdates();

		updates.Play(
			new List<UUUpdate>{
				UUUpdateQueues.New(
					UUStandardAnimation.GetBounce(0.4f, target.localScale, Vector3.one,
				                              delegate (Vector3 value) {
					target.localScale = value;
				},
				                              time),
					null
				),
				
				UUStandardAnimation.GetLinear(0.1f, 0.05f,
				                              _body.alpha, 1f,
				                              delegate (float value) {
					_body.alpha = value;
				}),
				
				UUStandardAnimation.GetLinear(0.4f, 
				                              0f, 0f, 1f,
				                              delegate (float value) {
					_disableFilter.alpha = value * 0.25f;
				})
			},
			delegate(bool finished) {
				if(onDidShow!=null)
				{
					onDidShow();
				}
				return;
			}
			);

		// Loop is handed a step that advances the tweens by each frame's delta time.
		this.Loop(() => updates.Update(Time.deltaTime), true);
	}

	protected void PlayHide()
	{
		// The flag makes repeated hides play only one animation and only one Destroy.
		if (_hide)
		{
			return;
		}

		_hide = true;

		Transform target = _body.gameObject.transform;
		
		UUUpdates updates = new UUUpdates();
		
		updates.Play(
			new List<UUUpdate>{
				UUStandardAnimation.GetEaseInOut(0.3f,
				                              target.localScale, Vector3.zero,
				                              delegate (Vector3 value) {
					target.localScale = value;
				}),
				
				UUStandardAnimation.GetLinear(0.1f, 0.05f,
				                              _body.alpha, 0f,
				                              delegate (float value) {
					_body.alpha = value;
				}),
				
				UUStandardAnimation.GetLinear(0.3f, 
				                              0f, 0f, 1f,
				                              delegate (float value) {
					_disableFilter.alpha = value * 0.25f;
				})
			},
			delegate(bool updated) {
				// Destroying the game object removes the view when the completion callback runs.
				OnHideComplete();
			});
		
		this.Loop(() => updates.Update(Time.deltaTime), true);
	}

	private void OnHideComplete()
	{
		Destroy(gameObject);
	}

	#endregion
}
