/*
 * Data classes for the gacha series list. GachaSeriesListData holds the series, and each series
 * holds its draw buttons and featured costume data. Every class here maps its fields through
 * PropertyProcess, nesting child objects with DataProperty.
 */
using System.Collections.Generic;
using PRITALIX;
using UnityEngine;

namespace MUCostumeGachaJWData
{
	/// <summary>
	/// ガチャシリーズ: バナー、引くボタン、目玉衣装
	/// </summary>
	public class GachaSeriesData : JWData
	{
		public int seriesId;
		public int orderNo;
		public string title;
		public string bannerResourceId;
		/// <summary>
		/// Not processed by PropertyProcess, so the sprite has to be set separately from
		/// bannerResourceId.
		/// </summary>
		public Sprite banner;
		public List<GachaButtonData> gachaButtonList = new List<GachaButtonData>();
		public GachaMainCostumeData mainCostumeData = new GachaMainCostumeData();

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("seriesId", ref seriesId, 0);
			proc.Property("orderNo", ref orderNo, 0);
			proc.Property("title", ref title, string.Empty);
			// The key banner fills bannerResourceId, not the banner sprite field.
			proc.Property("banner", ref bannerResourceId, string.Empty);
			proc.DataProperty("gachaButtonList", ref gachaButtonList, this);
			proc.DataProperty("mainCostumeData", ref mainCostumeData, this);
		}
	}

	/// <summary>
	/// 引くボタン: itemData があればそのアイテム、無ければタカラットを mainUseAmount 使う
	/// </summary>
	public class GachaButtonData : JWData
	{
		public int gachaId;
		public int drawCount;
		public bool isFirstFree;
		public int mainUseAmount;
		public MUItemData itemData;

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("gachaId", ref gachaId, 0);
			// The third argument is 1 here, not the 0 given for the other numeric fields.
			proc.Property("drawCount", ref drawCount, 1);
			proc.Property("isFirstFree", ref isFirstFree, false);
			proc.Property("mainUseAmount", ref mainUseAmount, 0);
			proc.DataProperty("itemData", ref itemData, this);
		}
	}

	public class GachaMainCostumeData : JWData
	{
		/// <summary>
		/// Each entry holds a list of ids, while costumeDataList holds one id per entry;
		/// MUCostumeGachaCreateItemDetailWindow displays entries of the latter kind.
		/// </summary>
		public List<CostumeIds> costumeIds = new List<CostumeIds>();
		public List<CostumeData> costumeDataList = new List<CostumeData>();

		public class CostumeIds : JWData
		{
			public List<int> costumeIdList = new List<int>();

			protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
			{
				proc.Property("costumeIdList", ref costumeIdList);
			}
		}

		public class CostumeData : JWData
		{
			public int costumeId;

			protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
			{
				proc.Property("costumeId", ref costumeId, 0);
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("costumeIds", ref costumeIds, this);
			proc.DataProperty("costumeDataList", ref costumeDataList, this);
		}
	}

	public class GachaSeriesListData : JWData
	{
		public List<GachaSeriesData> seriesList = new List<GachaSeriesData>();

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("seriesList", ref seriesList, this);
		}
	}
}
