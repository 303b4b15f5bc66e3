// Stand-in for the Unity engine: UnityEngine.Assertions. The game only names the namespace in a using
// directive, and a namespace exists in an assembly only through a type, so Assert is kept without members.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
