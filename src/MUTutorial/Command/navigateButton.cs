/*
 * Tutorial step that finds a button by object name and hands it to the manager; a missing object
 * or component is skipped, and the step finishes at once either way.
 */
using UnityEngine;

namespace MUTutorial.Command
{
    /// <summary>
    /// Points the navigator at the button named in the step.
    /// </summary>
    class navigateButton : ActionBase
    {
        string _button;
        bool _naviVisible;

        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("button", ref _button, "");
            // Without a naviVisible key, the pointing mark is shown.
            proc.Property("naviVisible", ref _naviVisible, true);
        }

        public override ExecuteResult Execute()
        {
            // GameObject.Find searches active objects only.
            GameObject target = GameObject.Find(_button);
            MUIButton button = target != null ? target.GetComponent<MUIButton>() : null;
            if (button != null) {
                manager.NavigateButton(button, _naviVisible);
            }
            return ExecuteResult.Finish;
        }
    }
}
