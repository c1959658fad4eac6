/*
 * Catmull-Rom curve through a list of control points, sampled by an alpha proportional to arc
 * length. UpdateControlPoints copies the points and rebuilds a table of cumulative sub-step
 * lengths. GetSplinePosition(float) walks that table to turn alpha into a point, and the
 * nearest-point searches sample it over narrowing alpha ranges. Until UpdateControlPoints runs,
 * position sampling returns Vector3.zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obveza
{
    public class Spline
    {
        private Vector3[] controlPoints;
        /// <summary>
        /// One entry per sub-step: x is the segment index and y the alpha at the sub-step's end. z
        /// is first the sub-step's chord length and, after Initialize, the running total up to that
        /// end.
        /// </summary>
        private Vector3[] distanceSum;
        private float totalDistance;

        /// <summary>
        /// Sub-steps per segment used to approximate arc length.
        /// </summary>
        private int stepsNum = 30;

        public Spline()
        {
        }

        public void UpdateControlPoints(List<Vector3> controlPoints)
        {
            this.controlPoints = controlPoints.ToArray();
            Initialize();
        }

        private void Initialize()
        {
            if (controlPoints != null && controlPoints.Length > 1)
            {
                // Table size is (points - 1) * stepsNum; for example, 4 points give 3 segments and
                // 90 entries. The array is reallocated only when that size changes.
                if (distanceSum == null || distanceSum.Length != (controlPoints.Length - 1) * stepsNum)
                    distanceSum = new Vector3[(controlPoints.Length - 1) * stepsNum];

                totalDistance = 0;
                for (int i = 0; i < controlPoints.Length - 1; i++)
                {
                    float step = 1f / stepsNum;
                    float alpha = 0;
                    while (alpha < 1)
                    {
                        // Slot from alpha: segment 1 at alpha 0.5 goes to 30 + floor(30 * 0.5) =
                        // 45.
                        int index = i * stepsNum + (int)(stepsNum * alpha);
                        distanceSum[index].x = i;
                        distanceSum[index].y = alpha + step;
                        distanceSum[index].z = Vector3.Distance(GetSplinePosition(i, alpha), GetSplinePosition(i, alpha + step));
                        totalDistance += distanceSum[index].z;
                        alpha += step;
                    }
                }

                for (int i = 0; i < distanceSum.Length; i++)
                {
                    // Turns lengths into running sums so the table is ordered by distance for the
                    // lookup in GetSplinePosition.
                    distanceSum[i].z = distanceSum[i].z + (i > 0 ? distanceSum[i - 1].z : 0f);
                }
                // Pins the last sum to totalDistance so float rounding between the two summations
                // can't push alpha 1 past the end of the table.
                distanceSum[distanceSum.Length - 1].z = totalDistance;
            }
        }

        /// <summary> Retrieves a point on the spline. </summary>
        /// <param name="alpha"> The alpha must stay between 0.0f and 1.0f. </param>
        public Vector3 GetSplinePosition(float alpha)
        {
            if (controlPoints == null || controlPoints.Length == 0)
                return Vector3.zero;

            alpha = Mathf.Clamp01(alpha);
            if (controlPoints.Length > 1)
            {
                // Example: totalDistance 10 and alpha 0.5 give distance 5. The scan stops at the
                // first entry whose sum reaches 5, and the result is lerped between the previous
                // entry's end point (or the start) and this entry's end point by where 5 falls
                // between their sums.
                float distance = alpha * totalDistance;
                int index = 0;
                while (distance > distanceSum[index].z)
                    index++;

                Vector3 min = index > 0 ? GetSplinePosition((int)distanceSum[index - 1].x, distanceSum[index - 1].y) : GetSplinePosition(0, 0);
                Vector3 max = GetSplinePosition((int)distanceSum[index].x, distanceSum[index].y);
                Vector3 result = Vector3.Lerp(min, max, Mathf.InverseLerp(index > 0 ? distanceSum[index - 1].z : 0, distanceSum[index].z, distance));
                return result;
            }
            // Reached with exactly one control point, which is not returned.
            return Vector3.zero;
        }

        /// <summary> Get the point on the spline. </summary>
        public Vector3 GetSplinePositionUnclamped(float alpha)
        {
            // Outside 0..1 the curve is mirrored through the nearer end: alpha -0.2 gives start -
            // (P(0.2) - start), and 1.2 gives end - (P(0.8) - end).
            if (alpha < 0)
            {
                Vector3 start = GetSplinePosition(0f);
                Vector3 direction = GetSplinePosition(Mathf.Abs(alpha));
                return start - (direction - start);
            }
            else if (alpha > 1)
            {
                Vector3 end = GetSplinePosition(1f);
                Vector3 direction = GetSplinePosition(Mathf.Abs(1 - (alpha - 1)));
                return end - (direction - end);
            }
            else
                return GetSplinePosition(alpha);
        }

        /// <summary> Get the nearest point of the spline. </summary>
        public Vector3 GetNearestSplinePoint(Vector3 point)
        {
            // A coarse pass over 0..1 in steps of 0.1 is followed by a pass over ±0.1 in steps of
            // 0.02. The point is then projected onto the short chord from alpha - 0.01 to alpha +
            // 0.01.
            float alpha = GetNearestSplineAlpha(point, 0f, 1f, 10);
            alpha = GetNearestSplineAlpha(point, alpha - 0.1f, alpha + 0.1f, 10);
            Vector3 A = GetSplinePosition(alpha - 0.01f);
            Vector3 B = GetSplinePosition(alpha + 0.01f);
            Vector3 result = PathTools.GetClosestPointOnLine(point, A, B);
            return result;
        }

        /// <summary> Get the nearest alpha of the spline. Alpha is linear. </summary>
        public float GetNearestSplinePointAlpha(Vector3 point)
        {
            float alpha = GetNearestSplineAlpha(point, 0f, 1f, 10);
            alpha = GetNearestSplineAlpha(point, alpha - 0.1f, alpha + 0.1f, 10);
            // A third pass over ±0.01 in steps of 0.002 refines the alpha.
            alpha = GetNearestSplineAlpha(point, alpha - 0.01f, alpha + 0.01f, 10);
            return alpha;
        }

        /// <summary> Get the nearest alpha of the spline. Alpha is linear, sampleNum is a precision factor. </summary>
        private float GetNearestSplineAlpha(Vector3 point, float min = 0f, float max = 1, int sampleNum = 10)
        {
            // Bounds are clamped and ordered, so windows from the callers that reach past 0 or 1
            // are cut at the ends.
            min = Mathf.Clamp01(min);
            max = Mathf.Clamp01(max);

            if (min > max)
            {
                float temp = max;
                max = min;
                min = temp;
            }

            float nearestDistance = -1;
            float resultAlpha = 0;
            for (float alpha = min; alpha <= max; alpha += (max - min) / sampleNum)
            {
                Vector3 p = GetSplinePosition(alpha);
                float distance = Vector3.Distance(point, p);
                if (nearestDistance < 0 || distance < nearestDistance)
                {
                    nearestDistance = distance;
                    resultAlpha = alpha;
                }
            }

            // Snaps to an exact end when within 0.001 of it.
            if (resultAlpha < 0.001f)
                resultAlpha = 0;
            else if (resultAlpha > 0.999f)
                resultAlpha = 1f;

            return resultAlpha;
        }

        /// <summary>
        /// Uniform Catmull-Rom between p1 and p2: t = 0 gives p1 and t = 1 gives p2, with p0 and p3
        /// shaping the tangents.
        /// </summary>
        private Vector3 ReturnCatmullRom(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            Vector3 a = 0.5f * (2f * p1);
            Vector3 b = 0.5f * (p2 - p0);
            Vector3 c = 0.5f * (2f * p0 - 5f * p1 + 4f * p2 - p3);
            Vector3 d = 0.5f * (-p0 + 3f * p1 - 3f * p2 + p3);
            Vector3 pos = a + b * t + c * t * t + d * t * t * t;
            return pos;
        }

        private Vector3 ComputePointOnCatmullRomCurve(float t, Vector3 a, Vector3 b, Vector3 c, Vector3 d)
        {
            Vector3 pos = new Vector3();
            pos = (-0.5f * a + 1.5f * b - 1.5f * c + 0.5f * d) * (t * t * t) + (1f * a - 2.5f * b + 2f * c - 0.5f * d) * (t * t) + (-0.5f * a + 0.5f * c) * t + 1f * b;
            return pos;
        }

        /// <summary> Get the point on the spline at alpha point of index segment. </summary>
        private Vector3 GetSplinePosition(int index, float alpha, float forwardOffset = 0f)
        {
            // Neighbour indices are clamped, so end segments reuse the end point as the missing
            // neighbour; with 3 points, segment 0 uses points 0, 0, 1, 2.
            index = Mathf.Clamp(index, 0, controlPoints.Length - 2);

            int indP0 = Mathf.Clamp(index - 1, 0, controlPoints.Length - 1);
            int indP1 = Mathf.Clamp(index, 0, controlPoints.Length - 1);
            int indP2 = Mathf.Clamp(index + 1, 0, controlPoints.Length - 1);
            int indP3 = Mathf.Clamp(index + 2, 0, controlPoints.Length - 1);

            Vector3 p0 = controlPoints[indP0];
            Vector3 p1 = controlPoints[indP1];
            Vector3 p2 = controlPoints[indP2];
            Vector3 p3 = controlPoints[indP3];

            return ReturnCatmullRom(alpha, p0, p1, p2, p3);
        }
    }
}
