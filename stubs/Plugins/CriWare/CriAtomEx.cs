// Stand-in for the CRI ADX2 plug-in: CriAtomEx.CueInfo, a cue's name and length in milliseconds.
public static class CriAtomEx
{
	public struct CueInfo
	{
		public string name;
		public long length;
	}
}
