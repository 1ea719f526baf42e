/*
 * Marks a hair piece; all behavior comes from MUPuppetAccessory.
 */
using UnityEngine;

public class MUPuppetHair : MUPuppetAccessory {
	
}
