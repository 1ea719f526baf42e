/*
 * Adds event special bonuses on top of the normal stage stat calculation for each special whose
 * costume is being worn.
 */
using System.Collections.Generic;

public static partial class MUOutputStatus
{
	public partial class Status
	{
		/// <summary>
		/// イベントスペシャルの衣装を着ていればその分を加える
		/// </summary>
		public Status( MUActorData actor, List<int> costumeIds, MUCostumeSettingJWData.CostumeSettingSeriesListInfo series, MUStarAttr attr,
			PRITALIX.JWDataList<MUSelectPerformanceJWData.EventSpecialData> eventSpecials ) : this( actor, costumeIds, series, attr )
		{
			// Without specials or without costume ids, the result is the same as the base
			// constructor's.
			if( eventSpecials == null || costumeIds == null )
			{
				return;
			}
			foreach( var special in eventSpecials )
			{
				// Each matching special adds its bonus, so two specials for the same costume both
				// count.
				if( costumeIds.Contains( special.costumeId ) )
				{
					rhythm += special.rhythm;
					technique += special.technique;
					physical += special.physical;
					// The special's perform value goes into charisma.
					charisma += special.perform;
				}
			}
		}
	}
}
