/*
 * A music timing table set in the Inspector: a sampling rate, an offset and named sections, each
 * with a start sample and a start bar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 曲の区間割り. 区間の始まりはサンプル数で、曲頭のずれ(offset)もサンプル数で持つ.
/// </summary>
public class MUMusicBase : MonoBehaviour
{
	[Serializable]
	public class Section
	{
		[SerializeField]
		private string _name;
		[SerializeField]
		private int _startTimeSamples;
		[SerializeField]
		private int _startBar;

		public string Name { get { return _name; } }
		public int StartTimeSamples { get { return _startTimeSamples; } }
		public int StartBar { get { return _startBar; } }
	}

	[SerializeField]
	private int _samplingRate = 44100;
	[SerializeField]
	private int _offset;
	[SerializeField]
	private List<Section> _sections = new List<Section>();

	public int samplingRate { get { return _samplingRate; } }
	public int offset { get { return _offset; } }
	public List<Section> sections { get { return _sections; } }
}
