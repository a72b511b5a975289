/*
 * Writes a PDF file with one signature dictionary whose Contents and ByteRange entries are
 * placeholders, filled in after the rest of the file is written. While that dictionary is
 * serialized, the Contents hex string is written at its full reserved size and its offset is
 * recorded. The ByteRange value is replaced by blank space, and that offset is recorded too.
 * WriteByteRange then computes the two ranges around the Contents string, writes the array into
 * the blank space and returns a copy of the covered bytes. WriteContents then overwrites the
 * placeholder with the signature bytes.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using GemBox.Binary;

namespace GemBox.Pdf.Objects.IO.Serialization;

internal sealed class PdfSignedFileWriter : PdfFileWriter
{
    /// <summary>
    /// Number of spaces reserved for the ByteRange array. WriteByteRange later writes the array
    /// over these spaces in place.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private const int byteRangeEntryLength = 63;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfDictionary signatureDictionary;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfName contentsKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfName byteRangeKey;

    /// <summary>
    /// Both offsets stay -1 until WriteSignatureDictionary runs, or until the WriteContents
    /// overload sets the contents offset.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long byteRangeEntryPosition = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long contentsEntryPosition = -1;

    internal PdfSignedFileWriter(PdfDictionary signatureDictionary, PdfName contentsKey, PdfName byteRangeKey,
        Stream stream, PdfFileWriterSettings settings) : base(stream, settings)
    {
        this.signatureDictionary = signatureDictionary;
        this.contentsKey = contentsKey;
        this.byteRangeKey = byteRangeKey;
    }

    public Stream WriteByteRange(long headerPosition)
    {
        // Calculate ByteRanges.
        long range1Length = contentsEntryPosition - headerPosition;
        // The hex form takes two digits per byte plus the enclosing angle brackets, so the second
        // range starts just past the closing '>'. Example: header at 0, Contents offset 1000, 8192
        // reserved bytes: 1000 + 16384 + 2 = 17386, and the second range runs from there to the
        // end of the stream.
        long range2Position = range1Length + ((PdfString)signatureDictionary[contentsKey]).Length * 2 + 2;
        long range2Length = BaseStream.Length - headerPosition - range2Position;

        // Write ByteRange entry to stream.
        PdfArray byteRange = (PdfArray)signatureDictionary[byteRangeKey];
        using var temporaryNontransparentState = byteRange.SetTemporaryTransparent();

        // The first range starts at offset zero relative to the header. The other three values are
        // also measured from headerPosition.
        byteRange.Add(PdfInteger.Zero);
        byteRange.Add(PdfInteger.Create(range1Length));
        byteRange.Add(PdfInteger.Create(range2Position));
        byteRange.Add(PdfInteger.Create(range2Length));
        using (SetPosition(byteRangeEntryPosition))
        {
            WriteArray(byteRange);
        }

        // Return memory stream containing only ByteRanges.
        // Store readed bytes per requirement that changes to original stream don't affect signature.
        using (SetPosition(headerPosition))
            return GetFileStreamWithoutContents(BaseStream, range1Length, headerPosition + range2Position, range2Length);
    }

    internal static Stream GetFileStreamWithoutContents(Stream fileStream, long range1Length, long range2Position, long range2Length)
    {
        // Copies both ranges into one array, skipping the Contents hex string between them. The
        // first read starts at the stream's current position.
        var byteArray = new byte[range1Length + range2Length];
        _ = fileStream.Read(byteArray, 0, (int)range1Length);
        fileStream.Position = range2Position;
        _ = fileStream.Read(byteArray, (int)range1Length, (int)range2Length);

        // Returns a read-only copy, so later writes to the file stream do not change the returned
        // bytes.
        return new MemoryStream(byteArray, 0, byteArray.Length, writable: false, publiclyVisible: true);
    }

    public void WriteContents(byte[] signatureBytes)
    {
        PdfString contents = (PdfString)signatureDictionary[contentsKey];
        // The signature must fit in the space reserved when the dictionary was written. Otherwise
        // the rewritten hex string would not match the reserved width.
        if (signatureBytes.Length > contents.Length)
            throw new InvalidOperationException(Messages.EstimatedSignatureContentsTooSmall(contents.Length, signatureBytes.Length));
        var byteArraySegment = contents.Value;
        // Only the leading bytes are overwritten. Example: with 8192 reserved bytes and a
        // 5000-byte signature, the last 3192 bytes keep their previous values, so the hex string
        // keeps its length.
        Buffer.BlockCopy(signatureBytes, 0, byteArraySegment.Array, byteArraySegment.Offset, signatureBytes.Length);

        using (SetPosition(contentsEntryPosition))
        {
            // Passing true forces the final zero digit, so the rewritten string has exactly as
            // many characters as the placeholder.
            WriteHexadecimalString(byteArraySegment, false, true);
        }
    }

    /// <summary>
    /// Used when the Contents offset comes from the caller rather than from writing the dictionary
    /// with this instance.
    /// </summary>
    public void WriteContents(byte[] signatureBytes, long contentsEntryPosition)
    {
        this.contentsEntryPosition = contentsEntryPosition;
        WriteContents(signatureBytes);
    }

    protected override void WriteDictionary(PdfDictionary value)
    {
        // Matched by reference, so only this exact dictionary instance gets placeholder handling.
        if (ReferenceEquals(value, signatureDictionary))
            WriteSignatureDictionary();
        else
            base.WriteDictionary(value);
    }

    private void WriteSignatureDictionary()
    {
        OnContainerObjectWriting(signatureDictionary);
        WriteByte(PdfCharInfo.LeftAngle);
        WriteByte(PdfCharInfo.LeftAngle);
        foreach (PdfDictionaryEntry entry in signatureDictionary)
        {
            if (entry.Key.Equals(contentsKey))
            {
                WriteName(entry.Key);
                // Position right after the key name, where the hex string begins. It is the end of
                // the first byte range.
                contentsEntryPosition = Position;
                // Written with the final zero digit forced, so the string width is fixed at two
                // characters per reserved byte.
                WriteHexadecimalString(((PdfString)entry.Value).Value, false, true);
            }
            else if (entry.Key.Equals(byteRangeKey))
            {
                WriteName(entry.Key);
                byteRangeEntryPosition = Position;
                WriteSpaces(byteRangeEntryLength);
            }
            else
            {
                WriteDictionaryEntry(entry);
            }
        }
        WriteByte(PdfCharInfo.RightAngle);
        WriteByte(PdfCharInfo.RightAngle);
    }
}
