/*
 * Provides the codespace ranges and ToUnicode CMaps used for text. The one-byte and two-byte
 * full-range codespaces are built on first use. Predefined CMaps are read once from resources and
 * cached per name, and embedded CMaps are read from a decoded PDF stream. Embedded maps are parsed
 * with the CMap given by the stream dictionary's UseToUnicodeCMap as their base, while predefined
 * ones get neither a base nor file objects.
 */
using System.Diagnostics;
using System.Threading;
using GemBox.Binary;
using GemBox.Compression;
using GemBox.Pdf.Content.Text.IO;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;

namespace GemBox.Pdf.Content.Text
{
    internal static class PdfToUnicodeCMaps
    {
        #region Fields and constants

        private static readonly PdfToUnicodeCMap[] predefinedCMaps = new PdfToUnicodeCMap[EnumHelper.GetLength<PdfPredefinedToUnicodeCMapName>()];

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ByteArraySegmentRange[] oneByteCodespaceRanges;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ByteArraySegmentRange[] twoByteCodespaceRanges;

        #endregion


        #region (Static) Properties

        /// <summary>
        /// A single range 00–FF; both bounds are segments of one two-byte array.
        /// </summary>
        public static ByteArraySegmentRange[] OneByteCodespaceRanges
        {
            get
            {
                if (oneByteCodespaceRanges == null)
                {
                    var bytes = new byte[] { 0x00, 0xFF };
                    oneByteCodespaceRanges = new ByteArraySegmentRange[]
                    {
                        new ByteArraySegmentRange(new ByteArraySegment(0, 1, bytes), new ByteArraySegment(1, 2, bytes))
                    };
                }

                return oneByteCodespaceRanges;
            }
        }


        /// <summary>
        /// A single range 0000–FFFF, with the low bound taken from bytes 0–1 and the high bound
        /// from bytes 2–3 of one array.
        /// </summary>
        public static ByteArraySegmentRange[] TwoByteCodespaceRanges
        {
            get
            {
                if (twoByteCodespaceRanges == null)
                {
                    var bytes = new byte[] { 0x00, 0x00, 0xFF, 0xFF };
                    twoByteCodespaceRanges = new ByteArraySegmentRange[]
                    {
                        new ByteArraySegmentRange(new ByteArraySegment(0, 2, bytes), new ByteArraySegment(2, 4, bytes))
                    };
                }

                return twoByteCodespaceRanges;
            }
        }


        #endregion


        #region (Static) Methods

        /// <summary>
        /// None yields null. Concurrent first calls may each read the resource;
        /// Interlocked.Exchange stores one result atomically, and each caller returns the map it
        /// read.
        /// </summary>
        public static PdfToUnicodeCMap GetCMap(this PdfPredefinedToUnicodeCMapName name)
        {
            if (name == PdfPredefinedToUnicodeCMapName.None)
                return null;

            var cmap = predefinedCMaps[(int)name];
            if (cmap == null)
                Interlocked.Exchange(ref predefinedCMaps[(int)name], cmap = ReadPredefinedCMap(name));

            return cmap;
        }


        /// <summary>
        /// A null stream yields null. The data is read in decoded form, and both the opened stream
        /// and the reader are disposed once parsing returns.
        /// </summary>
        public static PdfToUnicodeCMap ReadEmbeddedCMap(PdfStream stream, PdfFileObjectCollection fileObjects)
        {
            if (stream == null)
                return null;

            using (var cMapStream = stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
            using (var cMapReader = new PdfToUnicodeCMapReader(cMapStream, (PdfToUnicodeCMap)stream.Dictionary.GetOrCreateAttachedObject<PdfEmbeddedCMap>().UseToUnicodeCMap, fileObjects))
                return (PdfToUnicodeCMap)cMapReader.Read();
        }


        private static PdfToUnicodeCMap ReadPredefinedCMap(PdfPredefinedToUnicodeCMapName name)
        {
            using (var reader = new PdfToUnicodeCMapReader(name.GetManifestResourceStream(), null, null))
                return (PdfToUnicodeCMap)reader.Read();
        }

        #endregion
    }
}
