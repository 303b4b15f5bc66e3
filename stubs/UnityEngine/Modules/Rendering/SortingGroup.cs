// Stand-in for the Unity engine: UnityEngine.Rendering. The game only names the namespace in a using
// directive, and a namespace exists in an assembly only through a type, so SortingGroup is kept without members.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour { }
}
