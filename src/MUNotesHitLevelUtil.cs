/*
 * Maps hit levels to string keys and Japanese display names, from Perfect down to Miss; Invalid
 * has no entry.
 */
using PRITALIX;
using UnityEngine;

public static class MUNotesHitLevelUtil {
    
	public static readonly EnumInfosWithKey<int> Infos = new EnumInfosWithKey<int>(new EnumInfoWithKey<int>[] {
		new EnumInfoWithKey<int>( MUNotesHitLevel.Perfect, "perfect", "パーフェクト" ),
        new EnumInfoWithKey<int>( MUNotesHitLevel.Excellent, "excellent", "エクセレント" ),
		new EnumInfoWithKey<int>( MUNotesHitLevel.Good, "good", "グッド" ),
        new EnumInfoWithKey<int>( MUNotesHitLevel.Miss, "miss", "ミス" )
	});

	/// <summary>
	/// Looks up by key, e.g. good gives 1; an unmatched key returns Invalid (-1).
	/// </summary>
	public static int GetHitLevelFromKey( string key ) {
		
		EnumInfoWithKey<int> info;
		if( Infos.TryGetInfo( key, out info ) ) {
			return info.value;
		}

		return MUNotesHitLevel.Invalid;
	}
}
