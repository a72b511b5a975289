/*
 * Checks a signature dictionary against the document bytes it covers and returns True or False.
 * The subfilter and content checks come first, followed by any embedded timestamp. The byte ranges
 * must start at the resource offset, have their gap accepted by the cross-reference check and end
 * within the signature field. Finally the two ranges are verified as one stream, by digest
 * comparison, direct signature verification or CMS verification depending on the subfilter.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class SignatureValidator
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bmu settings;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private jid options = new jid();

    internal SignatureValidator(bmu settings) => this.settings = settings;

    public SignatureValidator()
      : this(new bmu())
    { }

    public jid GetOptions() => this.options;

    /// <summary>
    /// A null value throws ArgumentNullException and leaves the current options in place.
    /// </summary>
    public void SetOptions(jid value) => this.options = value ?? throw new ArgumentNullException(StringTable.bvwc(-1061117745));

    internal BoolFlag Validate(
        SignatureDictionary signature,
        PdfDocument document)
    {
        SignatureSubFilter subFilter = signature.aroi();
        if (subFilter == SignatureSubFilter.None)
            return BoolFlag.False;

        BaseObject contents = signature.GetSignature();
        if (contents.PaddingMode() == 0)
            return BoolFlag.False;

        // RFC 3161 contents are verified on their own, with no detached content, and the byte
        // ranges are never read.
        if (subFilter == SignatureSubFilter.RFC3161)
            return VerifyContents(contents);

        var timestamp = contents.cfxp;
        if (timestamp != null && !VerifyContents(timestamp).GetValue())
            return BoolFlag.False;

        var resource = document.FileSource?.cfbk.biqh();
        if (resource == null)
            return BoolFlag.False;

        // byteRange must hold at least four values: first start, first length, second start,
        // second length, with both starts shifted by the resource offset. Example: offset 100 with
        // [0, 500, 700, 300] gives ranges 100-600 and 800-1100; bfbv checks the gap 600 to 800,
        // and 1100 must lie within the field bounds from bira.
        var byteRange = signature.GetByteRange();
        var offset = resource.GetDictionary().bamp();
        var firstStart = byteRange[0] + offset;
        var firstLength = byteRange[1];
        var secondStart = byteRange[2] + offset;
        var secondLength = byteRange[3];
        // The first range must begin exactly at the offset, which means byteRange[0] must be 0.
        if (firstStart != offset)
            return BoolFlag.False;
        if (!resource.GetXref().bfbv(firstStart + firstLength, secondStart, signature.aroy()))
            return BoolFlag.False;

        long fieldStart;
        long fieldEnd;
        signature.ParentField.bira(out fieldStart, out fieldEnd);
        var end = secondStart + secondLength;
        if (end < fieldStart || end > fieldEnd)
            return BoolFlag.False;

        var baseStream = resource.GetBaseStream();
        // The base stream is positioned at the first range before the subrange stream wraps it.
        baseStream.Position = firstStart;
        var stream = SubrangeStream.bjur(baseStream, firstLength, secondStart, secondLength);
        try
        {
            if (SignatureExtensions.IsPkcs7Sha1(subFilter))
            {
                var digest = DigestAlgorithm2.oei(StringTable.bvwc(-1060890762), stream);
                if (!ByteArrays.ArraysEqual(contents.bwkd(), digest))
                    return BoolFlag.False;
            }

            if (SignatureExtensions.IsPkcs1(subFilter))
                return ((SignatureVerifier2)contents).VerifySignature(stream) ? BoolFlag.True : BoolFlag.False;

            // When IsPkcs7Sha1 holds, the ranges were already checked by digest, so CMS
            // verification gets no detached content; for other subfilters the ranges are passed as
            // detached content.
            var contentStream = !SignatureExtensions.IsPkcs7Sha1(subFilter) ? stream : (Stream)null;
            return CmsEngine.boba.__n854ea0dd717d4ba090b0d3e0(contents.bwke(), contentStream) ? BoolFlag.True : BoolFlag.False;
        }
        finally
        {
            // Runs on every return path, including the early False after a digest mismatch.
            if (stream != null)
                ((IDisposable)stream).Dispose();
        }
    }

    private static BoolFlag VerifyContents(BaseObject contents)
    {
        return CmsEngine.boba.__n854ea0dd717d4ba090b0d3e0(contents.bwke(), (Stream)null) ? BoolFlag.True : BoolFlag.False;
    }
}
