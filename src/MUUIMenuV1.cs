/*
 * Drives an in-game menu overlay: resource info panels, a back button that takes the place of a
 * left-side group, menu and config buttons chosen by mode, a footer of scene-change buttons, and a
 * dimming cover behind the footer. The public properties apply state instantly, while the
 * SetActive methods fade by default. Visibility flags are cached in fields and compared before
 * acting, so repeated calls with the same value do nothing. Footer transitions share one loop
 * handle, so starting a new one cancels the previous one. Start must run before the buttons
 * respond, because it wires every click listener.
 */
using UnityEngine;
using System.Collections.Generic;
using PRITALIX;
using UnityEngine.Events;
using PRITALIX.AssetBundle;

public class MUUIMenuV1 : MonoBehaviour
{
	/// <summary>
	/// None hides the menu and config buttons and forces the footer closed. Menu shows only the
	/// menu button and leaves the footer as it is. Config shows the config button and forces the
	/// footer open.
	/// </summary>
	public enum Mode
	{
		None = -1,
		Menu = 0,
		Config = 1
	}

	[SerializeField] private UUAlphaAnimation _leftGroup;
	[SerializeField] private UUHorizontalLineupGroup _status;
	[SerializeField] private UUAlphaAnimation _enneInfo;
	[SerializeField] private UUAlphaAnimation _ticketInfo;
	[SerializeField] private UUAlphaAnimation _tacaratInfo;
	[SerializeField] private UUAlphaAnimation _lessonInfo;
	[SerializeField] private MUUIHiddenButton _goBackButton;
	[SerializeField] private MUUIHiddenButton _menuButton;
	[SerializeField] private MUUIHiddenButton _configButton;
	[SerializeField] private MUUIHiddenButton _homeButton;
	[SerializeField] private MUUIHiddenButton _charaButton;
	[SerializeField] private MUUIHiddenButton _storyButton;
	[SerializeField] private MUUIHiddenButton _costumeButton;
	[SerializeField] private MUUIHiddenButton _shopButton;
	[SerializeField] private MUUIButton _enneAddButton;
	[SerializeField] private MUUIButton _ticketAddButton;
	[SerializeField] private MUUIButton _tacaratAddButton;
	[SerializeField] private MUUIButton _lessonAddButton;
	[SerializeField] private UnityEngine.UI.Image _darkCover;
    
	/// <summary>
	/// This is the footer's logical state, not read back from the buttons. SetActiveFooter compares
	/// against it to skip no-op calls.
	/// </summary>
	private bool _isActiveFooter;
	
	/// <summary>
	/// This flag is only read when the footer opens with animation, to decide whether the cover
	/// object is activated. Setting it changes nothing on screen by itself.
	/// </summary>
	private bool _isActiveDarkCover;

	private bool _isActiveGoBackButton;

	/// <summary>
	/// This field starts at the enum default of 0, which is Menu, not None. Assigning Menu before
	/// any other mode is therefore a no-op.
	/// </summary>
	private Mode _mode;

	/// <summary>
	/// This handle belongs to the running footer animation loop. It is removed before a new loop
	/// starts, so opening and closing animations never step together.
	/// </summary>
	private UULoopHandle _footerAnimation;

	#region [Process]

	/// <summary>
	/// The setter routes through SetActiveGoBackButton with animation off, so the back button and
	/// the left group switch instantly.
	/// </summary>
	public bool isActiveGoBackButton
	{
		set
		{
			this.SetActiveGoBackButton(value, false);
		}
		get { return _isActiveGoBackButton; }
	}

	/// <summary>
	/// The getter reads the panel's own isShown instead of a cached flag, unlike
	/// isActiveGoBackButton.
	/// </summary>
	public bool isActiveEnneInfo
	{
		set
		{
			this.SetActiveEnneInfo(value, false);
		}
		get { return _enneInfo.isShown; }
	}

	public bool isActiveTicketInfo
	{
		set
		{
			this.SetActiveTicketInfo(value, false);
		}
		get { return _ticketInfo.isShown; }
	}

	public bool isActiveTacaratInfo
	{
		set
		{
			this.SetActiveTacaratInfo(value, false);
		}
		get { return _tacaratInfo.isShown; }
	}

	public bool isActiveLessonInfo
	{
		set
		{
			this.SetActiveLessonInfo(value, false);
		}
		get { return _lessonInfo.isShown; }
	}

	public Mode mode
	{
		set
		{
			this.SetMode(value, false);
		}
		get { return _mode; }
	}

	/// <summary>
	/// This exposes the button's event so callers can add handlers. For home, chara, story, costume
	/// and shop, Start also attaches a scene change, so both run on click.
	/// </summary>
	public UnityEvent onGoBack
	{
		get { return _goBackButton.onClick; }
	}

	public UnityEvent onHome
	{
		get { return _homeButton.onClick; }
	}

	public UnityEvent onChara
	{
		get { return _charaButton.onClick; }
	}

	public UnityEvent onStory
	{
		get { return _storyButton.onClick; }
	}

	public UnityEvent onCostume
	{
		get { return _costumeButton.onClick; }
	}

	public UnityEvent onShop
	{
		get { return _shopButton.onClick; }
	}

	public bool isActiveFooter
	{
		get { return _isActiveFooter; }
	}

	public bool isActiveDarkCover
	{
        get { return _isActiveDarkCover; }
        set { _isActiveDarkCover = value; }
	}

	private void Start()
	{
		// The cached flag is seeded from the button's actual visibility, so the first
		// SetActiveGoBackButton call compares against the real state.
		_isActiveGoBackButton = _goBackButton.isShown;

		_menuButton.onClick.AddListener(new UnityAction(this.OnClickMenu));
		_configButton.onClick.AddListener(new UnityAction(this.OnConfig));
		_homeButton.onClick.AddListener(new UnityAction(this.OnHome));
		_charaButton.onClick.AddListener(new UnityAction(this.OnChara));
		_storyButton.onClick.AddListener(new UnityAction(this.OnStory));
		_costumeButton.onClick.AddListener(new UnityAction(this.OnCostume));
		_shopButton.onClick.AddListener(new UnityAction(this.OnShop));
		_enneAddButton.onClick.AddListener(new UnityAction(this.OnEnneAdd));
		_ticketAddButton.onClick.AddListener(new UnityAction(this.OnTicketAdd));
		_tacaratAddButton.onClick.AddListener(new UnityAction(this.OnTacaratAdd));
		_lessonAddButton.onClick.AddListener(new UnityAction(this.OnLessonAdd));
	}

	public void UpdateLayout()
	{
		_status.UpdateLayout();
	}

	#endregion

	#region [Events]

	private void OnHome()
	{
		MUGame.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar);
	}

	private void OnChara()
	{
		MUGame.ChangeScene(MUSceneID.CastSetting, MUSceneTransitionType.QuickStar);
	}

	private void OnStory()
	{
		MUGame.ChangeScene(MUSceneID.Story, MUSceneTransitionType.QuickStar);
	}

	private void OnCostume()
	{
		MUGame.ChangeScene(MUSceneID.CreateCostume, MUSceneTransitionType.QuickStar);
	}

	private void OnShop()
	{
		MUGame.ChangeScene(MUSceneID.Shop, MUSceneTransitionType.QuickStar);
	}
	
	/// <summary>
	/// The four add buttons currently only write a debug log entry.
	/// </summary>
	private void OnEnneAdd()
	{
		Debug.Log(UUDebug.ToLog(string.Empty));
	}

	private void OnTicketAdd()
	{
		Debug.Log(UUDebug.ToLog(string.Empty));
	}

	private void OnTacaratAdd()
	{
		Debug.Log(UUDebug.ToLog(string.Empty));
	}

	private void OnLessonAdd()
	{
		Debug.Log(UUDebug.ToLog(string.Empty));
	}

	#endregion

	#region [Process]

	/// <summary>
	/// With animation, the panel's alpha fades to 1 or 0 over 0.3 s. Without it, the panel is shown
	/// or hidden at once. Unlike the back button, there is no change check here.
	/// </summary>
	public void SetActiveLessonInfo(bool value, bool animation = true)
	{
		if (animation)
		{
			_lessonInfo.Fade(this, value ? 1f : 0f, 0.3f);
		}
		else
		{
			_lessonInfo.isShown = value;
		}
	}

	public void SetActiveEnneInfo(bool value, bool animation = true)
	{
		if (animation)
		{
			_enneInfo.Fade(this, value ? 1f : 0f, 0.3f);
		}
		else
		{
			_enneInfo.isShown = value;
		}
	}

	public void SetActiveTicketInfo(bool value, bool animation = true)
	{
		if (animation)
		{
			_ticketInfo.Fade(this, value ? 1f : 0f, 0.3f);
		}
		else
		{
			_ticketInfo.isShown = value;
		}
	}

	public void SetActiveTacaratInfo(bool value, bool animation = true)
	{
		if (animation)
		{
			_tacaratInfo.Fade(this, value ? 1f : 0f, 0.3f);
		}
		else
		{
			_tacaratInfo.isShown = value;
		}
	}
	
	/// <summary>
	/// The back button and the left group are mutually exclusive: showing one hides the other.
	/// Nothing happens unless the value differs from the cached flag.
	/// </summary>
	public void SetActiveGoBackButton(bool value, bool animation = true)
	{
		if (_isActiveGoBackButton != value)
		{
			_isActiveGoBackButton = value;
			if (animation)
			{
				UpdateActiveGoBackButton();
			}
			else
			{
				_goBackButton.isShown = _isActiveGoBackButton;
				_leftGroup.isShown = !_isActiveGoBackButton;
			}
		}
	}
	
	/// <summary>
	/// The steps run in order. Showing fades the left group out first and reveals the back button
	/// only after that fade reports finished. Hiding runs the reverse. If the first step is
	/// interrupted, the second one never runs.
	/// </summary>
	private void UpdateActiveGoBackButton()
	{
		if (_isActiveGoBackButton)
		{
			_leftGroup.Fade(this, 0f, 0.3f, delegate(bool finished)
			{
				if (finished)
				{
					_goBackButton.Show(true, true, null);
				}
			});
		}
		else
		{
			_goBackButton.Show(false, true, delegate(bool finished)
			{
				if (finished)
				{
					_leftGroup.Fade(this, 1f, 0.3f, null);
				}
			});
		}
	}

	/// <summary>
	/// The public mode property always passes false here, so only internal callers get animated
	/// mode changes.
	/// </summary>
	private void SetMode(Mode value, bool animation = true)
	{
		if (_mode != value)
		{
			_mode = value;
			switch (_mode)
			{
			case Mode.None:
				_menuButton.Show(false, animation, null);
				_configButton.Show(false, animation, null);
				this.SetActiveFooter(false, animation);
				break;
			case Mode.Menu:
				_menuButton.Show(true, animation, null);
				_configButton.Show(false, animation, null);
				break;
			case Mode.Config:
				_menuButton.Show(false, animation, null);
				_configButton.Show(true, animation, null);
				this.SetActiveFooter(true, animation);
				break;
			}
		}
	}

	public void SetActiveFooter(bool value, bool animation = true)
	{
		if (_isActiveFooter != value)
		{
			_isActiveFooter = value;
			if (animation)
			{
				UpdateActiveFooter();
			}
			else
			{
				_homeButton.isShown = value;
				_charaButton.isShown = value;
				_storyButton.isShown = value;
				_costumeButton.isShown = value;
				_shopButton.isShown = value;
			}
		}
	}

	/// <summary>
	/// On open, the story button shows at once. The cover alpha then fades linearly from its
	/// current value to 0.5 over 0.5 s, alongside a queue that reveals chara and costume after a
	/// 0.02 s wait, then home and shop after a 0.05 s wait. Closing mirrors this: home and shop
	/// hide first, and story hides last.
	/// </summary>
	private void UpdateActiveFooter()
	{
		UUUpdates animation;

		UULoopHandle.Remove(ref _footerAnimation);
		
		if (_isActiveFooter)
		{
			_storyButton.Show(true, true, null);

			// The cover object is activated only when the flag is set, but the alpha fade below
			// runs either way.
			if (_isActiveDarkCover)
			{
				_darkCover.gameObject.SetActive(true);
			}

			animation = UUUpdates.New(new List<UUUpdate>()
			{
				UUStandardAnimation.GetLinear(0.5f, _darkCover.color.a, 0.5f, delegate (float v)
			    {
				    _darkCover.SetAlpha(v);
			    }),

				UUUpdateQueues.New(new List<UUUpdate>()
				{
					UUUpdateWaitAction.New(0.02f, delegate()
					{
						_charaButton.Show(true, true, null);
						_costumeButton.Show(true, true, null);
					}),
					UUUpdateWaitAction.New(0.05f, delegate()
					{
						_homeButton.Show(true, true, null);
						_shopButton.Show(true, true, null);
					})
				}),
			});
		}
		else
		{
			_homeButton.Show(false, true, null);
			_shopButton.Show(false, true, null);

			animation = UUUpdates.New(new List<UUUpdate>()
			{
				UUStandardAnimation.GetLinear(0.5f, _darkCover.color.a, 0f, delegate(float v)
				{
					_darkCover.SetAlpha(v);
				}, delegate(bool finished)
				{
					// When the closing fade ends, the cover is deactivated whether or not the fade
					// finished.
					_darkCover.gameObject.SetActive(false);
				}),

				UUUpdateQueues.New(new List<UUUpdate>()
				{
					UUUpdateWaitAction.New(0.02f, delegate()
					{
						_charaButton.Show(false, true, null);
						_costumeButton.Show(false, true, null);
					}),
					UUUpdateWaitAction.New(0.05f, delegate()
					{
						_storyButton.Show(false, true, null);
					}),
				}),
			});
		}
		
		// The combined animation is stepped with each frame's delta time. The handle is stored so
		// the next call can remove it.
		_footerAnimation = this.Loop(delegate()
		{
			return animation.Update(Time.deltaTime);
		});
	}
    
	private void OnConfig()
	{
	}

	private void OnClickMenu()
	{
		// The menu button toggles the footer with animation.
		this.SetActiveFooter(!_isActiveFooter);
	}

	#endregion
}
