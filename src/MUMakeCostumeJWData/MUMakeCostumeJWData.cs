/*
 * Data for costume making: recipe lists for each actor, each recipe's costume and required
 * materials, the request sent to make one, and the result of making it. Everything except the
 * request has defaults for missing keys. The icon sprites of a recipe are not read from JSON; they
 * are attached later by the list screen and looked up by name.
 */
using System.Collections.Generic;
using PRITALIX;
using UnityEngine;

namespace MUMakeCostumeJWData
{
    /// <summary>
    /// RecipeData の結果: アクターごとの作成可能衣装
    /// </summary>
    public class CostumeAllDataList : JWData
    {
        public List<CostumeDataList> costumeDataList = new List<CostumeDataList>();

        /// <summary>
        /// レシピの無いアクターは空のリスト
        /// </summary>
        public CostumeDataList GetCostumeDataList(int actorId)
        {
            // Find returns the first list with that actorId. The empty list made for a missing
            // actor is not added to costumeDataList, so each call returns a new one.
            return costumeDataList.Find(c => c.actorId == actorId) ?? new CostumeDataList { actorId = actorId };
        }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.DataProperty("costumeDataList", ref costumeDataList, this);
        }
    }

    /// <summary>
    /// One actor's recipes; actorId defaults to 0 when missing.
    /// </summary>
    public class CostumeDataList : JWData
    {
        public int actorId;
        public List<MakeCostumeData> costumeList = new List<MakeCostumeData>();

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("actorId", ref actorId, 0);
            proc.DataProperty("costumeList", ref costumeList, this);
        }
    }

    /// <summary>
    /// レシピ: 作成する衣装と必要素材
    /// </summary>
    public class MakeCostumeData : JWData
    {
        public int recipeId;
        public int costumeId;
        public string name;
        public string resourceId;
        public int rarity;
        public List<NeedMaterialData> materialList = new List<NeedMaterialData>();
        /// <summary>
        /// sprites is not read in PropertyProcess, so it stays null until the list screen assigns
        /// it.
        /// </summary>
        public List<Sprite> sprites;

        public class NeedMaterialData : JWData
        {
            public int itemId;
            public int num;

            protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
            {
                proc.Property("itemId", ref itemId, 0);
                proc.Property("num", ref num, 0);
            }
        }

        public Sprite GetSprite(string spriteName)
        {
            // Returns the first sprite whose name equals spriteName, or null when none matches or
            // no list has been assigned.
            return sprites != null ? sprites.Find(s => s.name == spriteName) : null;
        }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("recipeId", ref recipeId, 0);
            proc.Property("costumeId", ref costumeId, 0);
            proc.Property("name", ref name, string.Empty);
            proc.Property("resourceId", ref resourceId, string.Empty);
            proc.Property("rarity", ref rarity, 0);
            proc.DataProperty("materialList", ref materialList, this);
        }
    }

    public class SendMakeCostumeData : JWData
    {
        public int costumeId;
        public int actorId;
        public int recipeId;

        public SendMakeCostumeData() { }

        /// <summary>
        /// Fields are given in the order costume, actor, recipe; the same values then go out under
        /// their JSON keys.
        /// </summary>
        public SendMakeCostumeData(int costumeId_, int actorId_, int recipeId_)
        {
            costumeId = costumeId_;
            actorId = actorId_;
            recipeId = recipeId_;
        }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("costumeId", ref costumeId);
            proc.Property("actorId", ref actorId);
            proc.Property("recipeId", ref recipeId);
        }
    }

    /// <summary>
    /// MakeCostumed の結果: grade は作成済み衣装を作り直したときだけ付く
    /// </summary>
    public class MakedCostumeData : JWData
    {
        /// <summary>
        /// grade is read only when the response contains it.
        /// </summary>
        public Grade grade;
        public MUCostumeData costumeData;
        public int givedMaterialId;

        public class Grade : JWData
        {
            /// <summary>
            /// before and after default to 0 when missing.
            /// </summary>
            public int before;
            public int after;

            protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
            {
                proc.Property("before", ref before, 0);
                proc.Property("after", ref after, 0);
            }
        }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.DataProperty("grade", ref grade, this);
            proc.DataProperty("costumeData", ref costumeData, this);
            // givedMaterialId defaults to 0 when the key is missing.
            proc.Property("givedMaterialId", ref givedMaterialId, 0);
        }
    }
}
