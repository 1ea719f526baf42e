/*
 * Runs the trade screen. Setup fetches owned items and the exchange list together, reads the medal
 * count, then loads background and menu resources before signalling completion. GettemData
 * requests the exchange list for the current type and character into the shared res field.
 * SetItems turns res into list entries, loads their icons and hands the filtered list to the list
 * view. Tab presses change selecttype or selectchara and refetch, and havemedal is the cached
 * medal count used by display, dialogs and purchases.
 */
using Weltavan;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using PRITALIX;

public class MUTradeScene : MUScene
{
	[SerializeField]
	MUTradeData.DisplayType selecttype;
	[SerializeField]
	Text _havemedal;
	[SerializeField]
	Text _noitemtext;
	[SerializeField]
	MUTradeItemSortFilter _sort;

	[SerializeField]
	MUUILoadBackground _background;

	[SerializeField]
	MUUIListViewController _listviewcontroller;

	[SerializeField]
	MUUIMenuRef _uiMenuRef;

	[SerializeField]
	GameObject _dialogroot;



	[SerializeField]
	MUChara.ID selectchara;
	/// <summary>
	/// Holds the latest exchange response. Every ExchangeList callback overwrites it and SetItems
	/// reads it, so it must be set before SetItems runs.
	/// </summary>
	MUTradeData.ExchangeResponse res;

	/// <summary>
	/// Keeps its old value when the user owns no medal item, and is lowered locally after a
	/// purchase.
	/// </summary>
	int havemedal;
	protected override GameObject GetDialogRoot ()
	{
		return _dialogroot;
	}

	public override void SetupScene (object data, System.Action<float> progress, System.Action completion)
	{
		var list = new MUTradeData.ExchangeListSendData ();
		list.type = selecttype;
		MUServerApi.instance.InvokeWWW (new UUServerApi.IApi[] {
			new Weltavan.ServerApi.SApis.MakeCostume.ItemData((api, response) => {
				// Progress jumps to 0.1 once item data arrives; later values come from the
				// resource group load.
				progress.Invoke (0.1f);
				var apiData = PRITALIX.JWData.Create<MUItemDataList>(response.data);
				MUGameManager.instance.ownUserData.SetItems (apiData.itemList);
			}),
			new Weltavan.ServerApi.SApis.Trade.ExchangeList(list,(api, response) => {
				res = PRITALIX.JWData.Create<MUTradeData.ExchangeResponse>(response.data);
			})
		}, () => {
			
			// Starts a second exchange list request whose SetItems runs on its own reply, not tied
			// to scene completion.
			GettemData (selecttype);
			//所持メダル取得
			var item = MUGameManager.instance.ownUserData.items.FirstOrDefault (t => t.itemType == MUItemData.ItemType.Medal);
			// FirstOrDefault returns null if the user holds no medal item; the previous count is
			// kept then, as in UpdateListContent.
			if (item == null) {
				_havemedal.text = havemedal.ToString ();
			} else {
				_havemedal.text = item.have.ToString ();
				havemedal = item.have;
			}
			var requests = new List<UUResources.IRequest> ();
			_background.AddResourcesRequests(requests);
			_uiMenuRef.AddResourcesRequests(requests);
			UUResources.RequestGroup.LoadGroup (requests.ToArray(), result => {
				completion.Invoke();
			}, pv => progress.Invoke (pv));

		});
	}

	void SetItems(){

		var info = new List<MUTradeData.ListItemInfo> ();
		var texrequests = new List<UUResources.IRequest> ();
		foreach (var item in res.item) {
			var li = new MUTradeData.ListItemInfo ();
			li.actorid = item.actorid;
			li.buycount = item.buyocunt;
			li.itemcount = item.saleCount;
			li.itemdetail = item.description;
			// Each callback captures its own li, so the sprite lands on the matching entry; on
			// failure the icon stays unset.
			texrequests.Add(new UUResources.Request<Texture2D> (Path.Combine ("icon", item.reward.resourceid), result => {
				if (result.code == UUResources.ResultCode.Success) {
					li.itemicon = result.asset.ToSprite ();
				}
			}));
			li.itemname = item.title;
			li.itemvalue = item.exchangeSendItemCount;
			li.tradelimit = item.enddate;
			li.itemid = item.shopexchangeid;
			li.limitstr = item.enddatestr;
			li.havecount = item.havecount;
			// Tradeability is decided from the entry's own havecount, not the cached havemedal.
			li.SetTradeable (item.havecount);

			info.Add (li);
		}

		// With no entries the message shows and the empty list is set at once; otherwise icons
		// load first so rows appear with their sprites.
		if (_sort.GetSortFilterdItems (info, havemedal, (int)selectchara).Count == 0) {
			_noitemtext.text = "交換できる商品がありません";
			_listviewcontroller.SetItemInfos (_sort.GetSortFilterdItems (info, havemedal, (int)selectchara));
		}else {
			_noitemtext.text = string.Empty;
			UUResources.RequestGroup.LoadGroup(texrequests.ToArray(), result => {
				_listviewcontroller.SetItemInfos (_sort.GetSortFilterdItems (info, havemedal, (int)selectchara));
			});

		}

		

	}

	void GettemData(MUTradeData.DisplayType type){
		var list = new MUTradeData.ExchangeListSendData ();
		list.type = type;
		list.actorid = (int)selectchara;


		MUServerApi.instance.InvokeWWW (new UUServerApi.IApi[] {
			new Weltavan.ServerApi.SApis.Trade.ExchangeList(list,(api, response) => {
				res = PRITALIX.JWData.Create<MUTradeData.ExchangeResponse>(response.data);
			})
		}, () => {
			SetItems();
		});
	}

	public void OnSelectedItem(){
		var selectedendinfo = _listviewcontroller.selectedInfo;
		var selectinfo = selectedendinfo as MUTradeData.ListItemInfo;
		// The confirm dialog gets the cached medal count and the selected entry, which is passed
		// as null if it is not a trade ListItemInfo.
		var data = new MUTradeData.DialogSetUpData (havemedal, selectinfo);

		MUTradeDialog.ShowTradeConfirmDialog(data ,()=>{} );
	}

	/// <summary>
	/// Refreshes the medal count from user data, then refetches the list for the current type.
	/// </summary>
	public void UpdateListContent(){
		var userData = MUGameManager.instance.ownUserData;
		PRITALIX.JWDataCollectionReader<MUItemData> list = userData.items;

		var item = list.FirstOrDefault( t => t.itemType == MUItemData.ItemType.Medal );

		if (item == null) {
			_havemedal.text = havemedal.ToString();
		}else{

		_havemedal.text = item.have.ToString();
		havemedal = item.have;
		}
		GettemData(selecttype);
	}

	void BuyItem(MUTradeData.DialogSetUpData data, MUTradeData.ListItemInfo ldata ){
		var buylist = new MUTradeData.BuySendData ();
		buylist.itemid = ldata.itemid;
		// Each purchase asks for exactly one unit.
		buylist.count = 1;
		MUTradeData.BuyResponse responses;
		MUServerApi.instance.InvokeWWW (new UUServerApi.IApi[] {
			new Weltavan.ServerApi.SApis.Trade.Buy(buylist, (api, response) => {
				responses = PRITALIX.JWData.Create<MUTradeData.BuyResponse>(response.data);
			})
		}, () => {
			// The cached count drops by the price once the request finishes: 30 medals and a value
			// of 10 leave 20.
			havemedal -= data.selectiteminfo.itemvalue;
			MUTradeDialog.ShowTradeFinishDialog (data);
		});

	}

	public void ListItemUpdate(List<MUUIListItemView.Info> infos){
		_listviewcontroller.SetItemInfos (infos);

	}


	public void OnPressTabButton (MUUITabButtonBase button)
	{
		// The button must be a MUTradeTab; its display type replaces selecttype while the
		// character stays.
		var tab = button as MUTradeTab;
		selecttype = tab.itemtype;
		GettemData(selecttype);
	}
	public void OnPressCharactorTabBurron (MUUITabButtonBase button)
	{
		// Changes the character filter and refetches with the current display type.
		var tab = button as MUUICharactorTabButton;
		selectchara = tab.charactorID;
		GettemData(selecttype);
	}


	public void OnPressBackButton(){
		MUGameManager.instance.GoBackToPrevScene();
	}


}
