/*
 * Tutorial step that sets the manager's UI lock and finishes at once.
 */
namespace MUTutorial.Command
{
    class uiLock : ActionBase
    {
        bool _lock;

        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
        {
            // A step without a lock key locks the UI.
            proc.Property("lock", ref _lock, true);
        }

        public override ExecuteResult Execute()
        {
            manager.SetUiLock(_lock);
            return ExecuteResult.Finish;
        }
    }
}
