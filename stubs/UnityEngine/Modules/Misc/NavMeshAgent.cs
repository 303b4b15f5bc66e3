// Stand-in for the Unity engine: UnityEngine.AI.NavMeshAgent (kept as data; there is no navigation mesh).
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }
        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }
        public bool SetDestination(Vector3 target) { destination = target; return true; }
    }
}
