/*
 * Three costume making requests: RecipeData and ItemData override only their call names, and
 * MakeCostumed sends a JSON string that the caller builds.
 */
namespace Weltavan.ServerApi.SApis.MakeCostume
{
	public class RecipeData : SApi
	{
		public RecipeData(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "MakeCostume/RecipeData"; }
		}
	}
	
	public class ItemData : SApi
	{
		public ItemData(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "MakeCostume/ItemData"; }
		}
	}
	
	public class MakeCostumed : SApi
	{
		private string _sendJson;
		
		public MakeCostumed(string sendJson, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_sendJson = sendJson;
		}
		
		public override string name
		{
			get { return "MakeCostume/MakeCostumed"; }
		}
		
		public override string json
		{
			// Returned exactly as given, so the caller must pass a complete JSON body.
			get { return _sendJson; }
		}
	}
}
