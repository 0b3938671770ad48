/*
 * Vehicle that follows a NavigationPath forward each frame. It seeks the navigator's next
 * waypoint, clamps the force to maxForce and moves through BaseVehicle. The navigator is built in
 * Start, which Unity runs before the first Update.
 */
using Lanvano.SteeringBehaviours;
using UnityEngine;

public class PathFollow : BaseVehicle
{
    public NavigationPath pathWay;
    private PathNavigator navigator;

    private void Start()
    {
        navigator = new PathNavigator();
        navigator.SetPath(pathWay); 
    }

    void Update ()
    {
        UpdateTransform();   
    }
    
    private void UpdateTransform ()
    {
        steering = AccumulateForce ();
        base.ApplySteeringForce();
    }

    private Vector3 AccumulateForce()
    {   
        // A direction of 1 walks the path forward.
        Vector3 force = SteerToFollowPath(1, navigator);
        force = Vector3.ClampMagnitude (force, maxForce);
        return force;
    }
}
