/*
 * Marks a ribbon piece; all behavior comes from MUPuppetAccessory.
 */
using UnityEngine;

public class MUPuppetRibbon : MUPuppetAccessory {
	
}
