/*
 * Holds the outcome of a costume gacha draw for the result screen. Callers store the upgraded
 * costumes, the granted materials and the extra bonuses through the Set methods and read them back
 * through the matching properties. SetResultIcon shows one icon per drawn costume and records the
 * costume behind each icon under the icon's GameObject name, so ShowDetailDialog can find the
 * costume for a tapped icon and open its detail dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class MUCostumeGachaResult : MUBaseCanvas
{
	List<CostumeUpdateInfo> _updateCostumeInfoList;
	List<MUCostumeGachaJWData.DrawCostumeData.ResultData> _givedMaterialList;
	List<MUCostumeGachaJWData.DrawCostumeData.ExtraBonus> _extraBonusList;
	[SerializeField]List<MUItemIcon> _iconList;
	/// <summary>
	/// Maps icon GameObject names to the costume shown on that icon. It is rebuilt on every
	/// SetResultIcon call, so icon names must be unique or Add throws on the duplicate key.
	/// </summary>
	Dictionary<string, MUCostumeData> _costumeidDic;

	public List<CostumeUpdateInfo> updateCostumeInfoList
	{
		get{return _updateCostumeInfoList;}
	}

	public void SetUpdateCostumeInfo( List<CostumeUpdateInfo> list )
	{
		_updateCostumeInfoList = null;
		_updateCostumeInfoList = new List<CostumeUpdateInfo>();
		// The caller's list reference is stored as given, so later changes made by the caller show
		// through updateCostumeInfoList.
		_updateCostumeInfoList = list;
	}

	public List<MUCostumeGachaJWData.DrawCostumeData.ResultData> givedMaterialList
	{
		get{return _givedMaterialList;}
	}

	public void SetCostumeMaterialInfo( List<MUCostumeGachaJWData.DrawCostumeData.ResultData> data )
	{
		_givedMaterialList = null;
		_givedMaterialList = new List<MUCostumeGachaJWData.DrawCostumeData.ResultData>();
		_givedMaterialList = data;
	}

	public List<MUCostumeGachaJWData.DrawCostumeData.ExtraBonus> extraBonusList
	{
		get{return _extraBonusList;}
	}

	public void SetExtraBonusInfo( List<MUCostumeGachaJWData.DrawCostumeData.ExtraBonus> info )
	{
		_extraBonusList = null;
		_extraBonusList = info;
	}

	public void SetResultIcon( PRITALIX.JWDataList<MUCostumeData> cosDataList )
	{
		ResetDic();
		
		foreach( MUItemIcon i in _iconList )
		{
			i.SetActive(false);
		}
		
		// Icons are filled in list order. cosDataList must not hold more entries than _iconList,
		// and icons past its count stay hidden.
		for( int i = 0; i < cosDataList.Count; i++ )
		{
			_iconList[i].SetActive(true);
			_iconList[i].SetCostumeIconForAppearanceID(cosDataList[i].appearanceId);
			_iconList[i].SetStar(cosDataList[i].rarity);
			_costumeidDic.Add(_iconList[i].name, cosDataList[i]);
		}

	}

	public void SetResultIcon( PRITALIX.JWDataList<MUCostumeMasterData> cosDataList )
	{
	
	}


	void ResetDic()
	{
		_costumeidDic = null;
		_costumeidDic = new Dictionary<string, MUCostumeData>();
	}

	public void ShowDetailDialog(MUItemIcon icon)
	{
		MUCostumeData cosData = null;
		// An icon that SetResultIcon did not register leaves cosData null, and null is passed to
		// the dialog.
		_costumeidDic.TryGetValue(icon.name, out cosData);
		MUCommonItemInfoDialog.ShowHideLevelCDDialog(cosData, "衣装詳細", "閉じる", null, null, null,null);
	}

	public class CostumeUpdateInfo
	{
		private string _costumeName;
		private int _actorId;
		private int _befourMaxLv;
		private int _afterMaxLv;
		private int _rarity;
		private ulong _appearanceId;
		
		public CostumeUpdateInfo( string cosName, ulong app, int id, int bLv, int aLv, int rari )
		{
			_costumeName = cosName;
			_appearanceId = app;
			_actorId = id;
			_befourMaxLv = bLv;
			_afterMaxLv = aLv;
			_rarity = rari;
		}

		public string costumeName
		{
			get{return _costumeName;}
		}

		public ulong appearanceId
		{
			get{return _appearanceId;}
		}

		public int actorId
		{
			get{return _actorId;}
		}

		public int befourMaxLv
		{
			get{return _befourMaxLv;}
		}

		public int afterMaxLv
		{
			get{return _afterMaxLv;}
		}

		public int rarity
		{
			get{return _rarity;}
		}

	}
}
