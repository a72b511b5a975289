using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GemBox.Pdf.Content;

[SuppressMessage("ReSharper", "CompareOfFloatsByEqualityOperator")]
[DebuggerDisplay("[Width = {Width}, Height = {Height}]")]
[StructLayout(LayoutKind.Auto)]
internal readonly partial struct PdfSize : IEquatable<PdfSize>
{
    /// <summary>
    /// Gets the width.
    /// </summary>
    public double Width { get; }

    /// <summary>
    /// Gets the height.
    /// </summary>
    public double Height { get; }

    /// <summary>
    /// Apply transformations to the specified <paramref name="size"/>.
    /// The width and height are swapped if the specified <paramref name="rotate"/> is 90 or 270.
    /// Size values are multiplied by the specified <paramref name="userUnit"/>.
    /// Returns the transformed size.
    /// </summary>
    /// <param name="size">The size.</param>
    /// <param name="rotate">The rotation in degrees.</param>
    /// <param name="userUnit">The user unit.</param>
    /// <returns>The transformed size.</returns>
    internal static PdfSize GetTransformedSize(PdfSize size, int rotate, double userUnit = 1)
    {
        // The rotation is normalized first so the 90/270 test sees the normalized value.
        rotate = PdfMatrix.GetNormalizedRotate(rotate);
        var shouldSwapSides = rotate == 90 || rotate == 270;

        // With no swap and a unit of 1, the input is returned unchanged.
        if (!shouldSwapSides && userUnit == 1)
            return size;

        var width = size.Width;
        var height = size.Height;

        // Scaling happens before the swap. For example, (612, 792) with rotate 90 and userUnit 2
        // gives (1584, 1224).
        if (userUnit != 1)
        {
            width *= userUnit;
            height *= userUnit;
        }

        return !shouldSwapSides ? new PdfSize(width, height) : new PdfSize(height, width);
    }

    public override string ToString() => "[" + this.Width + "; " + this.Height + "]";

    /// <summary>
    /// This uses the same comparer as GetHashCode, so equal sizes hash equal.
    /// </summary>
    public bool Equals(PdfSize other) => PdfDoubleComparer.Default.Equals(this.Width, other.Width) &&
                                         PdfDoubleComparer.Default.Equals(this.Height, other.Height);

    public override bool Equals(object obj) => obj is PdfSize other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(
        PdfDoubleComparer.Default.GetHashCode(this.Width),
        PdfDoubleComparer.Default.GetHashCode(this.Height)
    );

    public static bool operator ==(PdfSize first, PdfSize second) => first.Equals(second);

    public static bool operator !=(PdfSize first, PdfSize second) => !(first == second);
}
