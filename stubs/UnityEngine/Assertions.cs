// Stand-in for UnityEngine.Assertions: the game imports the namespace without using anything in it
namespace UnityEngine.Assertions { class Namespace { } }
