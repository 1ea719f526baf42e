/*
 * Marks a tail piece; all behavior comes from MUPuppetAccessory.
 */
using UnityEngine;

public class MUPuppetTail : MUPuppetAccessory {
	
}
