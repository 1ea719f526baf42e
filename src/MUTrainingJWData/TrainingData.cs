/*
 * Data classes for the training screens; each reads its JSON keys in PropertyProcess, with nested
 * lists read through DataProperty and the parent passed along. A list response holds groups, and
 * each group holds training details. The execute response adds an AllStatus block, which
 * MUTrainingDialog reads together with MUTrainingTrainingListItemViewInfo rows. Key strings are
 * matched as written, with mixed casing such as trainingId next to coachid, so renaming a field
 * does not change its key.
 */
using System.Collections.Generic;
using PRITALIX;
using UnityEngine;

namespace MUTrainingJWData
{
    /// <summary>
    /// Carries only the actor ID, read with 0 as its default.
    /// </summary>
    public class TrainingActorGetResponceData : JWData
    {
        public int actorid;

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("actorid", ref actorid, 0);
        }
    }

    /// <summary>
    /// TrainingActorList の結果: グループごとのトレーニング一覧
    /// </summary>
    public class TrainingResponceData : JWData
    {
        /// <summary>
        /// Starts as an empty list, so the field is non-null before any response is read.
        /// </summary>
        public List<TrainingData> groupTrainingList = new List<TrainingData>();

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.DataProperty("groupTrainingList", ref groupTrainingList, this);
        }
    }

    /// <summary>
    /// トレーニンググループ (リズム、テクニック、カリスマ、フィジカル、スペシャル)
    /// </summary>
    public class TrainingData : JWData
    {
        public string trainingGroupName;
        public List<TrainingDetailData> trainingList = new List<TrainingDetailData>();
        /// <summary>
        /// MUTrainingDialog shows this value as the remaining count.
        /// </summary>
        public int trainingMaxCount;

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("trainingGroupName", ref trainingGroupName, string.Empty);
            proc.DataProperty("trainingList", ref trainingList, this);
            proc.Property("trainingMaxCount", ref trainingMaxCount, 0);
        }
    }

    public class TrainingDetailData : JWData
    {
        public int trainingId;
        /// <summary>
        /// The special-training notice dialog looks this ID up first in
        /// PRIVITRACharacterID.characterID and then in MUChara.Infos.
        /// </summary>
        public int coachid;
        /// <summary>
        /// MUTrainingDialog maps rhythm, technique, physical and charisma to display names, and
        /// anything else to all statuses.
        /// </summary>
        public string effecttype;
        /// <summary>
        /// Used as the level index in MUTrainingDialog, clamped to 0..3.
        /// </summary>
        public int effectfintype;
        public int restrictedFavor;
        public int useMoney;
        public bool isspecialtraining;

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("trainingId", ref trainingId, 0);
            proc.Property("coachid", ref coachid, 0);
            proc.Property("effecttype", ref effecttype, string.Empty);
            proc.Property("effectfintype", ref effectfintype, 0);
            proc.Property("restrictedFavor", ref restrictedFavor, 0);
            proc.Property("useMoney", ref useMoney, 0);
            proc.Property("isspecialtraining", ref isspecialtraining, false);
        }
    }

    /// <summary>
    /// TrainingActorExe の結果
    /// </summary>
    public class TrainingExeResponceData : JWData
    {
        public AllStatus allstatus = new AllStatus();
        public List<TrainingData> groupTrainingList = new List<TrainingData>();

        public class AllStatus : JWData
        {
            /// <summary>
            /// Chooses between the two finish-dialog messages; money is printed only in the
            /// status-up one.
            /// </summary>
            public bool isStatusUp;
            public List<UnlockStory> unlockstorys = new List<UnlockStory>();
            /// <summary>
            /// Printed as the number of statuses raised in the status-up dialog.
            /// </summary>
            public int upstatuscount;
            public int money;

            protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
            {
                proc.Property("isStatusUp", ref isStatusUp, false);
                proc.DataProperty("unlockstorys", ref unlockstorys, this);
                proc.Property("upstatuscount", ref upstatuscount, 0);
                proc.Property("money", ref money, 0);
            }
        }

        public class UnlockStory : JWData
        {
            public string storyname;

            protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
            {
                proc.Property("storyname", ref storyname, string.Empty);
            }
        }

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.DataProperty("allstatus", ref allstatus, this);
            proc.DataProperty("groupTrainingList", ref groupTrainingList, this);
        }
    }

    /// <summary>
    /// トレーニング一覧の行: detaildata が null ならグループ行
    /// </summary>
    public class MUTrainingTrainingListItemViewInfo : MUUIListItemView.Info
    {
        /// <summary>
        /// The group this row belongs to; TrainingText reads its name and count.
        /// </summary>
        public TrainingData data;
        /// <summary>
        /// Null marks a group row; MUTrainingDialog's texts need it set.
        /// </summary>
        public TrainingDetailData detaildata;
        public Sprite image;
        public bool isactive;
        public int enne;
        public int fav;
    }
}
