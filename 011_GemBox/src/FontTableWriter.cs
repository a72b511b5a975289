internal sealed partial class FontTableWriter : TableWriterBase {
    
    internal FontTableWriter(PdfDictionary dictionary, PdfName contentsKey, PdfName byteRangeKey, System.IO.Stream stream, hbp archive) : base(stream, archive) {
        // zgs and zgt stay -1 until WriteDictionary records where the byte-range value and the
        // contents value start; CreateSubset and WriteBytes later seek back to those positions.
        zgs = -1L;
        zgt = -1L;
        zgp = dictionary;
        zgq = contentsKey;
        zgr = byteRangeKey;
    }

    /// <summary>
    /// Fills the byte-range array and returns the stream bytes with the contents value cut out.
    /// Example: cryptData 0, zgt 100, contents length 10 and stream length 500 give ranges 100, 122
    /// and 378, so the result holds bytes 0 to 99 and 122 to 499, 478 bytes in all.
    /// </summary>
    public System.IO.Stream CreateSubset(long cryptData) {
        long captureDataLength = (long)zgt - cryptData;
        // Assumes the contents value takes twice its string length plus two bytes in the output.
        long headersLength = captureDataLength + (long)((PdfString)zgp[zgq]).akpz() * 2L + 2;
        long trailingLength = uzc().Length - cryptData - headersLength;
        var collection = (PdfArray)zgp[zgr];
        using (collection.txx()) {
            collection.Add(PdfInteger.bilj);
            collection.Add(PdfInteger.biln(captureDataLength));
            collection.Add(PdfInteger.biln(headersLength));
            collection.Add(PdfInteger.biln(trailingLength));
        }
        using (zez(zgs))
            vam(collection);
        // ConcatenateRanges reads its first range from the stream's current position, so it runs
        // inside the scope opened at cryptData.
        using (zez(cryptData))
            return ConcatenateRanges(uzc(), captureDataLength, headersLength + cryptData, trailingLength);
    }

    /// <summary>
    /// Both lengths are cast to int, so each range must fit in an int. The returned stream is
    /// read-only but exposes its buffer.
    /// </summary>
    internal static System.IO.Stream ConcatenateRanges(System.IO.Stream stream, long length1, long position1, long length2) {
        var result = new byte[length1 + length2];
        stream.Read(result, 0, (int)length1);
        stream.Position = position1;
        stream.Read(result, (int)length1, (int)length2);
        return new System.IO.MemoryStream(result, 0, result.Length, false, true);
    }

    public void WriteBytes(byte[] value) {
        var contents = (PdfString)zgp[zgq];
        // The contents slot was written at a fixed size, so a longer value cannot fit in place. A
        // shorter value leaves the rest of the copied buffer as it was.
        if (value.Length > contents.akpz())
            throw new System.InvalidOperationException(dmp.aktb(contents.akpz(), value.Length));
        var key = contents.__n3ff96594debb8f912a973d48();
        System.Buffer.BlockCopy(value, 0, key.akwh, key.akwf, value.Length);
        using (zez(zgt))
            val(key, false, true);
    }

    public void WriteBytes(byte[] value, long position) {
        zgt = position;
        WriteBytes(value);
    }

    /// <summary>
    /// Only the tracked dictionary is written specially; every other dictionary goes through the
    /// base writer.
    /// </summary>
    protected override void OnTableChanged(PdfDictionary collection) {
        if (!object.ReferenceEquals(collection, zgp)) {
            base.OnTableChanged(collection);
            return;
        }
        WriteDictionary();
    }

    private void WriteDictionary() {
        __nbd953f08d6247f174ef9191b(zgp);
        uzk(60);
        uzk(60);
        using (PdfDictionary.TableEnumerator enumerator = zgp.angp())
            while (enumerator.MoveNext()) {
                PdfDictionaryEntry entry = enumerator.Current;
                if (entry.byqy().Equals(zgq)) {
                    vae(entry.byqy());
                    // Each position is taken before its value is written, so it marks where that
                    // value starts and the value can be overwritten in place later.
                    zgt = uze();
                    val(((PdfString)entry.byqz()).__n3ff96594debb8f912a973d48(), false, true);
                }
                else if (entry.byqy().Equals(zgr)) {
                    vae(entry.byqy());
                    zgs = uze();
                    uzm(63);
                }
                else {
                    van(entry);
                }
            }

        uzk(62);
        uzk(62);
    }
}
