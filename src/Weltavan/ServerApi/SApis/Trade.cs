/*
 * Two trade requests whose bodies come from the send data objects they hold; each read of json
 * calls GetJson on that object.
 */
namespace Weltavan.ServerApi.SApis.Trade
{
	public class ExchangeList : SApi
	{
		private MUTradeData.ExchangeListSendData _data;
		
		public ExchangeList(MUTradeData.ExchangeListSendData data, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_data = data;
		}
		
		public override string name
		{
			get { return "Trade/ExchangeList"; }
		}
		
		public override string json
		{
			get { return _data.GetJson(); }
		}
	}
	
	public class Buy : SApi
	{
		/// <summary>
		/// Same shape as ExchangeList, with a buy send data object instead.
		/// </summary>
		private MUTradeData.BuySendData _data;
		
		public Buy(MUTradeData.BuySendData data, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_data = data;
		}
		
		public override string name
		{
			get { return "Trade/Buy"; }
		}
		
		public override string json
		{
			get { return _data.GetJson(); }
		}
	}
}
