/*
 * Holds a server response whose "id" field, bound by PropertyProcess, is exposed read-only through
 * pid.
 */
using UnityEngine;

namespace Weltavan.ServerApi.SApis.MUServerApisInheritingData
{
public class CreateIdReponce : PRITALIX.JWData
{

	private string _pid;
	public CreateIdReponce()
	{
	}
	
	public string pid
	{
		get { return _pid; }
	}
	
	protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
	{
		proc.Property("id", ref _pid);
	}
	
	
}
}
