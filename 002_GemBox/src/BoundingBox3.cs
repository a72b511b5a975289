using System;
using System.Diagnostics;
using System.Numerics;

/// <summary>
/// Represents an axis-aligned rectangle with float bounds.
/// </summary>
struct BoundingBox3
{
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public float MinX;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public float MinY;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public float MaxX;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public float MaxY;

   /// <summary>
   /// Initializes a new instance of the <see cref="BoundingBox3"/> structure.
   /// </summary>
   public BoundingBox3(float left, float top, float right, float bottom)
   {
      // The right edge must exceed the left edge and the bottom must exceed the top, and both
      // checks share one message.
      Guard2.RequireLessThan(right, left, ResourceStrings.ResolveString(1898438987));
      Guard2.RequireLessThan(bottom, top, ResourceStrings.ResolveString(1898438987));

      MinX = left;
      MinY = top;
      MaxX = right;
      MaxY = bottom;
   }

   /// <summary>
   /// Initializes a new instance of the <see cref="BoundingBox3"/> structure.
   /// </summary>
   public BoundingBox3(BoundingBox3 other)
   {
      MinX = other.MinX;
      MinY = other.MinY;
      MaxX = other.MaxX;
      MaxY = other.MaxY;
   }

   /// <summary>
   /// Initializes a new instance of the <see cref="BoundingBox3"/> structure.
   /// </summary>
   public BoundingBox3(bool volatileBounds)
   {
      // True yields a zero-size box at the origin; false yields an inverted box that any union
      // will overwrite and that IsEmpty reports as empty.
      if (volatileBounds)
      {
         MinX = 0;
         MinY = 0;
         MaxX = 0;
         MaxY = 0;
      }
      else
      {
         MinX = float.MaxValue;
         MinY = float.MaxValue;
         MaxX = float.MinValue;
         MaxY = float.MinValue;
      }
   }

   /// <summary>
   /// Gets the width of this rectangle.
   /// </summary>
   public readonly float GetWidth() => MaxX - MinX;

   /// <summary>
   /// Sets the width of this rectangle.
   /// </summary>
   public void SetWidth(float width) => MaxX = MinX + width;

   /// <summary>
   /// Gets the height of this rectangle.
   /// </summary>
   public readonly float GetHeight() => MaxY - MinY;

   /// <summary>
   /// Sets the height of this rectangle.
   /// </summary>
   public void SetHeight(float height) => MaxY = MinY + height;

   /// <summary>
   /// Gets the value indicating whether the rectangle is empty.
   /// </summary>
   public readonly bool IsEmpty() => MaxY <= MinY || MaxX <= MinX;

   /// <summary>
   /// Returns the middle point of this rectangle.
   /// </summary>
   public readonly Vector2 GetCenter() => new Vector2(MinX + MaxX, MinY + MaxY) * 0.5f;

   /// <summary>
   /// Gets the value indicating whether the <paramref name="point"/> is inside this rectangle.
   /// </summary>
   public readonly bool Contains(Vector2 point) => point.X > MinX && point.X < MaxX && point.Y > MinY && point.Y < MaxY;

   /// <summary>
   /// Gets the value indicating whether the <paramref name="rect"/> is inside this rectangle.
   /// </summary>
   public readonly bool Contains(BoundingBox3 rect) => rect.MinX >= MinX && rect.MaxX <= MaxX && rect.MinY >= MinY && rect.MaxY <= MaxY;

   /// <summary>
   /// Gets the value indicating whether the <paramref name="rect"/> overlaps this rectangle.
   /// </summary>
   public readonly bool Intersects(BoundingBox3 rect) =>
      Math.Max(MinX, rect.MinX) < Math.Min(MaxX, rect.MaxX) && Math.Max(MinY, rect.MinY) < Math.Min(MaxY, rect.MaxY);

   /// <summary>
   /// Returns a list with the corner points of this rectangle.
   /// </summary>
   public readonly PointList GetCorners()
   {
      var points = new PointList(4);

      points.Add(new Vector2(MinX, MinY));
      points.Add(new Vector2(MaxX, MinY));
      points.Add(new Vector2(MaxX, MaxY));
      points.Add(new Vector2(MinX, MaxY));

      return points;
   }
}
