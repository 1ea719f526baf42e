/*
 * Base for tutorial steps read from JSON: Manager runs Execute and advances at once on Finish; on
 * Continue it waits until the step calls Next, which resumes the section through NextStep.
 */
using System.Xml.Serialization;

namespace MUTutorial
{
    public abstract class ActionBase : PRITALIX.JWData
    {
        public enum ExecuteResult
        {
            Finish,
            Continue,
        }

        protected Manager manager {
            get { return Manager.main; }
        }

        public string name {
            get { return GetType().Name; }
        }

        public abstract ExecuteResult Execute();

        public virtual void Finish() { }

        protected void Next()
        {
            manager.NextStep();
        }
    }
}
