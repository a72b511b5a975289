/*
 * Boolean operations between one shape and a set of others. Every overload ends in the Union that
 * takes BooleanOptions, and Intersect is that Union with Intersection and NonZero set. That Union
 * first lets TryIntersectSimple settle intersections from the shapes' layouts. Otherwise it feeds
 * the subject and clip shapes to a ShapeBuilder and wraps the output of ahrs, for the chosen
 * operation and fill rule, in a ShapeResult.
 */
using System.Collections.Generic;
using Vector2 = System.Numerics.Vector2;

internal static class ShapeBooleanExtensions
{
    public static IArgumentSet Union(this IArgumentSet shape, IArgumentSet[] others)
    {
        return shape.Union((IEnumerable<IArgumentSet>)others);
    }

    public static IArgumentSet Intersect(this IArgumentSet shape, IArgumentSet[] others)
    {
        return shape.Intersect((IEnumerable<IArgumentSet>)others);
    }

    public static IArgumentSet Union(this IArgumentSet shape, BooleanOptions options, IArgumentSet[] others)
    {
        return shape.Union(options, (IEnumerable<IArgumentSet>)others);
    }

    public static IArgumentSet Union(this IArgumentSet shape, IEnumerable<IArgumentSet> others)
    {
        return shape.Union(new BooleanOptions(), others);
    }

    public static IArgumentSet Intersect(this IArgumentSet shape, IEnumerable<IArgumentSet> others)
    {
        IArgumentSet srcResult = shape;
        var srcClipOptions = new BooleanOptions();
        srcClipOptions.abyk(BooleanOperation.Intersection);
        srcClipOptions.abym(FillRule.NonZero);

        return srcResult.Union(srcClipOptions, others);
    }

    public static IArgumentSet Union(this IArgumentSet shape, BooleanOptions options, IEnumerable<IArgumentSet> others)
    {
        // An array is used as is; any other sequence is copied once into an array.
        IArgumentSet[] clipSources = others as IArgumentSet[] ?? new List<IArgumentSet>(others).ToArray();

        if ((options.abyj() == BooleanOperation.Intersection) && (TryIntersectSimple(shape, options.abyl(), clipSources, out IArgumentSet simpleClipResult)))
        {
            return simpleClipResult;
        }
        else
        {
            ShapeBuilder csg = new ShapeBuilder();
            csg.ahru(shape, ShapeRole.Subject);
            csg.ahrt(clipSources, ShapeRole.Clip);
            var result = new ShapeResult(csg.ahrs(options.abyj(), options.abyl()));

            return result;
        }
    }

    private static bool TryIntersectSimple(IArgumentSet subject, FillRule fillRule, IArgumentSet[] clipSources, out IArgumentSet result)
    {
        // Assigned up front because the out parameter must be set on every return, including the
        // ones that return false.
        result = null!;

        // With no clip shapes, the intersection is empty.
        if (clipSources.Length == 0)
        {
            result = EmptyShape.agcx();
            return true;
        }

        var subjectLayout = subject.__n044dbd6a007ca3ed425dbef0();

        bool intersects = false;
        for (int i = 0; i < clipSources.Length; i++)
        {
            IArgumentSet clipSource = clipSources[i];
            var clipLayout = clipSource.__n044dbd6a007ca3ed425dbef0();
            // abwz marks any overlap. Only a lone clip shape that also passes abwy can settle the
            // result: the subject is returned unchanged when the clip is a BoxSpacing or jdw
            // accepts the pair, and the builder is used otherwise.
            if (clipLayout.abwz(subjectLayout))
            {
                intersects = true;

                // Intersect with single clipping shape.
                if ((clipSources.Length == 1) && clipLayout.abwy(subjectLayout))
                {
                    if ((clipSource is BoxSpacing) || ArgumentComparer.jdw(clipSource, subject))
                    {
                        result = subject;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        // No intersections.
        if (!intersects)
        {
            // No clip passed abwz, so the result is empty; overlaps that were not settled fall
            // through to false and go to the builder.
            result = EmptyShape.agcx();
            return true;
        }

        return false;
    }
}
