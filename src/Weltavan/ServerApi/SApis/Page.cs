/*
 * One request for a named page; the name goes under the key name, so top gives {"name":"top"}.
 */
namespace Weltavan.ServerApi.SApis
{
	public class Page : SApi
	{
		private string _pageName;
		
		public Page(string pageName, UUServerApi.OnResponse onResponse) : base(onResponse)
		{
			_pageName = pageName;
		}
		
		public override string name
		{
			get { return "Page"; }
		}
		
		public override string json
		{
			get { return SApiJson.Object("name", _pageName); }
		}
	}
}
