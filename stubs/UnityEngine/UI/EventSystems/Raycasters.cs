// Stand-in for the Unity engine: UnityEngine.EventSystems raycasters. Nothing is rendered, so they
// find nothing; the stand-in's PointerInput names the object under the pointer instead.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority { get { return int.MinValue; } }
        public virtual int renderOrderPriority { get { return int.MinValue; } }
        public BaseRaycaster rootRaycaster { get { return this; } }
        public override string ToString() { return "Name: " + gameObject + "\neventCamera: " + eventCamera; }
    }

    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : BaseRaycaster
    {
        public override Camera eventCamera { get { return GetComponent<Camera>(); } }
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }

    public class Physics2DRaycaster : PhysicsRaycaster { }
}
