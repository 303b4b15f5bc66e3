// Stand-in for the Unity engine: UnityEngine.Animator (no state machine runs), AnimationClip and
// RuntimeAnimatorController.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip() { }
    }

    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController() { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // Nothing reads the parameters back and no state machine runs, so they are not kept.
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
    }
}
