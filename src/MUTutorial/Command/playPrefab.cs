/*
 * Tutorial step that loads a prefab by Resources path and instantiates it unparented; the instance
 * is not kept, and a missing prefab is skipped.
 */
using UnityEngine;

namespace MUTutorial.Command
{
    /// <summary>
    /// Creates the step's prefab from Resources.
    /// </summary>
    class playPrefab : ActionBase
    {
        string _prefab;

        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("prefab", ref _prefab, "");
        }

        public override ExecuteResult Execute()
        {
            // The path is relative to a Resources folder and has no file extension.
            GameObject prefab = Resources.Load(_prefab) as GameObject;
            if (prefab != null) {
                GameObject.Instantiate(prefab);
            }
            return ExecuteResult.Finish;
        }
    }
}
