/*
 * Three present requests: List and ReceiveAll override only their call names, and Receive sends
 * one present id.
 */
namespace Weltavan.ServerApi.SApis.Present
{
	public class List : SApi
	{
		public List(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Present/List"; }
		}
	}
	
	public class Receive : SApi
	{
		/// <summary>
		/// Set once in the constructor and read each time json is built.
		/// </summary>
		private int _presentId;
		
		public Receive(int presentId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_presentId = presentId;
		}
		
		public override string name
		{
			get { return "Present/Receive"; }
		}
		
		public override string json
		{
			// A present id of 12 gives {"presentId":12}; ReceiveAll sends no id.
			get { return SApiJson.Object("presentId", _presentId); }
		}
	}
	
	public class ReceiveAll : SApi
	{
		public ReceiveAll(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Present/ReceiveAll"; }
		}
	}
}
