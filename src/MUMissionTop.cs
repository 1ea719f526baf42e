/*
 * Drives a mission list screen with four categories. MissionManager keeps one list per category,
 * and UpdateMission fills those lists. Setting currentToggle selects the list whose category
 * matches the toggle's GameObject name. Init must run before any update or lookup, because it
 * creates the manager. CreateListView rebuilds the list view from the selected list. Badges are
 * set by category name through the BadgeStatus entries configured in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PRITALIX;
using UnityEngine.UI;

public class MUMissionTop : MUBaseCanvas {
	[SerializeField]
	private Toggle _normalMissionT = null;
	[SerializeField]
	private Toggle _dailyMissionT = null;
	[SerializeField]
	private Toggle _weeklyMissionT = null;
	[SerializeField]
	private Toggle _limitedMissionT = null;

	[SerializeField]
	private MUUIListViewController _lvc = null;
	[SerializeField]
	private Text _noneMissionText = null;
	[SerializeField]
	private List<BadgeStatus> _badgeList = null;

	/// <summary>
	/// Pairs a category name with a badge. The canvas's UpdateBadge finds entries by this name.
	/// </summary>
	[Serializable]
	public class BadgeStatus {

		[SerializeField]
		private string _typeName;
		[SerializeField]
		private MUUIBadge _badge;

		public string typeName {
			get {
				return _typeName;
			}
		}

		public void UpdateBadge (int num) {
			_badge.number = num;
		}
	}

//--public field-----------------------------------//
	public MissionManager _missionManager = null;

	public void ShowNoneMissionText(bool isActive) {
		UUExt.SetActive(this._noneMissionText, isActive);
	}
//--------------------------------------------------//

//--property---------------------------------------//

	private List<MUMissionJWData.MissionData> _currentSelectMissionData = null;
	public List<MUMissionJWData.MissionData> currentSelectMissionData {
		get {
			return _currentSelectMissionData;
		}
	}

	private Toggle _currentToggle = null;
	public Toggle currentToggle {
		get {
			return _currentToggle;
		}
		// A null value falls back to the normal-mission toggle. The chosen toggle's GameObject
		// name then serves as the category key, and the selected list is refreshed.
		set {
			if(value == null){
				_currentToggle = _normalMissionT;
			}else{
				_currentToggle = value;
			}
			UpdateSelectMission(_currentToggle.name);
		}
	}
//--------------------------------------------------//

	public void UpdateBadge(string typeName,int num) {
		// Every entry with a matching typeName gets the number, so duplicate names all update. If
		// no name matches, nothing changes.
		foreach(BadgeStatus status in _badgeList){
			if(typeName == status.typeName){
				status.UpdateBadge(num);
			}
		}
	}

	/// <summary>
	/// Compares t against the MissionType enum names. A name that matches none of the four keeps
	/// the previous selection.
	/// </summary>
	private void UpdateSelectMission(string t){
		

		if(t == MUMissionJWData.MissionType.normal.ToString()){
			_currentSelectMissionData = _missionManager.normalMissionList;
		}else if(t == MUMissionJWData.MissionType.daily.ToString()){
			_currentSelectMissionData = _missionManager.dailyMissionList;
		}else if(t == MUMissionJWData.MissionType.weekly.ToString()){
			_currentSelectMissionData = _missionManager.weeklyMissionList;
		}else if(t == MUMissionJWData.MissionType.limited.ToString()){
			_currentSelectMissionData = _missionManager.limitedMissionList;
		}

		Debug.Log(t);

	}

	public void Init(){
		_missionManager = new MissionManager();
	}

	public void UpdateMission(List<MUMissionJWData.MissionData> missionList,string type){
		_missionManager.UpdateMission(missionList,type);
	}

	/// <summary>
	/// Reselects from the current toggle first, so the view shows any list stored by UpdateMission
	/// after the toggle was set.
	/// </summary>
	public void CreateListView(System.Action<string> action){
		UpdateSelectMission(_currentToggle.name);
		_lvc.SetItemInfos(null);
		List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();
		// The two passes keep the original order within each group: missions with count equal to
		// max come first, then the rest. For example, count/max of 3/3, 1/5 and 5/5 are listed as
		// 3/3, 5/5, 1/5.
		foreach(MUMissionJWData.MissionData mission in _currentSelectMissionData){

			if(mission.count == mission.max){
				MUMissionItemListView.MissionInfo info = new MUMissionItemListView.MissionInfo(mission,action, _currentToggle.name);
				infos.Add(info);
			}
		}
		foreach(MUMissionJWData.MissionData mission in _currentSelectMissionData){

			if(mission.count != mission.max){
				MUMissionItemListView.MissionInfo info = new MUMissionItemListView.MissionInfo(mission,action, _currentToggle.name);
				infos.Add(info);
			}
		}
		_lvc.SetItemInfos(infos);
	}

	/// <summary>
	/// Returns true only when the category has a stored, non-empty list. An unknown type, or a
	/// category that was never updated, gets null from GetMissionList and so returns false.
	/// </summary>
	public bool isExitMission(string type){
		List<MUMissionJWData.MissionData> missions = _missionManager.GetMissionList(type);
		if(missions == null){
			return false;
		}
		
		if(missions.Count == 0){
			return false;
		}

		return true;
	}

	public class MissionManager {
		private List<MUMissionJWData.MissionData> _normalMissionList = null;
		public List<MUMissionJWData.MissionData> normalMissionList {
			get {
				return _normalMissionList;
			}
		}
		private List<MUMissionJWData.MissionData> _dailyMissionList = null;
		public List<MUMissionJWData.MissionData> dailyMissionList {
			get {
				return _dailyMissionList;
			}
		}
		private List<MUMissionJWData.MissionData> _weeklyMissionList = null;
		public List<MUMissionJWData.MissionData> weeklyMissionList {
			get {
				return _weeklyMissionList;
			}
		}
		private List<MUMissionJWData.MissionData> _limitedMissionList = null;
		public List<MUMissionJWData.MissionData> limitedMissionList {
			get {
				return _limitedMissionList;
			}
		}

		/// <summary>
		/// Stores the list reference as given. A type string matching no category is logged and
		/// then ignored. missionList.Count is read for the log, so a null list throws here.
		/// </summary>
		public void UpdateMission(List<MUMissionJWData.MissionData> missionList,string type){
			Debug.Log(type);
			Debug.Log(missionList.Count);
			if(type == MUMissionJWData.MissionType.normal.ToString()){
				_normalMissionList = missionList;
			}else if(type == MUMissionJWData.MissionType.daily.ToString()){
				_dailyMissionList = missionList;
			}else if(type == MUMissionJWData.MissionType.weekly.ToString()){
				_weeklyMissionList = missionList;
			}else if(type == MUMissionJWData.MissionType.limited.ToString()){
				_limitedMissionList = missionList;
			}
		}

		/// <summary>
		/// Matches the literal strings "normal", "daily", "weekly" and "limited". Any other string,
		/// or a category not yet stored, returns null.
		/// </summary>
		public List<MUMissionJWData.MissionData> GetMissionList(string type){
			List<MUMissionJWData.MissionData> list = null;
			switch (type) {
			case "normal":
				list = _normalMissionList;
				break;
			case "daily":
				list = _dailyMissionList;
				break;
			case "weekly":
				list = _weeklyMissionList;
				break;
			case "limited":
				list = _limitedMissionList;
				break;
			}

			return list;
		}

	}

}
