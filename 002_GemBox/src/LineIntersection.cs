/*
 * Tests whether segments AB and CD cross, and writes the crossing point. Both parameters must lie
 * within -0.001 and 1.001, so touching endpoints count. Example: A(0,0), B(2,0), C(1,-1), D(1,1)
 * give det 4, both ratios 0.5, and the point (1,0).
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class LineIntersection {

    public static bool TryIntersect(Vector2 pA, Vector2 pB, Vector2 pC, Vector2 pD, ref Vector2 intersection)
    {
        float minTol = -0.001f;
        float maxTol = 0.001f;

        float ABdy = pB.X - pA.X;
        float ABdx = pB.Y - pA.Y;

        float CDdy = pD.X - pC.X;
        float CDdx = pD.Y - pC.Y;

        float det = -CDdy * ABdx + ABdy * CDdx;

        // A determinant within ±0.001 means the segments are parallel, or the segments or their
        // cross product are too small; the method returns false and leaves `intersection`
        // unchanged.
        if (det > minTol && det < maxTol)
            return false;

        double uAB = (-ABdx * (pA.X - pC.X) + ABdy * (pA.Y - pC.Y)) / det;
        double uCD = (CDdy * (pA.Y - pC.Y) - CDdx * (pA.X - pC.X)) / det;

        if ((uAB > minTol && uAB < 1.0 + maxTol) && (uCD > minTol && uCD < 1.0 + maxTol))
        {
            // `uCD` is the fraction along A→B, so the point is A plus that fraction of AB.
            intersection.X = pA.X + (float)uCD * ABdy;
            intersection.Y = pA.Y + (float)uCD * ABdx;

            return true;
        }
        else
            return false;
    }
}
