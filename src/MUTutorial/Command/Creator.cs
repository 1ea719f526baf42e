/*
 * Maps each section step's "command" string to a step class by its class name. Create returns a
 * new instance, or null for an unregistered name, which Section skips.
 */
namespace MUTutorial.Command
{
    public class Creator
    {
        /// <summary>
        /// The keys are the class names, so renaming one of these classes changes the command text
        /// its JSON must use.
        /// </summary>
        private static readonly Creator<ActionBase> _creator = new Creator<ActionBase>(new[]{
            typeof(wait),
            typeof(talk),
            typeof(alreadyRead),
            typeof(startUnlockSection),
            typeof(playPrefab),
            typeof(navigateButton),
            typeof(clearNavigateButton),
            typeof(uiLock),
            typeof(showImageDialog),
            typeof(hookEvent),
        });

        public static ActionBase Create(string name)
        {
            return _creator.Create(name);
        }
    }
}
