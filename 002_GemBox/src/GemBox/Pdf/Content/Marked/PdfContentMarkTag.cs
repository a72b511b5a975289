using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Marked;

/// <summary>
/// Represents a marked content tag.
/// </summary>
public readonly struct PdfContentMarkTag : IEquatable<PdfContentMarkTag>
{
    /// <summary>
    /// The field is null only in a default-constructed struct; every constructor assigns it, so
    /// callers read it through ResolveName.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfName? value;

    #region Constructors

    /// <summary>
    /// Takes an already validated name; the public overloads reach this through role conversion or
    /// PdfName.Create.
    /// </summary>
    internal PdfContentMarkTag(PdfName value)
    {
        this.value = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfContentMarkTag"/> struct with the specified role.
    /// </summary>
    /// <param name="value">The value that represents the role of a marked content tag.</param>
    public PdfContentMarkTag(PdfContentMarkTagRole value)
        : this(value.Convert()) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfContentMarkTag"/> struct with the specified name.
    /// </summary>
    /// <param name="value">The value that represents the name of a marked content tag.</param>
    /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
    /// <exception cref="ArgumentException">The string length of <paramref name="value"/> is not valid.-or-<paramref name="value"/> is not a valid name.</exception>
    public PdfContentMarkTag(string value)
        : this(PdfName.Create(value)) { }

    #endregion Constructors

    /// <summary>
    /// A default(PdfContentMarkTag) has no name and resolves to the Span role, so it compares equal
    /// to new PdfContentMarkTag(PdfContentMarkTagRole.Span) and hashes the same.
    /// </summary>
    internal PdfName ResolveName() => value ?? PdfContentMarkTagRole.Span.Convert();

    #region ToString, Equals and GetHashCode

    /// <inheritdoc/>
    public override string ToString() => ResolveName().ToString();

    /// <inheritdoc/>
    public bool Equals(PdfContentMarkTag other) => ResolveName().Equals(other.ResolveName());

    /// <inheritdoc/>
    public override bool Equals(object? obj) => obj is PdfContentMarkTag tag && Equals(tag);

    /// <inheritdoc/>
    public override int GetHashCode() => ResolveName().GetHashCode();

    /// <inheritdoc/>
    public static bool operator ==(PdfContentMarkTag first, PdfContentMarkTag second) => first.Equals(second);

    /// <inheritdoc/>
    public static bool operator !=(PdfContentMarkTag first, PdfContentMarkTag second) => !(first == second);

    #endregion ToString, Equals and GetHashCode
}
