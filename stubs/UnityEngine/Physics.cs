// Stand-in for the Unity engine's physics: Rigidbody motion under forces and gravity, colliders and materials that hold values; no collision detection.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    public enum PhysicMaterialCombine { Average, Multiply, Minimum, Maximum }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground" };
        public static int NameToLayer(string n) { return n == "" ? -1 : Array.IndexOf(names, n); }
    }

    public sealed class PhysicMaterial : Object
    {
        public float bounciness { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    public class Collider : Component
    {
        PhysicMaterial mat;
        public bool enabled { get; set; } = true;
        // As in the engine, reading the material of a collider without one gives it its own.
        public PhysicMaterial material { get { return mat ?? (mat = new PhysicMaterial()); } set { mat = value; } }
    }

    public sealed class BoxCollider : Collider { }

    public sealed class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class Collision
    {
        // Stand-in: the host raises OnCollisionEnter with the object hit.
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public sealed class Rigidbody : Component
    {
        Vector3 accel;
        public Vector3 velocity { get; set; }
        /// <summary>
        /// StepAll moves bodies by velocity only and never turns them by angularVelocity, while
        /// Unity rotates a body by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: accel += force * (1 / mass); break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: velocity += force * (1 / mass); break;
                default: velocity += force; break;
            }
        }

        // Called by the frame loop after each fixed step's FixedUpdate messages.
        internal static void StepAll(float dt)
        {
            foreach (Rigidbody r in FindObjectsOfType<Rigidbody>())
            {
                Vector3 a = r.accel;
                r.accel = Vector3.zero;
                if (r.isKinematic) continue;
                if (r.useGravity) a += Physics.gravity;
                r.velocity = (r.velocity + a * dt) * Math.Max(0, 1 - r.drag * dt);
                r.transform.position += r.velocity * dt;
            }
            AI.NavMeshAgent.StepAll(dt);
        }
    }
}
