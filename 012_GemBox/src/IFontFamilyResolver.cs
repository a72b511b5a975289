/*
 * Declares lookup of font faces by family name and culture: one face for a style, all faces of a
 * family, the styles a family offers, or every face.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

internal interface IFontFamilyResolver
{
    /// <summary>
    /// NotNullWhen(true) lets callers use face without a null check only after a true return.
    /// </summary>
    bool TryResolve(string familyName, CultureInfo culture, FontStyles2 style, [NotNullWhen(true)] out ElementProcessor face);
    IEnumerable<ElementProcessor> ResolveAll(string familyName, CultureInfo culture);
    IEnumerable<FontStyles2> ResolveFamilies(string familyName, CultureInfo culture);
    IEnumerator<ElementProcessor> GetFaces();
}
