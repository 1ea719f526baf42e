/*
 * Data classes for a draw result, read and written through PropertyProcess. The nested classes
 * describe grade changes and handed-out items, and ExtraBonus adds a message to an item entry.
 * Reading also adds the drawn master entries to the costume master cache.
 */
using System.Collections.Generic;
using PRITALIX;

namespace MUCostumeGachaJWData
{
	/// <summary>
	/// Draw の結果: 引いた衣装 (引いた順)、グレードアップ、代わりに配られた素材、おまけ、残りの通貨
	/// </summary>
	public class DrawCostumeData : JWData
	{
		/// <summary>
		/// Filled in the order the data arrives; the read in PropertyProcess also copies these
		/// entries into the master cache.
		/// </summary>
		public JWDataList<MUCostumeMasterData> masterList = new JWDataList<MUCostumeMasterData>();
		public JWDataList<MUCostumeData> costumeList = new JWDataList<MUCostumeData>();
		public List<GradeData> gradeList = new List<GradeData>();
		public List<ResultData> givedMaterialList = new List<ResultData>();
		public List<ExtraBonus> extraBonusList = new List<ExtraBonus>();
		public int freeTacarat;
		public MUItemData itemData;

		public class GradeData : JWData
		{
			public int costumeId;
			public int before;
			public int after;

			protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
			{
				proc.Property("costumeId", ref costumeId, 0);
				proc.Property("before", ref before, 0);
				proc.Property("after", ref after, 0);
			}
		}

		public class ResultData : JWData
		{
			public int itemId;
			public string itemType;
			public string name;
			public string resourceId;
			public int num;

			protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
			{
				proc.Property("itemId", ref itemId, 0);
				proc.Property("itemType", ref itemType, string.Empty);
				proc.Property("name", ref name, string.Empty);
				proc.Property("resourceId", ref resourceId, string.Empty);
				proc.Property("num", ref num, 0);
			}
		}

		public class ExtraBonus : ResultData
		{
			public string message;

			protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
			{
				// Base fields are processed first, so ExtraBonus uses the same keys as ResultData
				// plus message.
				base.PropertyProcess(proc, parent);
				proc.Property("message", ref message, string.Empty);
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("masterList", ref masterList, this);
			// The cache is filled only while reading, and before costumeList, so the masters are
			// already cached when the costumes are processed; writing leaves the cache untouched.
			if (proc.isReader)
			{
				MUCostumeMasterData.AddCache(masterList);
			}
			proc.DataProperty("costumeList", ref costumeList, this);
			proc.DataProperty("gradeList", ref gradeList, this);
			proc.DataProperty("givedMaterialList", ref givedMaterialList, this);
			proc.DataProperty("extraBonusList", ref extraBonusList, this);
			proc.Property("freeTacarat", ref freeTacarat, 0);
			proc.DataProperty("itemData", ref itemData, this);
		}
	}
}
