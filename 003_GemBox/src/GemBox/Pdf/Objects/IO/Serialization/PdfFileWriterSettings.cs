/*
 * Adds one option to the general writer settings, DecodeStreams, and passes every other argument
 * to the base settings unchanged.
 */
using System.Diagnostics;

namespace GemBox.Pdf.Objects.IO.Serialization
{
    internal sealed class PdfFileWriterSettings : PdfWriterSettings
    {
        /// <summary>
        /// When true, PdfFileWriter writes filtered streams decoded and removes their Filter and
        /// DecodeParms entries. Streams it encrypts, and streams whose filters cannot be decoded,
        /// are written encoded.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool DecodeStreams { get; }

        internal PdfFileWriterSettings(byte[]? endOfLine, int numberMaxFractionalDigits, bool escapeNonPrintableCharactersInNames, bool uppercaseHexadecimalDigits, bool escapeNonPrintableCharactersInStrings, bool writeLastHexadecimalStringZero, bool enforceLineLengthLimitation, bool formatOutput, bool decodeStreams)
            : base(endOfLine, numberMaxFractionalDigits, escapeNonPrintableCharactersInNames, uppercaseHexadecimalDigits, escapeNonPrintableCharactersInStrings, writeLastHexadecimalStringZero, enforceLineLengthLimitation, formatOutput)
        {
            DecodeStreams = decodeStreams;
        }
    }
}
