// Stand-in for the CRI ADX2 plug-in: CriAtom, the cue sheets registered by name.
using System.Collections.Generic;

public static class CriAtom
{
	static readonly Dictionary<string, CriAtomExAcb> s_acbs = new Dictionary<string, CriAtomExAcb>();

	public static bool CueSheetsAreLoading { get { return false; } }

	public static void AddCueSheet(string name, byte[] acbData, string awbFile, object binder)
	{
		s_acbs[name] = new CriAtomExAcb(acbData);
	}

	public static CriAtomExAcb GetAcb(string cueSheetName)
	{
		CriAtomExAcb acb;
		s_acbs.TryGetValue(cueSheetName, out acb);
		return acb;
	}

	public static void RemoveCueSheet(string name)
	{
		s_acbs.Remove(name);
	}
}
