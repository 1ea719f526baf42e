using System.Collections.Generic;
using PRITALIX;

namespace MUCostumeSettingJWData
{
    /// <summary>
    /// Request body of MasterSeriesList; it sends no fields.
    /// </summary>
    public class CostumeSettingSeriesListSendData : JWData
    {
    }

    /// <summary>
    /// Request body of ActorSetCostume: the actor, the slots worn ({3} for a set, {1, 2} for tops
    /// and bottoms) and the costume ids in those slots.
    /// </summary>
    public class CostumeSettingSendData : JWData
    {
        public int actorid;
        public List<int> position;
        public List<int> costumeids;

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("actorid", ref actorid);
            proc.Property("position", ref position);
            proc.Property("costumeids", ref costumeids);
        }
    }
}
