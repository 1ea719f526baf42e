/*
 * Marks a mantle piece; all behavior comes from MUPuppetAccessory.
 */
using UnityEngine;

public class MUPuppetMantle : MUPuppetAccessory {
	
}
