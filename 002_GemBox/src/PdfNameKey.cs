using System;

/// <summary>
/// An atomic symbol uniquely defined by a sequence of characters.
/// </summary>
internal readonly struct PdfNameKey : IEquatable<PdfNameKey>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GemBox.Pdf.Objects.PdfName _pdfName;

    internal PdfNameKey(GemBox.Pdf.Objects.PdfName name)
    {
        _pdfName = name;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfNameKey"/> struct.
    /// </summary>
    /// <param name="predefinedName">The predefined name.</param>
    public PdfNameKey(CMapEncoding predefinedName) : this(EnumHelper.ToPdfName(predefinedName))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfNameKey"/> struct.
    /// </summary>
    /// <param name="name">The name.</param>
    public PdfNameKey(string name) : this(GemBox.Pdf.Objects.PdfName.Create(name))
    {
    }

    /// <summary>
    /// A key that holds no name, such as default(PdfNameKey), acts as the empty name for equality,
    /// hashing and ToString.
    /// </summary>
    internal GemBox.Pdf.Objects.PdfName GetName()
    {
        return _pdfName ?? GemBox.Pdf.Objects.PdfName.Empty;
    }

    /// <summary>
    /// Returns null for both a missing name and a zero-length name.
    /// </summary>
    internal GemBox.Pdf.Objects.PdfName GetValidName()
    {
        return (_pdfName is not null && _pdfName.ValueInternal.Length != 0) ? _pdfName : null;
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return GetName().ToString();
    }

    /// <inheritdoc />
    public bool Equals(PdfNameKey other)
    {
        return GetName().Equals(other.GetName());
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
        return obj is PdfNameKey other && Equals(other);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return GetName().GetHashCode();
    }

    /// <summary>
    /// Determines whether two <see cref="PdfNameKey"/> instances are equal.
    /// </summary>
    /// <param name="name1">The first <see cref="PdfNameKey"/>.</param>
    /// <param name="name2">The second <see cref="PdfNameKey"/>.</param>
    /// <returns><c>true</c> if the <paramref name="name1"/> and <paramref name="name2"/> are equal; otherwise false.</returns>
    public static bool operator ==(PdfNameKey name1, PdfNameKey name2)
    {
        return name1.Equals(name2);
    }

    /// <summary>
    /// Determines whether two <see cref="PdfNameKey"/> instances have a difference.
    /// </summary>
    /// <param name="name1">The first <see cref="PdfNameKey"/>.</param>
    /// <param name="name2">The second <see cref="PdfNameKey"/>.</param>
    /// <returns><c>true</c> if the <paramref name="name1"/> and <paramref name="name2"/> are not equal; otherwise false.</returns>
    public static bool operator !=(PdfNameKey name1, PdfNameKey name2)
    {
        return !(name1 == name2);
    }
}
