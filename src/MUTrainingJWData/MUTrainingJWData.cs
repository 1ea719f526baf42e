using PRITALIX;

namespace MUTrainingJWData
{
    /// <summary>
    /// Request body of TrainingActorList: the actor whose trainings are listed.
    /// </summary>
    public class TrainingListSendData : JWData
    {
        public int actorid;

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("actorid", ref actorid);
        }
    }

    /// <summary>
    /// Request body of TrainingActorExe: the actor and the training it runs.
    /// </summary>
    public class TrainingExeSendData : JWData
    {
        public int actorid;
        public int trainingid;

        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("actorid", ref actorid);
            proc.Property("trainingid", ref trainingid);
        }
    }
}
