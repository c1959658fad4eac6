/*
 * Static vector, rotation and easing helpers: signed angles, relative rotations, axis lookups from
 * an Axis value, value-remapping curves and a view-cone check. Each method uses only its arguments
 * and shares no state.
 */
using UnityEngine;

namespace Obveza
{
    public class MathUtility
    {
        public enum CurveType { linear, smoothLimits, parabolic, exponential, inverseExponential };

        /// <summary>
        /// Vector3.Angle gives 0 to 180 degrees, and the sign comes from whether the cross product
        /// points along normal. Example: right to forward with normal up gives a downward cross
        /// product, so the result is -90.
        /// </summary>
        public static float SignedAngle(Vector3 vectorA, Vector3 vectorB, Vector3 normal)
        {
            float angle = Vector3.Angle(vectorA, vectorB);
            Vector3 cross = Vector3.Cross(vectorA, vectorB);
            if (Vector3.Dot(normal, cross) < 0)
                angle = -angle;
            return angle;
        }

        /// <summary>
        /// Returns r such that from * r equals to, which is the rotation from one to the other in
        /// from's local frame.
        /// </summary>
        public static Quaternion FromTo(Quaternion from, Quaternion to)
        {
            return Quaternion.Inverse(from) * to;
        }

        public static Vector3 GetGlobalAxis(Axis axis)
        {
            switch (axis)
            {
                case Axis.forward:
                    return Vector3.forward;
                case Axis.right:
                    return Vector3.right;
                case Axis.up:
                    return Vector3.up;
            }
            return Vector3.zero;
        }

        public static Vector3 GetAxis(Transform transform, Axis axis)
        {
            switch (axis)
            {
                case Axis.forward:
                    return transform.forward;
                case Axis.right:
                    return transform.right;
                case Axis.up:
                    return transform.up;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Maps forward to up, right to forward and up to -right; an unlisted Axis value gives
        /// zero.
        /// </summary>
        public static Vector3 GetPerpendicularAxis(Transform transform, Axis axis)
        {
            switch (axis)
            {
                case Axis.forward:
                    return transform.up;
                case Axis.right:
                    return transform.forward;
                case Axis.up:
                    return -transform.right;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Input is clamped to 0..1 first. At 0.5: linear gives 0.5, smoothLimits 0.5, parabolic 1
        /// (it rises, then falls back to 0 at 1), exponential 0.25 and inverseExponential 0.75.
        /// </summary>
        public static float ConvertCurve(float value, CurveType curveType = CurveType.smoothLimits)
        {
            value = Mathf.Clamp01(value);

            switch (curveType)
            {
                case CurveType.linear:
                    return value;
                case CurveType.smoothLimits:
                    return (1 - Mathf.Cos(value * Mathf.PI)) / 2;
                case CurveType.parabolic:
                    return Mathf.Clamp01(Mathf.Sin(value * Mathf.PI));
                case CurveType.exponential:
                    return Mathf.Pow(value, 2);
                case CurveType.inverseExponential:
                    return 1 - Mathf.Pow(value - 1, 2);
            }

            return value;
        }

        /// <summary>
        /// True when the target lies within minAngle degrees of observerForward and no farther than
        /// maxDistance; both limits are inclusive.
        /// </summary>
        public static bool IsLooking(Vector3 observerPosition, Vector3 observerForward, Vector3 targetPosition, float minAngle, float maxDistance)
        {
            Vector3 direction = targetPosition - observerPosition;
            bool isInDirection = (Vector3.Angle(observerForward, direction) <= minAngle);
            bool isInDistance = (Vector3.Distance(observerPosition, targetPosition) > maxDistance);
            return isInDirection && !isInDistance;
        }
    }
}
