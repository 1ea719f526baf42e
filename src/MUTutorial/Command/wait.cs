/*
 * Step that locks the UI, waits the configured seconds in a coroutine, then unlocks and calls
 * Next. It returns Continue, so the section stays paused until the coroutine resumes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace MUTutorial.Command
{
    class wait : ActionBase
    {
        float _time;

        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
        {
            // A step entry without "time" waits 0 seconds.
            proc.Property("time", ref _time, 0f);
        }

        public override ExecuteResult Execute()
        {
            manager.SetUiLock(true);
            // ActionBase is not a MonoBehaviour, so the coroutine runs on MUGameManager's
            // behaviour and stops along with that object.
            MUGameManager.instance.StartCoroutine(WaitCoroutine(_time));
            return ExecuteResult.Continue;
        }

        private IEnumerator WaitCoroutine(float time)
        {
            yield return new UnityEngine.WaitForSeconds(time);
            manager.SetUiLock(false);
            Next();
        }
    }
}
