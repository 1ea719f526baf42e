/*
 * One request that sends a purpose string; a null purpose is written as JSON null and quotes in it
 * are escaped.
 */
namespace Weltavan.ServerApi.SApis.LoadingScreen
{
	public class List : SApi
	{
		private string _purpose;
		
		public List(string purpose, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_purpose = purpose;
		}
		
		public override string name
		{
			get { return "LoadingScreen/List"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("purpose", _purpose); }
		}
	}
}
