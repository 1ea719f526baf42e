/*
 * Profile top canvas. It shows the own user's name, rank and id, the profile comment, the favorite
 * actor, and the ProfileUI block of skills, costume icons and four stat values. Init fills the
 * canvas from a fetched profile and the costume series master list. The manager calls
 * UpdateUserName and UpdateComment after edits, and SetMotion after the favorite actor changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MUProfileTop : MUBaseCanvas {

	[SerializeField]
	private ProfileUI _profile = null;
	[SerializeField]
    private MUActorController _actor = null;
	public MUActorController actor {
		get {
            return this._actor;
		}
        set {
            this._actor = value;
        }
	}

    [SerializeField]
    private Text _userName = null;
	[SerializeField]
	private Text _rank = null;
	[SerializeField]
	private Text _comment = null;

    [SerializeField]
    private InputField _cmt = null;

    [SerializeField]
	private Text _userId = null;

	/// <summary>
	/// Name, rank and id come from the game manager's own user data rather than from pd. The
	/// comment goes into the input field _cmt, not into the _comment text.
	/// </summary>
	public void Init(MUProfileJWData.ProfileData pd, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList,MUActor motion = null) {
		this.UpdateUserName();
		this._cmt.text = pd.comment;
		this._profile.UpdateInfo(pd,seriesList);
	}
	public void UpdateUserName() {
		MUOwnUserData user = MUGameManager.instance.ownUserData;
		this._userName.text = user.name;
		this._rank.text = user.rank.ToString();
		// Shown as "ID:" followed by the id, for example ID:12345.
		this._userId.text = "ID:" + user.userId;
	}
	public void UpdateComment(string newComment) {
		this._cmt.text = newComment;
	}
	public void SetActorAppearance(MUActorAppearance appearance) {
        this._actor.appearance = appearance;
        this._actor.PlayOneShot (MUActor.MotionID.Bow, 1f, 0f, -0.1f, 0f);
	}

	public void SetMotion(int id)
	{
        MUActorAppearances apps = MUGameManager.instance.ownUserData.favoriteActorAppearances;

        // The bow below starts right after GetMotions is called, not inside its callback that
        // applies the override motions.
        MUActor.GetMotions(id,
                result => {
            this._actor.actor.SetOverrideMotions(result);
        });


        this._actor.PlayOneShot (MUActor.MotionID.Bow, 1f, 0f, -0.1f, 0f);
	}

	/// <summary>
	/// A serialized block of inspector references. Its properties read and write the Text
	/// components directly.
	/// </summary>
	[Serializable]
	public class ProfileUI {
		[SerializeField]
		private Text _rhythm = null;
		public string rhythm {
			get {
				return this._rhythm.text;
			}set {
				this._rhythm.text = value;
			}
		}
		[SerializeField]
		private Text _technique;
		public string technique {
			get {
				return this._technique.text;
			}set {
				this._technique.text = value;
			}
		}
		[SerializeField]
		private Text _physical;
		public string physical {
			get {
				return this._physical.text;
			}set {
				this._physical.text = value;
			}
		}
		[SerializeField]
		private Text _charisma;
		public string charisma {
			get {
				return this._charisma.text;
			}set {
				this._charisma.text = value;
			}
		}

		[SerializeField]
		private SkillDetail _singerSkill;

		public SkillDetail singerSkill {
			get {
				return this._singerSkill;
			}
		}

		[SerializeField]
		private SkillDetail _actSkill;

		public SkillDetail actSkill {
			get {
				return this._actSkill;
			}
		}

		[SerializeField]
		private List<MUItemIcon> _iconList;

		public List<MUItemIcon> iconList {
			get {
				return _iconList;
			}
		}

		/// <summary>
		/// Expects one or two costumes. With one costume, its second skill fills the singer slot,
		/// its first skill fills the act slot, and the second icon is hidden. With two, each
		/// costume's first skill is used: the singer skill from the first costume and the act skill
		/// from the second.
		/// </summary>
		public void UpdateInfo(MUProfileJWData.ProfileData pd,MUCostumeSettingJWData.CostumeSettingSeriesList seriesList) {
			bool hasMulti = false;

			if(pd.costumeDataList.Count == 1){
				this._singerSkill.name = pd.costumeDataList[0].skills[1].name;
				this._singerSkill.summary = pd.costumeDataList[0].skills[1].summary;

				this._actSkill.name = pd.costumeDataList[0].skills[0].name;
				this._actSkill.summary = pd.costumeDataList[0].skills[0].summary;


				UUExt.SetActive(iconList[0], true);

				iconList[0].SetCostumeIconForAppearanceID(pd.costumeDataList[0].appearanceId);
				// Each icon opens a costume detail dialog for its own costume entry, which the
				// closure captures.
				iconList[0].button.onClick.AddListener(() => {
					MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
					content.SetContentInMasterData(pd.costumeDataList[0],true);
					MUContentDialog.GetContentDialog().ShowWithButton("衣装詳細",content,()=>{},"閉じる");

				});
				UUExt.SetActive(iconList[1], false);

			}else{
				this._singerSkill.name = pd.costumeDataList[0].skills[0].name;
				this._singerSkill.summary = pd.costumeDataList[0].skills[0].summary;
				this._actSkill.name = pd.costumeDataList[1].skills[0].name;
				this._actSkill.summary = pd.costumeDataList[1].skills[0].summary;

				UUExt.SetActive(iconList[0], true);
				UUExt.SetActive(iconList[1], true);
				iconList[0].SetCostumeIconForAppearanceID(pd.costumeDataList[0].appearanceId);
				iconList[1].SetCostumeIconForAppearanceID(pd.costumeDataList[1].appearanceId);

				iconList[0].button.onClick.AddListener(() => {
					MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
					content.SetContentInMasterData(pd.costumeDataList[0],true);
					MUContentDialog.GetContentDialog().ShowWithButton("衣装詳細",content,()=>{},"閉じる");

				});
				iconList[1].button.onClick.AddListener(() => {
					MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
					content.SetContentInMasterData(pd.costumeDataList[1],true);
					MUContentDialog.GetContentDialog().ShowWithButton("衣装詳細",content,()=>{},"閉じる");

				});

				if(pd.costumeDataList[0].seriesId == pd.costumeDataList[1].seriesId){
					hasMulti = true;
				}
			}

			MUActorData actor = MUGameManager.instance.ownUserData.favoriteActorData;
			MUCostumeSettingJWData.CostumeSettingSeriesListInfo masterSeriesInfo = null;
			// Picks the series entry that matches the first costume's series id. If several match,
			// the last one wins; if none match, masterSeriesInfo stays null.
			foreach(var info in seriesList.result){
				if(info.costumeseriesid == pd.costumeDataList[0].seriesId){
					masterSeriesInfo = info;
				}
			}

			// The stats are computed from the own user's favorite actor data, the profile's
			// favorite-actor costume ids and that series entry, with no star attribute and no
			// event data. They are then shown as text.
			MUOutputStatus.Status attr = new MUOutputStatus.Status(actor, pd.favoriteActor.costumes, masterSeriesInfo,
				MUStarAttr.None, (PRITALIX.JWDataList<MUSelectPerformanceJWData.EventSpecialData>)null);
			this.rhythm = attr.rhythm.ToString();
			this.technique = attr.technique.ToString();
			this.physical = attr.physical.ToString();
			this.charisma = attr.charisma.ToString();
		}
	}

	/// <summary>
	/// Groups a skill's label image, name text and summary text. Active shows or hides the whole
	/// parent object.
	/// </summary>
	[Serializable]
	public class SkillDetail {
		[SerializeField]
		private GameObject _parent;
		[SerializeField]
		private Image _label;
		public Sprite label {
			get {
				return this._label.sprite;
			}
			set {
				this._label.sprite = value;
			}
		}
		[SerializeField]
		private Text _name;
		public string name {
			get {
				return this._name.text;
			}
			set {
				this._name.text = value;
			}
		}

		[SerializeField]
		private Text _summary;
		public string summary {
			get {
				return this._summary.text;
			}
			set {
				this._summary.text = value;
			}
		}

		public void Active(bool isActive) {
			_parent.SetActive(isActive);
		}
	}
}
