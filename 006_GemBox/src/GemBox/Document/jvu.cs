/*
 * Reads a buffer of segments into a list of record objects and returns the output of one of them.
 * Decode wraps the bytes in a BitStreamReader, checks an eight-value header, then reads flag bits
 * and, when sequential, a page count. ReadSegments then reads one header after another and builds
 * a BuilderBase subclass chosen by the header's type code. Every builder receives this reader, so
 * the reading wrappers, the three decoders and the lookups by page, number and table id are shared
 * by them. Below it, TextStringObject keeps text in a StringBuilder, and OptionCopier copies name
 * and value attributes into a resolver's dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GemBox.Document
{
    /// <summary>
    /// An instance can be reused: each Decode call resets the flags and both lists before reading,
    /// and it replaces the reader and decoders rather than clearing them.
    /// </summary>
    internal sealed class SegmentReader2
    {
        /// <summary>
        /// Null until Decode runs; SeekTo and the read wrappers below dereference it, so they work
        /// only during or after Decode.
        /// </summary>
        private BitStreamReader reader;

        public SegmentReader2()
        {
        }

        public void SeekTo(int a) { reader.cdcr(a); }
        /// <summary>
        /// Static, so turning it on prints header fields to the console for every instance.
        /// </summary>
        public static bool DebugLog = false;

        private HalftoneDecoder halftoneDecoder;
        private SymbolDecoder symbolDecoder;
        private PatternDecoder patternDecoder;
        /// <summary>
        /// Set from the file header flags, or forced to true when the header check fails.
        /// </summary>
        private bool sequential;
        private bool embedded;
        /// <summary>
        /// Stays -1 unless a page count is read (header present and sequential) or the no-header
        /// path sets it to 1.
        /// </summary>
        private int pageCount = -1;
        /// <summary>
        /// Data length of the latest header. The default case of ReadSegments passes it to cdcr for
        /// types that build no record. A type-51 header reads no length, but that case ends the
        /// loop without using this value.
        /// </summary>
        private int lastDataLength;

        /// <summary>
        /// When Decode finds no header, segments are read from this buffer first and then from the
        /// input, into the same list.
        /// </summary>
        private byte[] fallbackData;

        public void SetFallbackData(byte[] a) { fallbackData = a; }

        /// <summary>
        /// Records in the order their headers were read. Types that build nothing are not added,
        /// and records from a fallback pass come before those of the main pass.
        /// </summary>
        private System.Collections.Generic.List<BuilderBase> segments = new System.Collections.Generic.List<BuilderBase>();
        private System.Collections.Generic.List<ExternalTable> externalTables = new System.Collections.Generic.List<ExternalTable>();

        /// <summary>
        /// lastDataLength is left alone, because every header that reaches the default case
        /// rewrites it before it is used.
        /// </summary>
        private void Reset()
        {
            sequential = false;
            embedded = false;
            pageCount = -1;
            segments.Clear();
            externalTables.Clear();
        }

        private void ReadSegments()
        {
            bool terminate = false;

            // cdct() is the test that EnsureDataAvailable turns into EndOfStreamException. The
            // loop therefore ends at the end of data or after a type-51 header, whichever comes
            // first.
            while ((false == reader.cdct()) && (!terminate))
            {
                SegmentHeader cHeader = new SegmentHeader();
                ReadSegmentHeader(cHeader);

                BuilderBase cRecord = null;

                // Each building case constructs a builder with this reader and hands it the header
                // through arub. Types 4, 20, 36 and 40 pass false as the builder flag, while their
                // paired types 6/7, 22/23, 38/39 and 42/43 pass true.
                switch (cHeader.agne())
                {
                    case 0:
                        cRecord = new LayoutTableLoader(this);
                        cRecord.arub(cHeader);
                        break;
                    case 4:
                        cRecord = new bjk(this, false);
                        cRecord.arub(cHeader);
                        break;
                    // These segment types are recognised but build no record here; they are
                    // skipped like the unlisted types.
                    case 5:
                    case 1:
                    case 2:
                    case 3:
                    case 21:
                    case 37:
                    case 41:
                    case 44:
                    case 45:
                    case 46:
                    case 47:
                    case 52:
                    case 53:
                        goto default;
                    // Type 49 leaves through continue directly, so the cdcr skip in default is not
                    // applied to it.
                    case 49:
                        continue;
                    case 6:
                        cRecord = new bjk(this, true);
                        cRecord.arub(cHeader);
                        break;
                    case 7:
                        cRecord = new bjk(this, true);
                        cRecord.arub(cHeader);
                        break;
                    case 16:
                        cRecord = new TileSetBuilder(this);
                        cRecord.arub(cHeader);
                        break;
                    case 20:
                        cRecord = new ixy(this, false);
                        cRecord.arub(cHeader);
                        break;
                    case 22:
                        cRecord = new ixy(this, true);
                        cRecord.arub(cHeader);
                        break;
                    case 23:
                        cRecord = new ixy(this, true);
                        cRecord.arub(cHeader);
                        break;
                    case 36:
                        cRecord = new kew(this, false);
                        cRecord.arub(cHeader);
                        break;
                    case 38:
                        cRecord = new kew(this, true);
                        cRecord.arub(cHeader);
                        break;
                    case 39:
                        cRecord = new kew(this, true);
                        cRecord.arub(cHeader);
                        break;
                    // dqp also receives agnd() and agni(); agni() is the count
                    // ReadReferredSegments used for this header's referred values.
                    case 40:
                        cRecord = new dqp(this, false, cHeader.agnd(), cHeader.agni());
                        cRecord.arub(cHeader);
                        break;
                    case 42:
                        cRecord = new dqp(this, true, cHeader.agnd(), cHeader.agni());
                        cRecord.arub(cHeader);
                        break;
                    case 43:
                        cRecord = new dqp(this, true, cHeader.agnd(), cHeader.agni());
                        cRecord.arub(cHeader);
                        break;
                    case 48:
                        cRecord = new ipe(this);
                        cRecord.arub(cHeader);
                        break;
                    case 50:
                        cRecord = new IterationOperation(this);
                        cRecord.arub(cHeader);
                        break;
                    // Setting terminate stops the while loop before the next header.
                    // ReadSegmentHeader read no data length for this type.
                    case 51:
                        terminate = true;
                        continue;
                    case 62:
                        cRecord = new RepeatedAction(this);
                        cRecord.arub(cHeader);
                        break;
                    // Other types build no record; outside the embedded layout their body is
                    // skipped.
                    default:
                        // In embedded mode the reader stays where the header ended, so the next
                        // header is read directly after it.
                        if (!embedded)
                        {
                            reader.cdcr(lastDataLength);
                        }
                        continue;
                }

                // Outside embedded mode, each record runs __n43c3195063da0fc2d3b6fcd6 right after
                // its header, while the reader still sits where that header ended. Embedded mode
                // defers the call until every header has been read.
                if (!embedded)
                {
                    cRecord.__n43c3195063da0fc2d3b6fcd6();
                }

                segments.Add(cRecord);
            }

            if (embedded)
            {
                foreach (BuilderBase r in segments)
                {
                    r.__n43c3195063da0fc2d3b6fcd6();
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the first record whose type is 48 and whose agnk() equals a, or
        /// null. The cast holds because ReadSegments builds an ipe for every type-48 header.
        /// </summary>
        public ipe FindPageInformation(int a)
        {
            foreach (BuilderBase current in this.segments)
            {
                SegmentHeader header = current.arua();
                if (header.agne() == 48 && header.agnk() == a)
                {
                    return (ipe)current;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first record whose agnf() equals a, or null. With duplicates the earlier
        /// record wins, which after a fallback pass is the fallback buffer's record.
        /// </summary>
        public BuilderBase FindSegmentByNumber(int a)
        {
            foreach (BuilderBase current in this.segments)
            {
                if (current.arua().agnf() == a)
                {
                    return current;
                }
            }
            return null;
        }

        /// <summary>
        /// Fields are read in stream order, and later steps depend on values stored by earlier
        /// ones. ReadReferredSegments uses agni() and agnf(), and ReadPageAssociation checks
        /// agng().
        /// </summary>
        private void ReadSegmentHeader(SegmentHeader a)
        {
            ReadSegmentNumber(a);
            ReadSegmentFlags(a);
            ReadReferredSegmentCount(a);
            ReadReferredSegments(a);
            ReadPageAssociation(a);

            if (a.agne() != 51)
            {
                ReadDataLength(a);
            }
        }

        /// <summary>
        /// When agng() is true the value spans four reads joined by ArrayDecoder.atqb; otherwise a
        /// single read supplies it.
        /// </summary>
        private void ReadPageAssociation(SegmentHeader a)
        {
            int hsplId;

            if (a.agng())
            {
                var bytes = new short[4];
                reader.cdco(bytes);

                hsplId = ArrayDecoder.atqb(bytes);
            }
            else
            {
                hsplId = reader.cdco();
            }
            a.agnl(hsplId);

            if (DebugLog)
            {
                System.Console.WriteLine(ResourceStrings.GetString(-1865161562) + hsplId.ToString());
            }
        }

        private void ReadSegmentNumber(SegmentHeader a)
        {
            // Four reads joined by atqb give the value stored with agmy.
            var cData = new short[4];
            reader.cdco(cData);

            int lTag = ArrayDecoder.atqb(cData);
            if (DebugLog)
            {
                System.Console.WriteLine(ResourceStrings.GetString(-1865161571) + lTag.ToString());
            }
            a.agmy(lTag);
        }

        private void ReadSegmentFlags(SegmentHeader a)
        {
            short fData = reader.cdco();
            a.agmz(fData);
        }

        /// <summary>
        /// The top three bits (mask 224, shift 5) give the count, and the low five bits are kept.
        /// For 98, (98 &amp; 224) &gt;&gt; 5 = 3 and 98 &amp; 31 = 2, so the count is 3 and the
        /// kept array is {2}. A top value of 7 selects the long form below.
        /// </summary>
        private void ReadReferredSegmentCount(SegmentHeader a)
        {
            short cData = reader.cdco();
            int lenModifier = (cData & 224) >> 5;
            short cVal = (short)(cData & 31);
            short[] rgstData = null;

            if (lenModifier <= 4)
            {
                rgstData = new short[1] { cVal };
            }
            else if (lenModifier == 7)
            {
                // In the long form, the five kept bits and three more reads form a four-value
                // count through atqb, and that count replaces lenModifier.
                var rgcData = new short[4];
                rgcData[0] = cVal;
                for (int i = 1; i < 4; i++)
                {
                    rgcData[i] = reader.cdco();
                }

                lenModifier = ArrayDecoder.atqb(rgcData);
                // Number of extra values read after the count. For count 10: (10 + 1) / 8 = 1.375,
                // ceil(5.375) = 6, minus 4 gives 2 reads. For count 7 it gives exactly 1.
                int retainLength = (int)Math.Ceiling(4d + (lenModifier + 1) / 8d) - 4;
                var retainBits = new List<short>();
                for (int i = 0; i < retainLength; i++)
                {
                    // Checked before every read, so a count larger than the remaining data raises
                    // EndOfStreamException instead of reading past the end.
                    EnsureDataAvailable();
                    retainBits.Add(reader.cdco());
                }
                rgstData = retainBits.ToArray();
            }

            a.agna(lenModifier);
            if (DebugLog)
            {
                System.Console.WriteLine(ResourceStrings.GetString(-1865161482) + lenModifier.ToString());
            }
            a.agnb(rgstData);
            if (DebugLog)
            {
                System.Console.WriteLine(ResourceStrings.GetString(-1865161514));
            }
            if (DebugLog)
            {
                for (int i = 0; i < rgstData.Length; i++)
                {
                    System.Console.WriteLine(rgstData[i].ToString() + ResourceStrings.GetString(-1865220374));
                }
                System.Console.WriteLine(string.Empty);
            }
        }

        /// <summary>
        /// The width of each referred value depends on agnf(). Up to 256 it takes one read, up to
        /// 65536 two reads joined by atqc, and above that four reads joined by atqb. For agnf() =
        /// 300 and agni() = 3, six reads yield three values.
        /// </summary>
        private void ReadReferredSegments(SegmentHeader a)
        {
            int numRgData = a.agni();
            var referred = new List<int>();
            int type = a.agnf();
            if (type <= 256)
            {
                for (int i = 0; i < numRgData; i++)
                {
                    EnsureDataAvailable();
                    referred.Add(reader.cdco());
                }
            }
            else if (type <= 65536)
            {
                var bytes = new short[2];
                for (int i = 0; i < numRgData; i++)
                {
                    EnsureDataAvailable();
                    reader.cdco(bytes);
                    referred.Add(ArrayDecoder.atqc(bytes));
                }
            }
            else
            {
                var bytes = new short[4];
                for (int i = 0; i < numRgData; i++)
                {
                    EnsureDataAvailable();
                    reader.cdco(bytes);
                    referred.Add(ArrayDecoder.atqb(bytes));
                }
            }

            int[] rgData = referred.ToArray();
            a.agnc(rgData);
            if (DebugLog)
            {
                System.Console.WriteLine(ResourceStrings.GetString(-1865161522));
                for (int i = 0; i < rgData.Length; i++)
                {
                    System.Console.WriteLine(rgData[i].ToString() + ResourceStrings.GetString(-1865220374));
                }
                System.Console.WriteLine(string.Empty);
            }
        }

        /// <summary>
        /// Turns the reader's cdct() end test into EndOfStreamException for the count-driven loops.
        /// </summary>
        private void EnsureDataAvailable()
        {
            if (reader.cdct())
            {
                throw new System.IO.EndOfStreamException();
            }
        }

        private int ReadNumberOfPages()
        {
            var bytes = new short[4];
            reader.cdco(bytes);
            return ArrayDecoder.atqb(bytes);
        }

        /// <summary>
        /// Stored on the header and also in lastDataLength, which ReadSegments uses to skip the
        /// bodies of types it does not build.
        /// </summary>
        private void ReadDataLength(SegmentHeader a)
        {
            var bytes = new short[4];
            reader.cdco(bytes);

            int cbSize = ArrayDecoder.atqb(bytes);

            a.agnm(cbSize);
            lastDataLength = cbSize;
            if (DebugLog)
            {
                System.Console.WriteLine(ResourceStrings.GetString(-1865163998) + cbSize.ToString());
            }
        }

        /// <summary>
        /// Bit 0 clear means embedded, and bit 1 clear means sequential. Flags 1 give not embedded
        /// and sequential, so a page count is read next; flags 2 give embedded and not sequential.
        /// Any of bits 2–7 (mask 252) being set only prints a console message, whatever DebugLog
        /// is, and reading continues.
        /// </summary>
        private void ReadFileHeaderFlags()
        {
            short bits1 = reader.cdco();
            if ((bits1 & 252) != 0)
            {
                System.Console.WriteLine(ResourceStrings.GetString(-1865164002) + bits1.ToString());
            }

            int organisationBit = bits1 & 1;
            embedded = organisationBit == 0;

            int pageCountBit = bits1 & 2;
            sequential = pageCountBit == 0;
        }

        /// <summary>
        /// Reads eight values and compares them in order with the expected table. The values are
        /// consumed even when the match fails, which Decode accounts for.
        /// </summary>
        private bool CheckHeader()
        {
            var expected = new short[] { 151, 74, 66, 50, 13, 10, 26, 10 };
            var data = new short[8];
            reader.cdco(data);

            return expected.SequenceEqual(data);
        }

        /// <summary>
        /// These wrappers act on whichever reader Decode installed last, so during a fallback pass
        /// they read the fallback buffer.
        /// </summary>
        public int ReadBytesAt(long a) { return reader.cdcq(a); }
        public int ReadInt32() { return reader.cdcp(); }
        public void ReadBytes(short[] a) { reader.cdco(a); }
        public void AlignToByte() { reader.cdcs(); }
        public short ReadByte() { return reader.cdco(); }

        public void AddExternalTable(ExternalTable a) { this.externalTables.Add(a); }

        public ExternalTable FindExternalTable(int a)
        {
            foreach (ExternalTable current in this.externalTables)
            {
                if (current.bddv() == a)
                {
                    return current;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up the type-48 record for value 1 and returns its bxnk(). The lookup result is not
        /// null-checked, so a missing record throws NullReferenceException.
        /// </summary>
        public ExternalTable GetFirstPageInformation(int a)
        {
            return FindPageInformation(1).bxnk();
        }

        public byte[] Decode(byte[] a)
        {
            reader = new BitStreamReader(a);
            Reset();
            bool hasHeader = CheckHeader();
            if (DebugLog)
            {
                Console.WriteLine(ResourceStrings.GetString(-1865161694) + hasHeader);
            }

			// Without the header, the input is treated as sequential and not embedded, with one
			// page.
			if (!hasHeader)
			{
				sequential = true;
				embedded = false;
				pageCount = 1;
				// The fallback buffer is read with its own reader and decoders, and then a fresh
				// reader over the input starts at its beginning. Reset is not called in between,
				// so both passes add to one segment list.
				if (this.fallbackData != null)
				{
					reader = new BitStreamReader(this.fallbackData);
					symbolDecoder = new SymbolDecoder(this.reader);
					patternDecoder = new PatternDecoder(this.reader);
					halftoneDecoder = new HalftoneDecoder(this.reader);
					ReadSegments();
					reader = new BitStreamReader(a);
				}
				else
				{
					// Without fallback data the reader gets cdcr(-8), matching the eight values
					// CheckHeader consumed.
					reader.cdcr(-8);
				}
			}
			else
			{
				if (DebugLog)
				{
					Console.WriteLine(ResourceStrings.GetString(-1865161697));
				}
				ReadFileHeaderFlags();
				if (DebugLog)
				{
					Console.WriteLine(ResourceStrings.GetString(-1865161613) + this.embedded.ToString());
					Console.WriteLine(ResourceStrings.GetString(-1865161647) + this.sequential.ToString());
				}
				if (sequential)
				{
					pageCount = ReadNumberOfPages();
					if (DebugLog)
					{
						Console.WriteLine(ResourceStrings.GetString(-1865161655) + this.pageCount.ToString());
					}
				}
			}

            // Created after any fallback pass, so records from the main pass get decoders bound to
            // the input's reader.
            symbolDecoder = new SymbolDecoder(reader);
            patternDecoder = new PatternDecoder(reader);
            halftoneDecoder = new HalftoneDecoder(reader);

            ReadSegments();
            // Like GetFirstPageInformation, this throws NullReferenceException when no type-48
            // record has agnk() equal to 1.
            return FindPageInformation(1).bxnk().bddp(true);
        }

        public SymbolDecoder GetSymbolDecoder() { return this.symbolDecoder; }
        public PatternDecoder GetPatternDecoder() { return this.patternDecoder; }
        public HalftoneDecoder GetHalftoneDecoder() { return this.halftoneDecoder; }

        /// <summary>
        /// Returns the live list, so a caller's changes alter what the Find methods see.
        /// </summary>
        public List<BuilderBase> GetSegments() { return this.segments; }
        public bool IsSequential() { return this.sequential; }
        public int GetPageCount() { return this.pageCount; }
        public bool IsEmbedded() { return this.embedded; }
    }

    /// <summary>
    /// The constructor rejects null or empty input with ArgumentException and stores the text after
    /// ColorNames.chsv. AppendText and PrependText add their strings as given, without that
    /// conversion.
    /// </summary>
    internal sealed class TextStringObject : DomNode
    {
        public TextStringObject(string a)
        {
            if (string.IsNullOrEmpty(a))
            {
                throw new ArgumentException(ResourceStrings.GetString(-1865300874), ResourceStrings.GetString(-1865039637));
            }

            innerBuilder = new StringBuilder(ColorNames.chsv(a));
        }

        public override NodeKind GetNodeType() { return NodeKind.Text; }

        public string GetText()
        {
            return innerBuilder.ToString();
        }

        public void AppendText(string a)
        {
            innerBuilder.Append(a);
        }

        public void PrependText(string a)
        {
            innerBuilder.Insert(0, a);
        }

        private readonly StringBuilder innerBuilder;
    }

    /// <summary>
    /// For each entry of GetChildContents that equals one resource string, ReadProperty reads the
    /// current attributes of a.
    /// </summary>
    internal static class OptionCopier
    {
        public static void CopyOptions(XmlElementReader a, StyleResolver2 b) {
            foreach (string childName in a.GetChildContents()) {
                if (childName == ResourceStrings.GetString(-1864987390)) {
                    ReadProperty(a, b);
                }
            }
        }
        /// <summary>
        /// A later attribute with the same key overwrites an earlier one. With no name attribute
        /// nothing is stored, and a missing value stores null under the name. The indexer replaces
        /// any existing entry with that name.
        /// </summary>
        private static void ReadProperty(XmlElementReader a, StyleResolver2 b) {
            string strName = null;
            string strValue = null;
            foreach (KeyValuePair<string, string> cProp in a.GetAttributes()) {
                string key = cProp.Key;
                if (key == ResourceStrings.GetString(-1864987339)) {
                    strName = cProp.Value;
                }
                else if (key == ResourceStrings.GetString(-1864987348)) {
                    strValue = cProp.Value;
                }
            }
            if (strName == null) {
                return;
            }
            var customProps = b.GetImageContentTypes();
            customProps[strName] = strValue;
        }
    }
}
