namespace Lanvano.SteeringBehaviours
{
    /// <summary>
    /// A force is used when Random.value exceeds priority, scaled by weight.
    /// </summary>
    [System.Serializable]
    public class SteeringProperties
    {
        public float priority;
        public float weight = 1.0f;
    }

    /// <summary>
    /// Steering properties plus the neighbourhood of a group behaviour: distances and the cosine
    /// of the view angle.
    /// </summary>
    [System.Serializable]
    public class ExtendedSteeringProperties
    {
        public SteeringProperties basic = new SteeringProperties();
        public float minDistance;
        public float maxDistance;
        public float cosViewAngle;
    }
}
