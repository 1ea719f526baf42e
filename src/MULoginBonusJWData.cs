/*
 * JWData types read from the login bonus response. Each PropertyProcess maps JSON keys to fields
 * and gives the default used when a key is missing. The response type extends the item list type
 * and reads the nested friend bonus aggregate. HomeSetupData is a plain holder that the parser
 * does not read.
 */
using System.Collections.Generic;
using PRITALIX;

namespace MULoginBonusJWData
{
	/// <summary>
	/// ログインボーナスの品目.
	/// </summary>
	public class LoginBonusData : JWData
	{
		private List<MUItemData> _items = new List<MUItemData>();
		public List<MUItemData> items { get { return _items; } }

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			// The list starts empty, so items is not null even before anything is read.
			proc.DataProperty("items", ref _items, this);
		}
	}

	/// <summary>
	/// LoginBonus.Getの応答. indexは今日の日数(1始まり).
	/// </summary>
	public class LoginBonusResponceData : LoginBonusData
	{
		private int _index;
		public int index { get { return _index; } }

		private string _period = string.Empty;
		public string period { get { return _period; } }

		private string _message = string.Empty;
		public string message { get { return _message; } }

		private string _voice = string.Empty;
		public string voice { get { return _voice; } }

		private AggregateResultResponce _aggregate;
		public AggregateResultResponce aggregate { get { return _aggregate; } }

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			// The base is processed first, so the response's items are read along with its own
			// fields.
			base.PropertyProcess(proc, parent);
			// A missing index counts as day 1.
			proc.Property("index", ref _index, 1);
			proc.Property("period", ref _period, string.Empty);
			proc.Property("message", ref _message, string.Empty);
			proc.Property("voice", ref _voice, string.Empty);
			// The aggregate is kept as it is and later handed to Home when the login bonus scene
			// changes scenes.
			proc.DataProperty("aggregate", ref _aggregate, this);
		}
	}

	/// <summary>
	/// フレンドボーナスの集計.
	/// </summary>
	public class AggregateResultResponce : JWData
	{
		public class PlayBonus : JWData
		{
			/// <summary>
			/// popularity and getPopularity are read as separate values; a key that is missing
			/// leaves its field at 0.
			/// </summary>
			private int _actorid;
			public int actorid { get { return _actorid; } }

			private int _popularity;
			public int popularity { get { return _popularity; } }

			private int _getPopularity;
			public int getPopularity { get { return _getPopularity; } }

			protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
			{
				proc.Property("actorid", ref _actorid, 0);
				proc.Property("popularity", ref _popularity, 0);
				proc.Property("getPopularity", ref _getPopularity, 0);
			}
		}

		private List<PlayBonus> _playbonuslist = new List<PlayBonus>();
		public List<PlayBonus> playbonuslist { get { return _playbonuslist; } }

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("playbonuslist", ref _playbonuslist, this);
		}
	}

	/// <summary>
	/// ホームに渡すフレンドボーナスの表示データ.
	/// </summary>
	public class HomeSetupData
	{
		/// <summary>
		/// Not a JWData, so it is filled in by code rather than read from JSON.
		/// </summary>
		public AggregateResultResponce arr;
		public List<MUUIListItemView.Info> iteminfo;
	}
}
