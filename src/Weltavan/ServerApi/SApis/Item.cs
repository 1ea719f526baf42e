/*
 * One request that sends the content group id given at construction, so 7 gives
 * {"contentGroupId":7}.
 */
namespace Weltavan.ServerApi.SApis.Item
{
	public class ContentGroup : SApi
	{
		private int _contentGroupId;
		
		public ContentGroup(int contentGroupId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_contentGroupId = contentGroupId;
		}
		
		public override string name
		{
			get { return "Item/ContentGroup"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("contentGroupId", _contentGroupId); }
		}
	}
}
