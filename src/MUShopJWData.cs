/*
 * Defines the shop kinds and one shop item loaded by key, with a price type that decides how the
 * item is paid for.
 */
using PRITALIX;

namespace MUShopJWData
{
	public enum DisplayType
	{
		Ennu,
		Ticket,
		Takaratto,
	}

	/// <summary>
	/// ショップの商品. priceTypeが"money"のものは課金で買う.
	/// </summary>
	public class ShopItemData : JWData
	{
		private int _shopItemId;
		public int shopItemId { get { return _shopItemId; } }

		private string _name = string.Empty;
		public string name { get { return _name; } }

		private int _price;
		public int price { get { return _price; } }

		/// <summary>
		/// Kept private; callers see only isBilling, which is derived from it.
		/// </summary>
		private string _priceType = string.Empty;

		private string _productId = string.Empty;
		public string productId { get { return _productId; } }

		/// <summary>
		/// Exact, case-sensitive match: only "money" marks a billing item, and any other price
		/// type, including empty, is paid with Takaratto.
		/// </summary>
		public bool isBilling { get { return _priceType == "money"; } }

		/// <summary>
		/// The base id is the shopItemId.
		/// </summary>
		public override int id { get { return _shopItemId; } }

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("shopItemId", ref _shopItemId, 0);
			proc.Property("name", ref _name, string.Empty);
			proc.Property("price", ref _price, 0);
			proc.Property("priceType", ref _priceType, string.Empty);
			proc.Property("productId", ref _productId, string.Empty);
		}
	}
}
