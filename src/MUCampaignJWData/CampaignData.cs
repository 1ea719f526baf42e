/*
 * Holds a campaign's open window and target scene, read in through JWData property processing.
 * PropertyProcess binds each backing field to a named property, and the three getters expose the
 * results read-only. Both times come with default(DateTime), which is DateTime.MinValue, as their
 * default. The target scene is given as a name and looked up in a fixed table that maps names to
 * MUSceneID values.
 */
using System;
using System.Collections.Generic;

using PRITALIX;

namespace MUCampaignJWData
{
    public class CampaignData : JWData
    {
        private DateTime _openBegin;
        private DateTime _openEnd;
        /// <summary>
        /// Filled only by the name table in PropertyProcess; unlike the two times, no default is
        /// passed for it.
        /// </summary>
        private MUSceneID _targetScene;
        public DateTime openBegin
        {
            get { return _openBegin; }
        }

        public DateTime openEnd
        {
            get { return _openEnd; }
        }

        public MUSceneID targetScene
        {
            get { return _targetScene; }
        }
        #region JWData
        /// <summary>
        /// The JWData base calls this with a processor. The strings passed here are the keys each
        /// field is bound under, so renaming one changes which stored value fills that field.
        /// </summary>
        protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
        {
            proc.Property( "openBegin", ref _openBegin, default( DateTime ) );
            proc.Property( "openEnd", ref _openEnd, default( DateTime ) );
            // The dictionary is built anew on every call. Each key spells its MUSceneID member
            // exactly, for example "StoryTop" maps to MUSceneID.StoryTop. A scene left out of this
            // table has no name it can be given by here.
            proc.ValueFromStringProperty( "targetScene", ref _targetScene, new Dictionary<string, MUSceneID>()
            {
                {"Splash",MUSceneID.Splash},
                {"SplashMovie",MUSceneID.SplashMovie},
                {"Title",MUSceneID.Title},
                {"Home",MUSceneID.Home},
                {"CastSetting",MUSceneID.CastSetting},
                {"CreateCostume",MUSceneID.CreateCostume},
                {"Shop",MUSceneID.Shop},
                {"Story",MUSceneID.Story},
                {"ActChange",MUSceneID.ActChange},
                {"ActionPart",MUSceneID.ActionPart},
                {"EditCostume",MUSceneID.EditCostume},
                {"DebugADVPart",MUSceneID.DebugADVPart},
                {"AdventurePart",MUSceneID.AdventurePart},
                {"CharacterStory",MUSceneID.CharacterStory},
                {"CharacterStatus",MUSceneID.CharacterStatus},
                {"Training",MUSceneID.Training},
                {"Friend",MUSceneID.Friend},
                {"MakeCostume",MUSceneID.MakeCostume},
                {"MusicPurchase",MUSceneID.MusicPurchase},
                {"ListenMusic",MUSceneID.ListenMusic},
                {"CostumeReinforce",MUSceneID.CostumeReinforce},
                {"Mission",MUSceneID.Mission},
                {"Profile",MUSceneID.Profile},
                {"Ranking",MUSceneID.Ranking},
                {"Inventory",MUSceneID.Inventory},
                {"LoginBonus",MUSceneID.LoginBonus},
                {"StoryRegular",MUSceneID.StoryRegular},
                {"StoryEvent",MUSceneID.StoryEvent},
                {"StoryEventTop",MUSceneID.StoryEventTop},
                {"StoryRehearsal",MUSceneID.StoryRehearsal},
                {"StoryTop",MUSceneID.StoryTop},
            } );
        }
        #endregion
    }
}
