/*
 * Serializable pair that links a costume type string to its stage icon sprite.
 */
using UnityEngine;

namespace MUStory
{
	[System.Serializable]
	public class StageIconData
	{
		public string costumeType;
		public Sprite icon;
	}
}
