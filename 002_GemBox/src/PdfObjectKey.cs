/*
 * Wraps a PdfName built from a RenderingIntent or a string, and equality, hashing and ToString all
 * go through ResolveName. A key with no name, such as default(PdfObjectKey), resolves to the
 * RelativeColorimetric name, so it equals a key built from that intent.
 */
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

/// <summary>
/// Defines rendering intents.
/// </summary>
/// <remarks>
/// Specifies the color rendering intent to be used when converting sampled image and ICC-based color data.
/// </remarks>
internal struct PdfObjectKey : IEquatable<PdfObjectKey>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfName pdfName;

    /// <summary>
    /// Stores the name as given; a null name is not rejected and later resolves to the fallback.
    /// </summary>
    internal PdfObjectKey(PdfName pdfName)
    {
        this.pdfName = pdfName;
    }

    public PdfObjectKey(RenderingIntent val) : this(EnumHelper.ToPdfName(val)) { }

    public PdfObjectKey(string val) : this(PdfName.Create(val)) { }

    internal PdfName ResolveName()
    {
        return pdfName ?? EnumHelper.ToPdfName(RenderingIntent.RelativeColorimetric);
    }

    public override string ToString()
    {
        return this.ResolveName().ToString();
    }

    #region IEquatable<PdfObjectKey> & { ==, !=, Equals } Overrides

    public bool Equals(PdfObjectKey other)
    {
        return ResolveName().Equals(other.ResolveName());
    }

    public override bool Equals(Object obj)
    {
        if (obj is PdfObjectKey other)
            return Equals(other);
        return false;
    }

    /// <summary>
    /// Hashes the resolved name, so the default key and an explicit RelativeColorimetric key land
    /// in the same bucket.
    /// </summary>
    public override int GetHashCode()
    {
        return ResolveName().GetHashCode();
    }

    public static bool operator ==(PdfObjectKey left, PdfObjectKey right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(PdfObjectKey left, PdfObjectKey right)
    {
        return !(left == right);
    }

    #endregion
}
