// Stand-in for the Unity engine: UnityEngine.EventSystems.UIBehaviour, the base of the UI components.
// The messages are virtual, so the stand-in components override them and Engine sends them by name.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
