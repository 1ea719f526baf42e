/*
 * Two requests that override only their call names and pass the response callback straight to the
 * base.
 */
namespace Weltavan.ServerApi.SApis.Actor
{
	public class Status : SApi
	{
		public Status(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Actor/Status"; }
		}
	}
	
	public class List : SApi
	{
		public List(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Actor/List"; }
		}
	}
}
