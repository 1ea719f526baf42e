/*
 * Step that only flags a pending unlock-section request and returns Finish, so ExecuteStep moves
 * straight on.
 */
using UnityEngine;

namespace MUTutorial.Command
{
    class startUnlockSection : ActionBase
    {
        public override ExecuteResult Execute()
        {
            manager.RequestUnlockSection();
            return ExecuteResult.Finish;
        }
    }
}
