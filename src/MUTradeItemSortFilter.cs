/*
 * Narrows trade entries to one actor id and reorders them so entries with stock left come first
 * and sold-out ones (itemcount equal to buycount) last, each group keeping its input order.
 */
using System.Collections.Generic;
using Weltavan;
using System.Linq;
using UnityEngine;

public class MUTradeItemSortFilter : MonoBehaviour {
	
	public List<MUUIListItemView.Info> GetSortFilterdItems(List<MUTradeData.ListItemInfo> items,int medalcount ,int actorid = 0){
		// キャラ別に絞り込む
		var actorlist = items.Where(t => t.actorid == actorid).ToList();
		//交換成功したアイテムは後にソートする
		var idetmexchanged = actorlist.Where(t => t.itemcount - t.buycount == 0).ToList();
		//交換成功したアイテムは後にソートしない
    	var list = actorlist.Where (t => t.itemcount - t.buycount > 0).ToList ();
    	//交換成功したアイテムを一応後に回す
        list.AddRange (idetmexchanged);
		var idetms = new List<MUUIListItemView.Info> ();
		list.ForEach (item => {
			idetms.Add(item);
		});
		return idetms.ToList ();
	}
	
}
