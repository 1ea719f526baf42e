/*
 * Marks a wing piece; all behavior comes from MUPuppetAccessory.
 */
using UnityEngine;

public class MUPuppetWing : MUPuppetAccessory {
	
}
