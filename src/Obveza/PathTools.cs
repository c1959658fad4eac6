using UnityEngine;

namespace Obveza
{
    public static class PathTools
    {
        /// <summary> Returs the near point on a line to another point. </summary>
        public static Vector3 GetClosestPointOnLine(Vector3 vPoint, Vector3 vA, Vector3 vB)
        {
            Vector3 vVector1 = vPoint - vA;
            Vector3 vVector2 = (vB - vA).normalized;

            float segmentDist = Vector3.Distance(vA, vB);

            float d = Vector3.Dot(vVector2, vVector1);

            if (d <= 0)
            {                   // point projected before vA
                return vA;
            }

            if (d >= segmentDist)
            {           // point projected after vB
                return vB;
            }

            Vector3 vVector3 = vVector2 * d;
            Vector3 vPoint2 = vA + vVector3;

            return vPoint2;
        }
    }
}
