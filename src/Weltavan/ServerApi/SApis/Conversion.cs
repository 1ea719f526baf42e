/*
 * A request that overrides only its call name and keeps the base json.
 */
namespace Weltavan.ServerApi.SApis.Conversion
{
	public class Check : SApi
	{
		public Check(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "Conversion/Check"; }
		}
	}
}
