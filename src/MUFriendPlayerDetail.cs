/*
 * Fills a detail screen for a friend or follower. The canvas takes either a FriendInfo or a
 * FollowerData record, dresses the shown actor from that record's costume list, hands the same
 * record to the nested ProfileUI, and writes name, level, comment and follow state into its own
 * labels. ProfileUI writes skill names and summaries into two SkillDetail slots and sets up one or
 * two costume icons whose taps open a costume dialog. It also derives four status values from the
 * local player's favourite actor data plus the record's costumes. Each SetFriendInfo overload
 * stores only its own record and sets type to match.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class MUFriendPlayerDetail : MUBaseCanvas {
	
	/// <summary>
	/// Wraps one skill row. The properties read and write the Image and Text components directly,
	/// so nothing is cached and each serialized field must be wired in the inspector.
	/// </summary>
	[System.Serializable]
	public class SkillDetail {
		[SerializeField] private GameObject _parent;
		[SerializeField] private Image _label;
		[SerializeField] private Text _name;
		[SerializeField] private Text _summary;

		public Sprite label {
			get { return _label.sprite; }
			set { _label.sprite = value; }
		}

		public string name {
			get { return _name.text; }
			set { _name.text = value; }
		}

		public string summary {
			get { return _summary.text; }
			set { _summary.text = value; }
		}

		public void Active(bool isActive) {
			_parent.SetActive(isActive);
		}
	}

	/// <summary>
	/// Status block: the four string properties pass straight through to Text labels, and
	/// UpdateInfo indexes iconList at 0 and 1, so the list needs at least two entries.
	/// </summary>
	[System.Serializable]
	public class ProfileUI {
		[SerializeField] private Text _rhythm;
		[SerializeField] private Text _technique;
		[SerializeField] private Text _physical;
		[SerializeField] private Text _charisma;
		[SerializeField] private SkillDetail _singerSkill;
		[SerializeField] private SkillDetail _actSkill;
		[SerializeField] private List<MUItemIcon> _iconList;

		public string rhythm {
			get { return _rhythm.text; }
			set { _rhythm.text = value; }
		}

		public string technique {
			get { return _technique.text; }
			set { _technique.text = value; }
		}

		public string physical {
			get { return _physical.text; }
			set { _physical.text = value; }
		}

		public string charisma {
			get { return _charisma.text; }
			set { _charisma.text = value; }
		}

		public SkillDetail singerSkill { get { return _singerSkill; } }
		public SkillDetail actSkill { get { return _actSkill; } }
		public List<MUItemIcon> iconList { get { return _iconList; } }

		/// <summary>
		/// Picks a layout by costume count. With exactly one costume, both skill rows come from it
		/// (skills[1] to the singer row, skills[0] to the act row) and the second icon is hidden.
		/// Any other count, zero included, takes the two-costume branch, which reads entries 0 and
		/// 1 and the first skill of each, so the list needs at least two costumes there; entries
		/// past the second are ignored.
		/// </summary>
		public void UpdateInfo(MUFriendFollowListItemView.FriendInfo data, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList) 
		{
			if (data.friendData.costumeInfoList.Count == 1) {
				singerSkill.name = data.friendData.costumeInfoList[0].skills[1].name;
				singerSkill.summary = data.friendData.costumeInfoList[0].skills[1].summary;

				actSkill.name = data.friendData.costumeInfoList[0].skills[0].name;
				actSkill.summary = data.friendData.costumeInfoList[0].skills[0].summary;

				iconList[0].SetActive(true);
				iconList[0].SetCostumeIconForAppearanceID(data.friendData.costumeInfoList[0].appearanceId);
				// AddListener only appends, so earlier listeners are cleared first and one tap opens
				// the dialog once.
				iconList[0].button.onClick.RemoveAllListeners();
				// The closure reads data.friendData.costumeInfoList[0] when tapped, not now; the
				// dialog gets a no-op button action and null for its last three arguments.
				iconList[0].button.onClick.AddListener(() => {
					var dialogContent = MUCommonCostumeInfoDialogContent.GetContent();
					dialogContent.SetContentInMasterData(data.friendData.costumeInfoList[0], true);
					MUContentDialog contentDialog = MUContentDialog.GetContentDialog();

					contentDialog.ShowWithButton("衣装詳細", dialogContent, () => { }, "閉じる", null, null, null);
				});
				iconList[1].SetActive(false);
			} else {
				singerSkill.name = data.friendData.costumeInfoList[0].skills[0].name;
				singerSkill.summary = data.friendData.costumeInfoList[0].skills[0].summary;

				actSkill.name = data.friendData.costumeInfoList[1].skills[0].name;
				actSkill.summary = data.friendData.costumeInfoList[1].skills[0].summary;

				iconList[0].SetActive(true);
				iconList[1].SetActive(true);
				iconList[0].SetCostumeIconForAppearanceID(data.friendData.costumeInfoList[0].appearanceId);
				iconList[1].SetCostumeIconForAppearanceID(data.friendData.costumeInfoList[1].appearanceId);
				// Both icons are cleared before either gets a listener, and each icon opens the
				// dialog for its own costume index.
				iconList[0].button.onClick.RemoveAllListeners();
				iconList[1].button.onClick.RemoveAllListeners();
				iconList[0].button.onClick.AddListener(() => {
					var dialogContent = MUCommonCostumeInfoDialogContent.GetContent();
					dialogContent.SetContentInMasterData(data.friendData.costumeInfoList[0], true);
					MUContentDialog contentDialog = MUContentDialog.GetContentDialog();

					contentDialog.ShowWithButton("衣装詳細", dialogContent, () => { }, "閉じる", null, null, null);
				});
				iconList[1].button.onClick.AddListener(() => {
					var dialogContent = MUCommonCostumeInfoDialogContent.GetContent();
					dialogContent.SetContentInMasterData(data.friendData.costumeInfoList[1], true);
					MUContentDialog contentDialog = MUContentDialog.GetContentDialog();

					contentDialog.ShowWithButton("衣装詳細", dialogContent, () => { }, "閉じる", null, null, null);
				});
			}

			// Status combines the local player's favourite actor data with the friend's
			// favourite-actor costumes, not the friend's own actor data.
			var actorData = MUGameManager.instance.ownUserData.favoriteActorData;
			MUCostumeSettingJWData.CostumeSettingSeriesListInfo settingList = null;
			// With a null seriesList, which both SetFriendInfo callers pass, no series setting is
			// found and Status receives null. The loop does not stop at a match, so if several
			// entries share the first costume's seriesId, the last one is used.
			if(seriesList != null) {
				foreach (var list in seriesList.result) {
					if(list.costumeseriesid == data.friendData.costumeInfoList[0].seriesId) {
						settingList = list;
					}
				}
			}
			var status = new MUOutputStatus.Status(actorData, data.friendData.favoriteActor.costumes, settingList, MUStarAttr.None);
			// The four computed values are written with plain ToString() and no formatting.
			rhythm = status.rhythm.ToString();
			technique = status.technique.ToString();
			physical = status.physical.ToString();
			charisma = status.charisma.ToString();
		}


		/// <summary>
		/// Same layout as the FriendInfo overload; see there for the empty-list and
		/// listener rules.
		/// </summary>
		public void UpdateInfo(MUFriendJWData.FollowerData data, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList) 
		{
			// Unlike the FriendInfo overload, the single-costume case maps skills[0] to the singer
			// row and skills[1] to the act row.
			if (data.costumeInfoList.Count == 1) {
				singerSkill.name = data.costumeInfoList[0].skills[0].name;
				singerSkill.summary = data.costumeInfoList[0].skills[0].summary;

				actSkill.name = data.costumeInfoList[0].skills[1].name;
				actSkill.summary = data.costumeInfoList[0].skills[1].summary;

				iconList[0].SetActive(true);
				iconList[0].SetCostumeIconForAppearanceID(data.costumeInfoList[0].appearanceId);
				iconList[0].button.onClick.RemoveAllListeners();
				iconList[0].button.onClick.AddListener(() => {
					var dialogContent = MUCommonCostumeInfoDialogContent.GetContent();
					dialogContent.SetContentInMasterData(data.costumeInfoList[0], true);
					MUContentDialog contentDialog = MUContentDialog.GetContentDialog();

					contentDialog.ShowWithButton("衣装詳細", dialogContent, () => { }, "閉じる", null, null, null);
				});
				iconList[1].SetActive(false);
			} else {
				singerSkill.name = data.costumeInfoList[0].skills[0].name;
				singerSkill.summary = data.costumeInfoList[0].skills[0].summary;

				actSkill.name = data.costumeInfoList[1].skills[0].name;
				actSkill.summary = data.costumeInfoList[1].skills[0].summary;

				iconList[0].SetActive(true);
				iconList[1].SetActive(true);
				iconList[0].SetCostumeIconForAppearanceID(data.costumeInfoList[0].appearanceId);
				iconList[1].SetCostumeIconForAppearanceID(data.costumeInfoList[1].appearanceId);
				iconList[0].button.onClick.RemoveAllListeners();
				iconList[1].button.onClick.RemoveAllListeners();
				iconList[0].button.onClick.AddListener(() => {
					var dialogContent = MUCommonCostumeInfoDialogContent.GetContent();
					dialogContent.SetContentInMasterData(data.costumeInfoList[0], true);
					MUContentDialog contentDialog = MUContentDialog.GetContentDialog();

					contentDialog.ShowWithButton("衣装詳細", dialogContent, () => { }, "閉じる", null, null, null);
				});
				iconList[1].button.onClick.AddListener(() => {
					var dialogContent = MUCommonCostumeInfoDialogContent.GetContent();
					dialogContent.SetContentInMasterData(data.costumeInfoList[1], true);
					MUContentDialog contentDialog = MUContentDialog.GetContentDialog();

					contentDialog.ShowWithButton("衣装詳細", dialogContent, () => { }, "閉じる", null, null, null);
				});
			}

			var actorData = MUGameManager.instance.ownUserData.favoriteActorData;
			MUCostumeSettingJWData.CostumeSettingSeriesListInfo settingList = null;
			if(seriesList != null) {
				foreach (var list in seriesList.result) {
					if(list.costumeseriesid == data.costumeInfoList[0].seriesId) {
						settingList = list;
					}
				}
			}
			var status = new MUOutputStatus.Status(actorData, data.favoriteActor.costumes, settingList, MUStarAttr.None);
			rhythm = status.rhythm.ToString();
			technique = status.technique.ToString();
			physical = status.physical.ToString();
			charisma = status.charisma.ToString();
		}
	}
	
	/// <summary>
	/// Records which SetFriendInfo overload filled the screen; Length (2) is a count, not a mode.
	/// </summary>
	public enum SelectType {
		FOLLOW = 0,
		FOLLOWER,
		Length
	}

	[SerializeField] private Camera _camera;
	[SerializeField] private ProfileUI _profile;
	[SerializeField] private MUActorController _actor;
	[SerializeField] private Text _userName;
	[SerializeField] private Text _rank;
	[SerializeField] private Text _comment;
	[SerializeField] private MUUIButton _follow_or_follower_Button;
	[SerializeField] private Image _followIconImage;
	[SerializeField] private Image _followerIconImage;

	/// <summary>
	/// Each overload sets only one of these two fields, so the other keeps whatever it held before;
	/// read the one that matches type.
	/// </summary>
	private MUFriendFollowListItemView.FriendInfo _info;
	private MUFriendJWData.FollowerData _followerInfo;
	private SelectType _type;

	public SelectType type { get { return _type; } }
	public MUFriendFollowListItemView.FriendInfo info { get { return _info; } set { _info = value; } }
	public MUFriendJWData.FollowerData followerInfo { get { return _followerInfo; } }

	/// <summary>
	/// Shows or hides the render camera; the field of view is set to 120 on every call, whether
	/// showing or hiding.
	/// </summary>
	public void SetDrawMode(bool isActive) {
		_camera.gameObject.SetActive(isActive);
		Debug.Log("aa");
		_camera.fieldOfView = 120;
	}


	public void SetApperance(MUActorAppearance appearance) {
	}

	/// <summary>
	/// Costume entries for which MUCostumeData.New returns null are dropped before the actor is
	/// dressed. The profile below is fed the unfiltered list, so the actor and the profile can take
	/// different one- and two-costume branches.
	/// </summary>
	public void SetFriendInfo(MUFriendFollowListItemView.FriendInfo info)
	{
		this._info = info;

		var costumeDataList = new List<MUCostumeData>();
		foreach (var setCostume in this._info.friendData.costumeInfoList) {
			var costumeData = MUCostumeData.New(setCostume);
			if (costumeData != null) {
				costumeDataList.Add (costumeData);
			}
		}
		// Two or more valid costumes take the two-costume branch and index 0 and 1; with none
		// the actor is left as it is.
		if(costumeDataList.Count == 1) {
			var e = new MUActorAppearance.Elements(costumeDataList[0].appearanceId);
			e.chara = costumeDataList[0].actorid;
			_actor.appearance = e;
		} else if(costumeDataList.Count > 1) {
			// In the two-costume case only the first element gets its chara id; the second keeps
			// what its constructor set.
			var appearances = new MUActorAppearances();
			var elements = new MUActorAppearance.Elements(costumeDataList[0].appearanceId);
			var elements2 = new MUActorAppearance.Elements(costumeDataList[1].appearanceId);
			elements.chara = costumeDataList[0].actorid;
			appearances[0] = elements;
			appearances[1] = elements2;
			_actor.appearances = appearances;
		}

		_profile.UpdateInfo(this._info, null);
		
		this._userName.text = this._info.friendData.nickName;
		this._rank.text = this._info.friendData.level.ToString ();
		this._comment.text = this._info.friendData.comment;
		// The label is found through the child named "Text" and always gets the same text here,
		// whatever following says; only the icons below follow the flags.
		_follow_or_follower_Button.FindChild ("Text").GetComponent<Text> ().text = "フォローを外す";
		_type = SelectType.FOLLOW;
		// The two icons mirror following and followed independently, so both, one or neither may
		// show.
		if (info.friendData.following) {
			_followIconImage.SetActive (true);
		} else {
			_followIconImage.SetActive (false);
		}
		if (info.friendData.followed) {
			_followerIconImage.SetActive (true);
		} else {
			_followerIconImage.SetActive (false);
		}
	}


	/// <summary>
	/// Same steps as the FriendInfo overload, except that the button label depends on following and
	/// type becomes FOLLOWER.
	/// </summary>
	public void SetFriendInfo(MUFriendJWData.FollowerData info)
	{
		this._followerInfo = info;

		var costumeDataList = new List<MUCostumeData>();
		foreach (var setCostume in this._followerInfo.costumeInfoList) {
			var costumeData = MUCostumeData.New(setCostume);
			if (costumeData != null) {
				costumeDataList.Add (costumeData);
			}
		}
		if(costumeDataList.Count == 1) {
			var e = new MUActorAppearance.Elements(costumeDataList[0].appearanceId);
			e.chara = costumeDataList[0].actorid;
			_actor.appearance = e;
		} else if(costumeDataList.Count > 1) {
			var appearances = new MUActorAppearances();
			var elements = new MUActorAppearance.Elements(costumeDataList[0].appearanceId);
			var elements2 = new MUActorAppearance.Elements(costumeDataList[1].appearanceId);
			elements.chara = costumeDataList[0].actorid;
			appearances[0] = elements;
			appearances[1] = elements2;
			_actor.appearances = appearances;
		}

		_profile.UpdateInfo(this._followerInfo, null);
		
		this._userName.text = this._followerInfo.nickName;
		this._rank.text = this._followerInfo.level.ToString ();
		this._comment.text = this._followerInfo.comment;
		_follow_or_follower_Button.FindChild ("Text").GetComponent<Text> ().text = _followerInfo.following == false ? "フォローする" : "フォローを外す";
		_type = SelectType.FOLLOWER;
		if (info.following) {
			_followIconImage.SetActive (true);
		} else {
			_followIconImage.SetActive (false);
		}
		if (info.followed) {
			_followerIconImage.SetActive (true);
		} else {
			_followerIconImage.SetActive (false);
		}
	}

	/// <summary>
	/// The charaId is read when the request starts, and the overrides are applied only when the
	/// callback delivers the result.
	/// </summary>
	public void UpdateActorMotion() {
		MUActor.GetMotions(_actor.charaId, result => {
			_actor.actor.SetOverrideMotions(result);
		});
	}

	void Start()
	{
		// Unity calls this once before the object's first Update; it puts the local player's
		// favourite appearances on the inner actor.
		_actor.actor.appearances = MUGameManager.instance.ownUserData.favoriteActorAppearances;
	}
}
