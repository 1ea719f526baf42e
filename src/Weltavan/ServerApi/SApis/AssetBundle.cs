/*
 * Request for the asset bundle list, built from a number and a platform string given at
 * construction.
 */
namespace Weltavan.ServerApi.SApis.AssetBundle
{
	public class List : SApi
	{
		private int _latestIncludeNumber;
		private string _platform;
		
		public List(int latestIncludeNumber, string platform, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_latestIncludeNumber = latestIncludeNumber;
			_platform = platform;
		}
		
		public override string name
		{
			get { return "AssetBundle/List"; }
		}
		
		public override string json
		{
			// A null platform is written as JSON null.
			get { return SApiJson.Object("latestIncludeNumber", _latestIncludeNumber, "platform", _platform); }
		}
	}
}
