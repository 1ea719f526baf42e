/*
 * A request with only a call name; its callback goes unchanged to the base.
 */
namespace Weltavan.ServerApi.SApis.CastList
{
	public class ActorMainList : SApi
	{
		public ActorMainList(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "CastList/ActorMainList"; }
		}
	}
}
