/*
 * Maps character numbers to display names and to default prefab names, both filled once by the
 * static constructor before the first use of either table.
 */
using UnityEngine;
using System.Collections.Generic;

public class PRIVITRACharacterID  {
    public static Dictionary<int, string> characterID;
    public static Dictionary<int, string> characterDefaultPrefabID;

    static PRIVITRACharacterID() {
        // キャラクター名と対応表

        characterID = new Dictionary<int, string> {
            {1 , "建神　百" },
            {2 , "北咲　彪凛" },
            {3 , "紗曲　なな瀬" },
            {4 , "黒憧　ましろ" },
            {5 , "幻芭　ゆら" },
            {6 , "狛守　和音" },
            {7 , "布袋　はつ飛" },
            {8 , "蜜目　凪緒" }
        };

        // This table has keys 1 to 13 while the name table stops at 8, so indexing names with 9 to
        // 13 throws KeyNotFoundException.
        characterDefaultPrefabID = new Dictionary<int, string> {
            {1 , "momo_00100"},
            {2 , "ayari_00100"},
            {3 , "nanase_00100"},
            {4 , "mashiro_00100"},
            {5 , "yura_00100"},
            {6 , "waon_00100"},
            {7 , "hatsuhi_00100"},
            {8 , "nao_00100"},
            {9 , "sora_00100"},
            {10, "mary_00100"},
            {11, "kate_00100"},
            {12, "hibiki_00100"},
            {13, "mizu_00100"}
        };
    }



}
