/*
 * Display-only actor record that reads the actor ID plus tops and bottoms numbers and exposes them
 * read-only.
 */
using UnityEngine;
using PRITALIX;

public class MUActorForDisplayData : MUActorBaseData
{
	protected int _tops;
	protected int _bottoms;
	public MUActorForDisplayData() { }

	public int tops => _tops;
	public int bottoms => _bottoms;


	protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
	{
		base.PropertyProcess( proc, parent );
		proc.Property( "tops", ref _tops, 0 );
		proc.Property( "bottoms", ref _bottoms, 0 );
	}
}
