/*
 * Page layouts a viewer opens with: a single page, one column, or two columns or two pages with
 * odd pages on the left or the right.
 */
using System.Reflection;

namespace GemBox.Pdf;

[Obfuscation(
    Exclude = false,
    ApplyToMembers = true,
    StripAfterObfuscation = false,
    Feature = "rename")]
internal enum PdfPageLayout
{
    SinglePage,
    OneColumn,
    TwoColumnLeft,
    TwoColumnRight,
    TwoPageLeft,
    TwoPageRight
}
