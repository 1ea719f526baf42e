/*
 * Holds four integer stats and picks one by act attribute: Yellow gives technique, Red physical,
 * Green charisma, any other value rhythm.
 */
using PRITALIX;
using UnityEngine;

public struct MUActStatus
{
	public int rhythm;
	public int technique;
	public int physical;
	public int charisma;

	public int AtAttr( MUActAttr aa ) {
		switch( aa ) {
		default:
			return rhythm;

		case MUActAttr.Yellow:
			return technique;

		case MUActAttr.Red:
			return physical;

		case MUActAttr.Green:
			return charisma;
		}
	}
}
