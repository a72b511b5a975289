/*
 * Wraps a font collection file together with its collection header and a table dictionary keyed by
 * tag. Read receives the tag, versions and font count that the caller already read, and
 * TTCHeader.Read consumes the rest. The dictionary starts empty. When TrueTypeOpenFontFile.Read is
 * handed a collection file, it reuses this same dictionary instead of creating its own.
 */
using System.Collections.Generic;
using GemBox.Drawing.Text.Fonts.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

#nullable disable

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO
{
    internal sealed class TrueTypeOpenCollectionFontFile : TypedFontFile
    {
        internal readonly TTCHeader TTCHeader;
        /// <summary>
        /// When fonts are read from this collection file, this dictionary is passed to them by
        /// reference, so entries added through one are visible to all of them.
        /// </summary>
        internal readonly IDictionary<uint, TrueTypeOpenFontTable> Tables;

        private TrueTypeOpenCollectionFontFile(FontFile file, TTCHeader ttcHeader, IDictionary<uint, TrueTypeOpenFontTable> tables)
            : base(file)
        {
            this.TTCHeader = ttcHeader;
            this.Tables = tables;
        }

        internal static TrueTypeOpenCollectionFontFile Read(FontFile file, uint ttcTag, ushort majorVersion,
            ushort minorVersion, uint numFonts, TrueTypeOpenReader reader) =>
            new TrueTypeOpenCollectionFontFile(file, TTCHeader.Read(ttcTag, majorVersion, minorVersion, numFonts, reader),
                new Dictionary<uint, TrueTypeOpenFontTable>());
    }
}
