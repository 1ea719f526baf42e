/*
 * Two costume editing requests whose bodies come whole from the send data objects they hold,
 * through GetJson, instead of from SApiJson.
 */
namespace Weltavan.ServerApi.SApis.MUServerApisEditCostume
{
	public class MasterSeriesList : SApi
	{
		private MUCostumeSettingJWData.CostumeSettingSeriesListSendData _data;
		
		public MasterSeriesList(MUCostumeSettingJWData.CostumeSettingSeriesListSendData data, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_data = data;
		}
		
		public override string name
		{
			get { return "MUServerApisEditCostume/MasterSeriesList"; }
		}
		
		public override string json
		{
			// GetJson runs each time json is read, not at construction, and a null data object
			// throws only at that point.
			get { return _data.GetJson(); }
		}
	}
	
	public class ActorSetCostume : SApi
	{
		private MUCostumeSettingJWData.CostumeSettingSendData _data;
		
		public ActorSetCostume(MUCostumeSettingJWData.CostumeSettingSendData data, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_data = data;
		}
		
		public override string name
		{
			get { return "MUServerApisEditCostume/ActorSetCostume"; }
		}
		
		public override string json
		{
			get { return _data.GetJson(); }
		}
	}
}
