// Stand-in for the Unity engine's NavMeshAgent: no navigation mesh; the agent walks straight toward its destination on the ground plane.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        Vector3? target, pending;
        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }
        // As in the engine, a new path is ready only on the next physics step; until then it is pending.
        public bool pathPending { get { return pending != null; } }

        public bool SetDestination(Vector3 p)
        {
            pending = p;
            return true;
        }

        // Distance on the ground plane; within a millimetre counts as arrived (0). A pending path reads 0, as in the engine.
        public float remainingDistance
        {
            get
            {
                float d = target == null || pending != null ? 0 : Vector3.Distance(Flat(target.Value), Flat(transform.position));
                return d < 0.001f ? 0 : d;
            }
        }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

        // Moved on the physics step (Rigidbody.StepAll calls this).
        internal static void StepAll(float dt)
        {
            foreach (NavMeshAgent a in FindObjectsOfType<NavMeshAgent>())
            {
                if (a.pending != null) { a.target = a.pending; a.pending = null; }
                if (a.target == null || a.isStopped || !a.enabled) continue;
                float left = a.remainingDistance;
                if (left == 0) continue;
                Vector3 d = Flat(a.target.Value) - Flat(a.transform.position);
                a.transform.rotation = Quaternion.LookRotation(d);
                a.transform.position += d * (left <= a.speed * dt ? 1 : a.speed * dt / left);
            }
        }
    }
}
