/*
 * Canonical font family made of individual glyph typefaces, never composite. Baseline and line
 * spacing come from its Normal typeface, and its names are merged from every face.
 */
using GemBox.Collections;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Drawing.Text
{
    internal sealed class CanonicalGlyphFontFamily : CanonicalFontFamily
    {
        internal CanonicalGlyphFontFamily(FontFamilyIdentifier id, int fontDirectoryUriIndex, IList<CanonicalGlyphTypeface> typefaces)
            : base(id, fontDirectoryUriIndex, typefaces.ConvertAllToArray<CanonicalGlyphTypeface, CanonicalTypeface>(item => item))
        {
        }

        public override bool IsComposite => false;

        /// <summary>
        /// True when any typeface is variable; a family with no typefaces gives false.
        /// </summary>
        internal override bool IsVariable
        {
            get
            {
                foreach (CanonicalGlyphTypeface typeface in Typefaces)
                {
                    if (typeface.IsVariable)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Names are gathered from every typeface, so one culture can appear more than once before
        /// sorting; the sorted result is wrapped with moveFirstToLast.
        /// </summary>
        public override LanguageSpecificStringDictionary FamilyNames => new LanguageSpecificStringDictionary(LocalizedStringsHelper.SortLanguages(AllAdjustedFamilyNames), moveFirstToLast: true);

        /// <summary>
        /// Family metrics are read-only here; setters always throw NotSupportedException.
        /// </summary>
        public override double Baseline
        {
            get => Typefaces.Normal.BaselineWithHalfLineGap;
            set => throw new NotSupportedException("The object is marked 'Read Only'.");
        }

        public override double LineSpacing
        {
            get => Typefaces.Normal.LineSpacing;
            set => throw new NotSupportedException("The object is marked 'Read Only'.");
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerable<KeyValuePair<CultureInfo, string>> AllAdjustedFamilyNames
        {
            get
            {
                foreach (CanonicalGlyphTypeface typeface in Typefaces)
                {
                    foreach (KeyValuePair<CultureInfo, string> pair in typeface.AdjustedFamilyNames)
                    {
                        yield return pair;
                    }
                }
            }
        }
    }
}
