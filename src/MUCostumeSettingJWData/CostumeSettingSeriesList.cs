/*
 * Response data for the costume series list: an actor id plus the set bonus stats of each series,
 * both read through PropertyProcess. GetSeries looks up a series by id for the status windows.
 */
using System.Collections.Generic;
using PRITALIX;

namespace MUCostumeSettingJWData
{
    /// <summary>
    /// MasterSeriesList の結果: 初期表示アクターと衣装シリーズのボーナス一覧
    /// </summary>
    public class CostumeSettingSeriesList : JWData
    {
        public int actorid;
        /// <summary>
        /// Each entry is one series; with duplicate ids, GetSeries only ever returns the first
        /// entry.
        /// </summary>
        public List<CostumeSettingSeriesListInfo> result = new List<CostumeSettingSeriesListInfo>();

        public CostumeSettingSeriesListInfo GetSeries(int seriesid)
        {
            // Linear search that returns the first series with that id, or null when none matches.
            return result.Find(s => s.costumeseriesid == seriesid);
        }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("actorid", ref actorid, 0);
            proc.DataProperty("result", ref result, this);
        }
    }

    /// <summary>
    /// 衣装シリーズ: 同じシリーズの上下を着たときに加わるステータス
    /// </summary>
    public class CostumeSettingSeriesListInfo : JWData
    {
        public int costumeseriesid;
        public string name;
        public int rhythm;
        public int technique;
        public int physical;
        public int charisma;

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("costumeseriesid", ref costumeseriesid, 0);
            proc.Property("name", ref name, string.Empty);
            proc.Property("rhythm", ref rhythm, 0);
            proc.Property("technique", ref technique, 0);
            proc.Property("physical", ref physical, 0);
            proc.Property("charisma", ref charisma, 0);
        }
    }
}
