/*
 * A request that overrides only its call name, LoginBonus/Get.
 */
namespace Weltavan.ServerApi.SApis.LoginBonus
{
	public class Get : SApi
	{
		public Get(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "LoginBonus/Get"; }
		}
	}
}
