/*
 * Provides extension methods that combine one Brush3 with others by a boolean operation. The array
 * and default-option overloads all funnel into the Union that takes CompareOptions2. Intersect is
 * that Union with intersection mode and non-zero fill. For intersections, Union first tries a
 * bounds-based shortcut, and only then builds a CompositeShape through GeometryBuilder, with the
 * shape as subject and the others as clips.
 */
using System.Collections.Generic;
using System.Linq;

internal static class ShapeExtensions
{
  public static Brush3 Union(this Brush3 shape, Brush3[] others) => shape.Union((IEnumerable<Brush3>) others);

  public static Brush3 Intersect(this Brush3 shape, Brush3[] others) => shape.Intersect((IEnumerable<Brush3>) others);

  public static Brush3 Union(this Brush3 shape, CompareOptions2 options, Brush3[] others) => shape.Union(options, (IEnumerable<Brush3>) others);

  public static Brush3 Union(this Brush3 shape, IEnumerable<Brush3> others) => shape.Union(new CompareOptions2(), others);

  public static Brush3 Intersect(this Brush3 shape, IEnumerable<Brush3> others)
  {
    Brush3 subject = shape;
    CompareOptions2 options = new CompareOptions2();
    options.SetComparisonMode(BooleanOperation.Intersection);
    options.SetSourceContent(FillMode2.NonZero);
    Brush3 target = subject;
    IEnumerable<Brush3> clips = others;
    return target.Union(options, clips);
  }

  public static Brush3 Union(this Brush3 shape, CompareOptions2 options, IEnumerable<Brush3> others)
  {
    // Enumerates the sequence once, reusing it directly when it is already an array.
    Brush3[] clipShapes = others as Brush3[] ?? others.ToArray<Brush3>();
    Brush3 quickResult;
    if (options.GetComparisonMode() == BooleanOperation.Intersection && ShapeExtensions.TryIntersectQuick(shape, options.GetSourceContent(), clipShapes, out quickResult))
      return quickResult;
    GeometryBuilder builder = new GeometryBuilder();
    builder.DrawShape(shape, PathRole.Subject);
    builder.DrawShapes(clipShapes, PathRole.Clip);
    return new CompositeShape(builder.BuildGeometry(options.GetComparisonMode(), options.GetSourceContent()));
  }

  private static bool TryIntersectQuick(
    Brush3 subject,
    FillMode2 fillMode,
    Brush3[] clips,
    out Brush3 result)
  {
    result = null;
    // Intersecting with no clips yields the closed instance.
    if (clips.Length == 0)
    {
      result = PathClosure.GetClosedInstance();
      return true;
    }
    FloatRect subjectBounds = subject.GetBounds();
    bool intersects = false;
    int index = 0;
    while (index < clips.Length)
    {
      Brush3 clip = clips[index];
      FloatRect clipBounds = clip.GetBounds();
      if (clipBounds.IntersectsWith(subjectBounds))
      {
        intersects = true;
        // The subject is returned unchanged only when it is the single clip's bounds that contain
        // the subject. The clip must also be a RectangleShape or pass ShapeHelper2.ContainsShape.
        if (clips.Length == 1 && clipBounds.Contains(subjectBounds))
        {
          bool covers = clip is RectangleShape || ShapeHelper2.ContainsShape(clip, subject);
          if (covers)
          {
            result = subject;
            return true;
          }
        }
      }
      ++index;
    }
    // When no clip's bounds touch the subject, the result is the closed instance. Any overlap that
    // was not a full cover returns false, so the full geometry build runs.
    result = intersects ? null : PathClosure.GetClosedInstance();
    return !intersects;
  }
}
