/*
 * Boid that each frame applies one steering force, chosen by priority. Containment inside a
 * bounding renderer comes first. Separation, cohesion and alignment follow, each tried only on a
 * random chance, and wandering is the fallback. The first non-zero force wins, is clamped to
 * maxForce, has its vertical part removed and is applied through BaseVehicle.
 */
using UnityEngine;
using Lanvano.SteeringBehaviours;

public class WanderingBoid : BaseVehicle
{
    public Renderer boundingVolume;
    public ExtendedSteeringProperties separationProps;
    public ExtendedSteeringProperties cohensionProps;
    public ExtendedSteeringProperties alignmentProps;
    public AbstractVehicle[] boids;
    
    /// <summary>
    /// Protected so that JumpingWanderingBoid can call it as base.Update.
    /// </summary>
    protected void Update () 
	{
        UpdateTransform();
    }

    private void UpdateTransform ()
    {
        steering = AccumulateForce();
        // Removes vertical steering, so forces act only in the horizontal plane.
        steering.y = 0;
        base.ApplySteeringForce();
    }
    
    private Vector3 AccumulateForce ()
    {
        Vector3 force = Vector3.zero;

        if (boundingVolume != null)
        {
            force = SteerForBoundedContainment(boundingVolume.bounds);

            if ( !BaseVehicle.IsZero(force) )
            {
                // The force is scaled by 10 before clamping, so containment usually reaches
                // maxForce. A force of 0.5 becomes 5, then is clamped to a maxForce of 3.
                return Vector3.ClampMagnitude(force * 10, maxForce);
            }
        }

        // Runs when the random value exceeds the priority, so a priority of 0.3 runs on about 70%
        // of frames and a priority of 1 or more never runs.
        if ( UnityEngine.Random.value > separationProps.basic.priority)
        {
            force = SteerForSeparation(separationProps.minDistance, separationProps.maxDistance, separationProps.cosViewAngle, boids);
            // The flocking term is a unit vector, so the weight sets its magnitude before
            // clamping.
            force *= separationProps.basic.weight;

            if ( !BaseVehicle.IsZero(force) )
            {
                force = Vector3.ClampMagnitude (force, maxForce);
                return force;
            }
        }

        if (UnityEngine.Random.value > cohensionProps.basic.priority)
        {
            force = SteerForCohension(cohensionProps.minDistance, cohensionProps.maxDistance, cohensionProps.cosViewAngle, boids);
            force *= cohensionProps.basic.weight;

            if (!BaseVehicle.IsZero(force))
            {
                force = Vector3.ClampMagnitude (force, maxForce);
                return force;
            }
        }

        if (UnityEngine.Random.value > alignmentProps.basic.priority)
        {
            force = SteerForAlignment(alignmentProps.minDistance, alignmentProps.maxDistance, alignmentProps.cosViewAngle, boids);
            force *= alignmentProps.basic.weight;

            if (!BaseVehicle.IsZero(force))
            {
                force = Vector3.ClampMagnitude(force, maxForce);
                return force;
            }
        }
        
        // Reached when no earlier force applied, so the boid always gets some force.
        force = SteerForWander();
        force = Vector3.ClampMagnitude(force, maxForce);
        return force;
    }
}
