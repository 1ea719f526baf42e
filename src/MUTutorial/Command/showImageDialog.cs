/*
 * Turns the step's image name into a single slide, loads that slide's resources and, once loading
 * ends, shows it alone in the tutorial slide dialog, whose button calls Next. Execute returns
 * right after starting the load.
 */
using System.Collections.Generic;

namespace MUTutorial.Command
{
    /// <summary>
    /// Loads the step's image, shows it in the slide dialog and goes on when the dialog closes.
    /// </summary>
    class showImageDialog : ActionBase
    {
        string _image;

        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("image", ref _image, "");
        }

        public override ExecuteResult Execute()
        {
            var info = new MUTutorialSlideDialog.SlideInfo();
            info.SetName(_image);
            var requests = new List<UUResources.IRequest>();
            info.AddResourcesRequests(requests);
            // The load result is ignored, so the dialog opens whatever the load reports.
            new UUResources.RequestGroup(requests.ToArray(), (result) => {
                MUTutorialSlideDialog.GetContentDialog().ShowWithButton(new List<MUTutorialSlideDialog.SlideInfo> { info }, null, null, null, null, null, Next);
            }).Load(UUResources.LoadMode.Both);
            return ExecuteResult.Continue;
        }
    }
}
