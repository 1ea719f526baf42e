/*
 * Defines two records for the present box: one entry waiting in the box, and one item that was
 * received. Each class binds its private fields to keys named like the fields in PropertyProcess,
 * with a default for each key, and exposes them through read-only getters. The item kind is looked
 * up from a string key in a table instead of being read as a number.
 */
using System;
using System.Collections.Generic;
using PRITALIX;

namespace MUPresentJWData
{
	/// <summary>
	/// プレゼントボックスの一件.
	/// </summary>
	public class PresentListResponceData : JWData
	{
		private int _presentId;
		public int presentId { get { return _presentId; } }

		private int _num;
		public int num { get { return _num; } }

		private string _name = string.Empty;
		public string name { get { return _name; } }

		private string _note = string.Empty;
		public string note { get { return _note; } }

		private string _resourceId = string.Empty;
		public string resourceId { get { return _resourceId; } }

		private bool _islimit;
		public bool islimit { get { return _islimit; } }

		private DateTime _expireDate;
		public DateTime expireDate { get { return _expireDate; } }

		private DateTime _recievedDate;
		public DateTime recievedDate { get { return _recievedDate; } }

		/// <summary>
		/// The base id is the presentId, so the two values always match.
		/// </summary>
		public override int id { get { return _presentId; } }

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("presentId", ref _presentId, 0);
			proc.Property("num", ref _num, 0);
			proc.Property("name", ref _name, string.Empty);
			proc.Property("note", ref _note, string.Empty);
			proc.Property("resourceId", ref _resourceId, string.Empty);
			proc.Property("islimit", ref _islimit, false);
			// Both dates fall back to new DateTime(), which is DateTime.MinValue, when their keys
			// give nothing.
			proc.Property("expireDate", ref _expireDate, new DateTime());
			proc.Property("recievedDate", ref _recievedDate, new DateTime());
		}
	}

	/// <summary>
	/// 受け取ったプレゼント. haveは受け取った数.
	/// </summary>
	public class PresentItemData : JWData
	{
		private string _resourceId = string.Empty;
		public string resourceId { get { return _resourceId; } }

		private MUItemData.ItemType _itemType;
		public MUItemData.ItemType itemType { get { return _itemType; } }

		private int _itemId;
		public int itemId { get { return _itemId; } }

		private int _have;
		public int have { get { return _have; } }

		private string _name = string.Empty;
		public string name { get { return _name; } }

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("resourceId", ref _resourceId, string.Empty);
			// Looks up the itemType string in this table. Both "gem" and "takaratto" give
			// Takaratto, so the two can't be told apart after loading.
			proc.ValueFromStringProperty("itemType", ref _itemType, new Dictionary<string, MUItemData.ItemType>()
			{
				{"material", MUItemData.ItemType.Material},
				{"rmaterial", MUItemData.ItemType.rMaterial},
				{"ticket", MUItemData.ItemType.Ticket},
				{"money", MUItemData.ItemType.Money},
				{"takaratto", MUItemData.ItemType.Takaratto},
				{"gem", MUItemData.ItemType.Takaratto},
				{"medal", MUItemData.ItemType.Medal},
				{"voice", MUItemData.ItemType.Voice},
				{"music", MUItemData.ItemType.Music},
			});
			proc.Property("itemId", ref _itemId, 0);
			proc.Property("have", ref _have, 0);
			proc.Property("name", ref _name, string.Empty);
		}
	}
}
