/*
 * Caches font faces for one scope: standard Type 1 faces keyed by device font name, and
 * TrueType/OpenType faces keyed by font URI including its fragment. Get looks in the local cache
 * first, then asks the optional base collection and caches its answer here, and otherwise builds a
 * new face. A cached face that has been sealed is replaced by a new face built from it, so Get
 * never returns a sealed face. AcceptChanges and Seal are passed on to every cached face.
 */
using GemBox.Drawing;
using GemBox.Drawing.Text;
using GemBox.Pdf.Objects;

using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Pdf.Content.Text.Formatting
{
    internal sealed class PdfBasicFontFaceCollection
    {
        /// <summary>
        /// Maps the PDF name string of every nonzero PdfStandardFontName to its enum value, so a
        /// device font name can be checked for being a standard font.
        /// </summary>
        private static readonly Dictionary<string, PdfStandardFontName> standardFontNames =
            Enum.GetValues(typeof(PdfStandardFontName)).Cast<PdfStandardFontName>().Where(name => name != 0).
            ToDictionary(name => PdfEnum.GetName(name).ToString());

        private readonly Dictionary<string, PdfStandardType1FontFace> standardType1FontFaces =
            new Dictionary<string, PdfStandardType1FontFace>();
        /// <summary>
        /// Shared by all instances and indexed by the PdfStandardFontName value; an entry stays
        /// null until it is first requested.
        /// </summary>
        private static Dictionary<char, int>[] standardFontWidths = new Dictionary<char, int>[15];

        /// <summary>
        /// Uri equality ignores the fragment, so this comparer also compares fragments and mixes a
        /// non-empty fragment into the hash. Two faces of one font file that differ only by
        /// fragment are therefore cached apart.
        /// </summary>
        private sealed class UriAndFragmentComparer : IEqualityComparer<Uri>
        {
            public static readonly UriAndFragmentComparer Instance = new UriAndFragmentComparer();

            public bool Equals(Uri x, Uri y)
            {
                return x == y && x.Fragment == y.Fragment;
            }

            public int GetHashCode(Uri obj)
            {
                int hashCode = obj.GetHashCode();

                string fragment = obj.Fragment;
                if (!string.IsNullOrEmpty(fragment))
                    hashCode ^= fragment.GetHashCode();

                return hashCode;
            }
        }

        private readonly Dictionary<Uri, PdfTrueTypeOpenFontFace> trueTypeOpenFontFaces =
            new Dictionary<Uri, PdfTrueTypeOpenFontFace>(UriAndFragmentComparer.Instance);

        private static Dictionary<char, int> GetStandardFontWidths(PdfStandardFontName standardFontName, CharacterMetricsDictionary deviceFontCharacterMetrics)
        {
            var standardFontWidthsIndex = (int)standardFontName;
            var result = standardFontWidths[standardFontWidthsIndex];

            // The table is built once from the device font metrics, scaling each advance width by
            // 1000 and rounding, so 0.556 becomes 556. Later calls return the cached table
            // whatever metrics they pass.
            if (result == null)
                result = standardFontWidths[standardFontWidthsIndex] = deviceFontCharacterMetrics.
                    ToDictionary(entry => (char)entry.Key, entry => (int)Math.Round(entry.Value.AdvanceWidth * 1000));

            return result;
        }

        private readonly PdfBasicFontFaceCollection @base;

        public PdfBasicFontFaceCollection(PdfBasicFontFaceCollection @base = null)
        {
            this.@base = @base;
        }

        public PdfBasicFontFace Get(CanonicalCompositeTypeface deviceFont, CanonicalGlyphTypeface typeface)
        {
            if (deviceFont != null)
            {
                var deviceFontName = deviceFont.DeviceFontName;

                if (this.standardType1FontFaces.TryGetValue(deviceFontName, out var fontFace))
                {
                    // A sealed face is never modified; a new face built from it replaces it in
                    // this collection.
                    if (fontFace.IsSealed)
                        this.standardType1FontFaces[deviceFontName] = fontFace = new PdfStandardType1FontFace(fontFace);

                    return fontFace;
                }

                if (this.@base != null)
                {
                    // The base's face is cached here, so later lookups for this name stop at this
                    // collection.
                    this.standardType1FontFaces.Add(deviceFontName, fontFace = (PdfStandardType1FontFace)this.@base.Get(deviceFont, typeface));
                    return fontFace;
                }

                if (standardFontNames.TryGetValue(deviceFontName, out var standardFontName))
                {
                    this.standardType1FontFaces.Add(deviceFontName, fontFace = new PdfStandardType1FontFace(
                         PdfStandardFonts.GetInfo(standardFontName), GetStandardFontWidths(standardFontName, deviceFont.DeviceFontCharacterMetrics)));
                    return fontFace;
                }
            }


            // Reached when there is no device font, or when its name matched neither a cached face
            // nor a standard font.
            var uri = typeface.Id.FontUri;

            if (!this.trueTypeOpenFontFaces.TryGetValue(uri, out var fontFaceTrueType))
                this.trueTypeOpenFontFaces.Add(uri, fontFaceTrueType =
                    this.@base != null ? (PdfTrueTypeOpenFontFace)this.@base.Get(deviceFont, typeface) :
                    new PdfTrueTypeOpenFontFace(typeface.PdfFontInfo));
            else if (fontFaceTrueType.IsSealed)
                this.trueTypeOpenFontFaces[uri] = fontFaceTrueType =
                    new PdfTrueTypeOpenFontFace(fontFaceTrueType);

            return fontFaceTrueType;
        }

        public PdfBasicFont GetNotSubsetFont(PdfFontFace fontFace)
        {
            var typeface = fontFace.GetCanonical();

            // A composite typeface without a device font name falls back to Helvetica.
            if (typeface.IsComposite && typeface.DeviceFontName == null)
                typeface = new PdfFontFace("Helvetica").GetCanonical();
            return (typeface.IsComposite ?
                  this.Get((CanonicalCompositeTypeface)typeface, null) :
                  this.Get(null, (CanonicalGlyphTypeface)typeface)).GetNotSubsetFont();
        }

        /// <summary>
        /// Resolves the canonical typeface and dispatches on whether it is composite, passing null
        /// for the argument that does not apply.
        /// </summary>
        public PdfBasicFontFace Get(PdfFontFace fontFace)
        {
            var typeface = fontFace.GetCanonical();
            if (typeface.IsComposite)
                return this.Get((CanonicalCompositeTypeface)typeface, null);
            else
                return this.Get(null, (CanonicalGlyphTypeface)typeface);
        }

        public void AcceptChanges()
        {
            foreach (var item in this.standardType1FontFaces)
                item.Value.AcceptChanges();

            foreach (var item in this.trueTypeOpenFontFaces)
                item.Value.AcceptChanges();
        }

        public void Seal()
        {
            foreach (var item in this.standardType1FontFaces)
                item.Value.Seal();

            foreach (var item in this.trueTypeOpenFontFaces)
                item.Value.Seal();
        }
    }
}
