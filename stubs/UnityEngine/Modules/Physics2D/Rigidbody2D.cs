// Stand-in for the Unity engine: UnityEngine.Rigidbody2D. Physics2D.Simulate moves each simulated body by its
// velocity every fixed step (no gravity, no collision response).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public sealed class Rigidbody2D : Component
    {
        static readonly List<Rigidbody2D> registry = new List<Rigidbody2D>();

        Vector2 linearVelocity;
        float spin;
        float pendingTorque;

        public Rigidbody2D() { registry.Add(this); }

        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public bool simulated { get; set; } = true;
        /// <summary>
        /// Fixed at 1 unless set here, while Unity computes it from the body's mass and its
        /// attached colliders.
        /// </summary>
        public float inertia { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }
        public RigidbodyConstraints2D constraints { get; set; }

        public Vector2 velocity
        {
            get { return bodyType == RigidbodyType2D.Static ? Vector2.zero : linearVelocity; }
            set { if (bodyType != RigidbodyType2D.Static) linearVelocity = value; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic || freezeRotation) return;
            if (mode == ForceMode2D.Impulse) spin += torque / Inertia * Mathf.Rad2Deg;
            else pendingTorque += torque;
        }

        float Inertia { get { return inertia > 0f ? inertia : 1f; } }

        internal bool Live
        {
            get
            {
                GameObject go = gameObjectRef;
                return !destroyed && simulated && go != null && !go.isAsset && go.activeInHierarchy && go.scene.isLoaded;
            }
        }

        internal static List<Rigidbody2D> LiveBodies()
        {
            registry.RemoveAll(b => b.destroyed);
            return registry.FindAll(b => b.Live);
        }

        /// <summary>One fixed step: torque, damping, then the move by velocity.</summary>
        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) { pendingTorque = 0f; return; }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                spin += pendingTorque / Inertia * Mathf.Rad2Deg * dt;
                if (drag > 0f) linearVelocity *= 1f / (1f + dt * drag);
                if (angularDrag > 0f) spin *= 1f / (1f + dt * angularDrag);
            }
            pendingTorque = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) linearVelocity.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) linearVelocity.y = 0f;
            if (freezeRotation) spin = 0f;

            if (linearVelocity != Vector2.zero) position += linearVelocity * dt;
            if (spin != 0f) transform.Rotate(0f, 0f, spin * dt, Space.World);
        }
    }
}
