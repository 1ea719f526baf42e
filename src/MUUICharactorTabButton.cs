/*
 * Tab button carrying a MUChara.ID value in a public field.
 */
using UnityEngine;
using Weltavan;

public class MUUICharactorTabButton : MUUITabButtonBase
{
	public MUChara.ID charactorID;
}
