/*
 * Three requests: CreateId overrides only its call name, while TakeOverData and SetIdAndPassword
 * send the JSON that their send data objects build.
 */
namespace Weltavan.ServerApi.SApis.MUServerApisInheritingData
{
	public class CreateId : SApi
	{
		public CreateId(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "MUServerApisInheritingData/CreateId"; }
		}
	}
	
	public class TakeOverData : SApi
	{
		/// <summary>
		/// Held as given and turned into JSON only when json is read; a null object throws there,
		/// not in the constructor.
		/// </summary>
		private TakeOverSendData _data;
		
		public TakeOverData(TakeOverSendData data, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_data = data;
		}
		
		public override string name
		{
			get { return "MUServerApisInheritingData/TakeOverData"; }
		}
		
		public override string json
		{
			get { return _data.GetJson(); }
		}
	}
	
	public class SetIdAndPassword : SApi
	{
		private SetIdAndPasswordSendData _data;
		
		public SetIdAndPassword(SetIdAndPasswordSendData data, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_data = data;
		}
		
		public override string name
		{
			get { return "MUServerApisInheritingData/SetIdAndPassword"; }
		}
		
		public override string json
		{
			// Same pattern as TakeOverData, with its own send data type.
			get { return _data.GetJson(); }
		}
	}
}
