// Stand-in for the Unity engine: placeholder until the engine lands.
namespace UnityEngine { public class Object { } }
