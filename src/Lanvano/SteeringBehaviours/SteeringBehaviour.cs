/*
 * Library of steering forces that subclasses combine and pass to movement. It covers seek, flee,
 * pursuit, evasion, arrival, containment, three flocking terms over a neighbour group, wander,
 * path following and direction. Most return a desired velocity of length up to maxSpeed minus the
 * current velocity, so the force turns the vehicle toward the desired heading. The flocking terms
 * return unit directions or zero instead. Wander keeps a random-walk displacement between calls,
 * which is the only state held here.
 */
namespace Lanvano.SteeringBehaviours
{
    using UnityEngine;

    public abstract class SteeringBehaviour : AbstractVehicle
    {
        /// <summary>
        /// Wander aims at a sphere of wanderRadius centred wanderDispersion ahead. wanderAngleDelta
        /// sets how fast each displacement component drifts per second.
        /// </summary>
        public float wanderRadius = 5.0f;
        public float wanderDispersion = 2.0f;
        public float wanderAngleDelta = 1.0f;

        /// <summary>
        /// Each component stays in [-1, 1] across calls.
        /// </summary>
        private Vector3 wanderDisplacement = Vector3.zero;

        public Vector3 SteerForSeek(Vector3 target)
        {
            // A target 10 units east with maxSpeed 5 and zero velocity gives a force of (5,0,0). A
            // target at the vehicle's own position gives -Velocity, which brakes.
            Vector3 desiredVelocity = (target - transform.position).normalized * maxSpeed;
            return desiredVelocity - Velocity;
        }

        public Vector3 SteerForFlee(Vector3 target)
        {
            Vector3 desiredVelocity = (transform.position - target).normalized * maxSpeed;
            return desiredVelocity - Velocity;
        }

        public Vector3 SteerForPursuit(AbstractVehicle target)
        {
            float distance = 0.0f;

            Vector3 dirVector = target.transform.position - transform.position;
            // A positive dot product means the target lies ahead. A target behind gets no
            // prediction and is sought where it stands.
            float relativeDir = Vector3.Dot(dirVector, transform.forward);

            if (relativeDir > 0.0f)
            {
                distance = AbstractVehicle.Distance(this, target);
                // The lookahead time is the distance over maxSpeed, so a farther target is
                // predicted further ahead.
                distance /= maxSpeed;
            }

            // A target 10 units ahead with maxSpeed 5 gives 2 seconds of lookahead, so a target
            // velocity of (0,0,2) moves the aim 4 units along z.
            Vector3 futureTarget = target.transform.position + target.Velocity * distance;

            return SteerForSeek(futureTarget);
        }

        public Vector3 SteerForEvasion(AbstractVehicle target)
        {
            float distance = 0.0f;

            Vector3 dirVector = target.transform.position - transform.position;
            // Uses the same ahead test and prediction as pursuit, but flees the predicted point.
            float relativeDir = Vector3.Dot(dirVector, transform.forward);

            if (relativeDir > 0.0f)
            {
                distance = AbstractVehicle.Distance(this, target);
                distance /= maxSpeed;
            }

            Vector3 futureTarget = target.transform.position + target.Velocity * distance;

            return SteerForFlee(futureTarget);
        }

        public Vector3 SteerForArrival(Vector3 target)
        {
            Vector3 distance = target - transform.position;
            float dist = distance.magnitude;

            // Speed falls linearly inside stoppingDistance. With a distance of 4, 2 units away and
            // maxSpeed 6, the speed is 3. Farther away it is capped at maxSpeed.
            float speed = maxSpeed * (dist / stoppingDistance);
            speed = Mathf.Min(speed, maxSpeed);

            // At the target the direction is zero, and so is the desired velocity.
            Vector3 desiredVelocity = distance.normalized * speed;

            return desiredVelocity - Velocity;
        }

        public Vector3 SteerForBoundedContainment(Bounds boundingVolume)
        {
            // Velocity is capped at maxSpeed, so T stays in [0, 1] and the probe lies up to 2
            // units ahead, or 1 unit at half speed.
            float T = Velocity.magnitude / maxSpeed;
            Vector3 future = transform.position + velocity.normalized * T * 2;

            Vector3 steer = Vector3.zero;

            // The result is zero while the probe is inside the bounds, which callers can test for.
            if (!boundingVolume.Contains(future))
            {
                steer = SteerForSeek(boundingVolume.center);
            }

            return steer;
        }

        public Vector3 SteerForSeparation(float minDistance, float maxDistance, float cosViewAngle, AbstractVehicle[] group)
        {
            if (group == null || group.Length == 0) { return Vector3.zero; }

            Vector3 separation = Vector3.zero;
            int count = 0;
            for (int i = 0; i < group.Length; i++)
            {
                AbstractVehicle agent = group[i];

                // Equals skips the vehicle itself when it appears in its own group.
                if (this.Equals(agent)) { continue; }

                if (IsInLocalNeighbourhood(agent.transform.position, minDistance, maxDistance, cosViewAngle))
                {
                    // Raw offsets are summed without distance weighting, then averaged and
                    // normalized to a unit vector.
                    separation += this.transform.position - agent.transform.position;
                    count++;
                }
            }

            if (count > 0)
            {
                separation = (separation / count).normalized;
            }

            return separation;
        }

        public Vector3 SteerForCohension(float minDistance, float maxDistance, float cosViewAngle, AbstractVehicle[] group)
        {
            if (group == null || group.Length == 0) { return Vector3.zero; }

            Vector3 cohesion = Vector3.zero;
            Vector3 centerOfMass = Vector3.zero;
            int count = 0;

            foreach (AbstractVehicle agent in group)
            {
                if (this.Equals(agent)) { continue; }

                if (IsInLocalNeighbourhood(agent.transform.position, minDistance, maxDistance, cosViewAngle))
                {
                    centerOfMass += agent.transform.position;
                    count++;
                }
            }

            if (count > 0)
            {
                centerOfMass = centerOfMass / count;
                // Unit direction toward the centre of the neighbours in range.
                cohesion = (centerOfMass - this.transform.position).normalized;
            }

            return cohesion;
        }

        public Vector3 SteerForAlignment(float minDistance, float maxDistance, float cosViewAngle, AbstractVehicle[] group)
        {
            if (group == null || group.Length == 0) { return Vector3.zero; }

            Vector3 alignment = Vector3.zero;
            int count = 0;
            foreach (AbstractVehicle agent in group)
            {
                if (this.Equals(agent)) { continue; }

                if (IsInLocalNeighbourhood(agent.transform.position, minDistance, maxDistance, cosViewAngle))
                {
                    alignment += agent.transform.forward;
                    count++;
                }
            }

            if (count > 0)
            {
                alignment = alignment / count;
                // Subtracts the vehicle's own forward from the neighbours' average forward, so
                // neighbours facing the same way yield zero.
                alignment = (alignment - this.transform.forward).normalized;
            }

            return alignment;
        }

        public Vector3 SteerForWander()
        {
            Vector3 position = transform.position + transform.forward * wanderDispersion;
            // With a delta of 1 at 0.02 s per frame, each component moves at most 0.02 per call.
            float dT = wanderAngleDelta * Time.deltaTime;

            wanderDisplacement.x = ScalarRandomWalk(wanderDisplacement.x, dT, -1f, 1f);
            wanderDisplacement.y = ScalarRandomWalk(wanderDisplacement.y, dT, -1f, 1f);
            wanderDisplacement.z = ScalarRandomWalk(wanderDisplacement.z, dT, -1f, 1f);

            Vector3 wanderOffset = transform.right * wanderDisplacement.x +
                                    transform.up * wanderDisplacement.y +
                                    transform.forward * wanderDisplacement.z;

            // At the start the displacement is all zero, so normalizing gives zero and the vehicle
            // seeks the point straight ahead.
            wanderOffset = position + wanderOffset.normalized * wanderRadius;

            return SteerForSeek(wanderOffset);
        }

        public Vector3 SteerToFollowPath(int direction, PathNavigator pathNavigator)
        {
            direction = Mathf.Clamp(direction, -1, 1);
            // Random.value is in [0, 1], so the probe lies between the vehicle and one second of
            // travel ahead.
            Vector3 probePoint = transform.position + Random.value * this.velocity;
            Vector3 target = pathNavigator.GetNextWaypoint(direction, probePoint).position;
            return SteerForSeek(target);
        }

        public Vector3 SteerForDirection(Vector3 direction)
        {
            // This is the normalized difference between the given direction and forward, scaled by
            // maxSpeed. The velocity is not subtracted, and the result is zero when the direction
            // equals forward.
            Vector3 desiredVelocity = (direction - transform.forward).normalized * maxSpeed; 
            return desiredVelocity;
        }

        private float ScalarRandomWalk(float current, float speed, float min, float max)
        {
            // The step is uniform in [-speed, speed] before clamping.
            current += (UnityEngine.Random.Range(0f, 1f) * 2 - 1) * speed;
            current = Mathf.Clamp(current, min, max);
            return current;
        }

        /// <summary>
        /// cosViewAngle 0 accepts the whole front half-space between the two distances, and 0.5 a
        /// cone of about 60 degrees around forward.
        /// </summary>
        private bool IsInLocalNeighbourhood(Vector3 target, float minDistance, float maxDistance, float cosViewAngle)
        {
            Vector3 offset = target - transform.position;
            float distanceSqr = offset.sqrMagnitude;

            // definitely local
            if (distanceSqr < (minDistance*minDistance)) { return true; }

            // definitely not local
            if (distanceSqr > (maxDistance*maxDistance)) { return false; }
            
            // if we're here, need to consider the angle to target
            float cosHeading = Vector3.Dot(transform.forward, offset.normalized);
            return cosHeading > cosViewAngle;
        }
    }
}
