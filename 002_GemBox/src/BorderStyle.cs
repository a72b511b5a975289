/*
 * Holds a set of device-dependent graphics-state parameters as a cacheable value: overprint flags
 * and mode, black generation, undercolor removal, transfer, halftone and its origin, flatness and
 * smoothness. Each setter passes the new value through ahaq and then adds that property's bit to
 * changedFlags. The flag set therefore records which properties were assigned, even if they were
 * assigned their initial value. Equality and hashing cover every field, including the flag set, so
 * two instances that differ only in which setters ran are not equal. ResolveReferences remaps the
 * four PDF object fields through a document copier.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class BorderStyle : CacheableItem<BorderStyle>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly BorderStyle Default;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool overprintFill;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool overprintStroke;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int overprintMode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    PdfBasicObject blackGeneration;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    PdfBasicObject undercolorRemoval;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    PdfBasicObject transfer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    PdfBasicObject halftone;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    PdfPoint? halftoneOrigin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double flatness = 1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double smoothness = double.NaN;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    RenderingProperty changedFlags;

    /// <summary>
    /// Private, so instances are created only by code inside this class, such as the static
    /// constructor.
    /// </summary>
    BorderStyle()
    {
    }

    static BorderStyle()
    {
        // Every field is assigned explicitly and matches the field initializers, so Default is the
        // reference point for unchanged state.
        BorderStyle defaultStyle = new BorderStyle() { overprintFill = false, overprintStroke = false, overprintMode = 0, blackGeneration = null, undercolorRemoval = null, transfer = null, halftone = null, halftoneOrigin = null, flatness = 1, smoothness = double.NaN, changedFlags = RenderingProperty.None };
        // aham(true) runs on the new instance before it is published through Default.
        defaultStyle.aham(true);
        Default = defaultStyle;
    }

    protected override ApplyScope GetColorMode() => ApplyScope.DeviceDependent;

    public bool GetOverprintFill() => this.overprintFill;
    public void SetOverprintFill(bool value)
    {
        // The value goes through ahaq first; the flag is recorded afterwards as a separate step.
        this.ahaq(ref this.overprintFill, value);
        this.changedFlags |= RenderingProperty.OverprintFill;
    }

    public bool GetOverprintStroke() => this.overprintStroke;
    public void SetOverprintStroke(bool value)
    {
        this.ahaq(ref this.overprintStroke, value);
        this.changedFlags |= RenderingProperty.OverprintStroke;
    }

    public int GetOverprintMode() => this.overprintMode;
    public void SetOverprintMode(int value)
    {
        this.ahaq(ref this.overprintMode, value);
        this.changedFlags |= RenderingProperty.OverprintMode;
    }

    public PdfBasicObject GetBlackGeneration() => this.blackGeneration;
    public void SetBlackGeneration(PdfBasicObject value)
    {
        this.ahaq(ref this.blackGeneration, value);
        this.changedFlags |= RenderingProperty.BlackGeneration;
    }

    public PdfBasicObject GetUndercolorRemoval() => this.undercolorRemoval;
    public void SetUndercolorRemoval(PdfBasicObject value)
    {
        this.ahaq(ref this.undercolorRemoval, value);
        this.changedFlags |= RenderingProperty.UndercolorRemoval;
    }

    public PdfBasicObject GetTransfer() => this.transfer;
    public void SetTransfer(PdfBasicObject value)
    {
        this.ahaq(ref this.transfer, value);
        this.changedFlags |= RenderingProperty.Transfer;
    }

    public PdfBasicObject GetHalftone() => this.halftone;
    public void SetHalftone(PdfBasicObject value)
    {
        this.ahaq(ref this.halftone, value);
        this.changedFlags |= RenderingProperty.Halftone;
    }

    public PdfPoint? GetHalftoneOrigin() => this.halftoneOrigin;
    public void SetHalftoneOrigin(PdfPoint? value)
    {
        this.ahaq(ref this.halftoneOrigin, value);
        this.changedFlags |= RenderingProperty.HalftoneOrigin;
    }

    public double GetFlatness() => this.flatness;
    public void SetFlatness(double value)
    {
        this.ahaq(ref this.flatness, value);
        this.changedFlags |= RenderingProperty.Flatness;
    }

    public double GetSmoothness() => this.smoothness;
    public void SetSmoothness(double value)
    {
        this.ahaq(ref this.smoothness, value);
        this.changedFlags |= RenderingProperty.Smoothness;
    }

    /// <summary>
    /// True when any bit of the mask is set. For example, for OverprintFill | Flatness (257) it is
    /// true if only Flatness was set.
    /// </summary>
    public bool IsFlagSet(RenderingProperty flag)
    {
        return (this.changedFlags & flag) != RenderingProperty.None;
    }

    /// <summary>
    /// Exact negation of IsFlagSet for the same mask: true only when none of the mask's bits is
    /// set.
    /// </summary>
    public bool IsFlagClear(RenderingProperty flag)
    {
        return (this.changedFlags & flag) == RenderingProperty.None;
    }

    public void AddChangedFlags(RenderingProperty flags)
    {
        // Unlike the setters, which OR their bit straight into the field, this passes the combined
        // flags through ahaq.
        this.ahaq(ref this.changedFlags, this.changedFlags | flags);
    }

    /// <summary>
    /// Value equality over all eleven fields, including changedFlags. Doubles are compared through
    /// Comparers.Comparer2, except that a NaN smoothness matches only another NaN. PDF objects are
    /// compared with object.Equals, so two nulls match.
    /// </summary>
    protected override bool __n4dbeefa048b35be827c07cb2(BorderStyle other)
    {
        return this.overprintFill == other.overprintFill
                && this.overprintStroke == other.overprintStroke
                && this.overprintMode == other.overprintMode
                && this.changedFlags == other.changedFlags
                && Comparers.Comparer2.Equals(this.flatness, other.flatness)
                && (double.IsNaN(this.smoothness) ? double.IsNaN(other.smoothness) : Comparers.Comparer2.Equals(this.smoothness, other.smoothness))
                && this.halftoneOrigin == other.halftoneOrigin
                && object.Equals(this.blackGeneration, other.blackGeneration)
                && object.Equals(this.undercolorRemoval, other.undercolorRemoval)
                && object.Equals(this.transfer, other.transfer)
                && object.Equals(this.halftone, other.halftone);
    }

    protected override void AddToHashCode(ref HashCode hashCode)
    {
        hashCode.Add(this.overprintFill.GetHashCode());
        hashCode.Add(this.overprintStroke.GetHashCode());
        hashCode.Add(this.overprintMode.GetHashCode());
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.blackGeneration));
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.undercolorRemoval));
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.transfer));
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.halftone));
        hashCode.Add(this.halftoneOrigin.GetHashCode());
        hashCode.Add(Comparers.Comparer2.GetHashCode(this.flatness));
        // A NaN smoothness hashes as 0, so instances that are equal under the NaN rule above also
        // share a hash code.
        hashCode.Add(double.IsNaN(this.smoothness) ? 0 : Comparers.Comparer2.GetHashCode(this.smoothness));
        hashCode.Add((int)this.changedFlags);
    }

    protected override void ResolveReferences(PdfDocumentCopier copier)
    {
        // With no copier, the four object references are left as they are.
        if (copier != null)
        {
            CacheableItem<BorderStyle>.ahar(ref this.blackGeneration, copier);
            CacheableItem<BorderStyle>.ahar(ref this.undercolorRemoval, copier);
            CacheableItem<BorderStyle>.ahar(ref this.transfer, copier);
            CacheableItem<BorderStyle>.ahar(ref this.halftone, copier);
        }
    }

    /// <summary>
    /// One bit for each settable property, ten in all (bits 0 to 9), so flags combine with |. For
    /// example, Halftone | HalftoneOrigin is 64 + 128 = 192.
    /// </summary>
    internal enum RenderingProperty
    {
        None = 0,
        OverprintFill = 1 << 0,
        OverprintStroke = 1 << 1,
        OverprintMode = 1 << 2,
        BlackGeneration = 1 << 3,
        UndercolorRemoval = 1 << 4,
        Transfer = 1 << 5,
        Halftone = 1 << 6,
        HalftoneOrigin = 1 << 7,
        Flatness = 1 << 8,
        Smoothness = 1 << 9
    }
}
