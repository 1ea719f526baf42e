/*
 * Runs the costume gacha result show for a list of items, which Init must fill before any
 * animation step runs. `_loop` indexes the current item. Feathers spawn first, one per item, and
 * then trigger "close". OnCompleteClose picks the curtain, cut-in and sound for item `_loop` and
 * triggers "open". OnStartWord shows that item's text and plays its voice, and OnStartResult
 * reveals the item and advances `_loop`. Once every item has been shown, the next OnCompleteClose
 * sets `isFinish`.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class MUCostumeGachaCompletionManager : MonoBehaviour
{

	public Animator animator;

	public Image _fadeImage;
	public GameObject iconCanvas;//icon用のcanvas
	public GameObject characterCamera;//chara表示用のcamera
	public GameObject featherCanvas;
	public GameObject featherPrefab;
	public GameObject curtainCanvas;
	public Image[] curtainImages;
	public Sprite[] curtainSprites_1;
	public Sprite[] curtainSprites_2;
	public Sprite[] curtainSprites_3;
	public Text[] texts;
	public Image[] cutinImages;
	public GameObject bgStage;
	public GameObject spotlightTopCanvas;//スポットライト点けっぱのやつ

	public MUActorController animController;
	public MUItemIcon itemIcon;

	[SerializeField]
	Color[] colors;


	public bool isFinish;
	public AudioClip se_normal;
	public AudioClip se_special;
	public AudioClip se_open;
	private AudioClip _se;

	private List<MUCostumeGachaItemData> _items;
	private List<bool> _isUpgrade;
	private int _loop;
	private float _bgmVolume;

	[SerializeField]
	Image _bg;
	[SerializeField]
	Image _bgBack;

	[SerializeField]
	UnityEngine.ParticleSystemRenderer smoke;
	[SerializeField]
	UnityEngine.ParticleSystemRenderer circle;
	[SerializeField]
	UnityEngine.ParticleSystemRenderer cross;
	[SerializeField]
	UnityEngine.ParticleSystemRenderer kirakira;
	[SerializeField]
	UnityEngine.ParticleSystemRenderer smoke_2;
	[SerializeField]
	UnityEngine.ParticleSystemRenderer dust;
	[SerializeField]
	UnityEngine.ParticleSystemRenderer circle_red;
	[SerializeField]
	UnityEngine.ParticleSystemRenderer circle_green;
	[SerializeField]
	UnityEngine.ParticleSystemRenderer circle_blue;
	[SerializeField]
	UnityEngine.ParticleSystemRenderer smoke_3;
	[SerializeField]
	UnityEngine.ParticleSystemRenderer smoke_4;
	[SerializeField]
	UnityEngine.GameObject spotlight_1;
	[SerializeField]
	UnityEngine.GameObject spotlight_2;
	[SerializeField]
	UnityEngine.GameObject spotlight_3;
	[SerializeField]
	UnityEngine.GameObject ligthBurst;
	[SerializeField]
	UnityEngine.GameObject flare_1;
	[SerializeField]
	UnityEngine.GameObject flare_2;
	[SerializeField]
	UnityEngine.GameObject flare_3;
	[SerializeField]
	UnityEngine.GameObject flare_4;
	[SerializeField]
	UnityEngine.GameObject spotlight_bronze;
	[SerializeField]
	UnityEngine.GameObject spotlight_silver;
	[SerializeField]
	UnityEngine.GameObject spotlight_gold;
	[SerializeField]
	UnityEngine.GameObject spotlight_rainbow;
	[SerializeField]
	UnityEngine.GameObject ligthBurst_2;

#region Initialize

	/// <summary>
	/// Copies the items and draws one upgrade flag per item. `Random.Range(0,100)` returns 0 to 99,
	/// so `&gt; 50` is true for 51 to 99, which is 49 chances in 100.
	/// </summary>
	public void Init(MUCostumeGachaItemData[] items)
	{
		_items = new List<MUCostumeGachaItemData>();
		_isUpgrade = new List<bool>();
		_loop = 0;

		for (int i = 0; i < items.Length; i++) {
			_items.Add(items[i]);
			_isUpgrade.Add(UnityEngine.Random.Range(0,100) > 50);
		}
	}

	/// <summary>
	/// Resets `_loop` and adds five items built with the parameterless constructor, which uses the
	/// first owned costume and the placeholder texts.
	/// </summary>
	public void InitTest()
	{
		_items = new List<MUCostumeGachaItemData>();
		_loop = 0;

		for (int i = 0; i < 5; i++) {
			_items.Add(new MUCostumeGachaItemData());
		}
	}

#endregion



#region Unity


	void Start()
	{
		MUGameManager.instance.UpdateResolution(gameObject,true);
		HideItem();
		// The curtain stays hidden until OnCompleteClose shows it for an item.
		curtainCanvas.SetActive(false);
	}



	void Update()
	{
		// A click is forwarded as "touch" only while the base layer is in the result or show
		// state, so clicks during the curtain and feather steps are ignored.
		if (Input.GetMouseButtonDown(0)) {
			var animInfo = animator.GetCurrentAnimatorStateInfo(0);
			if (animInfo.nameHash == Animator.StringToHash("Main.result")||
				animInfo.nameHash == Animator.StringToHash("Main.show")) {
				SetTrigger("touch");
			}
		}
	}

	private void SetTrigger(string value)
	{
		animator.SetTrigger(value);
	}

	/// <summary>
	/// Rarity 4 uses sprite set 3, rarity 3 uses set 2, and anything else uses set 1. Each sprite
	/// array needs at least as many entries as `curtainImages`.
	/// </summary>
	void UpdateCurtain(int rarity)
	{
		Sprite[] sprites;
		if (rarity == 4) {
			sprites = curtainSprites_3;
		} else if (rarity == 3) {
			sprites = curtainSprites_2;
		} else {
			sprites = curtainSprites_1;
		}
		for (int i = 0; i < curtainImages.Length; i++) {
			curtainImages[i].sprite = sprites[i];
		}
	}

	void UpdateCutin(Sprite cutin)
	{
		for (int i = 0; i < cutinImages.Length; i++) {
			cutinImages[i].sprite = cutin;
		}
	}

	void UpdateText()
	{
		// Besides the text, this sets the actor's appearance from the current item. The item's
		// `texts` needs at least `texts.Length` entries.
		var element = new MUActorAppearance.Elements(_items[_loop].costumeData.appearanceId);
		element.chara = _items[_loop].costumeData.actorid;
		animController.appearance = element;
		for (int i = 0; i < texts.Length; i++) {
			texts[i].text = string.Empty;
			texts[i].text = _items[_loop].texts[i];
		}
	}

	void StartVoice()
	{
		// Halves the BGM while the voice plays, then restores it after the clip length. For
		// example, a volume of 0.8 drops to 0.4 and then returns to 0.8. The voice's length is
		// read when the queue is built, so the current item needs a voice clip.
		_bgmVolume = 0;
		this.Loop(UUUpdateQueues.New(new List<UUUpdate> {
			UUUpdateWait.New(0, (finished) => {
				animator.SetBool("isPlayingVoice", true);
				MUGameManager.instance.PlayVoiceOneShot(_items[_loop].voice, 1);
				_bgmVolume = MUGameManager.instance.audioBGM.volume;
				MUGameManager.instance.audioBGM.volume = _bgmVolume == 0 ? 0 : _bgmVolume / 2;
			}),
			UUUpdateWait.New(_items[_loop].voice.length, (finished) => {
				animator.SetBool("isPlayingVoice", false);
				MUGameManager.instance.audioBGM.volume = _bgmVolume;
			})
		}));
	}
	/// <summary>
	/// `_se` was chosen in OnCompleteClose: the special sound when the item has a cut-in, the
	/// normal one otherwise.
	/// </summary>
	void StartResultSE()
	{
		MUGameManager.instance.PlaySEOneShot(_se, 1f);
	}
	void StartOpenSE()
	{
		MUGameManager.instance.PlaySEOneShot(se_open, 1f);
	}

#endregion



#region hideアイテム
	/// <summary>
	/// Hides both ways of showing an item, the icon and the character stage, so UpdateItem can
	/// enable just one of them.
	/// </summary>
	void HideItem()
	{
		iconCanvas.SetActive(false);
		characterCamera.SetActive(false);
		bgStage.SetActive(false);
		spotlightTopCanvas.SetActive(false);
	}

	void UpdateItem()
	{
		// Rarity 4 shows the costumed character through the character camera on the stage. Lower
		// rarities show an icon with that many stars instead.
		if (_items[_loop].costumeData.rarity == 4) {
			characterCamera.SetActive(true);
			bgStage.SetActive(true);
			spotlightTopCanvas.SetActive(true);

			var element = new MUActorAppearance.Elements(_items[_loop].costumeData.appearanceId);
			element.chara = _items[_loop].costumeData.actorid;
			animController.appearance = element;
		}else {
			iconCanvas.SetActive(true);
			itemIcon.SetStar(_items[_loop].costumeData.rarity);
			itemIcon.SetCostumeIconForAppearanceID(_items[_loop].costumeData.appearanceId);
			itemIcon.SetEffectImageEnable(false);
		}
	}
#endregion


	/// <summary>
	/// Starts a one-second alpha tween from 0 to 1 on the fade image and returns twice that
	/// duration, 2 seconds.
	/// </summary>
	public float FadeOout()
	{
		float duration = 1f;
		uTools.uTweenAlpha.Begin(_fadeImage.gameObject, duration, 0, 0, 1);
		return duration * 2;
	}
#region 羽
	void StartFeather()
	{
		//スポットライト点ける
		spotlightTopCanvas.SetActive(true);
		StartCoroutine("StartFeatherCoroutine");
	}

	IEnumerator StartFeatherCoroutine()
	{
		// Spawns one feather per item, 0.3 s apart, at a random local offset of up to 150 on each
		// axis, and triggers "close" 3.2 s after the last one. With five items, "close" fires
		// about 4.7 s after the start. A rarity-4 item whose upgrade flag is set gets a rarity-3
		// feather.
		for (int i = 0; i < _items.Count; i++) {
			var feather = Instantiate(featherPrefab);
			int rarity = _items[i].costumeData.rarity;
			int _rarity = (rarity == 4 && _isUpgrade[i]) ? 3 : rarity;
			feather.GetComponent<MUCostumeGachaFeather>().Init(_rarity);
			// The position is set after re-parenting, so it is relative to the feather canvas.
			feather.transform.parent = featherCanvas.transform;
			feather.transform.localPosition = new Vector3(UnityEngine.Random.Range(-150,150),UnityEngine.Random.Range(-150,150),0);
			yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForSeconds(3.2f);
		SetTrigger("close");
	}
#endregion

	void OnCompleteClose()
	{
		// `_loop` equals the item count once OnStartResult has run for the last item.
		if (_loop < _items.Count) {
			int rarity = _items[_loop].costumeData.rarity;
			// The animator receives the real rarity, while the curtain uses the lowered one. An
			// upgraded rarity-4 item therefore opens behind a rarity-3 curtain.
			int _rarity = (rarity == 4 && _isUpgrade[_loop]) ? 3 : rarity;
			animator.SetInteger("rarity",rarity);
			UpdateCurtain(_rarity);
			HideItem();
			curtainCanvas.SetActive(true);
			// A null cut-in selects the normal sound and turns the cut-in branch off.
			if (_items[_loop].cutin == null) {
				animator.SetBool("isCutin",false);
				_se = se_normal;
			}else {
				animator.SetBool("isCutin",true);
				_se = se_special;
				UpdateCutin(_items[_loop].cutin);
			}
			SetTrigger("open");
		}else {
			isFinish = true;
		}
	}

	void OnStartWord()
	{
		UpdateText();
		StartVoice();
	}

	void OnStartResult()
	{
		UpdateItem();
		// Advancing after UpdateItem means the next OnCompleteClose prepares the following item.
		// UpdateText and StartVoice must already have run for this item.
		_loop++;
	}


#region スキップ
	public void Skip()
	{
		// This only sets the finish flag. It does not stop the animator or the running coroutine.
		isFinish = true;
	}
	public void SetBG(Sprite sp)
	{
		_bg.sprite = sp;
	}
	public void SetBGBack(Sprite sp)
	{
		// The back background is optional, so a missing reference is skipped.
		if (_bgBack != null)
			_bgBack.sprite = sp;
	}
#endregion


#region エフェクト

	/// <summary>
	/// Assigns shaders by name when the object wakes. If Shader.Find finds nothing, the existing
	/// shader is left unchanged.
	/// </summary>
	void Awake()
	{
		ConnectShader(smoke, "Mobile/Particles/Additive");
		ConnectShader(circle, "Mobile/Particles/Additive");
		ConnectShader(cross, "Mobile/Particles/Additive");
		ConnectShader(kirakira, "Mobile/Particles/Additive");
		ConnectShader(smoke_2, "Mobile/Particles/Additive");
		ConnectShader(dust, "Mobile/Particles/Additive");
		ConnectShader(circle_red, "Particles/Additive (Soft)");
		ConnectShader(circle_green, "Particles/Additive (Soft)");
		ConnectShader(circle_blue, "Particles/Additive (Soft)");
		ConnectShader(smoke_3, "Mobile/Particles/Additive");
		ConnectShader(smoke_4, "Mobile/Particles/Additive");
		ConnectShader(spotlight_1, "Mobile/Particles/Additive");
		ConnectShader(spotlight_2, "Mobile/Particles/Additive");
		ConnectShader(spotlight_3, "Mobile/Particles/Additive");
		ConnectShader(ligthBurst, "Mobile/Particles/Additive");
		ConnectShader(flare_1, "Particles/Additive");
		ConnectShader(flare_2, "Particles/Additive");
		ConnectShader(flare_3, "Particles/Additive");
		ConnectShader(flare_4, "Particles/Additive");
		ConnectShader(spotlight_bronze, "Mobile/Particles/Additive");
		ConnectShader(spotlight_silver, "Mobile/Particles/Additive");
		ConnectShader(spotlight_gold, "Mobile/Particles/Additive");
		ConnectShader(spotlight_rainbow, "Mobile/Particles/Additive");
		ConnectShader(ligthBurst_2, "Mobile/Particles/Additive");
	}

	void ConnectShader(ParticleSystemRenderer psr, string shaderName)
	{
		var mat = psr.material;
		if (mat != null) {
			var shader = Shader.Find(shaderName);
			if (shader) {
				psr.material.shader = shader;
			}
		}
	}

	void ConnectShader(GameObject obj, string shaderName)
	{
		// Each GameObject passed in needs an Image component, because its material is read
		// directly.
		var mat = obj.GetComponent<Image>().material;
		if (mat != null) {
			var shader = Shader.Find(shaderName);
			if (shader) {
				mat.shader = shader;
			}
		}
	}

#endregion

}
