/*
 * Turns drawing, text, color, marked-content and inline-image commands into a postfix byte stream
 * held in a MemoryStream. Each public method writes an optional separator, then its operands
 * through inherited type-specific helpers, then an operator token. WriteSeparator and
 * WriteOperator end nearly every method, so separator style and operator byte layout are decided
 * in one place. The content object chosen in the constructor travels with the stream. FlushBuffer
 * and disposal hand both to LinkManager.bgqj, and FlushBuffer then resets them so writing can
 * continue. Appearance wraps a nullable Utf8Sequence with value equality, and BitPackedHeader
 * reads and writes 5-5-5-1 bit fields inside two-byte little-endian words.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed partial class PdfContentWriter : ObjectWriterBase, ContentWriter2, IDisposable
{
	/// <summary>
	/// Its btfb() picks the separator written before each command, and its btfd() is passed along
	/// on flush and dispose.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly WriterContext context;

	/// <summary>
	/// Decides in the constructor whether content is reused, and through IsLocked whether
	/// FlushBuffer hands off the buffer.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly IPageHost host;

	/// <summary>
	/// Not readonly because FlushBuffer replaces it with a new cwbs instance after each hand-off,
	/// so the next batch starts fresh.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	DecodeContext2 content;

	/// <summary>
	/// The MemoryStream is wrapped by CreateStream before the base class sees it. aayd() later
	/// yields a Stream that FlushBuffer truncates and rewraps and Dispose8 disposes.
	/// </summary>
	internal PdfContentWriter(IPageHost host, MemoryStream stream, WriterContext context) : base(CreateStream(stream), context)
	{
		this.context = context;
		this.host = host;
		// When IsHidden is true, the host's outline object is cast and reused as content;
		// otherwise a fresh one comes from cwbs. The cast throws InvalidCastException if
		// GetOutline returns any other type.
		this.content = host.IsHidden() ? (DecodeContext2)host.GetOutline() : DecodeContext2.cwbs();
	}

	/// <summary>
	/// Static initializers run in declaration order, so this field and the next must stay above the
	/// key map that reads them; moved below it, the map would store null values.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly Utf8Sequence ReusedAbbreviation = Utf8Sequence.Intern(ResourceStrings.GetString(-1865271730));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly Utf8Sequence ReusedAbbreviation2 = Utf8Sequence.Intern(ResourceStrings.GetString(-1865223737));

	/// <summary>
	/// Maps one interned key sequence to its replacement; two entries take their values from the
	/// static fields above instead of interning again.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly Dictionary<Utf8Sequence, Utf8Sequence> InlineImageKeyAbbreviations = new Dictionary<Utf8Sequence, Utf8Sequence>()
	{
		{ DecodeParmsKey.abzi.cgpn(), Utf8Sequence.Intern(ResourceStrings.GetString(-1864696672)) },
		{ DecodeParmsKey.abzh.cgpn(), ReusedAbbreviation },
		{ DecodeParmsKey.abzm.cgpn(), Utf8Sequence.Intern(ResourceStrings.GetString(-1865223779)) },
		{ DecodeContext2.cwbl.cgpn(), Utf8Sequence.Intern(ResourceStrings.GetString(-1864696682)) },
		{ DecodeContext2.cwbk.cgpn(), ReusedAbbreviation2 },
		{ DecodeParmsKey.abzg.cgpn(), Utf8Sequence.Intern(ResourceStrings.GetString(-1865224191)) },
		{ DecodeParmsKey.abzk.cgpn(), Utf8Sequence.Intern(ResourceStrings.GetString(-1864696675)) },
		{ DecodeParmsKey.abzn.cgpn(), Utf8Sequence.Intern(ResourceStrings.GetString(-1865224082)) },
		{ DecodeParmsKey.abzf.cgpn(), Utf8Sequence.Intern(ResourceStrings.GetString(-1865222540)) },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1865160702)), Utf8Sequence.Intern(ResourceStrings.GetString(-1865223947)) },
	};

	/// <summary>
	/// Companion map for values rather than keys; its last replacement comes from the same resource
	/// id as the abzn entry of the key map.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly Dictionary<Utf8Sequence, Utf8Sequence> InlineImageValueAbbreviations = new Dictionary<Utf8Sequence, Utf8Sequence>()
	{
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1864696700)), Utf8Sequence.Intern(ResourceStrings.GetString(-1865224156)) },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1864696583)), Utf8Sequence.Intern(ResourceStrings.GetString(-1864696589)) },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1864696610)), Utf8Sequence.Intern(ResourceStrings.GetString(-1864696599)) },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1864696627)), Utf8Sequence.Intern(ResourceStrings.GetString(-1865224082)) },
	};

	/// <summary>
	/// Every wrapper created here, including the one FlushBuffer makes, passes true as the second
	/// StreamWrapper argument.
	/// </summary>
	static StreamWrapper CreateStream(Stream stream) => new StreamWrapper(stream, true);

	/// <summary>
	/// Each call builds a new DiagnosticLog from the current content and the four inherited
	/// accessors; nothing is reset by it.
	/// </summary>
	public DiagnosticLog BuildContent() => new DiagnosticLog(this.content, this.aayd(), this.aayf(), this.aayg(), this.aayh());

	/// <summary>
	/// Pattern shared by the setters below: separator first, operands in parameter order, operator
	/// last, so operands always precede the token they belong to.
	/// </summary>
	public void __n12ab3c0cd66eedf1a056ff59(double lineWidth)
	{
		this.WriteSeparator();
		this.aaza(lineWidth);
		this.WriteOperator(ColorSpace2.w);
	}

	/// <summary>
	/// Integer parameters go through aazc, while double parameters use aaza.
	/// </summary>
	public void SetLineCap(int lineCap)
	{
		this.WriteSeparator();
		this.aazc(lineCap);
		this.WriteOperator(ColorSpace2.J);
	}

	public void SetLineJoin(int lineJoin)
	{
		this.WriteSeparator();
		this.aazc(lineJoin);
		this.WriteOperator(ColorSpace2.j);
	}

	public void SetMiterLimit(double miterLimit)
	{
		this.WriteSeparator();
		this.aaza(miterLimit);
		this.WriteOperator(ColorSpace2.M);
	}

	/// <summary>
	/// The array operand is written before the phase; swapping the two calls would reverse them in
	/// the output.
	/// </summary>
	public void SetDashPattern(PdfArray dashArray, double phase)
	{
		this.WriteSeparator();
		this.aazn(dashArray);
		this.aaza(phase);
		this.WriteOperator(ColorSpace2.d);
	}

	public void SetRenderingIntent(Utf8Sequence intent)
	{
		this.WriteSeparator();
		this.aazf(intent);
		this.WriteOperator(ColorSpace2.ri);
	}

	public void SetFlatness(double flatness)
	{
		this.WriteSeparator();
		this.aaza(flatness);
		this.WriteOperator(ColorSpace2.i);
	}

	public void SetGraphicsState(Utf8Sequence graphicsStateName)
	{
		this.WriteSeparator();
		this.aazf(graphicsStateName);
		this.WriteOperator(ColorSpace2.gs);
	}

	/// <summary>
	/// Operator-only commands still call WriteSeparator, so they are set apart from the previous
	/// command like any other.
	/// </summary>
	public void SaveState()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.q);
	}

	public void RestoreState()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.Q);
	}

	/// <summary>
	/// The six values are written a through f in that order; any reordering here changes the matrix
	/// read back.
	/// </summary>
	public void ConcatMatrix(double a, double b, double c, double d, double e, double f)
	{
		this.WriteSeparator();
		this.aaza(a);
		this.aaza(b);
		this.aaza(c);
		this.aaza(d);
		this.aaza(e);
		this.aaza(f);
		this.WriteOperator(ColorSpace2.cm);
	}

	public void MoveTo(double x, double y)
	{
		this.WriteSeparator();
		this.aaza(x);
		this.aaza(y);
		this.WriteOperator(ColorSpace2.m);
	}

	public void LineTo(double x, double y)
	{
		this.WriteSeparator();
		this.aaza(x);
		this.aaza(y);
		this.WriteOperator(ColorSpace2.l);
	}

	public void CurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
	{
		this.WriteSeparator();
		this.aaza(x1);
		this.aaza(y1);
		this.aaza(x2);
		this.aaza(y2);
		this.aaza(x3);
		this.aaza(y3);
		this.WriteOperator(ColorSpace2.c);
	}

	public void CurveFromCurrent(double x2, double y2, double x3, double y3)
	{
		this.WriteSeparator();
		this.aaza(x2);
		this.aaza(y2);
		this.aaza(x3);
		this.aaza(y3);
		this.WriteOperator(ColorSpace2.v);
	}

	public void CurveToEndpoint(double x1, double y1, double x3, double y3)
	{
		this.WriteSeparator();
		this.aaza(x1);
		this.aaza(y1);
		this.aaza(x3);
		this.aaza(y3);
		this.WriteOperator(ColorSpace2.y);
	}

	public void __n96c9293defeb9053b22ebf5c()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.h);
	}

	public void AppendRectangle(double x, double y, double width, double height)
	{
		this.WriteSeparator();
		this.aaza(x);
		this.aaza(y);
		this.aaza(width);
		this.aaza(height);
		this.WriteOperator(ColorSpace2.re);
	}

	public void StrokePath()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.S);
	}

	public void CloseAndStroke()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.s);
	}

	public void FillPath()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.f);
	}

	/// <summary>
	/// The Obsolete attribute warns callers at compile time; the only difference from FillPath is
	/// the operator written.
	/// </summary>
	[Obsolete("Use f instead.")]
	public void FillPathLegacy()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.F);
	}

	public void FillPathEvenOdd()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.f_star);
	}

	public void __nfdee68fc6c376ffbf9f95d15()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.B);
	}

	public void FillAndStrokeEvenOdd()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.B_star);
	}

	public void CloseFillAndStroke()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.b);
	}

	public void __nbef85adc62e650604bc2a2a9()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.b_star);
	}

	public void EndPath()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.n);
	}

	public void __nc2c66fdac9ae34a98c0459ad()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.W);
	}

	public void ClipEvenOdd()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.W_star);
	}

	/// <summary>
	/// This writer keeps no count of open text blocks, so callers must balance it with the matching
	/// end call, as with SaveState and RestoreState.
	/// </summary>
	public void BeginText()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.BT);
	}

	public void __nefd641e42a6330838d38e208()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.ET);
	}

	public void __n12cc2efae72bf732eaad7a53(double charSpace)
	{
		this.WriteSeparator();
		this.aaza(charSpace);
		this.WriteOperator(ColorSpace2.Tc);
	}

	public void __neadd68b35c2529c1c7cd7fdb(double wordSpace)
	{
		this.WriteSeparator();
		this.aaza(wordSpace);
		this.WriteOperator(ColorSpace2.Tw);
	}

	public void SetHorizontalScaling(double horizontalScaling)
	{
		this.WriteSeparator();
		this.aaza(horizontalScaling);
		this.WriteOperator(ColorSpace2.Tz);
	}

	public void SetTextLeading(double leading)
	{
		this.WriteSeparator();
		this.aaza(leading);
		this.WriteOperator(ColorSpace2.TL);
	}

	public void SetFont(Utf8Sequence fontResourceName, double fontSize)
	{
		this.WriteSeparator();
		this.aazf(fontResourceName);
		this.aaza(fontSize);
		this.WriteOperator(ColorSpace2.Tf);
	}

	public void SetTextRenderMode(int textRenderingMode)
	{
		this.WriteSeparator();
		this.aazc(textRenderingMode);
		this.WriteOperator(ColorSpace2.Tr);
	}

	public void SetTextRise(double rise)
	{
		this.WriteSeparator();
		this.aaza(rise);
		this.WriteOperator(ColorSpace2.Ts);
	}

	public void MoveTextPosition(double tx, double ty)
	{
		this.WriteSeparator();
		this.aaza(tx);
		this.aaza(ty);
		this.WriteOperator(ColorSpace2.Td);
	}

	public void MoveTextPositionAndSetLeading(double tx, double ty)
	{
		this.WriteSeparator();
		this.aaza(tx);
		this.aaza(ty);
		this.WriteOperator(ColorSpace2.TD);
	}

	public void __n377d92c91115affeca753a09(double a, double b, double c, double d, double e, double f)
	{
		this.WriteSeparator();
		this.aaza(a);
		this.aaza(b);
		this.aaza(c);
		this.aaza(d);
		this.aaza(e);
		this.aaza(f);
		this.WriteOperator(ColorSpace2.Tm);
	}

	public void __n597eafe5d9c65650b89a6dfe()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.T_star);
	}

	/// <summary>
	/// The text goes through aazh as raw bytes already encoded by the caller; no string conversion
	/// happens here.
	/// </summary>
	public void ShowText(ByteSequence text)
	{
		this.WriteSeparator();
		this.aazh(text);
		this.WriteOperator(ColorSpace2.Tj);
	}

	public void NextLineShowText(ByteSequence text)
	{
		this.WriteSeparator();
		this.aazh(text);
		this.WriteOperator(ColorSpace2._apos);
	}

	/// <summary>
	/// Operands go word spacing, character spacing, then text, matching the parameter order.
	/// </summary>
	public void SetSpacingNextLineShowText(double wordSpace, double charSpace, ByteSequence text)
	{
		this.WriteSeparator();
		this.aaza(wordSpace);
		this.aaza(charSpace);
		this.aazh(text);
		this.WriteOperator(ColorSpace2._quot);
	}

	public void ShowTextWithPositioning(PdfArray displacements)
	{
		this.WriteSeparator();
		this.aazn(displacements);
		this.WriteOperator(ColorSpace2.TJ);
	}

	public void SetGlyphWidth(double wx, double wy)
	{
		this.WriteSeparator();
		this.aaza(wx);
		this.aaza(wy);
		this.WriteOperator(ColorSpace2.d0);
	}

	public void SetGlyphWidthBBox(double a, double b, double c, double d, double e, double f)
	{
		this.WriteSeparator();
		this.aaza(a);
		this.aaza(b);
		this.aaza(c);
		this.aaza(d);
		this.aaza(e);
		this.aaza(f);
		this.WriteOperator(ColorSpace2.d1);
	}

	public void SetStrokeColorSpace(Utf8Sequence name)
	{
		this.WriteSeparator();
		this.aazf(name);
		this.WriteOperator(ColorSpace2.CS);
	}

	public void SetFillColorSpace(Utf8Sequence name)
	{
		this.WriteSeparator();
		this.aazf(name);
		this.WriteOperator(ColorSpace2.cs);
	}

	/// <summary>
	/// components must not be null, since Count is read without a check; an empty list writes only
	/// the operator. Count is read once, so the list should not change while it is written.
	/// </summary>
	public void SetStrokeColor(IList<double> components)
	{
		this.WriteSeparator();

		for (int i = 0, count = components.Count; i < count; i++)
			this.aaza(components[i]);

		this.WriteOperator(ColorSpace2.SC);
	}

	/// <summary>
	/// Both parts are optional: null components and a null name are each skipped, and with both
	/// null only the operator is written. The name always follows the numbers.
	/// </summary>
	public void SetStrokeColorPattern(IList<double> components, Utf8Sequence name)
	{
		this.WriteSeparator();

		if (components != null)
		{
			for (int i = 0, count = components.Count; i < count; i++)
				this.aaza(components[i]);
		}

		if (name != null)
			this.aazf(name);

		this.WriteOperator(ColorSpace2.SCN);
	}

	public void SetFillColor(IList<double> components)
	{
		this.WriteSeparator();

		for (int i = 0, count = components.Count; i < count; i++)
			this.aaza(components[i]);

		this.WriteOperator(ColorSpace2.sc);
	}

	public void SetFillColorPattern(IList<double> components, Utf8Sequence name)
	{
		this.WriteSeparator();

		if (components != null)
		{
			for (int i = 0, count = components.Count; i < count; i++)
				this.aaza(components[i]);
		}

		if (name != null)
			this.aazf(name);

		this.WriteOperator(ColorSpace2.scn);
	}

	public void SetStrokeGray(double gray)
	{
		this.WriteSeparator();
		this.aaza(gray);
		this.WriteOperator(ColorSpace2.G);
	}

	public void SetFillGray(double gray)
	{
		this.WriteSeparator();
		this.aaza(gray);
		this.WriteOperator(ColorSpace2.g);
	}

	public void SetStrokeRgb(double r, double g, double b)
	{
		this.WriteSeparator();
		this.aaza(r);
		this.aaza(g);
		this.aaza(b);
		this.WriteOperator(ColorSpace2.RG);
	}

	public void SetFillRgb(double r, double g, double b)
	{
		this.WriteSeparator();
		this.aaza(r);
		this.aaza(g);
		this.aaza(b);
		this.WriteOperator(ColorSpace2.rg);
	}

	public void SetStrokeCmyk(double c, double m, double y, double k)
	{
		this.WriteSeparator();
		this.aaza(c);
		this.aaza(m);
		this.aaza(y);
		this.aaza(k);
		this.WriteOperator(ColorSpace2.K);
	}

	public void SetFillCmyk(double c, double m, double y, double k)
	{
		this.WriteSeparator();
		this.aaza(c);
		this.aaza(m);
		this.aaza(y);
		this.aaza(k);
		this.WriteOperator(ColorSpace2.k);
	}

	public void PaintShading(Utf8Sequence name)
	{
		this.WriteSeparator();
		this.aazf(name);
		this.WriteOperator(ColorSpace2.sh);
	}

	public void WriteInlineImage(DecodeContext2 inlineImage)
	{
		// cptu and cptv bracket the whole image write; cptv is reached only when every step
		// between them returns normally.
		inlineImage.cptu();
		// Resolves to the empty override below, so this call writes nothing in this class.
		this.AfterWrite(inlineImage);

		// The data slice is fetched before any output, after cptu has run.
		var data = inlineImage.cwcy();

		this.WriteSeparator();

		this.WriteOperator(ColorSpace2.BI);

		// The dictionary entries sit between the begin and data tokens, passed through aaao first.
		this.WriteDictionaryEntries(inlineImage.cwbu());

		this.WriteOperator(ColorSpace2.ID);

		// aaym runs on both sides of the raw bytes, once after the ID token and once before the EI
		// token.
		this.aaym();
		this.WriteImageData(data);
		this.aaym();

		this.WriteOperator(ColorSpace2.EI);

		inlineImage.cptv();
	}

	void WriteDictionaryEntries(PdfDictionary dictionary)
	{
		// The using block disposes the enumerator even if writing an entry throws; each pair goes
		// to aazo unchanged, in enumeration order.
		using (PdfDictionary.PairEnumerator enumerator = this.aaao(dictionary).GetPairEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ObjectReference entry = enumerator.Current;

				this.aazo(entry);
			}
		}
	}

	void WriteImageData(ByteSlice slice)
	{
		// start is inclusive and end exclusive: start 4 and end 7 writes data[4], data[5] and
		// data[6], and equal bounds write nothing.
		for (int i = slice.start, end = slice.end; i < end; i++)
		{
			this.aayl(slice.data[i]);
		}
	}

	public void PaintXObject(Utf8Sequence xObjectResourceName)
	{
		this.WriteSeparator();
		this.aazf(xObjectResourceName);
		this.WriteOperator(ColorSpace2.Do);
	}

	public void __n4df4ec4e2ddfa5863eb847d8(Utf8Sequence tag)
	{
		this.WriteSeparator();
		this.aazf(tag);
		this.WriteOperator(ColorSpace2.MP);
	}

	/// <summary>
	/// The tag always comes first. properties is written as a dictionary when its type reports
	/// Dictionary; otherwise it is cast to Utf8Sequence and written through aazf.
	/// </summary>
	public void MarkPointWithProperties(Utf8Sequence tag, Operand properties)
	{
		this.WriteSeparator();

		this.aazf(tag);

		if (properties.__nda47f2794ab49e1b1fb9b293() == PdfObjectType.Dictionary)
			this.__n68b715a48b53eff15f0cfda9((PdfDictionary)properties);
		else
			this.aazf((Utf8Sequence)properties);

		this.WriteOperator(ColorSpace2.DP);
	}

	public void BeginMarkedContent(Utf8Sequence tag)
	{
		this.WriteSeparator();
		this.aazf(tag);
		this.WriteOperator(ColorSpace2.BMC);
	}

	/// <summary>
	/// Same branching as MarkPointWithProperties with a different operator; nothing here checks
	/// that EndMarkedContent later balances it.
	/// </summary>
	public void BeginMarkedContentWithProperties(Utf8Sequence tag, Operand properties)
	{
		this.WriteSeparator();

		this.aazf(tag);

		if (properties.__nda47f2794ab49e1b1fb9b293() == PdfObjectType.Dictionary)
			this.__n68b715a48b53eff15f0cfda9((PdfDictionary)properties);
		else
			this.aazf((Utf8Sequence)properties);

		this.WriteOperator(ColorSpace2.BDC);
	}

	public void EndMarkedContent()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.EMC);
	}

	public void BeginCompatibility()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.BX);
	}

	public void __neec2236f71381016c004d875()
	{
		this.WriteSeparator();
		this.WriteOperator(ColorSpace2.EX);
	}

	/// <summary>
	/// Output depends only on context.btfb(): a newline calls aayu, a space calls aayt, and any
	/// other character writes nothing, so commands then follow each other directly.
	/// </summary>
	void WriteSeparator()
	{
		switch (this.context.btfb())
		{
			case '\n':
				this.aayu();
				return;
			case ' ':
				this.aayt();
				return;
		}
	}

	void WriteOperator(ColorSpace2 op)
	{
		// Runs on every call, even when op is zero or negative and no bytes follow.
		this.aays();

		// The operator bytes are packed little-endian in the enum value: the low byte is written,
		// then the value shifts right by 8 until nothing is left, so 0x5442 writes 0x42 then 0x54.
		// A zero byte between nonzero ones is still written, and a negative value writes none.
		for (int i = (int)op; i > 0; i >>= 8)
		{
			byte value = (byte)i;
			this.aayl(value);
		}
	}

	/// <summary>
	/// Operands from bglo are written in list order. An operator value of -1 means there is no
	/// token, so only the operands appear.
	/// </summary>
	public void WriteOperation(ErrorContext operation, Operand2 operand)
	{
		this.WriteSeparator();

		OperandList operands = operation.bglo();
		for (int i = 0, count = operands.Count; i < count; i++)
			this.aazp(operands[i]);

		if ((int)operation.bgln() != -1)
			this.WriteOperator(operation.bgln());
	}

	/// <summary>
	/// The operator comes as a string and goes through aayv instead of WriteOperator and its byte
	/// packing.
	/// </summary>
	public void WriteNamedOperation(string name, OperandList operands)
	{
		this.WriteSeparator();

		for (int i = 0, count = operands.Count; i < count; i++)
			this.aazp(operands[i]);

		this.aayv(name);
	}

	/// <summary>
	/// Acts only when host.IsLocked() is true; otherwise the buffer keeps growing. bgqj gets the
	/// stream and content first, then content is replaced and the stream is truncated to zero and
	/// rewrapped. Truncating first would hand over an empty buffer.
	/// </summary>
	public void FlushBuffer()
	{
		if (this.host.IsLocked())
		{
			LinkManager.bgqj(this.host, this.aayd(), this.content, this.context.btfd());
			this.content = DecodeContext2.cwbs();
			this.aayd().SetLength(0L);
			this.aayi(CreateStream(this.aayd()));
		}
	}

	/// <summary>
	/// Unlike the command methods, this skips WriteSeparator; only aays precedes the text.
	/// </summary>
	public void WriteComment(string value)
	{
		this.aays();

		this.aayr(value);
	}

	/// <summary>
	/// When aaye() is false, the final stream and content go to bgqj before the stream is disposed,
	/// the same order FlushBuffer uses. Base disposal runs in both cases.
	/// </summary>
	protected override void Dispose8(bool disposing)
	{
		if (!this.aaye())
		{
			LinkManager.bgqj(this.host, this.aayd(), this.content, this.context.btfd());
			this.aayd().Dispose();
		}

		base.Dispose8(disposing);
	}

	/// <summary>
	/// Generic token writes are refused; content reaches this writer only through its explicit
	/// command methods, such as WriteInlineImage.
	/// </summary>
	protected override void WriteObject(ContentToken token) => throw new NotSupportedException();

	protected override void __ncaad3b9306d67a274a66c702(DecodeContext2 inlineImage) => throw new NotSupportedException();

	/// <summary>
	/// Empty, so the call in WriteInlineImage has no side effect here.
	/// </summary>
	protected override void AfterWrite(ContainerObject container) { }

	/// <summary>
	/// Subscribe and unsubscribe calls are accepted and ignored; no handler passed here is stored
	/// or raised.
	/// </summary>
	void ContentWriter2.__n1ea3fdb0a945301690e0c218(EventHandler<ChangeEventArgs> handler) { }
	void ContentWriter2.__n4b340b1e0a5783bfc1d719cf(EventHandler<ChangeEventArgs> handler) { }
	void ContentWriter2.__nd7a20b20980abe7c4e1ae5a1(EventHandler handler) { }
	void ContentWriter2.__na95a627c48ce32fea2109fef(EventHandler handler) { }
}

internal struct Appearance : IEquatable<Appearance>
{
	/// <summary>
	/// A null Value is the empty state; Empty and the string constructor both go through the
	/// Utf8Sequence constructor.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly Utf8Sequence Value;

	internal Appearance(Utf8Sequence value) => this.Value = value;

	public Appearance(string value) : this(Utf8Sequence.FromString(value)) { }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly Appearance Empty = new Appearance((Utf8Sequence)null);

	internal bool IsEmpty() => this.Value == null;

	public override string ToString() => (this.Value == null) ? string.Empty : this.Value.ToString();

	/// <summary>
	/// An empty left side equals only an empty right side; otherwise Utf8Sequence.Equals decides.
	/// </summary>
	public bool Equals(Appearance other)
	{
		return (this.Value == null) ? (other.Value == null) : this.Value.Equals(other.Value);
	}

	/// <summary>
	/// Boxed Appearance values unwrap and compare by Value; any other object, including null, gives
	/// false.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is Appearance o)
			return this.Equals(o);

		return false;
	}

	/// <summary>
	/// The hash derives from Value alone, the same field Equals compares.
	/// </summary>
	public override int GetHashCode() => HashExtensions.SafeHashCode(this.Value);

	public static bool operator ==(Appearance lhs, Appearance rhs) => lhs.Equals(rhs);

	public static bool operator !=(Appearance lhs, Appearance rhs) => !(lhs == rhs);
}

/// <summary>
/// Stores the array reference, so setters change the caller's bytes. Copies of this struct share
/// the array but keep separate offsets, so Advance on a copy leaves the original in place.
/// </summary>
internal struct BitPackedHeader
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly byte[] data;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int offset;

	internal BitPackedHeader(byte[] data, int offset)
	{
		this.data = data;
		this.offset = offset;
	}

	/// <summary>
	/// The index is relative to the current offset, so this[0] and this[1] are always the two bytes
	/// of the current word.
	/// </summary>
	[IndexerName("cygu")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte this[int index]
	{
		get => this.data[this.offset + index];
		set => this.data[this.offset + index] = value;
	}

	/// <summary>
	/// Reads little-endian: the bytes 0x25, 0x96 give 0x9625.
	/// </summary>
	int Int16AtOffset(int offset) => (this[offset + 1] << 8) | this[offset];

	void SetInt16AtOffset(int offset, int value)
	{
		this[offset] = (byte)value;
		this[offset + 1] = (byte)(value >> 8);
	}

	/// <summary>
	/// Word layout: bits 0-4 red, 5-9 green, 10-14 blue, bit 15 flag. For 0x9625, red is 5, green
	/// 17, blue 5 and flag 1.
	/// </summary>
	public int GetRed()
	{
		return this[0] & 0x1F;
	}

	public void SetRed(int value)
	{
		// Keeps bits 5-7 of the byte and ORs value in unmasked, so value must be 0 to 31.
		this[0] = (byte)((this[0] & 0xE0) | value);
	}

	public int GetGreen()
	{
		return (Int16AtOffset(0) >> 5) & 0x1F;
	}

	/// <summary>
	/// Green straddles both bytes, so it goes through the 16-bit helpers; the mask 0xFC1F clears
	/// word bits 5-9 only.
	/// </summary>
	public void SetGreen(int value)
	{
		this.SetInt16AtOffset(0, Int16AtOffset(0) & 0xFC1F | (value << 5));
	}

	public int GetBlue()
	{
		// Blue lies wholly in the high byte at bits 2-6, which are word bits 10-14.
		return (this[1] >> 2) & 0x1F;
	}

	public void SetBlue(int value)
	{
		// The mask 0x83 keeps bits 0-1, the top of green, and bit 7, the flag.
		this[1] = (byte)((this[1] & 0x83) | (value << 2));
	}

	public int GetFlag()
	{
		return (this[1] >> 7) & 1;
	}

	public void SetFlag(int value)
	{
		// Only bit 0 of value survives the byte cast: 3 sets the flag, and 2 clears it.
		this[1] = (byte)((this[1] & 0x7F) | (value << 7));
	}

	/// <summary>
	/// Moves to the next word without a bound check, so reading past the last word throws from the
	/// array indexer.
	/// </summary>
	public void Advance()
	{
		this.offset += 2;
	}

	/// <summary>
	/// Passes the three color fields twice, as integers and through BinaryFormatting.qnm with 5,
	/// and the flag twice, to the resource format string.
	/// </summary>
	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864925379),
			this.GetRed(), this.GetGreen(), this.GetBlue(), this.GetFlag(), BinaryFormatting.qnm(this.GetRed(), 5), BinaryFormatting.qnm(this.GetGreen(), 5), BinaryFormatting.qnm(this.GetBlue(), 5), this.GetFlag()
		);
	}
}
