/// <summary>
/// A key made of an image, its bounds and an optional crop width. The public constructor gets the
/// bounds by calling TargetFactory.kzx on the image. Equality holds when both keys refer to the
/// same image instance and have equal bounds; the crop width plays no part in it.
/// </summary>
internal sealed class ResourceKey2 : Equatable
{
#nullable disable
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ImageCore image;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly BoundsF bounds;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float? cropWidth;
#nullable restore

    public ResourceKey2(ImageCore page, float? cropWidth = null) : this(page, (BoundsF)TargetFactory.kzx(page))
    {
        this.cropWidth = cropWidth;
    }

    internal ResourceKey2(ImageCore page, BoundsF contentRef)
    {
        image = page;
        bounds = contentRef;
    }

#nullable disable
    public override bool Equals([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] Equatable other)
    {
        // The image is compared by reference, so two different image objects with identical
        // content give different keys.
        return other is ResourceKey2 key && ReferenceEquals(key.image, image) && key.bounds == bounds;
    }
#nullable restore
}
