/*
 * Groups three training requests as nested classes of a static class, so callers name them as
 * MUServerApisTraining.TrainingActorGet and so on rather than through a namespace.
 */
namespace Weltavan.ServerApi.SApis
{
	public static class MUServerApisTraining
	{
		public class TrainingActorGet : SApi
		{
			public TrainingActorGet(UUServerApi.OnResponse onResponse) : base(onResponse)
			{
			}
			
			public override string name
			{
				get { return "MUServerApisTraining/TrainingActorGet"; }
			}
		}
		
		public class TrainingActorList : SApi
		{
			/// <summary>
			/// TrainingActorList and TrainingActorExe both send the JSON of the send data they
			/// hold, which GetJson builds each time json is read.
			/// </summary>
			private MUTrainingJWData.TrainingListSendData _data;
			
			public TrainingActorList(MUTrainingJWData.TrainingListSendData data, UUServerApi.OnResponse onResponse) : base(onResponse)
			{
				_data = data;
			}
			
			public override string name
			{
				get { return "MUServerApisTraining/TrainingActorList"; }
			}
			
			public override string json
			{
				get { return _data.GetJson(); }
			}
		}
		
		public class TrainingActorExe : SApi
		{
			private MUTrainingJWData.TrainingExeSendData _data;
			
			public TrainingActorExe(MUTrainingJWData.TrainingExeSendData data, UUServerApi.OnResponse onResponse) : base(onResponse)
			{
				_data = data;
			}
			
			public override string name
			{
				get { return "MUServerApisTraining/TrainingActorExe"; }
			}
			
			public override string json
			{
				get { return _data.GetJson(); }
			}
		}
	}
}
