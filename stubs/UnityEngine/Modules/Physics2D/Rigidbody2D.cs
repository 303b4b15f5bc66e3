// Stand-in for the Unity engine: UnityEngine.Rigidbody2D. Physics2D.Simulate moves each simulated body by its
// velocity every fixed step (no gravity, no collision response).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }
    public enum RigidbodySleepMode2D { NeverSleep = 0, StartAwake = 1, StartAsleep = 2 }
    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public sealed class Rigidbody2D : Component
    {
        static readonly List<Rigidbody2D> registry = new List<Rigidbody2D>();

        Vector2 linearVelocity;
        float spin;
        Vector2 pendingForce;
        float pendingTorque;
        Vector2? targetPosition;
        float? targetRotation;
        bool sleeping;

        public Rigidbody2D() { registry.Add(this); }

        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }
        public bool simulated { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float inertia { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float linearDamping { get { return drag; } set { drag = value; } }
        public float angularDamping { get { return angularDrag; } set { angularDrag = value; } }
        public float gravityScale { get; set; } = 1f;
        public bool useAutoMass { get; set; }
        public bool useFullKinematicContacts { get; set; }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }
        public RigidbodyConstraints2D constraints { get; set; }
        public RigidbodyInterpolation2D interpolation { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public RigidbodySleepMode2D sleepMode { get; set; } = RigidbodySleepMode2D.StartAwake;
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Vector2 centerOfMass { get; set; }
        public Vector2 worldCenterOfMass { get { return position + centerOfMass; } }

        public Vector2 velocity
        {
            get { return bodyType == RigidbodyType2D.Static ? Vector2.zero : linearVelocity; }
            set { if (bodyType != RigidbodyType2D.Static) { linearVelocity = value; if (value != Vector2.zero) sleeping = false; } }
        }
        public float angularVelocity
        {
            get { return bodyType == RigidbodyType2D.Static ? 0f : spin; }
            set { if (bodyType != RigidbodyType2D.Static) { spin = value; if (value != 0f) sleeping = false; } }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            sleeping = false;
            if (mode == ForceMode2D.Impulse) linearVelocity += force / Mass;
            else pendingForce += force;
        }
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) { AddForce(transform.TransformDirection(relativeForce), mode); }
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            Vector2 r = position - worldCenterOfMass;
            AddTorque(r.x * force.y - r.y * force.x, mode);
        }
        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }
        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic || freezeRotation) return;
            sleeping = false;
            if (mode == ForceMode2D.Impulse) spin += torque / Inertia * Mathf.Rad2Deg;
            else pendingTorque += torque;
        }
        public void MovePosition(Vector2 position) { targetPosition = position; sleeping = false; }
        public void MoveRotation(float angle) { targetRotation = angle; sleeping = false; }
        public void MoveRotation(Quaternion rotation) { MoveRotation(rotation.eulerAngles.z); }

        public void Sleep() { sleeping = true; linearVelocity = Vector2.zero; spin = 0f; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }
        public bool IsAwake() { return !sleeping; }

        public bool IsTouching(Collider2D collider)
        {
            foreach (Collider2D own in Colliders()) if (own.IsTouching(collider)) return true;
            return false;
        }
        public bool OverlapPoint(Vector2 point)
        {
            foreach (Collider2D own in Colliders()) if (own.OverlapPoint(point)) return true;
            return false;
        }
        public int attachedColliderCount { get { return Colliders().Count; } }
        public Vector2 GetPointVelocity(Vector2 point) { return velocity; }
        public Vector2 GetRelativePointVelocity(Vector2 relativePoint) { return velocity; }
        public Vector2 GetPoint(Vector2 point) { return transform.InverseTransformPoint(point); }
        public Vector2 GetRelativePoint(Vector2 relativePoint) { return transform.TransformPoint(relativePoint); }

        float Mass { get { return mass > 0f ? mass : 1f; } }
        float Inertia { get { return inertia > 0f ? inertia : 1f; } }

        List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>(true))
                if (c.attachedRigidbody == this) list.Add(c);
            return list;
        }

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

        /// <summary>One fixed step: forces, damping, then the move by velocity.</summary>
        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) { pendingForce = Vector2.zero; pendingTorque = 0f; targetPosition = null; targetRotation = null; return; }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                linearVelocity += pendingForce / Mass * dt;
                spin += pendingTorque / Inertia * Mathf.Rad2Deg * dt;
                if (drag > 0f) linearVelocity *= 1f / (1f + dt * drag);
                if (angularDrag > 0f) spin *= 1f / (1f + dt * angularDrag);
            }
            pendingForce = Vector2.zero; pendingTorque = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) linearVelocity.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) linearVelocity.y = 0f;
            if (freezeRotation) spin = 0f;

            if (targetPosition.HasValue) { position = targetPosition.Value; targetPosition = null; }
            else if (linearVelocity != Vector2.zero && !sleeping) position += linearVelocity * dt;
            if (targetRotation.HasValue) { rotation = targetRotation.Value; targetRotation = null; }
            else if (spin != 0f && !sleeping) transform.Rotate(0f, 0f, spin * dt, Space.World);
        }
    }
}
