// Stand-in for the CRI ADX2 plug-in: CriAtomExAcb, a cue list read from the acb bytes, UTF-8 text with one "NAME LENGTH_MS" cue a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class CriAtomExAcb
{
	readonly CriAtomEx.CueInfo[] _cues;

	public CriAtomExAcb(byte[] data)
	{
		var cues = new List<CriAtomEx.CueInfo>();
		string text;
		try
		{
			text = new UTF8Encoding(false, true).GetString(data ?? new byte[0]);
		}
		catch (ArgumentException)
		{
			text = "";
		}
		foreach (var line in text.Split('\n'))
		{
			var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			long length;
			if (parts.Length == 2 && long.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out length))
			{
				cues.Add(new CriAtomEx.CueInfo { name = parts[0], length = length });
			}
		}
		_cues = cues.ToArray();
	}

	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		return (CriAtomEx.CueInfo[])_cues.Clone();
	}

	internal bool TryGetCue(string name, out CriAtomEx.CueInfo cue)
	{
		cue = Array.Find(_cues, c => c.name == name);
		return cue.name != null;
	}
}
