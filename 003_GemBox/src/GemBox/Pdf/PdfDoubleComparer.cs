/*
 * Supplies one shared DoubleComparer instance built with a digits argument of 7.
 */
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf;

internal sealed class PdfDoubleComparer : DoubleComparer
{
    public static readonly PdfDoubleComparer Default = new(7);
    private PdfDoubleComparer(int digits) : base(digits)
    { }
}
