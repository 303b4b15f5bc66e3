// Stand-in for the Unity engine: UnityEngine.AI. The game only names the namespace in a using directive,
// and a namespace exists in an assembly only through a type, so NavMeshAgent is kept without members.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour { }
}
