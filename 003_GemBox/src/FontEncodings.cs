/*
 * Builds PDF font encoding tables on first use and keeps them in static fields. Initialize reads
 * one resource in four chunks and fills the standard, symbol and filtered encodings plus base
 * slots 0 and 2. The dingbats, symbol-set and Mac expert encodings are each loaded from their own
 * resource when first requested. The derived encoding is built from the standard one. Each getter
 * checks its field and runs the matching loader when it is still null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Runtime.CompilerServices;


internal static partial class FontEncodings
{
    public static EncodingHolder GetStandardEncoding() {
        if (standardEncoding == null) Initialize();
        return standardEncoding;
    }

	public static PdfEncoding GetSymbolEncoding() {
        if (symbolEncoding == null) Initialize();
        return symbolEncoding;
    }

    public static EncodingHolder GetDingbatsEncoding() {
        if (dingbatsEncoding == null) dingbatsEncoding = new EncodingHolder(BaseEncodingKind.Unknown, StringTable.GetLabel(-535440092), LoadTables(StringTable.GetLabel(-535440054), 1449, 1)[0], default(bool), default(Func<Byte, Char?>), default(CharRecord[]));
        return dingbatsEncoding;
    }

    public static EncodingHolder GetSymbolSetEncoding() {
        if (symbolSetEncoding == null) symbolSetEncoding = new EncodingHolder(BaseEncodingKind.Unknown, StringTable.GetLabel(-535440020), LoadTables(StringTable.GetLabel(-535440248), 658, 1)[0], true, default(Func<Byte, Char?>), default(CharRecord[]));
        return symbolSetEncoding;
    }

    public static PdfEncoding GetFilteredEncoding() {
        if (filteredEncoding == null) Initialize();
        return filteredEncoding;
    }

    public static EncodingHolder GetDerivedEncoding() {
        if (derivedEncoding == null) {
            if (standardEncoding == null) Initialize();
            // Built from the standard encoding with six byte values, so Initialize must have run
            // before bctl is called.
            derivedEncoding = standardEncoding.bctl(new Byte[] { 234, 250, 202, 173, 174, 175 });
        }
        return derivedEncoding;
    }

    public static EncodingHolder GetEncoding(BaseEncodingKind kind) {
        // Slots are indexed by the kind's value minus one, and values below 1 return null; slot 1
        // is loaded on its own, while a missing slot 0 or 2 triggers Initialize.
        int i = (int) kind - 1;
        if (i < 0) return null;
        if (baseEncodings[i] == null) {
            if (i == 1) baseEncodings[1] = new EncodingHolder(BaseEncodingKind.MacExpertEncoding, StringTable.GetLabel(-535440223), LoadTables(StringTable.GetLabel(-535440182), 1725, 1)[0], default(bool), default(Func<Byte, Char?>), default(CharRecord[])); else Initialize();
        }
        return baseEncodings[i];
    }


    static EncodingHolder standardEncoding;
    static EncodingHolder symbolEncoding;
    static EncodingHolder dingbatsEncoding;
    static EncodingHolder symbolSetEncoding;
    static EncodingHolder filteredEncoding;
    static EncodingHolder derivedEncoding;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly static PdfName EncodingKey = PdfName.buvp(StringTable.GetLabel(-535600901));
    /// <summary>
    /// Slots 0 and 2 are filled by Initialize and slot 1 by GetEncoding.
    /// </summary>
    static readonly EncodingHolder[] baseEncodings = new EncodingHolder[3];

    static void Initialize() {
        // One options instance serves both dbbd calls below.
        var options = new EncodingOptions(1483);
        var chunks = dbbd(StringTable.GetLabel(-535440148), options, 4);
        standardEncoding = new EncodingHolder(BaseEncodingKind.Unknown, StringTable.GetLabel(-535440328), chunks[0], default(bool), default(Func<Byte, Char?>), default(CharRecord[]));
        baseEncodings[0] = new EncodingHolder(BaseEncodingKind.MacRomanEncoding, StringTable.GetLabel(-535440352), chunks[1], default(bool), default(Func<Byte, Char?>), new CharRecord[] { new CharRecord(202, '\xA0', 32) });
        // WinAnsi gets a fallback function that yields '•' for byte values above 32 and null
        // otherwise, plus two extra character records.
        baseEncodings[2] = new EncodingHolder(BaseEncodingKind.WinAnsiEncoding, StringTable.GetLabel(-535440312), chunks[2], default(bool), (Func<Byte, Char?>) (u => u > 32 ? '•' : default(Char?)), new CharRecord[] { new CharRecord(173, '\xAD', 45), new CharRecord(160, '\xA0', 32) });
        symbolEncoding = new EncodingHolder(BaseEncodingKind.Unknown, StringTable.GetLabel(-535440257), chunks[3], default(bool), default(Func<Byte, Char?>), new CharRecord[] { new CharRecord(9, '\t', 9), new CharRecord(10, '\n', 10), new CharRecord(13, '\r', 13) });
        var macChars1 = dbbd(StringTable.GetLabel(-535440283), options, 1)[0];
        var bytes = chunks[1];
        // Entries of chunk 1 that have a non-null zpz are copied over the separately loaded table,
        // except bytes 202 and 219, which keep the second resource's values; the loop assumes
        // macChars1 is at least as long as chunk 1.
        for (int i = 0; i < bytes.Length; i++) if (bytes[i].zpz != null && i != 202 && i != 219) macChars1[i] = bytes[i];
        filteredEncoding = new EncodingHolder(BaseEncodingKind.Unknown, StringTable.GetLabel(-535439439), macChars1, default(bool), default(Func<Byte, Char?>), default(CharRecord[]));
    }

    static ByteSegment[][] LoadTables(String resourceName, Int32 options, Int32 count) {
        // Wraps the integer option in EncodingOptions and returns count tables from the named
        // resource.
        return dbbd(resourceName, new EncodingOptions(options), count);
    }

    static IEnumerable<String> ReadResourceLines(String resourceName) {
        // Lines are yielded lazily, and the reader is disposed when enumeration finishes or the
        // enumerator is disposed.
        using (var reader = new StreamReader(emf.awaf(typeof(dje_zUDH36SHZSZCQCVYDNRMJ8XYJ964NS83M4MV9YKSX_ejd).Assembly, StringTable.GetLabel(-535440097), resourceName), Encoding.ASCII)) {
            String line;
            while ((line = reader.ReadLine()) != default(String)) yield return line;
        }
    }

}
