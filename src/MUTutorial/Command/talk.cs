namespace MUTutorial.Command
{
    /// <summary>
    /// Shows the step's text in a message dialog and goes on when it is closed.
    /// </summary>
    class talk : ActionBase
    {
        string _text;

        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("text", ref _text, "");
        }

        public override ExecuteResult Execute()
        {
            MUDialogs.Show(_text, null, null, null, null, Next);
            return ExecuteResult.Continue;
        }
    }
}
