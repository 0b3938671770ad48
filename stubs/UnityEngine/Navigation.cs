// Stand-in for the engine's navigation agent (plain: no navigation mesh, moves straight to the destination). Not engine code.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public Vector3 velocity;
        public bool pathPending { get { return false; } }
        bool hasDest, stopped;
        Vector3 dest;

        public Vector3 destination
        {
            get { return hasDest ? dest : transform.position; }
            set { SetDestination(value); }
        }

        /// <summary>
        /// Always stores the target and returns true; Unity returns false when the destination
        /// cannot be requested, such as when the agent is not on a NavMesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            dest = target;
            hasDest = true;
            return true;
        }

        public float remainingDistance { get { return hasDest ? Vector3.Distance(transform.position, dest) : 0f; } }

        public Vector3 desiredVelocity
        {
            get
            {
                float d = remainingDistance;
                if (!hasDest || stopped || d <= stoppingDistance || d < 1e-6f) return Vector3.zero;
                return (dest - transform.position) / d * speed;
            }
        }

        public void Stop() { stopped = true; velocity = Vector3.zero; }
        public void Resume() { stopped = false; }

        // Each frame: straight toward the destination at speed, never past it, facing the movement.
        internal override void OnEngineUpdate(float dt)
        {
            if (!enabled || dt <= 0) return;
            Vector3 v = desiredVelocity;
            velocity = v;
            if (v == Vector3.zero) return;
            if (speed * dt >= remainingDistance - 1e-4f) transform.position = dest;
            else transform.position += v * dt;
            Vector3 flat = new Vector3(v.x, 0, v.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
