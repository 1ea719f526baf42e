/*
 * Step that passes Next to Manager.AlreadyRead and returns Continue, pausing the section.
 */
namespace MUTutorial.Command
{
    class alreadyRead : ActionBase
    {
        public override ExecuteResult Execute()
        {
            manager.AlreadyRead(Next);
            return ExecuteResult.Continue;
        }
    }
}
