/*
 * Smooths a polyline into a Catmull-Rom curve that passes through every given point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Curver
{
    // A Catmull-Rom curve through the points, with smoothness samples on each span.
    public static Vector3[] MakeSmoothCurve(Vector3[] points, float smoothness)
    {
        // Fewer than two points are returned as the same array, not a copy.
        if (points.Length < 2)
        {
            return points;
        }

        // Each span gets a number of samples equal to the rounded smoothness, with a minimum of
        // one. Four points with smoothness 10 give 3 × 10 + 1 = 31 points.
        int steps = Math.Max(1, Mathf.RoundToInt(smoothness));
        List<Vector3> curve = new List<Vector3>();
        for (int i = 0; i < points.Length - 1; i++)
        {
            // At the ends the missing neighbour is clamped to the end point itself, so the first
            // and last spans still have four control points.
            Vector3 p0 = points[Math.Max(i - 1, 0)];
            Vector3 p1 = points[i];
            Vector3 p2 = points[i + 1];
            Vector3 p3 = points[Math.Min(i + 2, points.Length - 1)];
            for (int s = 0; s < steps; s++)
            {
                float t = (float)s / steps;
                curve.Add((p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (t * t) + (p1 * 3f - p0 - p2 * 3f + p3) * (t * t * t)) * 0.5f);
            }
        }
        // t stays below 1, so no span reaches its end point; the final point is added here.
        curve.Add(points[points.Length - 1]);
        return curve.ToArray();
    }
}
