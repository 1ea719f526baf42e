/*
 * Builds instances of registered types from their simple class name with Activator.CreateInstance,
 * so each type needs a parameterless constructor.
 */
namespace MUTutorial
{
    public class Creator<T>
    {
        private System.Collections.Generic.Dictionary<string, System.Type> _types = new System.Collections.Generic.Dictionary<string, System.Type>();
        
        public Creator(System.Type[] types)
        {
            foreach (System.Type type in types) {
                // Dictionary.Add throws if two types share a Name, even when they come from
                // different namespaces.
                _types.Add(type.Name, type);
            }
        }

        public T Create(string name)
        {
            System.Type type;
            if (_types.TryGetValue(name, out type)) {
                return (T)System.Activator.CreateInstance(type);
            }
            // An unknown name gives default(T), which is null for reference types such as
            // ActionBase.
            return default(T);
        }
    }
}
