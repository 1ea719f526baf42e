/*
 * Shows one event special item as a row in a list. ShowItemInfo carries the data record and an
 * optional cancel callback. UpdateStatus copies the item's name, text and four stat values into
 * the row and sets its icon from the resource id. OnPushCostumeDetail first requests the costume's
 * master entry from the server. When that call completes, it reads the costume from the master
 * cache and opens a costume detail dialog whose close button runs the stored cancel callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Weltavan.ServerApi.SApis.Costume;



public class MUShowItemListItemView : MUUIListItemView {
	public class ShowItemInfo : MUUIListItemView.Info{
		private MUSelectPerformanceJWData.EventRenditionData.EventSpecialData _data;
		private Action _cancelAction;

		/// <summary>
		/// cancelAction is null when the caller omits it. The detail dialog then gets null as its
		/// close action.
		/// </summary>
		public ShowItemInfo(MUSelectPerformanceJWData.EventRenditionData.EventSpecialData special,Action cancelAction = null){
			_data = special;
			_cancelAction = cancelAction;
		}
		public MUSelectPerformanceJWData.EventRenditionData.EventSpecialData data{
			get{
				return _data;
			}
		}

		public System.Action cancelAction {
			get {
				return _cancelAction;
			}
		}
	}

    [SerializeField]
    private MUItemIcon _icon;

	[SerializeField]
	private Image _categoryIcon;

	[SerializeField]
	private Text _rhythm;

	[SerializeField]
	private Text _technique;

	[SerializeField]
	private Text _physical;

	[SerializeField]
	private Text _performance;

	[SerializeField]
	private Text _summary;


	public override void UpdateStatus(){
		base.UpdateStatus ();

		// The info assigned to this row must be a ShowItemInfo. Any other type makes the cast null
		// and the next line throws.
		var _info = info as ShowItemInfo;

		// _label comes from the base list item view. The four stats are shown as plain integer
		// strings.
		this._label.text = _info.data.name;
		this._summary.text = _info.data.spText;
		this._rhythm.text = _info.data.rhythm.ToString();
		this._technique.text = _info.data.technique.ToString();
		this._physical.text = _info.data.physical.ToString();
		this._performance.text = _info.data.perform.ToString();

		this._icon.SetItemIconForResourceID (_info.data.resourceId);
	}

	public void OnPushCostumeDetail(){
		var _info = info as ShowItemInfo;
		var api = MUServerApi.instance;

		// The per-API callback does nothing. The costume is read later, in the completion
		// callback, from the cache that MasterList fills.
		api.InvokeWWW(new UUServerApi.IApi[]{
			new MasterList(new List<int>(){_info.data.costumeId},(UUServerApi.IApi apiResult,UUServerApi.Response responce) => {})
		},()=>{
			var Costume = MUCostumeMasterData.cache.AtId(_info.data.costumeId);
			var Content = MUCommonCostumeInfoDialogContent.GetContent();
			Content.SetContentInMasterData(Costume,false);
			// The dialog title is the costume-detail caption, and its single button closes the
			// dialog and runs the row's cancelAction.
			MUContentDialog.GetContentDialog(false, true).ShowWithButton ("衣装詳細", Content, _info.cancelAction, "閉じる",null,null, null);
		});

	}
}
