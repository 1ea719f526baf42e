/*
 * A request that overrides only its call name, Config/Get.
 */
namespace Weltavan.ServerApi.SApis.Config
{
	public class Get : SApi
	{
		public Get(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Config/Get"; }
		}
	}
}
