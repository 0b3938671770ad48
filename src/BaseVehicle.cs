/*
 * Moves a vehicle from a steering force that a subclass writes into steering before calling
 * ApplySteeringForce. That call turns the force into velocity and a next position, then optionally
 * writes the position and turns the vehicle toward the velocity.
 */
using UnityEngine;
using Lanvano.SteeringBehaviours;

public class BaseVehicle : SteeringBehaviour
{
    protected Vector3 steering = Vector3.zero;
    protected Vector3 nextPosition = Vector3.zero;
    
    public float angularSpeed = 7;
    public bool updatePosition = true;
    public bool updateRotation = true;

    protected virtual void ApplySteeringForce()
    {
        CalculateVelocity();

        if (updatePosition)
        {
            transform.position = nextPosition;
        }

        if (updateRotation && Velocity != Vector3.zero)
        {
            // The slerp factor is angularSpeed times the frame time, so 7 at 0.016 s turns about
            // 11% of the remaining angle each frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Velocity), angularSpeed * Time.deltaTime);
        }
    }

    protected virtual void CalculateVelocity()
    {
        Vector3 acceleration = steering / mass;

        DesiredVelocity = Velocity + acceleration;
        // The speed is capped at maxSpeed, so a desired velocity of (8,0,0) with maxSpeed 5
        // becomes (5,0,0).
        Velocity = Vector3.ClampMagnitude(DesiredVelocity, maxSpeed);

        nextPosition = transform.position + Velocity * Time.deltaTime;
    }

    public static bool IsZero(Vector3 value)
    {
        // Only an exact zero vector counts as zero.
        return value.sqrMagnitude == 0;
    }
}
