/*
 * List row showing one character's bonus. The nested Info class holds actor id, icon, count and
 * bonus value, and UpdateStatus fills the row's text and image from them, looking the name up by
 * actor id.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUFriendBonusListItem : MUUIListItemView {
	public class FriendBonusListItemInfo : MUUIListItemView.Info {
		private int _actorid ;
		private int _favcount;
		private int _favplus;
		public Sprite actoricon;

		public int actorid{
			get { return _actorid;}
			set { _actorid=value;}
		}
		
		public int favcount{
			get { return _favcount;}
			set { _favcount=value;}
		}
		
		public int favplus{
			get { return _favplus;}
			set { _favplus=value;}
		}
	}
	
	[SerializeField]
	private Image actoricon;//アクターアイコン
	[SerializeField]
	private Text charaname;		//キャラ名
	[SerializeField]
	private Text favcount;		//ボーナスの対象の回数(なかよし度の値)
	[SerializeField]
	private Text favplus;		//プラスされるポイントの値
	
	public override void UpdateStatus() {
		base.UpdateStatus();
		// The row's info must be a FriendBonusListItemInfo; counts 3 and 10 display as "×3" and
		// "(+10)".
		var i = info as FriendBonusListItemInfo;
		charaname.text = MUChara.Infos.GetName(i.actorid);
		actoricon.sprite = i.actoricon;
		favcount.text = "×"+i.favcount.ToString();
		favplus.text = "(+"+i.favplus.ToString()+")";
	}
}
