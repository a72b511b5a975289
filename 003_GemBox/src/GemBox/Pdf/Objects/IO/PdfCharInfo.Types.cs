/*
 * Type codes stored per byte in the PdfCharInfo lookup table.
 */
namespace GemBox.Pdf.Objects.IO;

internal static partial class PdfCharInfo
{
    private const char RegularType = 'R', WhitespaceType = 'W', DelimiterType = 'D', UnknownType = 'U';
}
