/*
 * A request that overrides only its call name, Tips/List.
 */
namespace Weltavan.ServerApi.SApis.Tips
{
	public class List : SApi
	{
		public List(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Tips/List"; }
		}
	}
}
