/*
 * Identity encoding CMap, offered as two shared instances, one for horizontal and one for vertical
 * writing. Every code is exactly two bytes, and those bytes read big-endian are the value.
 */
using GemBox.Binary;

namespace GemBox.Pdf.Content.Text
{
    /// <summary>
    /// The constructor is private, so Horizontal and Vertical are the only instances.
    /// </summary>
    internal sealed class PdfIdentityEncodingCMap : PdfEncodingCMap
    {
        public static readonly PdfIdentityEncodingCMap Horizontal = new(isVerticalWritingMode: false);
        public static readonly PdfIdentityEncodingCMap Vertical = new(isVerticalWritingMode: true);

        private PdfIdentityEncodingCMap(bool isVerticalWritingMode)
            : base(
                new(isVerticalWritingMode
                    ? PdfPredefinedEncodingCMapName.Identity_V
                    : PdfPredefinedEncodingCMapName.Identity_H),
                PdfEncodingCMaps.GetCharacterCollection(
                    isVerticalWritingMode
                        ? PdfPredefinedEncodingCMapName.Identity_V
                        : PdfPredefinedEncodingCMapName.Identity_H,
                    PdfVersion.PDF_1_5),
                isVerticalWritingMode)
        {
        }

        /// <summary>
        /// Returns 2 whenever at least two bytes remain and -1 otherwise, so a trailing single byte
        /// is reported as an incomplete code.
        /// </summary>
        public override int GetCodeLength(ref ByteArraySegment code)
        {
            if (code.Count < 2)
            {
                return -1;
            }

            return 2;
        }

        /// <summary>
        /// Reads two bytes without checking the length, so it relies on GetCodeLength having
        /// confirmed them. Bytes 0x01 0x2C give 300, and every such pair succeeds.
        /// </summary>
        public override bool TryGet(ref ByteArraySegment code, out int value)
        {
            value = code[0] << 8 | code[1];
            return true;
        }
    }
}
