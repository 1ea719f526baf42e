/*
 * Two situation kinds; Random is 0, so it is the default value.
 */
using System;
using UnityEngine;

namespace MUVoiceJWData
{
	public enum SituationType
	{
		Random,
		Normal,
	}
}
