using GemBox.Drawing;
using GemBox.Drawing.Text;
using GemBox.Drawing.Text.Fonts;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace GemBox.Pdf.Content
{
    /// <summary>
    /// Works out a font face from a PostScript name when no system font matches that name.
    /// </summary>
    internal static class PdfFontFaceResolver
    {
        /// <summary>
        /// Strips a trailing "-Reg" or "-Regular" so that it does not end up in the family name.
        /// </summary>
        static readonly Regex regularSuffixRemover = RegexHelper.Create("(-Reg|-Regular)\\z");
        /// <summary>
        /// Matches an uppercase letter that follows a lowercase letter or "MT"/"FB", so that a
        /// space can be inserted there. Runs of capitals stay together, e.g. "TimesNewRomanPSMT"
        /// becomes "Times New Roman PSMT".
        /// </summary>
        static readonly Regex spaceInserter = RegexHelper.Create("(?<=(MT|FB|\\p{Ll}))\\p{Lu}");

        // Determine font characteristics (family, weight, style, ...) from available information using a set of heuristics and fallbacks.
        public static PdfFontFace Resolve(string postScriptName, StyleSimulations styleSimulations, string familyName = null, PdfFontStyle? style = null, PdfFontWeight? weight = null, PdfFontStretch? stretch = null)
        {
            // Check if system font exists.
            PdfFontFace systemFontFace = PdfFonts.GetSystemFontFace(postScriptName, styleSimulations);
            // An installed font is returned as it is, and any metadata passed in is ignored.
            if (systemFontFace != null)
            {
                // System font possibly have all needed font face information so we can use that info.
                return systemFontFace;
            }

            // If some of the metadata is missing DWrite parsing will be used.
            if (familyName == null || style == null || weight == null || stretch == null)
            {
                // Rearange: first rearange by removing regular keywords, then by adding spaces before uppercase letters that were not part of acronyms
                string postScriptNameRearanged = spaceInserter.Replace(regularSuffixRemover.Replace(postScriptName, string.Empty), m => " " + m.Value);

                // The final flags mark each of style, weight and stretch as known when it was
                // passed in or implied by a simulation.
                GlyphFontAdjustedData.RunFontDifferentiation(
                    new FontStyle((int)(style ?? ((styleSimulations & StyleSimulations.ItalicSimulation) == 0 ? PdfFontStyle.Normal : PdfFontStyle.Italic))),
                    new FontWeight((int)(weight ?? ((styleSimulations & StyleSimulations.BoldSimulation) != 0 ? PdfFontWeight.Bold : PdfFontWeight.Normal))),
                    new FontStretch((int)(stretch ?? PdfFontStretch.Normal)),
                    postScriptNameRearanged,
                    postScriptNameRearanged,
                    default,
                    out FontStyle dwriteStyle, out FontWeight dwriteWeight, out FontStretch dwriteStretch,
                    out string dwriteFamilyName, out _, style != null || (styleSimulations & StyleSimulations.ItalicSimulation) != 0, weight != null || (styleSimulations & StyleSimulations.BoldSimulation) != 0, stretch != null
                );

                // Apply new default values only where required.
                if (familyName == null)
                    familyName = dwriteFamilyName;

                if (style == null)
                {
                    // A simulated italic on a face parsed as upright is reported as Oblique, not
                    // Italic.
                    style = (PdfFontStyle)dwriteStyle.value;

                    if ((styleSimulations & StyleSimulations.ItalicSimulation) != 0 && style == PdfFontStyle.Normal)
                        style = PdfFontStyle.Oblique;
                }

                if (weight == null)
                {
                    weight = (PdfFontWeight)dwriteWeight.ToOpenTypeWeight();

                    // A simulated bold on a face at Normal weight or lighter is raised to Bold.
                    if ((styleSimulations & StyleSimulations.BoldSimulation) != 0 && weight <= PdfFontWeight.Normal)
                        weight = PdfFontWeight.Bold;
                }

                if (stretch == null)
                    stretch = (PdfFontStretch)dwriteStretch.ToOpenTypeStretch();
            }

            // Anything still unresolved falls back to Normal. The family name can remain null.
            return new PdfFontFace(new PdfFontFamily(familyName), style ?? PdfFontStyle.Normal, weight ?? PdfFontWeight.Normal, stretch ?? PdfFontStretch.Normal);
        }
    }
}
