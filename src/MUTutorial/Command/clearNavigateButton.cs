/*
 * Tutorial step that clears the manager's navigated button and finishes at once.
 */
namespace MUTutorial.Command
{
    class clearNavigateButton : ActionBase
    {
        public override ExecuteResult Execute()
        {
            manager.ClearNavigateButton();
            return ExecuteResult.Finish;
        }
    }
}
