/*
 * Models an extended graphics state for PDF content as a cacheable value: rendering intent, blend
 * mode, soft mask with its transform, alpha source and black point compensation. Each public
 * setter stores its value through ahaq and then sets the matching bit in flags, so flags records
 * which properties were explicitly given rather than left at defaults. DefaultState is built once
 * in the static constructor and is the source that ResetToDefaults restores from. Equality and
 * hashing cover every field including flags, so two states with equal values but different set
 * bits compare unequal.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class ExtGState : CacheableItem<ExtGState>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly PdfName ResourceName = PdfName.bosv(ResourceStrings.ResolveString(1898368978));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly ExtGState DefaultState;

#pragma warning disable nullable
#pragma warning disable format

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfName renderingIntent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfName blackPointCompensation;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfBasicObject blendMode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfBasicObject softMask;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfMatrix SoftMaskTransform;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool alphaSource;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TransparencyProperty flags;

#pragma warning restore nullable
#pragma warning restore format

    /// <summary>
    /// Values are distinct powers of two, so several properties combine in one flags value and are
    /// tested with bitwise AND.
    /// </summary>
    internal enum TransparencyProperty
    {
        None = 0,
        RenderingIntent = 1,
        BlendMode = 2,
        SoftMask = 4,
        AlphaSource = 8,
        BlackPointCompensation = 16
    }

    private ExtGState()
    {
    }

    /// <summary>
    /// Static field initializers run before this body, so ResourceName is already set when it is
    /// used here. The default state starts with flags None, so it reports no property as explicitly
    /// set.
    /// </summary>
    static ExtGState()
    {
        var state = new ExtGState
        {
            renderingIntent = EnumHelper.ayvo(el.RelativeColorimetric),
            blendMode = GraphicsStateResource.BlendModeNormal,
            softMask = SoftMask.abeg,
            SoftMaskTransform = PdfMatrix.Identity,
            alphaSource = false,
            blackPointCompensation = ResourceName,
            flags = ExtGState.TransparencyProperty.None,
        };

        state.aham(true);
        DefaultState = state;
    }

    protected override ApplyScope RenderingSpace() => ApplyScope.DeviceIndependent;

    public PdfName RenderingIntent2()
    {
        return renderingIntent;
    }

    public void SetRenderingIntent(PdfName value)
    {
        ahaq(ref renderingIntent, value);

        flags |= ExtGState.TransparencyProperty.RenderingIntent;
    }

    public PdfBasicObject BlendMode2()
    {
        return blendMode;
    }

    public void SetBlendMode(PdfBasicObject value)
    {
        ahaq(ref blendMode, value);

        flags |= ExtGState.TransparencyProperty.BlendMode;
    }

    public PdfBasicObject SoftMask2()
    {
        return softMask;
    }

    /// <summary>
    /// Setting a soft mask always resets SoftMaskTransform to identity, so a caller that needs
    /// another transform must call SetSoftMaskTransform afterwards; that setter does not touch
    /// flags.
    /// </summary>
    public void SetSoftMask(PdfBasicObject value)
    {
        ahaq(ref softMask, value);
        SoftMaskTransform = PdfMatrix.Identity;

        flags |= ExtGState.TransparencyProperty.SoftMask;
    }

    internal PdfMatrix GetSoftMaskTransform()
    {
        return SoftMaskTransform;
    }

    internal void SetSoftMaskTransform(PdfMatrix value)
    {
        ahaq(ref SoftMaskTransform, value);
    }

    public bool AlphaSource2()
    {
        return alphaSource;
    }

    public void SetAlphaSource(bool value)
    {
        ahaq(ref alphaSource, value);

        flags |= ExtGState.TransparencyProperty.AlphaSource;
    }

    public PdfName BlackPointCompensation2()
    {
        return blackPointCompensation;
    }

    public void SetBlackPointCompensation(PdfName value)
    {
        ahaq(ref blackPointCompensation, value);

        flags |= ExtGState.TransparencyProperty.BlackPointCompensation;
    }

    public bool HasFlag(ExtGState.TransparencyProperty flag)
    {
        return (flags & flag) != 0;
    }

    public bool LacksFlag(ExtGState.TransparencyProperty flag)
    {
        return (flags & flag) == 0;
    }

    /// <summary>
    /// Unlike the setters, which assign flags directly, this routes the combined flag set through
    /// ahaq.
    /// </summary>
    public void AddFlag(ExtGState.TransparencyProperty flag)
    {
        ahaq(ref flags, flags | flag);
    }

    /// <summary>
    /// Restores blend mode, soft mask and its transform from DefaultState and clears only their two
    /// bits; rendering intent, alpha source and black point compensation keep both their values and
    /// their flags.
    /// </summary>
    internal void ResetToDefaults()
    {
        ahaq(ref blendMode, DefaultState.blendMode);
        softMask = DefaultState.softMask;
        SoftMaskTransform = DefaultState.SoftMaskTransform;

        flags &= ~(ExtGState.TransparencyProperty.BlendMode | ExtGState.TransparencyProperty.SoftMask);
    }

    /// <summary>
    /// Soft mask transforms are matched approximately via IsApproximatelyEqual, while every other
    /// field must match exactly.
    /// </summary>
    protected override bool __n4dbeefa048b35be827c07cb2(ExtGState other)
    {
        return
            alphaSource == other.alphaSource &&
            flags == other.flags &&
            renderingIntent.Equals(other.renderingIntent) && blackPointCompensation.Equals(other.blackPointCompensation) &&
            blendMode.Equals((object)other.blendMode) && softMask.Equals((object)other.softMask) &&
            SoftMaskTransform.IsApproximatelyEqual(ref other.SoftMaskTransform);
    }

    protected override void AddToHash(ref HashCode hash)
    {
        hash.Add(renderingIntent.GetHashCode());
        hash.Add(blendMode.GetHashCode());
        hash.Add(softMask.GetHashCode());
        hash.Add(SoftMaskTransform.GetHashCode());
        hash.Add(alphaSource.GetHashCode());
        hash.Add(blackPointCompensation.GetHashCode());
        hash.Add((int)flags);
    }

    /// <summary>
    /// With no copier nothing is resolved; otherwise only blend mode and soft mask, the two
    /// PdfBasicObject fields, are passed to ahar.
    /// </summary>
    protected override void ResolveReferences(PdfDocumentCopier value)
    {
        if (value is null) return;

        ahar(ref blendMode, value);
        ahar(ref softMask, value);
    }
}
