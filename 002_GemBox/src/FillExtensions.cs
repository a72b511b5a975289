/// <summary>
/// Adds a fill to a graphics builder through overloads that all end in the last one. A Brush2 is
/// wrapped in a BrushWrapper, and a missing clip region comes from
/// TransformExtensions.CreateDrawContext on the builder.
/// </summary>
internal static class FillExtensions
{
    public static IGraphicsBuilder AddFill(this IGraphicsBuilder var0,Brush2 var1,DrawOptions var2,DrawOptions var3)
    {
        return AddFill(var0,new BrushWrapper(var1),var2,var3);
    }

    public static IGraphicsBuilder AddFill(this IGraphicsBuilder var0,ClipRegion var1,Brush2 var2,DrawOptions var3,DrawOptions var4)
    {
        return AddFill(var0,var1,new BrushWrapper(var2),var3,var4);
    }

    public static IGraphicsBuilder AddFill(this IGraphicsBuilder var0,Equatable var1,DrawOptions var2,DrawOptions var3)
    {
        return AddFill(var0,TransformExtensions.CreateDrawContext(var0),var1,var2,var3);
    }

    public static IGraphicsBuilder AddFill(this IGraphicsBuilder var0, ClipRegion var1, Equatable var2, DrawOptions var3, DrawOptions var4)
    {
        // Merging is skipped when var4 is null or aitr matches it with var3; otherwise var3
        // becomes the intersection of var3's derived options and var4 before CloneWith is called.
        if (var4 != null && !ReferenceComparer.aitr(var4, var3))
            var3 = DrawingHelper.Intersect(var3.__n90b6c0fb07fc021a3bd3a27b(), new DrawOptions[] { var4 });

        return var0.CloneWith(new PaintContext(var1, var2, var3));
    }
}
