/*
 * Request for the Voice/SituationList endpoint. Its json property wraps the situation string given
 * to the constructor under the "situation" key through SApiJson.Object, and onResponse is passed
 * to the SApi base.
 */
namespace Weltavan.ServerApi.SApis.Voice
{
	public class SituationList : SApi
	{
		private string _situation;
		
		public SituationList(string situation, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_situation = situation;
		}
		
		public override string name
		{
			get { return "Voice/SituationList"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("situation", _situation); }
		}
	}
}
