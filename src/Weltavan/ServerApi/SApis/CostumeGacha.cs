namespace Weltavan.ServerApi.SApis.CostumeGacha
{
	public class GachaPage : SApi
	{
		private string _pageName;
		
		public GachaPage(string pageName, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_pageName = pageName;
		}
		
		public override string name
		{
			get { return "CostumeGacha/GachaPage"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("name", _pageName); }
		}
	}
}
