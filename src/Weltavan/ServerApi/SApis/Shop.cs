/*
 * Two shop requests: List sends a display type string, and Buy sends a shop item id together with
 * a receipt string.
 */
namespace Weltavan.ServerApi.SApis.Shop
{
	public class List : SApi
	{
		private string _displayType;
		
		public List(string displayType, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_displayType = displayType;
		}
		
		public override string name
		{
			get { return "Shop/List"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("displayType", _displayType); }
		}
	}
	
	public class Buy : SApi
	{
		private int _shopItemId;
		private string _receipt;
		
		public Buy(int shopItemId, string receipt, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_shopItemId = shopItemId;
			_receipt = receipt;
		}
		
		public override string name
		{
			get { return "Shop/Buy"; }
		}
		
		public override string json
		{
			// With id 4 and a null receipt this gives {"shopItemId":4,"receipt":null}.
			get { return SApiJson.Object("shopItemId", _shopItemId, "receipt", _receipt); }
		}
	}
}
