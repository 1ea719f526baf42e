/*
 * Three gacha requests spread over two blocks of the same namespace: GachaPage sends a page name,
 * SeriesList overrides only its call name, and Draw sends one gacha id.
 */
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
			// The key is name, not pageName, so this body has the same shape as the one Page
			// sends.
			get { return SApiJson.Object("name", _pageName); }
		}
	}
}

namespace Weltavan.ServerApi.SApis.CostumeGacha
{
	public class SeriesList : SApi
	{
		public SeriesList(UUServerApi.OnResponse onResponse) : base(onResponse)
		{
		}
		
		public override string name
		{
			get { return "CostumeGacha/SeriesList"; }
		}
	}
	
	public class Draw : SApi
	{
		private int _gachaId;
		
		public Draw(int gachaId, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_gachaId = gachaId;
		}
		
		public override string name
		{
			get { return "CostumeGacha/Draw"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("gachaId", _gachaId); }
		}
	}
}
