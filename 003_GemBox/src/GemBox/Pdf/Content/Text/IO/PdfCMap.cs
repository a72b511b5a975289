/*
 * Reads and writes CMap programs, the PostScript-style resource text that maps character codes.
 * The reader's Read loop peeks at each byte. Literals, numbers, objects and indirect references go
 * onto an operand stack, and keywords go to ReadOperation, which handles the CMap operators and
 * falls back to a small set of PostScript operators working on that operand stack and on a
 * dictionary stack. Codespace ranges are gathered between begincodespacerange and
 * endcodespacerange. At end of input the subclass builds the result in CreateCMap. The writer
 * emits the header comments, prologue, CIDSystemInfo, codespace blocks and epilogue in the order
 * that the reader accepts.
 */
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GemBox.Pdf.Content.Text.IO
{
    /// <summary>
    /// Subclasses supply IsEncodingCMap and CreateCMap, and may extend ReadOperation and BeginCMap
    /// for their own mapping operators.
    /// </summary>
    internal abstract class PdfCMapReader : PdfReader
    {
        /// <summary>
        /// Chooses whether a usecmap name is looked up among the predefined encoding CMaps or the
        /// predefined ToUnicode CMaps.
        /// </summary>
        protected abstract bool IsEncodingCMap { get; }

        /// <summary>
        /// Called once, when Read reaches end of input and after the settings buffers are trimmed,
        /// to build the result from the state gathered.
        /// </summary>
        protected abstract PdfCMap CreateCMap();

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly GemBox.Binary.ByteArrayRefBuilder stringBuffer;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PdfFileObjectCollection fileObjects;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly List<PdfBasicObject> operandStack = new List<PdfBasicObject>();
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly List<PdfDictionary> dictionaryStack = new List<PdfDictionary>();
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<KeyValuePair<PdfString, PdfString>> codespaceranges;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int codespacerangeCount = -1;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int streamLength;

        /// <summary>
        /// For a seekable stream, Convert.ToInt32 throws OverflowException when the length exceeds
        /// Int32.MaxValue; the length also sizes the settings' buffer.
        /// </summary>
        protected PdfCMapReader(Stream stream, PdfCMap useCMap, PdfFileObjectCollection fileObjects)
                : base(new GemBox.IO.NonSeekableByteStreamReader(stream, true), new PdfCMapReaderSettings(stream.CanSeek ? Convert.ToInt32(stream.Length) : -1))
        {
            stringBuffer = Settings.stringBuffer;
            streamLength = stream.CanSeek ? Convert.ToInt32(stream.Length) : -1;

            // A CMap passed here takes precedence: a later usecmap operator only pops its operand.
            this.UseCMap = useCMap;
            this.fileObjects = fileObjects;
        }

        protected PdfCMap UseCMap { get; private set; }

        /// <summary>
        /// Set at endcmap to the top dictionary, and stays null if the input has no endcmap.
        /// </summary>
        protected PdfDictionary CMapDictionary { get; private set; }

        protected int OperandStackCount => operandStack.Count;

        /// <summary>
        /// Each case takes its operands through GetOperands, which views the top of the stack, and
        /// removes them with Replace; unknown operators fall through to the generic PostScript
        /// handling.
        /// </summary>
        protected virtual void ReadOperation(String @operator)
        {
            switch (@operator)
            {
                case "begincmap":
                    // In non-strict mode, a begincmap with no enclosing begin gets a fresh
                    // dictionary so that later def and endcmap have a target.
                    if (Settings.isNotStrict && dictionaryStack.Count == 0)
                        dictionaryStack.Add(PdfDictionary.Create(12));
                    BeginCMap();
                    break;

                case "endcmap":
                    this.CMapDictionary = dictionaryStack[dictionaryStack.Count - 1];
                    break;

                case "begincodespacerange":
                    var operandsBegin = GetOperands(1);
                    // The operand must be a PdfInteger, otherwise the cast throws
                    // InvalidCastException.
                    this.codespacerangeCount = operandsBegin.Get<PdfInteger>(0).Value;
                    operandsBegin.Replace();
                    break;

                case "endcodespacerange":
                    // Takes two strings per announced pair; for a count of 2 the last four
                    // operands are lo1 hi1 lo2 hi2, read at offsets 0,1 and then 2,3.
                    var operandsEnd = GetOperands(this.codespacerangeCount * 2);

                    for (int index = 0, offset = 0; index < this.codespacerangeCount; ++index, offset += 2)
                    {
                        AddCodespacerange(operandsEnd.Get<PdfString>(offset), operandsEnd.Get<PdfString>(offset + 1));
                    }

                    operandsEnd.Replace();
                    // Resets the count to -1, marking that no codespace block is open.
                    this.codespacerangeCount = -1;
                    break;

                case "usecmap":
                    var operandsUse = GetOperands(1);

                    var cMapName = operandsUse.Get<PdfName>(0);

                    // Only the first source is kept, whether it came from the constructor or from
                    // an earlier usecmap.
                    if (UseCMap == null)
                    {
                        UseCMap = IsEncodingCMap
                            ? PdfEncodingCMaps.GetCMap(PdfEnum.GetEnum<PdfPredefinedEncodingCMapName>(cMapName).Value)
                            : PdfToUnicodeCMaps.GetCMap(PdfEnum.GetEnum<PdfPredefinedToUnicodeCMapName>(cMapName).Value);
                    }

                    operandsUse.Replace();
                    break;

                // usefont, beginrearrangedfont, beginusematrix and endusematrix only discard their
                // operands (1, 2, 1 and 1), and endrearrangedfont consumes nothing.
                case "usefont":
                    var operandsUseFont = GetOperands(1);
                    operandsUseFont.Replace();
                    break;

                case "beginrearrangedfont":
                    var operandsRearrange = GetOperands(2);
                    operandsRearrange.Replace();
                    break;

                case "beginusematrix":
                    var operandsMatrix = GetOperands(1);
                    operandsMatrix.Replace();
                    break;

                case "endusematrix":
                    var operandsEndMatrix = GetOperands(1);
                    operandsEndMatrix.Replace();
                    break;

                case "endrearrangedfont":
                    break;

                default:
                    ReadPostScriptOperation(@operator);
                    break;
            }
        }

        /// <summary>
        /// Starts a new, empty codespace list; overrides that add their own state should still call
        /// this.
        /// </summary>
        protected virtual void BeginCMap()
        {
            codespaceranges = new List<KeyValuePair<PdfString, PdfString>>();
        }

        private void ReadPostScriptOperation(String @operator)
        {
            switch (@operator)
            {
                case "begin":
                    var operandsBegin = GetOperands(1);
                    // Pops the dictionary operand and makes it the target of def.
                    dictionaryStack.Add(operandsBegin.Get<PdfDictionary>(0));
                    operandsBegin.Replace();
                    break;

                case "currentdict":
                case "currentdic":
                    // The spelling currentdic is accepted only in non-strict mode; in strict mode
                    // it pushes nothing.
                    if (@operator == "currentdic" && !Settings.isNotStrict)
                        break;
                    var operandsCurrent = GetOperands(0);
                    // With zero operands in the view, Replace simply pushes the top dictionary.
                    operandsCurrent.Replace(dictionaryStack[dictionaryStack.Count - 1]);
                    break;

                case "def":
                    var operandsDef = GetOperands(2);
                    // Stack order is key then value; an existing key in the top dictionary is
                    // overwritten.
                    dictionaryStack[dictionaryStack.Count - 1][operandsDef.Get<PdfName>(0)] = operandsDef[1];
                    operandsDef.Replace();
                    break;

                case "defineresource":
                    var operandsDefine = GetOperands(3);

                    // From key, instance and category, only the instance is kept. "CMapName
                    // currentdict /CMap defineresource" therefore leaves the dictionary, which the
                    // following pop removes.
                    var definedObject = operandsDefine[1];

                    operandsDefine.Replace(definedObject);
                    break;

                case "dict":
                    var operandsDict = GetOperands(1);
                    var dictSize = operandsDict.Get<PdfInteger>(0).Value;
                    // The capacity is used only when it is positive and no larger than the stream
                    // length: "12 dict" in a 4000-byte stream gives capacity 12, while any size in
                    // a non-seekable stream gives a default dictionary.
                    operandsDict.Replace(dictSize > 0 && dictSize <= streamLength ? PdfDictionary.Create((int)dictSize) : PdfDictionary.Create());
                    break;

                case "dup":
                    var operandsDup = GetOperands(1);

                    var value = operandsDup[0];
                    // Pushes the same object reference twice; the object is not copied.
                    operandsDup.Replace(value, value);

                    break;

                case "end":
                    dictionaryStack.RemoveAt(dictionaryStack.Count - 1);
                    break;

                case "findresource":
                    var operandsFind = GetOperands(2);
                    // Whatever the arguments, this pushes a new empty dictionary, so "/CIDInit
                    // /ProcSet findresource begin" opens an empty dictionary.
                    operandsFind.Replace(PdfDictionary.Create());
                    break;

                case "pop":
                    var operandsPop = GetOperands(1);
                    operandsPop.Replace();
                    break;

                default:
                    // A bare word starting with an upper-case letter, such as CMapName, is pushed
                    // as a name so it can act as a key. Other unknown words are dropped and
                    // consume no operands.
                    if (@operator.Length > 0 && Char.IsUpper(@operator[0]))
                        operandStack.Add(PdfName.Create(@operator));
                    break;
            }
        }

        /// <summary>
        /// The bytes n, t and f are checked because null, true and false are literals. Other words
        /// starting with those letters, such as findresource, still go to ReadOperation.
        /// </summary>
        public PdfCMap Read()
        {
            while (true)
            {
                SkipWhiteSpacesAndComments();
                int currentByte = PeekByte();

                switch (currentByte)
                {
                    case -1:
                        Settings.TrimBuffers();
                        return CreateCMap();

                    case 'n':
                        var operation = ReadKeyword();

                        if (operation == "null")
                            operandStack.Add(PdfBasicObject.Null);
                        else
                            ReadOperation(operation);
                        break;

                    case 't':
                        operation = ReadKeyword();

                        if (operation == "true")
                            operandStack.Add(PdfBoolean.True);
                        else
                            ReadOperation(operation);
                        break;

                    case 'f':
                        operation = ReadKeyword();

                        if (operation == "false")
                            operandStack.Add(PdfBoolean.False);
                        else
                            ReadOperation(operation);
                        break;

                    default:
                        // A delimiter or the start of a number begins an operand; any other byte
                        // begins a keyword.
                        if (PdfCharInfo.IsNotRegular(currentByte) ||
                            PdfCharInfo.IsNumberStart(currentByte))
                            FillOperandStack();
                        else
                            ReadOperation(ReadKeyword());

                        break;
                }
            }
        }

        /// <summary>
        /// Reals are pushed at once, while integers may begin an "obj gen R" reference and go
        /// through ReadObjectReferenceOrNumber. All other objects are parsed by the base reader.
        /// </summary>
        private void FillOperandStack()
        {
            SkipWhiteSpacesAndComments();

            switch (PeekByte())
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                case '+':
                case '-':
                case '.':
                    bool hasFraction, hasE;
                    var objectNumber = ReadNumber(out hasFraction, out hasE);
                    if (hasFraction || hasE)
                        operandStack.Add(objectNumber);
                    else
                        ReadObjectReferenceOrNumber(objectNumber);
                    break;

                default:
                    operandStack.Add(ReadObject(false));
                    break;
            }
        }

        /// <summary>
        /// Slides a window over consecutive integers. For "1 2 3 R", 1 is pushed when 2 is not
        /// followed by R, and then "2 3 R" is resolved. For "5 dict", 5 is pushed when the next
        /// byte is not a number.
        /// </summary>
        private void ReadObjectReferenceOrNumber(PdfNumber objectNumber)
        {
            while (true)
            {
                SkipWhiteSpacesAndComments();

                switch (PeekByte())
                {
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                    case '+':
                    case '-':
                    case '.':
                        bool hasFraction, hasE;
                        var generationNumber = ReadNumber(out hasFraction, out hasE);

                        // A real after an integer cannot form a reference, so both numbers are
                        // pushed as plain operands.
                        if (hasFraction || hasE)
                        {
                            operandStack.Add(objectNumber);
                            operandStack.Add(generationNumber);
                            return;
                        }

                        SkipWhiteSpacesAndComments();

                        if (PeekByte() == 'R')
                        {
                            ReadKeyword("R"); // Skip 'R' keyword.

                            // A missing object, or a null object collection, pushes Null so that
                            // operand counts stay aligned.
                            var referencedObject = GetIndirectObject(new PdfIndirectObjectIdentifier(((PdfInteger)objectNumber).Value, ((PdfInteger)generationNumber).Value));

                            operandStack.Add(referencedObject ?? PdfBasicObject.Null);
                            return;
                        }
                        else
                        {
                            operandStack.Add(objectNumber);
                            objectNumber = generationNumber;
                        }
                        break;

                    default:
                        operandStack.Add(objectNumber);
                        return;
                }
            }
        }

        /// <summary>
        /// The view does not remove anything until Replace is called; count must not exceed
        /// OperandStackCount.
        /// </summary>
        protected OperandCollection GetOperands(int count)
        {
            return new OperandCollection(operandStack, count);
        }

        /// <summary>
        /// Lets subclasses enumerate every code between codeLo and codeHi, with the results held in
        /// the shared string buffer.
        /// </summary>
        protected PdfStringRangeEnumerator GetStringRangeEnumerator(PdfString codeLo, PdfString codeHi)
        {
            return new PdfStringRangeEnumerator(stringBuffer, codeLo, codeHi);
        }

        /// <summary>
        /// Converts the collected pairs to byte ranges and sorts them with the codespace comparer;
        /// returns null when no range was read.
        /// </summary>
        protected virtual GemBox.Binary.ByteArraySegmentRange[] GetCodespaceRanges()
        {
            if (codespaceranges != null && codespaceranges.Count > 0)
            {
                var codespaceArray = codespaceranges.Select(item => new GemBox.Binary.ByteArraySegmentRange(item.Key.Value, item.Value.Value)).ToArray();
                Array.Sort(codespaceArray, PdfCMapCodespaceRangeComparer.Instance);
                return codespaceArray;
            }
            else
                return null;
        }

        /// <summary>
        /// Creates the list on demand, so ranges are kept even when no begincmap came first.
        /// </summary>
        private void AddCodespacerange(PdfString srcCodeLo, PdfString srcCodeHi)
        {
            if (codespaceranges == null)
                BeginCMap();

            codespaceranges.Add(new KeyValuePair<PdfString, PdfString>(srcCodeLo, srcCodeHi));
        }

        protected sealed override PdfIndirectObject GetIndirectObject(PdfIndirectObjectIdentifier id)
        {
            // References resolve through the document's object collection, or to null when there
            // is none.
            return this.fileObjects?[id];
        }

        protected sealed override PdfStream ReadStream(PdfDictionary dictionary)
        {
            // CMap programs carry no streams, so reaching a stream throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// After each entry the base dictionary parser reads, a trailing def keyword is skipped, so
        /// the PostScript form "/Key value def" parses as well.
        /// </summary>
        protected sealed override PdfDictionaryEntry ReadDictionaryEntry(PdfDictionary dictionary)
        {
            var result = base.ReadDictionaryEntry(dictionary);

            SkipWhiteSpacesAndComments();
            if (PeekByte() == 'd')
                ReadKeyword("def");

            return result;
        }

        /// <summary>
        /// A view fixed by an offset into the shared stack. Count is recomputed on each call, so
        /// values pushed after the view is created are counted too.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
        [System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<PdfBasicObject>))]
        protected struct OperandCollection : IEnumerable<PdfBasicObject>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly List<PdfBasicObject> operandStack;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly int offset;

            internal OperandCollection(List<PdfBasicObject> operandStack, int count)
            {
                this.operandStack = operandStack;
                // With five operands and count 2, offset is 3 and the view covers positions 3 and
                // 4.
                this.offset = this.operandStack.Count - count;
            }

            public int Count => operandStack.Count - offset;

            public PdfBasicObject this[int index] => operandStack[offset + index];

            public T Get<T>(int index) where T : PdfBasicObject
            {
                // Throws InvalidCastException when the operand has another type.
                return (T)this[index];
            }

            public void Replace()
            {
                operandStack.RemoveRange(offset, Count);
            }

            public void Replace(PdfBasicObject result)
            {
                operandStack.RemoveRange(offset, Count);
                operandStack.Add(result);
            }

            /// <summary>
            /// Used by dup to push two results in one step.
            /// </summary>
            public void Replace(params PdfBasicObject[] results)
            {
                operandStack.RemoveRange(offset, Count);
                operandStack.AddRange(results);
            }

            public IEnumerator<PdfBasicObject> GetEnumerator()
            {
                for (int i = 0, size = Count; i < size; i++)
                    yield return this[i];
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        /// Enumerates byte codes from lo to hi inclusive, odometer-style. Each byte position runs
        /// between its own lo and hi bytes, and the last byte changes fastest. For lo &lt;0100&gt;
        /// and hi &lt;0201&gt; it yields 0100, 0101, 0200, 0201.
        /// </summary>
        protected struct PdfStringRangeEnumerator : IEnumerator<PdfString>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly GemBox.Binary.ByteArrayRefBuilder stringBuffer;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly GemBox.Binary.ByteArraySegment lo;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly GemBox.Binary.ByteArraySegment hi;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private static readonly byte[] MaxHi = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly PdfString first;

            public PdfStringRangeEnumerator(GemBox.Binary.ByteArrayRefBuilder stringBuffer, PdfString lo, PdfString hi)
            {
                this.stringBuffer = stringBuffer;

                this.lo = lo.Value;
                // With hi null, every position may run up to 0xFF over the length of lo.
                this.hi = hi != null ? hi.Value : new GemBox.Binary.ByteArraySegment(0, this.lo.Count, MaxHi);

                this.first = lo;
                this.current = null;
            }

            private PdfString current;
            public PdfString Current => current;

            /// <summary>
            /// The first call yields lo itself. Each later call copies the current code into a new
            /// segment of the shared buffer before changing it, so strings yielded earlier keep
            /// their values.
            /// </summary>
            public bool MoveNext()
            {
                if (current != null)
                {
                    var curr = current.Value;
                    int segmentCount = curr.Count;
                    stringBuffer.EnsureCapacity(segmentCount);

                    for (int i = curr.Offset; i < curr.NextOffset; ++i)
                        stringBuffer.AddUnsafe(curr.Array[i]);
                    var currSegment = stringBuffer.EndSegment();

                    curr = currSegment.ToByteArraySegment();

                    for (int i = segmentCount - 1; i >= 0; --i)
                    {
                        // Increments the rightmost position still below its hi byte and yields the
                        // result.
                        if (curr[i] < hi[i])
                        {
                            curr.Array[curr.Offset + i]++;
                            this.current = PdfString.Create(current.Form, currSegment);
                            return true;
                        }

                        // A position already at its hi byte wraps back to its lo byte, and the
                        // carry moves left, as when 0101 becomes 0200.
                        curr.Array[curr.Offset + i] = lo[i];

                        if (i == 0)
                        {
                            // When the leftmost position also wraps, the range is exhausted and
                            // the unused copy is released from the buffer.
                            stringBuffer.RemoveLast(currSegment);
                            return false;
                        }
                    }

                    this.current = PdfString.Create(current.Form, currSegment);
                    return true;
                }

                current = first;
                return true;
            }

            public void Reset()
            {
                // After Reset, the next MoveNext yields lo again.
                current = null;
            }

            public void Dispose()
            {

            }

            object System.Collections.IEnumerator.Current => this.Current;
        }
    }

    /// <summary>
    /// When the stream length is known, the second builder starts at that length capped at 65536
    /// bytes: a 2000-byte stream gives 2000 and a 200000-byte one gives 65536. Otherwise it uses
    /// the default size.
    /// </summary>
    internal sealed class PdfCMapReaderSettings : PdfReaderSettings
    {
        internal PdfCMapReaderSettings(int cMapStreamLength)
            : base(new GemBox.Binary.ByteArrayRefBuilder(), cMapStreamLength > 0 ? new GemBox.Binary.ByteArrayRefBuilder(Math.Min(cMapStreamLength, 65536), 0.9) : new GemBox.Binary.ByteArrayRefBuilder(),
                    true, true, false, true, false, null)
        {
        }
    }

    /// <summary>
    /// Subclasses call WriteCMapComments, WriteCMapBegin, WriteCIDSystemInfo and
    /// WriteCodespaceRanges, then their mappings, then WriteCMapEnd. The two begin keywords in
    /// WriteCMapBegin are closed by the two end keywords in WriteCMapEnd, so that order must hold.
    /// </summary>
    internal abstract class PdfCMapWriter : PdfWriter
    {
        protected PdfCMapWriter(Stream stream)
               : base(new GemBox.IO.NonSeekableByteStreamWriter(stream, true), new PdfCMapWriterSettings())
        {
        }

        protected sealed override void WriteIndirectObjectReference(PdfIndirectObjectIdentifier value)
        {
            // CMap output contains no indirect references or streams.
            throw new NotSupportedException(); // Method should not be called.
        }

        protected sealed override void WriteStream(PdfStream value)
        {
            throw new NotSupportedException(); // Method should not be called.
        }

        /// <summary>
        /// Writes the resource header with the CMap name and the collection's registry, ordering
        /// and supplement. The invariant culture keeps the supplement's digits independent of the
        /// current culture.
        /// </summary>
        protected void WriteCMapComments(string name, PdfCIDSystemInfo characterCollection)
        {
            WriteComment("!PS-Adobe-3.0 Resource-CMap");
            WriteComment("%DocumentNeededResources: ProcSet (CIDInit)");
            WriteComment("%IncludeResource: ProcSet (CIDInit)");
            WriteComment(String.Format(System.Globalization.CultureInfo.InvariantCulture, "%BeginResource: CMap ({0})", name));
            WriteComment(String.Format(System.Globalization.CultureInfo.InvariantCulture, "%Title: ({0} {1} {2} {3})", name, characterCollection.Registry, characterCollection.Ordering, characterCollection.Supplement));
            WriteComment("%Version: 10.005");
            WriteComment("%EndComments");
            
            WriteEndOfLine();
        }

        /// <summary>
        /// The reader turns "/CIDInit /ProcSet findresource begin" into an empty dictionary on its
        /// dictionary stack, and "12 dict begin" into the dictionary that receives the following
        /// defs.
        /// </summary>
        protected void WriteCMapBegin()
        {
            WriteName(PdfName.Create("CIDInit"));
            WriteName(PdfName.Create("ProcSet"));
            WriteKeyword("findresource");
            WriteKeyword("begin");

            WriteEndOfLine(); WriteEndOfLine();

            WriteInt32(12);
            WriteKeyword("dict");
            WriteKeyword("begin");

            WriteEndOfLine(); WriteEndOfLine();

            WriteKeyword("begincmap");

            WriteEndOfLine(); WriteEndOfLine();
        }

        /// <summary>
        /// CMapName is written as a bare keyword, and the reader pushes it as a name.
        /// defineresource leaves the current dictionary, pop discards it, and the two end keywords
        /// close both dictionaries opened in WriteCMapBegin.
        /// </summary>
        protected void WriteCMapEnd()
        {
            WriteKeyword("endcmap");

            WriteEndOfLine();

            WriteKeyword("CMapName");
            WriteKeyword("currentdict");
            WriteName(PdfName.Create("CMap"));
            WriteKeyword("defineresource");
            WriteKeyword("pop");

            WriteEndOfLine();

            WriteKeyword("end");

            WriteEndOfLine();

            WriteKeyword("end");

            WriteEndOfLine(); WriteEndOfLine();

            WriteComment("%EndResource");
            WriteComment("%EOF");
        }

        /// <summary>
        /// dup keeps a second reference to the new three-entry dictionary, so after end it is still
        /// on the stack for def to store under CIDSystemInfo in the outer dictionary.
        /// </summary>
        protected void WriteCIDSystemInfo(PdfCIDSystemInfo characterCollection)
        {
            WriteName(PdfName.Create("CIDSystemInfo"));
            WriteInt32(3);
            WriteKeyword("dict");
            WriteKeyword("dup");
            WriteKeyword("begin");

            WriteEndOfLine();

            WritePostScriptDictionaryEntry(PdfName.Create("Registry"), PdfString.Create(characterCollection.Registry));
            WritePostScriptDictionaryEntry(PdfName.Create("Ordering"), PdfString.Create(characterCollection.Ordering));
            WritePostScriptDictionaryEntry(PdfName.Create("Supplement"), PdfInteger.Create(characterCollection.Supplement));

            WriteKeyword("end");
            WriteKeyword("def");

            WriteEndOfLine(); WriteEndOfLine();
        }

        /// <summary>
        /// Writes "/Key value def" on its own line, the form ReadDictionaryEntry and the def
        /// operator read back.
        /// </summary>
        protected void WritePostScriptDictionaryEntry(PdfName key, PdfBasicObject value)
        {
            WriteDictionaryEntry(new PdfDictionaryEntry(key, value));
            WriteKeyword("def");

            WriteEndOfLine();
        }

        /// <summary>
        /// Splits ranges into blocks of at most 100: 250 ranges give blocks of 100, 100 and 50. An
        /// empty array writes a block announcing 0 with nothing inside.
        /// </summary>
        protected void WriteCodespaceRanges(GemBox.Binary.ByteArraySegmentRange[] codespaceRanges)
        {
            int count = codespaceRanges.Length;
            int operantCount = Math.Min(count, 100);
            count -= operantCount;

            WriteInt32(operantCount);
            WriteKeyword("begincodespacerange");

            WriteEndOfLine();

            foreach (var range in codespaceRanges)
            {
                WriteHexadecimalString(range.Start, true, false);
                WriteHexadecimalString(range.End, true, false);

                WriteEndOfLine();

                // When a block is full and ranges remain, it is closed and the next block is
                // opened with its own count.
                if (--operantCount == 0 && count > 0)
                {
                    operantCount = Math.Min(count, 100);
                    count -= operantCount;

                    WriteKeyword("endcodespacerange");
                    WriteEndOfLine(); WriteEndOfLine();

                    WriteInt32(operantCount);
                    WriteKeyword("begincodespacerange");
                    WriteEndOfLine();
                }
            }

            WriteKeyword("endcodespacerange");

            WriteEndOfLine(); WriteEndOfLine();
        }
    }

    /// <summary>
    /// Uses a line feed as the end-of-line marker for CMap output.
    /// </summary>
    internal sealed class PdfCMapWriterSettings : PdfWriterSettings
    {
        internal PdfCMapWriterSettings()
            : base(PdfCharInfo.Lf, 7, true, false, false, true, false, false)
        {
        }
    }
}
