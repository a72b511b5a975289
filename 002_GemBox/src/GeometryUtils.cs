/*
 * Provides double-precision 2D helpers over ItemValue points, using avsd and avse as the plane
 * coordinates: cross and dot products, segment intersection, the nearest point on a segment and
 * point-in-polygon classification. The intersection and containment tests build on Cross and treat
 * an exact zero as a collinear or on-boundary case.
 */
using System;
using System.Runtime.CompilerServices;

static class GeometryUtils
{
   static readonly string RangeErrorMessage = ResourceStrings.ResolveString(1898437265);

   /// <summary>
   /// Returns a copy of the specified polygon whose points carry the specified third component.
   /// </summary>
   public static PointList3 WithZ(PointList3 polygon, long z)
   {
      var points = new PointList3(polygon.Count);

      foreach (var point in polygon)
         points.Add(new ItemValue(point.avsd, point.avse, z));

      return points;
   }

   internal static void CheckRange(int exponent)
   {
      if (exponent < -8 || exponent > 8)
         throw new Exception(RangeErrorMessage);
   }

   internal static bool IsNearZero(double value) => Math.Abs(value) <= 1E-12;

   /// <summary>
   /// This is the cross product of edge a→b with edge b→c. For a=(0,0), b=(1,0) and c=(1,1) it
   /// gives 1*1 - 0*0 = 1; opposite signs mean opposite turns and 0 means collinear.
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   internal static double Cross(ItemValue a, ItemValue b, ItemValue c) =>
      (double)(b.avsd - a.avsd) * (double)(c.avse - b.avse) - (double)(b.avse - a.avse) * (double)(c.avsd - b.avsd);

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   internal static double Dot(ItemValue a, ItemValue b, ItemValue c) =>
      (double)(b.avsd - a.avsd) * (double)(c.avsd - b.avsd) + (double)(b.avse - a.avse) * (double)(c.avse - b.avse);

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   internal static double Cross(Displacement a, Displacement b) => a.aowo * b.aown - b.aowo * a.aown;

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   internal static double Dot(Displacement a, Displacement b) => a.aown * b.aown + a.aowo * b.aowo;

   /// <summary>
   /// Values of magnitude 2^61 or more give long.MaxValue. All others are rounded with Math.Round's
   /// default to-even rule, so 2.5 becomes 2.
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   internal static long ToLongClamped(double value) => value >= 2305843009213693952 || value <= -2305843009213693952 ? long.MaxValue : (long)Math.Round(value);

   /// <summary>
   /// Finds whether the lines through the segments P1P2 and P3P4 intersect.
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public static bool TrySegmentIntersection(ItemValue P1, ItemValue P2, ItemValue P3, ItemValue P4, out ItemValue on)
   {
      double deltaY12 = P2.avse - P1.avse, deltaX12 = P2.avsd - P1.avsd, deltaY34 = P4.avse - P3.avse, deltaX34 = P4.avsd - P3.avsd,
         denominator = (deltaY12 * deltaX34) - (deltaY34 * deltaX12);

      // A zero denominator means the two lines are parallel or coincide, so there is no single
      // crossing point.
      if (denominator == 0)
      {
         on = default;
         return false;
      }

      // x0Fraction is the crossing's position along P1→P2. For P1=(0,0), P2=(10,0), P3=(5,-5) and
      // P4=(5,5), the denominator is -100, the fraction 0.5 and the result (5,0). Fractions
      // outside (0,1) snap to an endpoint, so the result lies on P1P2 but need not lie on P3P4.
      var x0Fraction = ((P1.avsd - P3.avsd) * deltaY34 - (P1.avse - P3.avse) * deltaX34) / denominator;

      // Use the endpoint if x0 is out of (0, 1).
      if (x0Fraction <= 0)
         on = P1;
      else if (x0Fraction >= 1)
         on = P2;
      else
         on = new ItemValue(P1.avsd + x0Fraction * deltaX12, P1.avse + x0Fraction * deltaY12, 0d);

      return true;
   }

   /// <summary>
   /// Finds whether two line segments P1P2 and P3P4 intersect.
   /// </summary>
   internal static bool SegmentsIntersect(ItemValue P1, ItemValue P2, ItemValue P3, ItemValue P4, bool allowAdjacent)
   {
      // With allowAdjacent, an endpoint touching the other segment still counts and only the fully
      // collinear case is rejected. Without it, each segment's endpoints must lie strictly on
      // opposite sides of the other.
      if (allowAdjacent)
      {
         bool sameSide1 = Cross(P1, P3, P4) * Cross(P2, P3, P4) > 0d, sameSide2 = Cross(P3, P1, P2) * Cross(P4, P1, P2) > 0d;

         // False if the endpoints of a segment lie strictly on one side of the other one or all points are collinear.
         return !sameSide1 && !sameSide2 && (
            Cross(P1, P3, P4) != 0d || Cross(P2, P3, P4) != 0d || Cross(P3, P1, P2) != 0d || Cross(P4, P1, P2) != 0d);
      }

      return Cross(P1, P3, P4) * Cross(P2, P3, P4) < 0 && Cross(P3, P1, P2) * Cross(P4, P1, P2) < 0;
   }

   public static ItemValue ClosestPointOnSegment(ItemValue point, ItemValue lineP1, ItemValue lineP2)
   {
      if (lineP1.avsd == lineP2.avsd && lineP1.avse == lineP2.avse)
         return lineP1;

      double deltaX = lineP2.avsd - lineP1.avsd;
      double deltaY = lineP2.avse - lineP1.avse;

      // t projects the point onto the segment's line and is clamped to [0,1]. For point (5,5) and
      // segment (0,0)-(10,0), t is 0.5 and the result is (5,0). The offsets are rounded to whole
      // numbers.
      var t = ((point.avsd - lineP1.avsd) * deltaX + (point.avse - lineP1.avse) * deltaY) / (deltaX * deltaX + deltaY * deltaY);

      if (t < 0)
         t = 0;
      else if (t > 1)
         t = 1;

      return new ItemValue(lineP1.avsd + Math.Round(t * deltaX), lineP1.avse + Math.Round(t * deltaY), 0d);
   }

   /// <summary>
   /// Walks the edges that cross the horizontal line through point and flips windingsCount between
   /// 0 and 1 for each crossing left of it, which is an even-odd test. A vertex equal to point, a
   /// horizontal edge spanning it or a zero cross product yields IsOn.
   /// </summary>
   public static ContainmentState ClassifyPointInPolygon(ItemValue point, PointList3 polygon)
   {
      int cnt = polygon.Count;
      int start = 0;

      if (cnt < 3)
         return ContainmentState.IsOutside;

      // Skip points with the same Y value as the 'point'.
      while (start < cnt && polygon[start].avse == point.avse)
         start++;

      if (start == cnt)
         return ContainmentState.IsOutside;

      bool isAbove = polygon[start].avse < point.avse;
      bool startingAbove = isAbove;

      var windingsCount = 0;
      int i = start + 1;
      int end = cnt;
      double product;
      ItemValue current, previous;

      while (true)
      {
         // The walk covers start to the end of the list, then wraps to the indices before start;
         // when start is 0 nothing is left to wrap to.
         if (i == end)
         {
            if (end == 0 || start == 0)
               break;

            end = start;
            i = 0;
         }

         if (isAbove)
         {
            while (i < end && polygon[i].avse < point.avse)
               i++;
         }
         else
         {
            while (i < end && polygon[i].avse > point.avse)
               i++;
         }

         if (i == end)
            continue;

         current = polygon[i];
         previous = i > 0 ? polygon[i - 1] : polygon[cnt - 1];

         if (current.avse == point.avse)
         {
            if (current.avsd == point.avsd || (current.avse == previous.avse && (point.avsd < previous.avsd) != (point.avsd < current.avsd)))
               return ContainmentState.IsOn;

            i++;

            if (i == start)
               break;

            continue;
         }

         if (point.avsd >= current.avsd || point.avsd >= previous.avsd)
         {
            if (point.avsd > previous.avsd && point.avsd > current.avsd)
               windingsCount = 1 - windingsCount;
            else
            {
               product = Cross(previous, current, point);

               if (product == 0d)
                  return ContainmentState.IsOn;

               if (product < 0d == isAbove)
                  windingsCount = 1 - windingsCount;
            }
         }

         isAbove = !isAbove;
         i++;
      }

      // Ending on the other side than the start means the closing edge crosses the line and has
      // not been counted yet, so it is tested here.
      if (isAbove != startingAbove)
      {
         if (i == cnt)
            i = 0;

         if (i == 0)
            product = Cross(polygon[cnt - 1], polygon[0], point);
         else
            product = Cross(polygon[i - 1], polygon[i], point);

         if (product == 0d)
            return ContainmentState.IsOn;

         if (product < 0d == isAbove)
            windingsCount = 1 - windingsCount;
      }

      return windingsCount == 0 ? ContainmentState.IsOutside : ContainmentState.IsInside;
   }
}
