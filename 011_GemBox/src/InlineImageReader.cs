/*
 * Parses content-stream bytes into operators and their operands and hands each finished operator
 * to a sink, reading inline images (the dictionary after BI, raw bytes after ID, up to EI) as
 * embedded streams. Several streams from an enumerator are read as one input. When one runs out,
 * PeekEndOfInput opens the next, and ReadContents tells the sink after the current token is
 * handled. Operands pile up in a shared fixed buffer until an operator consumes them. The
 * remaining types are small: a Lanczos weight kernel, a chunk reader that re-seeks before
 * delegating, throw helpers, a record with a constant identifier, and a binding that routes text
 * action data through its owner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Presentation;

#nullable disable
internal sealed class InlineImageReader : ObjectParserBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEnumerator<PdfStream> streams;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly OperandSink sink;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool singleOperation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly InlineImageReader.OperandBuffer operands;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int operatorCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool streamSwitched;

    /// <summary>
    /// Maps abbreviated inline-image keys to full keys. ReadInlineImageDictionary applies it only
    /// when the full key is not already in the dictionary.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<BinarySequence, BinarySequence> AbbreviatedKeys = new Dictionary<BinarySequence, BinarySequence>
    {
        { BinarySequence.Intern(StringTable.bvwc(-1060958133)), PdfImage.mhl.utz() },
        { BinarySequence.Intern(StringTable.bvwc(-1060738541)), PdfImage.mhk.utz() },
        { BinarySequence.Intern(StringTable.bvwc(-1060730258)), PdfImage.mhp.utz() },
        { BinarySequence.Intern(StringTable.bvwc(-1060958115)), PdfStream.FilterKey.utz() },
        { BinarySequence.Intern(StringTable.bvwc(-1060730242)), PdfStream.DecodeParmsKey.utz() },
        { BinarySequence.Intern(StringTable.bvwc(-1060717371)), PdfImage.mhj.utz() },
        { BinarySequence.Intern(StringTable.bvwc(-1060958122)), PdfImage.mhn.utz() },
        { BinarySequence.Intern(StringTable.bvwc(-1060730290)), PdfImage.mhq.utz() },
        { BinarySequence.Intern(StringTable.bvwc(-1060729882)), PdfImage.mhi.utz() },
        { BinarySequence.Intern(StringTable.bvwc(-1060730282)), BinarySequence.Intern(StringTable.bvwc(-1060757490)) }
    };

    /// <summary>
    /// Abbreviated names that are expanded only in the value stored under PdfImage.mhk, either a
    /// single name or each name in an array.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<BinarySequence, BinarySequence> AbbreviatedValues = new Dictionary<BinarySequence, BinarySequence>
    {
        { BinarySequence.Intern(StringTable.bvwc(-1060730250)), BinarySequence.Intern(StringTable.bvwc(-1060957777)) },
        { BinarySequence.Intern(StringTable.bvwc(-1060957768)), BinarySequence.Intern(StringTable.bvwc(-1060957774)) },
        { BinarySequence.Intern(StringTable.bvwc(-1060957822)), BinarySequence.Intern(StringTable.bvwc(-1060957803)) },
        { BinarySequence.Intern(StringTable.bvwc(-1060730290)), BinarySequence.Intern(StringTable.bvwc(-1060957722)) }
    };

    private InlineImageReader(
      IEnumerator<PdfStream> streams,
      OperandSink sink,
      bool singleOperation,
      InlineImageReader.OperandBuffer operands)
      : base(streams.Current.rsd, 32, 65535 /*0xFFFF*/, CreateDecodeStream(new PrefixedByteStream(32 /*0x20*/, streams.Current.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default), false)))
    {
        this.streams = streams;
        this.sink = sink;
        this.singleOperation = singleOperation;
        this.operands = operands;
    }

    private static DecodeStream CreateDecodeStream(Stream stream)
    {
        return new DecodeStream(stream, false);
    }

    private void OnContentRequested(object sender, ContentEventArgs e)
    {
        // Answers a content request with the current stream, a newly opened stream and the
        // parser's position, line and column at that moment.
        e.ajpo(new ContentRequest(this.streams.Current, this.OpenStream(), this.GetPosition(), this.GetLineNumber(), this.GetColumnNumber()));
    }

    private void OnSinkDisposed(object sender, EventArgs e)
    {
        // Disposing the sink also disposes this reader.
        this.Dispose();
    }

    public void ReadContents()
    {
        if (this.singleOperation)
        {
            this.ReadSingleOperation();
            return;
        }
        while (true)
        {
            this.SkipWhitespaceAndComments();
            int next = this.PeekByte();
            if (next == -1)
                break;
            // A byte that passes either classifier test starts an operand object. Any other byte
            // starts an operator keyword.
            if (ByteClassifier.avzr(next) || ByteClassifier.avzs(next))
            {
                this.operands.Append2(this.ReadObject(false));
            }
            else
            {
                ColorSpace5 op = this.ReadOperator();
                // Cleared once the keyword is read, so buffered operands left over at end of input
                // are reported only when no keyword is half read.
                this.operatorCode = 0;
                this.ProcessOperator(op);
            }
            // The switch is reported after the token that crossed the stream boundary has been
            // dispatched, not in the middle of it.
            if (this.streamSwitched)
            {
                this.sink.__n3926d75e249400307e514197();
                this.streamSwitched = false;
            }
        }
        this.GetOptions().bcsi();
    }

    /// <summary>
    /// Reads operands until the first operator, dispatches that operator and stops, leaving the
    /// rest of the input unread.
    /// </summary>
    private void ReadSingleOperation()
    {
        while (true)
        {
            this.SkipWhitespaceAndComments();
            int next = this.PeekByte();
            if (next == -1)
                break;
            if (!ByteClassifier.avzr(next) && !ByteClassifier.avzs(next))
            {
                ColorSpace5 op = this.ReadOperator();
                this.operatorCode = 0;
                this.ProcessOperator(op);
                break;
            }
            this.operands.Append2(this.ReadObject(false));
        }
        this.GetOptions().bcsi();
    }

    private ColorSpace5 ReadOperator()
    {
        // Packs the keyword into an int while reading it, stopping at the first byte that passes
        // avzr. Example: "Tf" gives 0x54 | 0x66 << 8 = 0x6654.
        this.operatorCode = this.PeekByte();
        this.ReadByte();
        int next = this.PeekByte();
        if (ByteClassifier.avzr(next))
            return (ColorSpace5) this.operatorCode;
        this.operatorCode |= next << 8;
        this.ReadByte();
        next = this.PeekByte();
        if (ByteClassifier.avzr(next))
            return (ColorSpace5) this.operatorCode;
        this.operatorCode |= next << 16;
        this.ReadByte();
        next = this.PeekByte();
        if (ByteClassifier.avzr(next))
            return (ColorSpace5) this.operatorCode;
        // Keywords of four or more bytes do not fit, so all their bytes go into bfan as
        // characters. The fourth byte is only peeked here and is consumed by the first ReadByte of
        // the loop. The -1 result tells ProcessOperator that the name is in bfan.
        this.bfan.Append((char) (this.operatorCode & 255)).Append((char) (this.operatorCode >> 8 & 255)).Append((char) (this.operatorCode >> 16)).Append((char) next);
        while (true)
        {
            this.ReadByte();
            next = this.PeekByte();
            if (ByteClassifier.avzr(next))
                break;
            this.bfan.Append((char) next);
        }
        return (ColorSpace5) (-1);
    }

    private void ProcessOperator(ColorSpace5 op)
    {
        // For BI the whole inline image is read first and appended as one more operand, so the
        // dispatched operator sees it with the others.
        if (op == ColorSpace5.BI)
            this.operands.Append2(this.ReadInlineImage());
        if (!OperatorFactory.alpj(this.sink, op, this.operands))
        {
            // When the factory does not handle the operator, a positive code rebuilds the name
            // from its packed bytes. A -1 code means the name is already in bfan.
            if ((int) op > 0)
                this.ProcessOperatorName((int) op);
            else
            {
                // A null, false or true literal stays as an operand of the next operator.
                this.ProcessOperatorName();
                return;
            }
        }
        // Operands are cleared after every dispatched operator. Only the literal branch above
        // returns early and keeps them.
        this.operands.ResetCount();
    }

    private PdfStream ReadInlineImage()
    {
        return this.ReadInlineImageData(this.ReadInlineImageDictionary());
    }

    private PdfDictionary ReadInlineImageDictionary()
    {
        // Reads "/key value" pairs until the ID keyword. Other bytes, including end of input,
        // raise an error and the loop goes on.
        PdfDictionary dictionary = PdfDictionary.bika();
        while (true)
        {
            this.SkipWhitespaceAndComments();
            int next = this.PeekByte();
            if (next == -1)
            {
                this.RaiseError(StringTable.bvwc(-1060957708), this.PeekByte(), StringTable.bvwc(-1060730290), 222);
                continue;
            }
            // ID must be followed by one whitespace byte, which is consumed. A CR is also followed
            // by its LF when the bcsc option is on, so the image data starts right after.
            if (next == 'I')
            {
                this.ReadByte();
                if (this.PeekByte() != 'D')
                    this.RaiseError(StringTable.bvwc(-1060957948), this.PeekByte(), StringTable.bvwc(-1060730258), 222);
                this.ReadByte();
                if (!ByteClassifier.avzp(this.PeekByte()))
                    this.RaiseError(StringTable.bvwc(-1060957523), this.PeekByte(), StringTable.bvwc(-1060957491), 222);
                if (this.ReadByte() == '\r' && this.GetOptions().bcsc && this.PeekByte() == '\n')
                    this.ReadByte();
                // Abbreviated values are expanded once all entries are known, before the
                // dictionary is finished.
                ExpandAbbreviations(dictionary);
                this.FinishContainer(dictionary);
                return dictionary;
            }
            if (next == '/')
            {
                NamedValue entry = this.ReadDictionaryEntry(dictionary);
                // When the full key is already present, the abbreviated entry is stored under its
                // short key, so an earlier full entry is not overwritten.
                if (AbbreviatedKeys.TryGetValue(entry.GetName(), out BinarySequence fullKey) && !dictionary.ContainsKey(fullKey))
                    entry = new NamedValue(fullKey, entry.GetValue());
                dictionary.biks(entry);
                continue;
            }
            this.RaiseError(StringTable.bvwc(-1060957502), this.PeekByte(), StringTable.bvwc(-1060957679), 222);
        }
    }

    private static void ExpandAbbreviations(PdfDictionary dictionary)
    {
        PdfObjectHelper.aolz(dictionary, PdfObjectType2.XObject, true, PdfObjectType2.XObject);
        PdfObjectHelper.aoma(dictionary, PdfObjectType2.Image, true, false, PdfObjectType2.Image);
        // Only this one key has its value expanded. Other values keep any abbreviations.
        PdfValue value = dictionary.biky(PdfImage.mhk);
        if (value == null)
            return;
        switch (value.GetObjectKind())
        {
            case ValueKind.Name:
                if (AbbreviatedValues.TryGetValue((BinarySequence) (object) value, out BinarySequence fullName))
                    dictionary.bikz(PdfImage.mhk, fullName);
                break;
            case ValueKind.Array:
                ((PdfArray) (object) value).__n19b94282e16e221c40f4d21a(MapFilterName, true);
                break;
        }
    }

    private static PdfValue MapFilterName(PdfValue value)
    {
        // Non-name values and names missing from AbbreviatedValues come back unchanged.
        if (value.GetObjectKind() != ValueKind.Name || !AbbreviatedValues.TryGetValue((BinarySequence) (object) value, out BinarySequence fullName))
            return value;
        return fullName;
    }

    private PdfStream ReadInlineImageData(PdfDictionary dictionary)
    {
        PdfStream image = PdfStream.CreateFromDictionary(dictionary);
        using (MemoryStream data = new MemoryStream(4096))
        {
            while (true)
            {
                // Copies bytes until an "EI" that counts as the end. Bytes up to an 'E' are copied
                // as they are.
                if (this.PeekByte() == -1)
                    this.RaiseError(StringTable.bvwc(-1060957708), this.PeekByte(), StringTable.bvwc(-1060730266), 222);
                if (this.PeekByte() != 'E')
                {
                    data.WriteByte((byte) this.ReadByte());
                    continue;
                }
                this.ReadByte();
                if (this.PeekByte() == -1)
                    this.RaiseError(StringTable.bvwc(-1060957708), this.PeekByte(), StringTable.bvwc(-1060730290), 222);
                if (this.PeekByte() != 'I')
                {
                    // An 'E' not followed by 'I' is data. A following second 'E' is left unread so
                    // the next pass can test it as a possible start of EI.
                    data.WriteByte((byte) 'E');
                    if (this.PeekByte() != 'E')
                        data.WriteByte((byte) this.ReadByte());
                    continue;
                }
                this.ReadByte();
                if (this.PeekByte() == -1)
                    break;
                // EI and any whitespace after it are written provisionally. They count as the end
                // only if at least one whitespace byte and then 'Q' follow. Otherwise they stay in
                // the data and the scan goes on.
                data.WriteByte((byte) 'E');
                data.WriteByte((byte) 'I');
                int whitespaceCount = 0;
                while (ByteClassifier.avzp(this.PeekByte()))
                {
                    data.WriteByte((byte) this.ReadByte());
                    whitespaceCount++;
                }
                if (whitespaceCount <= 0 || this.PeekByte() != 'Q')
                    continue;
                // Removes EI and its trailing whitespace, then one whitespace byte before EI, and
                // a CR before that LF when bcsc is on. Example: "AB\r\nEI Q" leaves "AB\r\n", then
                // "AB\n", then "AB".
                data.SetLength(data.Length - (2 + whitespaceCount));
                if (data.Position <= 0L)
                    break;
                data.Position--;
                int last = data.ReadByte();
                if (!ByteClassifier.avzp(last))
                    break;
                data.SetLength(data.Length - 1L);
                if (!this.GetOptions().bcsc || last != '\n' || data.Position <= 0L)
                    break;
                data.Position--;
                if (data.ReadByte() == '\r')
                    data.SetLength(data.Length - 1L);
                break;
            }
            // The payload holds the bytes exactly as they were between ID and EI, together with
            // the filter and parameters from the dictionary.
            image.PayloadData = new StreamData(image.GetFilterParms(), image.GetFilter())
            {
                aavy = ParseResult2.bqkf(data.ToArray())
            };
        }
        this.FinishContainer(image);
        return image;
    }

    private void ProcessOperatorName()
    {
        // Three names are pushed as literal operands for the next operator. Any other name is sent
        // to the sink with the current operands, and the buffer is cleared.
        string name = aay.qmg(this.bfan);
        if (name == StringTable.bvwc(-1060889662))
            this.operands.Append2(PdfValue.atsi());
        else if (name == StringTable.bvwc(-1060646218))
            this.operands.Append2(BooleanValue.GetFalse());
        else if (name == StringTable.bvwc(-1060646232))
            this.operands.Append2(BooleanValue.GetTrue());
        else
        {
            this.InvokeOperator(name);
            this.operands.ResetCount();
        }
    }

    private void ProcessOperatorName(int code)
    {
        // Unpacks the low byte first, so 0x6654 becomes "Tf". ProcessOperator clears the operands
        // afterwards.
        for (; code > 0; code >>= 8)
            this.bfan.Append((char) (code & 255));
        this.InvokeOperator(aay.qmg(this.bfan));
    }

    private void InvokeOperator(string name)
    {
        this.sink.__n4237dbecf3e7ce922b4098b8(name, this.operands.AsReadOnly());
    }

    private bool MoveToNextStream()
    {
        if (this.streams.MoveNext())
        {
            // Replaces the parser's input with the next stream, wrapped the same way as in the
            // constructor.
            this.bfau(CreateDecodeStream(new PrefixedByteStream(32, this.streams.Current.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default), false)));
            return true;
        }
        return false;
    }

    protected override int PeekEndOfInput()
    {
        if (this.MoveToNextStream())
        {
            this.streamSwitched = true;
            // Returns a space byte instead of end of input, so a token at the end of one stream is
            // ended and parsing goes on in the next.
            return 32;
        }
        // With no more streams, operands still buffered and no keyword in progress, a
        // MissingOperator error is raised with operator code -1.
        if (this.operands.Count > 0 && this.operatorCode == 0)
            OperatorFactory.alpk(this.sink, (ColorSpace5) (-1), this.operands, new ErrorInfo(ErrorCode.MissingOperator, StringTable.bvwc(-1060957599), -1), InvalidValueMode.ReportInvalid);
        return base.PeekEndOfInput();
    }

    protected override string ReadPercentComment()
    {
        // Each comment is also passed to the sink before it is returned to the base parser.
        string comment = base.ReadPercentComment();
        this.sink.__nc30d35168f3920c2b9776ff6(comment);
        return comment;
    }

    protected override void ReleaseSource(bool disposing)
    {
        // The sink is handed the two handlers and disposed only while the source is still open.
        // The base release always runs.
        if (!this.IsSourceClosed())
        {
            this.sink.__nb45ed4a5c85c7d6b1f090065(new EventHandler<ContentEventArgs>(this.OnContentRequested));
            this.sink.__n903aa86dbf2f67e29f8323df(new EventHandler(this.OnSinkDisposed));
            this.sink.Dispose();
        }
        base.ReleaseSource(disposing);
    }

    /// <summary>
    /// Content streams are parsed without indirect references or object streams, so both are
    /// rejected with NotSupportedException.
    /// </summary>
    protected override IndirectObject CreateReference(ColumnIndex index)
    {
        throw new NotSupportedException();
    }

    protected override PdfStream ReadObjectStream(PdfDictionary dictionary)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Backed by a fixed array of 33 slots. count marks how many are in use, and ResetCount hides
    /// old values without clearing them.
    /// </summary>
    private sealed class OperandBuffer : ContentOperandList
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int count;

        public OperandBuffer()
          : base(new PdfValue[33])
        {
        }

        private protected override bool IsReadOnly => false;

        public override int Count => this.count;

        public void Append2(PdfValue value)
        {
            this.operands[this.count] = value;
            this.count++;
        }

        public void ResetCount()
        {
            this.count = 0;
        }
    }
}

/// <summary>
/// Weight is f(|x|) * f(|x| / radius) for |x| below radius, with f being AlphaPremultiplier.acyo,
/// and 0 otherwise. The boundary is excluded, so Lanczos3.Weight(3) and Weight(-4) are both 0.
/// </summary>
internal readonly struct LanczosKernel : Brush2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float radius;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static LanczosKernel Lanczos2 = new LanczosKernel(2f);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static LanczosKernel Lanczos3 = new LanczosKernel(3f);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static LanczosKernel Lanczos5 = new LanczosKernel(5f);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static LanczosKernel Lanczos8 = new LanczosKernel(8f);

    public float GetRadius() => this.radius;

    public LanczosKernel(float radius) => this.radius = radius;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float Weight(float a)
    {
        if (a < 0f)
            a = -a;
        float num = this.GetRadius();
        return a < num ? AlphaPremultiplier.acyo(a) * AlphaPremultiplier.acyo(a / num) : 0f;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ApplyTo<TPixel>(ImageFrame<TPixel> a) where TPixel : unmanaged, IPixel<TPixel>
    {
        // Passes this kernel by readonly reference to the frame's ApplyTransform.
        a.ApplyTransform(in this);
    }
}


/// <summary>
/// Delegates chunk decoding to the decoder together with the handler supplied at construction.
/// </summary>
internal sealed class ChunkStreamReader : StreamBlock
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ChunkDecoder decoder;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Action<List<ChunkDecoder.fmf>> chunkHandler;

    public ChunkStreamReader(ChunkDecoder a, Action<List<ChunkDecoder.fmf>> b, StreamSource2 c, Stream d)
      : base(c, d)
    {
        this.decoder = a;
        this.chunkHandler = b;
    }

    internal override uint __n4566adbcecd4dc6d93a4fb75(
      SlotAccessor a,
      out uint? b)
    {
        // Seeks to source.amtq on every call, so each decode starts at that offset whatever
        // earlier reads left behind.
        this.dataStream.Position = (long) this.source.amtq;
        return this.decoder.__n4566adbcecd4dc6d93a4fb75(this.chunkHandler, this.dataStream, a, out b);
    }
}


/// <summary>
/// The NoInlining attribute keeps the throwing code in these helpers instead of inlining it into
/// callers. Format errors are raised as CryptoException.
/// </summary>
internal static class ThrowHelper4
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowFormatError(string a) => throw new CryptoException(a);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowNotSupported(string a) => throw new NotSupportedException(a);
}


/// <summary>
/// A record whose identifier is always the constant returned below. Create2 serves as a factory
/// that builds a new instance.
/// </summary>
internal sealed class FixedIdProvider : FontHeaderTable
{
    public FixedIdProvider()
    {
    }

    internal static BinaryRecord Create2() => new FixedIdProvider();

    public override uint __n3908a7880dbac16f1a4dca73() => 1651008868;
}


/// <summary>
/// Binds a text action value to its owner. The document, type checks and value updates all go
/// through the owner, and the formatting cache helper stores values.
/// </summary>
internal sealed class TextActionBinding(
  eh owner,
  Func<TextCharacterFormatData, ActionData> getter,
  Action<TextCharacterFormatData, ActionData> setter) : ShapeBounds, FillFormatHandle<ActionData>, IFormatSource<ActionData>
{
    private readonly eh owner = owner;
    private readonly Func<TextCharacterFormatData, ActionData> getter = getter;
    private readonly Action<TextCharacterFormatData, ActionData> setter = setter;

    PresentationDocument ShapeBounds.__na0d108d01f0cd0ad87bb75e6()
    {
        // The document is reached by casting the owner to IPresentationHost, so the owner must
        // implement it.
        return ((IPresentationHost) this.owner).GetDocument();
    }

    void ShapeBounds.__n26b78295be4055585f21a4a9(ActionType a)
    {
        this.owner.__nb5bb3fcb51321d179ef3a9bb().VerifyActionType(a);
    }

    void IFormatSource<ActionData>.__n9417851161afb9a521e53adb(ActionData a)
    {
        // Effective data can be set only when the owner's slide is an AnimatableSlide. The update
        // is applied to the owner's character format data through the setter delegate.
        if (!(this.owner.Slide is AnimatableSlide))
            throw new InvalidOperationException("EffectiveData can't be set on SlideLayout and SlideMaster level.");
        ((FillFormatHandle<TextCharacterFormatData>) this.owner).__n7c85f706ae599dd6fc3b1973<ActionData>(this.setter, a);
    }

    /// <summary>
    /// Always true, and no binding filter is supplied.
    /// </summary>
    bool FillFormatHandle<ActionData>.__nb55f8e61bf14dc544ef6eee3() => true;

    IBindingFilter<ActionData> FillFormatHandle<ActionData>.__ne10b78581a4a89355a6a99ce() => null;

    void FillFormatHandle<ActionData>.__n7c85f706ae599dd6fc3b1973(ActionData a)
    {
        // Both update overloads hand the work to FormatCacheHelper.aoia with this binding as the
        // target.
        FormatCacheHelper.aoia<ActionData>(this, a);
    }

    void FillFormatHandle<ActionData>.__n7c85f706ae599dd6fc3b1973<TValue>(
      Action<ActionData, TValue> a,
      TValue b)
    {
        FormatCacheHelper.aoia<ActionData, TValue>(this, a, b);
    }
}
