/*
 * Tutorial step that uses reflection to find a Manager event by name; an unknown name finishes the
 * step at once, otherwise Continue holds it until the event fires.
 */
namespace MUTutorial.Command
{
    /// <summary>
    /// Waits for the manager event named in the step, then goes on.
    /// </summary>
    class hookEvent : ActionBase
    {
        string _event;

        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("event", ref _event, "");
        }

        public override ExecuteResult Execute()
        {
            var eventInfo = typeof(Manager).GetEvent(_event);
            // GetEvent sees only public events and matches the name case-sensitively.
            if (eventInfo == null) {
                return ExecuteResult.Finish;
            }
            System.Action handler = null;
            // The handler removes itself before Next, so later raises do nothing; the event must
            // be of type System.Action to accept it.
            handler = () => {
                eventInfo.RemoveEventHandler(manager, handler);
                Next();
            };
            eventInfo.AddEventHandler(manager, handler);
            return ExecuteResult.Continue;
        }
    }
}
