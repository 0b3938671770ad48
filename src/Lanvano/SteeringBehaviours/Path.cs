/*
 * Serializable list of waypoints with a radius, used for following a path. GetNextWaypoint keeps a
 * cursor index and moves it once a probe point comes within the radius of the current waypoint,
 * wrapping around when the path is circular. Every edit rebuilds a cache that maps each point's
 * position to the unit direction of its outgoing segment. Because the cache is keyed by position,
 * points with equal positions share one entry. NearestPoint scans the waypoints for the closest
 * one.
 */
namespace Lanvano.SteeringBehaviours {
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class Path
    {
        public bool circular = true;
        public float radius = 1.0f;

        /// <summary>
        /// Squared radius, so distance checks compare squared lengths without a square root.
        /// </summary>
        public float SqrRadius              { get { return radius * radius; } }
        public List<Vector3> Pathway        { get { return pathPoints; } }

        [SerializeField]
        private List<Vector3> pathPoints;                                   /*points in the path*/
        private Dictionary<Vector3, Vector3> pointToNormal;                 /*pre processed normal for each point*/
        /// <summary>
        /// Cursor for GetNextWaypoint. It starts at 0.
        /// </summary>
        private int currentIndex;
        
        public Path()
        {
            circular = true;
            radius = 1.0f;
            pathPoints = new List<Vector3>();
            pointToNormal = new Dictionary<Vector3, Vector3>();
        }

        /// <summary>
        /// Keeps the given list itself rather than a copy, so edits made through another reference
        /// do not rebuild the normals.
        /// </summary>
        public Path(bool argCircular, float argRadius, List<Vector3> argPathPoints)
        {
            circular = argCircular;
            radius = argRadius;
            pathPoints = argPathPoints;

            pointToNormal = new Dictionary<Vector3, Vector3>(pathPoints.Count);
            CalcSegmentsNormals();
        }
        
        public void AddPoint(Vector3 point)
        {
            pathPoints.Add(point);
            CalcSegmentsNormals();
        }

        public void RemovePoint(int index)
        {
            if (index >= pathPoints.Count || index < 0) { return; }
            
            // The normal is dropped while the point is still in the list, because
            // RemoveNormal(int) looks the point up by index.
            RemoveNormal(index);
            pathPoints.RemoveAt(index);
            CalcSegmentsNormals();
        }

        public void RemovePoint(Vector3 point)
        {
            if (!pathPoints.Contains(point)) return;

            RemoveNormal(point);
            // List.Remove takes only the first matching point.
            pathPoints.Remove(point);
            CalcSegmentsNormals();
        }

        public Vector3 GetNormal(int index)
        {
            // An out-of-range index returns a zero vector instead of throwing.
            if (index >= pathPoints.Count || index < 0)
            {
                return Vector3.zero;
            }

            return GetNormal(pathPoints[index]);
        }

        public Vector3 GetNormal(Vector3 cPoint)
        {
            if (!pointToNormal.ContainsKey(cPoint))
            {
                return Vector3.zero;
            }

            return pointToNormal[cPoint];
        }

        /// <summary>
        /// The list must not be empty, since indexing an empty list throws. The direction is cast
        /// to int, so 0.5 from index 2 gives (int)2.5, which is 2, and the cursor stays.
        /// </summary>
        public Vector3 GetNextWaypoint(float direction, Vector3 targetPoint)
        {
            // identify current waypoint
            Vector3 currentPoint = pathPoints[currentIndex];

            float sqrDistance = (currentPoint - targetPoint).sqrMagnitude;

            // Moves on only when the probe is strictly inside the radius. With radius 1 a probe
            // 0.9 away moves the cursor, and one 1.0 away does not.
            if (sqrDistance < SqrRadius)
            {
                if (circular)
                {
                    // Adding the count before the modulo wraps direction -1 at index 0 to the last
                    // point.
                    currentIndex = ((int)(currentIndex + direction) + pathPoints.Count) % pathPoints.Count;
                }
                else
                {
                    // Open paths stop at the final point, or at the first going backward.
                    if ((direction > 0 && currentIndex < pathPoints.Count-1) || (direction < 0 && currentIndex > 0))
                    {
                        currentIndex += (int)direction;
                    }
                }
            }

            return pathPoints[currentIndex];
        }

        public Vector3 NearestPoint(Vector3 target)
        {
            // Holds squared distances despite its name, since only the ordering matters.
            float nearestDistance = float.MaxValue;
            // An empty path returns the zero vector.
            Vector3 nearestPosition = Vector3.zero;

            for (int i = 0; i < pathPoints.Count; i++)
            {
                Vector3 point = pathPoints[i];
                float sqrDistance = (target - point).sqrMagnitude;

                if (sqrDistance < nearestDistance)
                {
                    nearestDistance = sqrDistance;
                    nearestPosition = point;
                }
            }

            return nearestPosition;
        }

        public bool IsEmpty()
        {
            return pathPoints == null || pathPoints.Count == 0;
        }

        private void CalcSegmentsNormals()
        {
            // With an empty list s - 1 is -1, which RemoveNormal ignores.
            int s = pathPoints.Count;
            // The last point keeps no normal: one left from before a removal is dropped, and the
            // loop restores it for an earlier duplicate of the point.
            RemoveNormal(s - 1);
            for (int i = 0; i < s - 1; i++)
            {
                Vector3 p = pathPoints[i];
                Vector3 normal = CreateNormalForCP(i);

                // Duplicate positions are overwritten, so the later index's normal wins.
                if (pointToNormal.ContainsKey(p))
                {
                    pointToNormal[p] = normal;
                }
                else
                {
                    pointToNormal.Add(p, normal);
                }
            }
        }

        private void RemoveNormal(int index)
        {
            if (index >= pathPoints.Count || index < 0) { return; }
            RemoveNormal(pathPoints[index]);
        }

        private void RemoveNormal(Vector3 cPoint)
        {
            if (!pointToNormal.ContainsKey(cPoint)) { return; }
            pointToNormal.Remove(cPoint);
        }

        /// <summary>
        /// FindIndex gives the first occurrence, so a repeated point gets the normal of its first
        /// position in the list.
        /// </summary>
        private Vector3 CreateNormalForCP(Vector3 point)
        {
            if (!pathPoints.Contains(point))
                return Vector3.zero;

            int i = pathPoints.FindIndex(x => x == point);
            return CreateNormalForCP(i);
        }

        private Vector3 CreateNormalForCP(int index)
        {
            int s = pathPoints.Count;

            if (index >= s || index < 0) { return Vector3.zero; }

            if (index < s - 1)
            {
                // Interior points point toward the next one, so (0,0,0) followed by (2,0,0) gives
                // (1,0,0).
                return CreateNormal(pathPoints[index], pathPoints[index + 1]);
            }
            else if (circular)
            {
                // For the last point of a circular path, returns the unit direction from the first
                // point to the last.
                return CreateNormal(pathPoints[0], pathPoints[index]);
            }

            return Vector3.zero;
        }


        private Vector3 CreateNormal(Vector3 a, Vector3 b)
        {
            // Coincident points give a zero normal, because Unity normalizes a near-zero vector to
            // zero.
            return (b - a).normalized;
        }
    }
}
