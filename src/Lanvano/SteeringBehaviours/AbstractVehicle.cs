/*
 * Base component that holds a vehicle's mass, speed and force limits, and stopping distance. It
 * also holds the velocity and desired velocity, which anyone can read but only subclasses can set.
 */
namespace Lanvano.SteeringBehaviours {
    using UnityEngine;

    public abstract class AbstractVehicle : MonoBehaviour
    {
        /// <summary>
        /// Speed is computed from the velocity, not taken from the speed field.
        /// </summary>
        public float Speed    { get { return Velocity.magnitude; } }
        public Vector3 Velocity { get { return velocity; } protected set { velocity = value; } }
        public Vector3 DesiredVelocity { get { return desiredVelocity; } protected set { desiredVelocity = value; } }

        public float mass         = 0;
        public float maxSpeed     = 0;
        public float maxForce     = 0;
        public float stoppingDistance = 0;

        protected float speed     = 0;
        protected Vector3 velocity = Vector3.zero;
        protected Vector3 desiredVelocity = Vector3.zero;

        public override string ToString()
        {
            return string.Format("[Vehicle: 'Name: {0}', 'Speed: {1}', 'Velocity: {2}', 'DesiredVelocity: {3}'];",
                name, Speed, Velocity, DesiredVelocity); 
        }

        /// <summary>
        /// Measures the distance between the two transforms' world positions.
        /// </summary>
        public static float Distance(AbstractVehicle a, AbstractVehicle b)
        {
            return Vector3.Distance(a.transform.position, b.transform.position);
        }
    }
}
