/*
 * Computes an actor's stage stats. It starts from the actor's four values, adds each costume's
 * values (10% more when the costume's attribute matches the performance's), then adds the series
 * bonus.
 */
using System.Collections.Generic;

/// <summary>
/// 出演時のステータス: アクターの値に衣装、シリーズボーナス、属性を加えたもの (イベントスペシャルは MUOutputStatusEventSpecial.cs)
/// </summary>
public static partial class MUOutputStatus
{
	/// <summary>
	/// 公演の属性と同じ属性の衣装に加える割合
	/// </summary>
	const float attrBonusRate = 0.1f;

	public partial class Status
	{
		public int rhythm;
		public int technique;
		public int physical;
		public int charisma;

		public Status( MUActorData actor, List<int> costumeIds, MUCostumeSettingJWData.CostumeSettingSeriesListInfo series, MUStarAttr attr )
		{
			if( actor != null )
			{
				rhythm = actor.rhythm;
				technique = actor.technique;
				physical = actor.physical;
				charisma = actor.charisma;
			}

			// A null id list counts as empty, and an id listed twice is added twice.
			foreach( int id in costumeIds ?? new List<int>() )
			{
				MUCostumeData costume = FindCostume( id );
				if( costume == null )
				{
					continue;
				}
				// Each stat is truncated separately. Example: a matching costume with rhythm 15
				// adds (int)16.5 = 16, and rhythm 50 adds 55.
				float rate = attr != MUStarAttr.None && costume.starAttr == attr ? 1f + attrBonusRate : 1f;
				rhythm += (int)( costume.rhythm * rate );
				technique += (int)( costume.technique * rate );
				physical += (int)( costume.physical * rate );
				charisma += (int)( costume.charisma * rate );
			}

			// The series bonus is added flat, without the attribute rate.
			if( series != null )
			{
				rhythm += series.rhythm;
				technique += series.technique;
				physical += series.physical;
				charisma += series.charisma;
			}
		}

		/// <summary>
		/// 所持衣装、無ければマスターの初期値
		/// </summary>
		static MUCostumeData FindCostume( int id )
		{
			MUCostumeData costume = MUGameManager.instance.ownUserData.costumes.AtId( id );
			if( costume != null )
			{
				return costume;
			}
			// A costume the player does not own is built from the master entry, so it uses the
			// master's starting values.
			MUCostumeMasterData master = MUCostumeMasterData.cache.AtId( id );
			return master != null ? new MUCostumeData( master ) : null;
		}
	}
}
