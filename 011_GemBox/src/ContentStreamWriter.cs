/*
 * Serializes content-stream operators into a memory buffer: each public method writes a separator
 * chosen by the options, then its operands in parameter order, then the operator's op code bytes.
 * Operator objects such as FillCmykOperator reach these methods through the OperandSink interface,
 * and WriteOperation replays already parsed operations the same way. The base writer owns the
 * buffer and also gathers fonts, XObjects and graphics states, which BuildResult packs with the
 * buffer and the current target stream. Flush hands the buffered bytes to ResourceFlusher only
 * while the shape format is locked, then restarts with an empty buffer and a new target. Disposal
 * flushes whatever remains unless the writer is sealed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed partial class ContentStreamWriter : ContentWriterBase2, OperandSink, IDisposable
{
	/// <summary>
	/// Supplies the line-break character used between operators and the buffer size passed to
	/// ResourceFlusher.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextFormatOptions options;

	/// <summary>
	/// Decides both the initial target stream and whether Flush does any work.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IShapeFormat2 shapeFormat;

	/// <summary>
	/// Receives the buffered bytes from ResourceFlusher; Flush replaces it with a new stream, so
	/// each flushed batch goes to its own stream object.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfStream targetStream;

	/// <summary>
	/// The base writer wraps the given memory stream, and BuildResult, Flush and disposal later
	/// read that same buffer back through GetStream.
	/// </summary>
	internal ContentStreamWriter(IShapeFormat2 shapeFormat, MemoryStream stream, TextFormatOptions options)
		: base(InitContentWriter(stream), options)
	{
		this.options = options;
		this.shapeFormat = shapeFormat;
		// A visible shape supplies its fill, cast to PdfStream, as the starting target; otherwise
		// a fresh stream is created.
		targetStream = shapeFormat.IsVisible() ? (PdfStream)shapeFormat.GetFill() : PdfStream.Create();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence abbreviatedDecodeKey = BinarySequence.Intern(StringTable.Get(-1060738541));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence abbreviatedDecodeParmsKey = BinarySequence.Intern(StringTable.Get(-1060730242));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<BinarySequence, BinarySequence> inlineKeyAbbreviations = new Dictionary<BinarySequence, BinarySequence>
	{
		{
			PdfImage.HeightKey.ToName(),
			BinarySequence.Intern(StringTable.Get(-1060958133))
		},
		{
			PdfImage.DecodeKey.ToName(),
			abbreviatedDecodeKey
		},
		{
			PdfImage.WidthKey.ToName(),
			BinarySequence.Intern(StringTable.Get(-1060730258))
		},
		{
			PdfStream.FilterKey.ToName(),
			BinarySequence.Intern(StringTable.Get(-1060958115))
		},
		{
			PdfStream.DecodeParmsKey.ToName(),
			abbreviatedDecodeParmsKey
		},
		{
			PdfImage.ColorSpaceKey.ToName(),
			BinarySequence.Intern(StringTable.Get(-1060717371))
		},
		{
			PdfImage.ImageMaskKey.ToName(),
			BinarySequence.Intern(StringTable.Get(-1060958122))
		},
		{
			PdfImage.InterpolateKey.ToName(),
			BinarySequence.Intern(StringTable.Get(-1060730290))
		},
		{
			PdfImage.BitsPerComponentKey.ToName(),
			BinarySequence.Intern(StringTable.Get(-1060729882))
		},
		{
			BinarySequence.Intern(StringTable.Get(-1060757490)),
			BinarySequence.Intern(StringTable.Get(-1060730282))
		}
	};

	/// <summary>
	/// Lookup table for NameMapper.MapName: a name value found among its keys is replaced by the
	/// paired name.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<BinarySequence, BinarySequence> inlineValueAbbreviations = new Dictionary<BinarySequence, BinarySequence>
	{
		{
			BinarySequence.Intern(StringTable.Get(-1060957777)),
			BinarySequence.Intern(StringTable.Get(-1060730250))
		},
		{
			BinarySequence.Intern(StringTable.Get(-1060957774)),
			BinarySequence.Intern(StringTable.Get(-1060957768))
		},
		{
			BinarySequence.Intern(StringTable.Get(-1060957803)),
			BinarySequence.Intern(StringTable.Get(-1060957822))
		},
		{
			BinarySequence.Intern(StringTable.Get(-1060957722)),
			BinarySequence.Intern(StringTable.Get(-1060730290))
		}
	};

	/// <summary>
	/// Builds the low-level writer over a stream; the constructor and Flush both use it, Flush to
	/// rebind to the truncated buffer.
	/// </summary>
	private static PdfStreamWriter InitContentWriter(Stream stream)
	{
		return new PdfStreamWriter(stream, true);
	}

	/// <summary>
	/// The result reflects only content written since the last Flush, because Flush empties the
	/// buffer and swaps the target.
	/// </summary>
	public ContentRequest BuildResult()
	{
		return new ContentRequest(targetStream, GetStream(), GetFonts(), GetXObjects(), GetGraphicsStates());
	}

	/// <summary>
	/// Every operator method follows one pattern: separator, operands in parameter order, then the
	/// op code. For example, SetLineWidth(0.5) emits the separator, the number 0.5 and the
	/// line-width op code.
	/// </summary>
	public void SetLineWidth(double width)
	{
		WriteSeparator();
		Write(width);
		WriteOpCode(ColorSpace5.SetLineWidth);
	}

	public void SetLineCap(int value)
	{
		WriteSeparator();
		Write(value);
		WriteOpCode(ColorSpace5.SetLineCap);
	}

	public void SetLineJoin(int value)
	{
		WriteSeparator();
		Write(value);
		WriteOpCode(ColorSpace5.SetLineJoin);
	}

	public void SetMiterLimit(double value)
	{
		WriteSeparator();
		Write(value);
		WriteOpCode(ColorSpace5.SetMiterLimit);
	}

	/// <summary>
	/// The pattern array is written before the phase.
	/// </summary>
	public void SetDashPattern(PdfArray pattern, double phase)
	{
		WriteSeparator();
		Write(pattern);
		Write(phase);
		WriteOpCode(ColorSpace5.SetDashPattern);
	}

	public void SetRenderingIntent(BinarySequence value)
	{
		WriteSeparator();
		Write(value);
		WriteOpCode(ColorSpace5.SetRenderingIntent);
	}

	public void SetFlatness(double value)
	{
		WriteSeparator();
		Write(value);
		WriteOpCode(ColorSpace5.SetFlatness);
	}

	public void SetGraphicsState(BinarySequence value)
	{
		WriteSeparator();
		Write(value);
		WriteOpCode(ColorSpace5.SetGraphicsState);
	}

	/// <summary>
	/// Operators without operands write only the separator and the op code; nothing here counts
	/// save/restore pairs, so keeping them balanced is left to callers.
	/// </summary>
	public void SaveState()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.SaveState);
	}

	public void RestoreState()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.RestoreState);
	}

	/// <summary>
	/// The six values are written a through f in order; CurveTo, SetTextMatrix and
	/// SetGlyphAdvanceAndBounds use the same six-operand layout.
	/// </summary>
	public void ConcatenateMatrix(double a, double b, double c, double d, double e, double f)
	{
		WriteSeparator();
		Write(a);
		Write(b);
		Write(c);
		Write(d);
		Write(e);
		Write(f);
		WriteOpCode(ColorSpace5.ConcatMatrix);
	}

	public void MoveTo(double x, double y)
	{
		WriteSeparator();
		Write(x);
		Write(y);
		WriteOpCode(ColorSpace5.MoveTo);
	}

	public void LineTo(double x, double y)
	{
		WriteSeparator();
		Write(x);
		Write(y);
		WriteOpCode(ColorSpace5.LineTo);
	}

	public void CurveTo(double a, double b, double c, double d, double e, double f)
	{
		WriteSeparator();
		Write(a);
		Write(b);
		Write(c);
		Write(d);
		Write(e);
		Write(f);
		WriteOpCode(ColorSpace5.CurveTo);
	}

	public void CurveToFromStart(double a, double b, double c, double d)
	{
		WriteSeparator();
		Write(a);
		Write(b);
		Write(c);
		Write(d);
		WriteOpCode(ColorSpace5.CurveToInitial);
	}

	public void CurveToFromEnd(double a, double b, double c, double d)
	{
		WriteSeparator();
		Write(a);
		Write(b);
		Write(c);
		Write(d);
		WriteOpCode(ColorSpace5.CurveToFinal);
	}

	public void ClosePath()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.ClosePath);
	}

	public void AppendRectangle(double x, double y, double w, double h)
	{
		WriteSeparator();
		Write(x);
		Write(y);
		Write(w);
		Write(h);
		WriteOpCode(ColorSpace5.AppendRectangle);
	}

	public void StrokePath()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.StrokePath);
	}

	public void CloseAndStrokePath()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.CloseAndStroke);
	}

	public void FillPath()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.FillPathNonZero);
	}

	/// <summary>
	/// Kept apart from FillPath because it writes a different op code.
	/// </summary>
	[Obsolete("Use f instead.")]
	public void FillPathCompat()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.FillPathObsolete);
	}

	public void FillPathEvenOdd()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.FillPathEvenOdd);
	}

	public void FillAndStrokePath()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.FillAndStroke);
	}

	public void FillAndStrokePathEvenOdd()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.FillAndStrokeEvenOdd);
	}

	public void CloseFillAndStrokePath()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.CloseFillAndStroke);
	}

	public void CloseFillAndStrokePathEvenOdd()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.CloseFillAndStrokeEvenOdd);
	}

	public void EndPath()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.EndPath);
	}

	public void ClipNonZero()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.ClipNonZero);
	}

	public void ClipEvenOdd()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.ClipEvenOdd);
	}

	public void BeginText()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.BeginText);
	}

	public void EndText()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.EndText);
	}

	public void SetCharacterSpacing(double charSpacing)
	{
		WriteSeparator();
		Write(charSpacing);
		WriteOpCode(ColorSpace5.SetCharacterSpacing);
	}

	public void SetWordSpacing(double wordSpacing)
	{
		WriteSeparator();
		Write(wordSpacing);
		WriteOpCode(ColorSpace5.SetWordSpacing);
	}

	public void SetHorizontalScaling(double scale)
	{
		WriteSeparator();
		Write(scale);
		WriteOpCode(ColorSpace5.SetHorizontalScale);
	}

	public void SetTextLeading(double leading)
	{
		WriteSeparator();
		Write(leading);
		WriteOpCode(ColorSpace5.SetTextLeading);
	}

	public void SetFont(BinarySequence name, double size)
	{
		WriteSeparator();
		Write(name);
		Write(size);
		WriteOpCode(ColorSpace5.SetFont);
	}

	public void SetTextRenderMode(int value)
	{
		WriteSeparator();
		Write(value);
		WriteOpCode(ColorSpace5.SetTextRenderingMode);
	}

	public void SetTextRise(double advance)
	{
		WriteSeparator();
		Write(advance);
		WriteOpCode(ColorSpace5.SetTextRise);
	}

	public void MoveTextPosition(double advanceX, double advanceY)
	{
		WriteSeparator();
		Write(advanceX);
		Write(advanceY);
		WriteOpCode(ColorSpace5.MoveTextPosition);
	}

	public void MoveTextPositionAndSetLeading(double advanceX, double advanceY)
	{
		WriteSeparator();
		Write(advanceX);
		Write(advanceY);
		WriteOpCode(ColorSpace5.MoveTextPositionSetLeading);
	}

	public void SetTextMatrix(double a, double b, double c, double d, double e, double f)
	{
		WriteSeparator();
		Write(a);
		Write(b);
		Write(c);
		Write(d);
		Write(e);
		Write(f);
		WriteOpCode(ColorSpace5.SetTextMatrix);
	}

	public void NextTextLine()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.NextLine);
	}

	public void ShowText(PdfString text)
	{
		WriteSeparator();
		Write(text);
		WriteOpCode(ColorSpace5.ShowText);
	}

	public void ShowTextOnNextLine(PdfString text)
	{
		WriteSeparator();
		Write(text);
		WriteOpCode(ColorSpace5.NextLineShowText);
	}

	/// <summary>
	/// Word spacing comes first, then character spacing, then the text, all before the op code.
	/// </summary>
	public void ShowTextWithSpacing(double wordSpacing, double charSpacing, PdfString text)
	{
		WriteSeparator();
		Write(wordSpacing);
		Write(charSpacing);
		Write(text);
		WriteOpCode(ColorSpace5.NextLineShowTextSpacing);
	}

	public void ShowKernedText(PdfArray array)
	{
		WriteSeparator();
		Write(array);
		WriteOpCode(ColorSpace5.ShowTextArray);
	}

	public void SetGlyphAdvance(double d0, double d1)
	{
		WriteSeparator();
		Write(d0);
		Write(d1);
		WriteOpCode(ColorSpace5.SetGlyphWidth);
	}

	public void SetGlyphAdvanceAndBounds(double d0, double d1, double d2, double d3, double d4, double d5)
	{
		WriteSeparator();
		Write(d0);
		Write(d1);
		Write(d2);
		Write(d3);
		Write(d4);
		Write(d5);
		WriteOpCode(ColorSpace5.SetGlyphWidthBounds);
	}

	public void SetStrokeColorSpace(BinarySequence name)
	{
		WriteSeparator();
		Write(name);
		WriteOpCode(ColorSpace5.SetStrokeColorSpace);
	}

	public void SetFillColorSpace(BinarySequence name)
	{
		WriteSeparator();
		Write(name);
		WriteOpCode(ColorSpace5.SetFillColorSpace);
	}

	/// <summary>
	/// Writes one operand per list entry, so the component count sets the operand count; for
	/// example {0.2, 0.4, 0.6} writes three numbers and then the op code. Unlike the pattern
	/// variants, the list must not be null.
	/// </summary>
	public void SetStrokeColor(IList<double> color)
	{
		WriteSeparator();
		for (int i = 0; i < color.Count; i++)
		{
			Write(color[i]);
		}
		WriteOpCode(ColorSpace5.SetStrokeColor);
	}

	/// <summary>
	/// Either argument may be null and is then skipped; components are written before the pattern
	/// name, and with both null only the op code is written.
	/// </summary>
	public void SetStrokeColorPattern(IList<double> color, BinarySequence name)
	{
		WriteSeparator();
		if (color != null)
		{
			for (int i = 0; i < color.Count; i++)
			{
				Write(color[i]);
			}
		}
		if (name != null)
		{
			Write(name);
		}
		WriteOpCode(ColorSpace5.SetStrokeColorExtended);
	}

	/// <summary>
	/// Same operand handling as SetStrokeColor, but with the fill op code.
	/// </summary>
	public void SetFillColor(IList<double> color)
	{
		WriteSeparator();
		for (int i = 0; i < color.Count; i++)
		{
			Write(color[i]);
		}
		WriteOpCode(ColorSpace5.SetFillColor);
	}

	public void SetFillColorPattern(IList<double> color, BinarySequence name)
	{
		WriteSeparator();
		if (color != null)
		{
			for (int i = 0; i < color.Count; i++)
			{
				Write(color[i]);
			}
		}
		if (name != null)
		{
			Write(name);
		}
		WriteOpCode(ColorSpace5.SetFillColorExtended);
	}

	public void SetStrokeGray(double tint)
	{
		WriteSeparator();
		Write(tint);
		WriteOpCode(ColorSpace5.SetStrokeGray);
	}

	public void SetFillGray(double tint)
	{
		WriteSeparator();
		Write(tint);
		WriteOpCode(ColorSpace5.SetFillGray);
	}

	public void SetStrokeRgb(double r, double g, double b)
	{
		WriteSeparator();
		Write(r);
		Write(g);
		Write(b);
		WriteOpCode(ColorSpace5.SetStrokeRgb);
	}

	public void SetFillRgb(double r, double g, double b)
	{
		WriteSeparator();
		Write(r);
		Write(g);
		Write(b);
		WriteOpCode(ColorSpace5.SetFillRgb);
	}

	public void SetStrokeCmyk(double c, double m, double y_, double k)
	{
		WriteSeparator();
		Write(c);
		Write(m);
		Write(y_);
		Write(k);
		WriteOpCode(ColorSpace5.SetStrokeCmyk);
	}

	public void SetFillCmyk(double c, double m, double y_, double k)
	{
		WriteSeparator();
		Write(c);
		Write(m);
		Write(y_);
		Write(k);
		WriteOpCode(ColorSpace5.SetFillCmyk);
	}

	public void PaintShading(BinarySequence name)
	{
		WriteSeparator();
		Write(name);
		WriteOpCode(ColorSpace5.PaintShading);
	}

	/// <summary>
	/// Children are locked shallowly for the whole write and unlocked after the end marker;
	/// OnContentStart is an empty override in this class.
	/// </summary>
	public void WriteInlineImage(PdfStream image)
	{
		image.LockChildrenShallow();
		OnContentStart(image);
		// The encoded form is fetched before any output, and its bytes are copied verbatim between
		// the data marker and the end marker.
		ByteSegment encodedData = image.GetEncodedBytes();
		WriteSeparator();
		WriteOpCode(ColorSpace5.BeginInlineImage);
		// Entries are written one by one straight after the begin marker, through
		// WriteInlineDictionary rather than WriteDictionary.
		WriteInlineDictionary(image.GetDictionary());
		WriteOpCode(ColorSpace5.InlineImageData);
		// Line ends surround the raw bytes, so the binary data starts on a new line after the data
		// marker and the end marker follows on its own line.
		WriteLineEnd();
		WriteBytes(encodedData);
		WriteLineEnd();
		WriteOpCode(ColorSpace5.EndInlineImage);
		image.UnlockChildren();
	}

	private void WriteInlineDictionary(PdfDictionary dictionary)
	{
		// The using block disposes the enumerator even if WriteEntry throws; entries are written
		// in the reader's enumeration order.
		using (PdfDictionary.AttributeEnumerator enumerator = CreateDictionaryReader(dictionary).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NamedValue entry = enumerator.Current;
				WriteEntry(entry);
			}
		}
	}

	/// <summary>
	/// Copies bytes from Start up to but not including End, so Start 2 and End 5 write indices 2, 3
	/// and 4; when Start equals End nothing is written.
	/// </summary>
	private void WriteBytes(ByteSegment data)
	{
		for (int i = data.Start, end = data.End; i < end; i++)
		{
			WriteByte(data.Bytes[i]);
		}
	}

	public void InvokeXObject(BinarySequence name)
	{
		WriteSeparator();
		Write(name);
		WriteOpCode(ColorSpace5.PaintXObject);
	}

	public void MarkPoint(BinarySequence name)
	{
		WriteSeparator();
		Write(name);
		WriteOpCode(ColorSpace5.MarkedContentPoint);
	}

	/// <summary>
	/// A dictionary operand is written inline; any other kind is cast to BinarySequence and written
	/// as a name, so the value must be one of those two kinds.
	/// </summary>
	public void MarkPointWithProperties(BinarySequence name, PdfValue value)
	{
		WriteSeparator();
		Write(name);
		if (value.GetKind() == ValueKind.Dictionary)
		{
			WriteDictionary((PdfDictionary)value);
		}
		else
		{
			Write((BinarySequence)value);
		}
		WriteOpCode(ColorSpace5.MarkedContentPointProperties);
	}

	public void BeginMarkedContent(BinarySequence name)
	{
		WriteSeparator();
		Write(name);
		WriteOpCode(ColorSpace5.BeginMarkedContent);
	}

	/// <summary>
	/// Same operand rule as MarkPointWithProperties.
	/// </summary>
	public void BeginMarkedContentWithProperties(BinarySequence name, PdfValue value)
	{
		WriteSeparator();
		Write(name);
		if (value.GetKind() == ValueKind.Dictionary)
		{
			WriteDictionary((PdfDictionary)value);
		}
		else
		{
			Write((BinarySequence)value);
		}
		WriteOpCode(ColorSpace5.BeginMarkedContentProperties);
	}

	public void EndMarkedContent()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.EndMarkedContent);
	}

	public void BeginCompatibility()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.BeginCompatibility);
	}

	public void EndCompatibility()
	{
		WriteSeparator();
		WriteOpCode(ColorSpace5.EndCompatibility);
	}

	/// <summary>
	/// Runs before every operator's operands: a line break of '\n' puts each operator on its own
	/// line, ' ' writes a single space, and any other character adds nothing here.
	/// </summary>
	private void WriteSeparator()
	{
		switch (options.GetLineBreak())
		{
		case '\n':
			WriteNewLine();
			break;
		case ' ':
			WriteSpace();
			break;
		}
	}

	/// <summary>
	/// The op code value holds the operator's bytes low byte first; the loop writes the lowest byte
	/// and shifts it off until nothing remains, so 0x4A42 writes 0x42 and then 0x4A. A value of
	/// zero or less writes no bytes after the delimiter.
	/// </summary>
	private void WriteOpCode(ColorSpace5 opCode)
	{
		WriteDelimiter();
		for (int code = (int)opCode; code > 0; code >>= 8)
		{
			WriteByte((byte)code);
		}
	}

	/// <summary>
	/// Replays a parsed operation: its operands are written through WriteValue in stored order,
	/// then the op code, unless the operator is Unknown, in which case only the operands are
	/// emitted.
	/// </summary>
	public void WriteOperation(PendingOperation operation, ErrorInfo error)
	{
		WriteSeparator();
		ContentOperandList operands = operation.GetOperands();
		for (int i = 0; i < operands.Count; i++)
		{
			WriteValue(operands[i]);
		}
		if (operation.GetOperator() != ColorSpace5.Unknown)
		{
			WriteOpCode(operation.GetOperator());
		}
	}

	/// <summary>
	/// For operators known only by name, the operands are written the same way, and
	/// WriteOperatorName writes the name text in place of an op code.
	/// </summary>
	public void WriteNamedOperation(string ops, ContentOperandList operands)
	{
		WriteSeparator();
		for (int i = 0; i < operands.Count; i++)
		{
			WriteValue(operands[i]);
		}
		WriteOperatorName(ops);
	}

	/// <summary>
	/// Does nothing unless the shape format is locked. The order matters: the buffer is first
	/// flushed into the current target, then a new target is created, the buffer is truncated to
	/// zero and the writer is rebuilt over it, so later operators start at the beginning of the
	/// emptied buffer.
	/// </summary>
	public void Flush()
	{
		if (shapeFormat.IsLocked())
		{
			ResourceFlusher.Flush(shapeFormat, GetStream(), targetStream, options.GetBufferSize());
			targetStream = PdfStream.Create();
			GetStream().SetLength(0L);
			SetWriter(InitContentWriter(GetStream()));
		}
	}

	/// <summary>
	/// Writes the text directly after a delimiter, with no separator and no operands.
	/// </summary>
	public void WriteRaw(string ops)
	{
		WriteDelimiter();
		WriteAscii(ops);
	}

	/// <summary>
	/// Unless the writer is sealed, the remaining buffer is flushed into the target whether or not
	/// the shape format is locked, and the buffer is disposed before the base disposal runs.
	/// </summary>
	protected override void Dispose3(bool disposing)
	{
		if (!IsSealed())
		{
			ResourceFlusher.Flush(shapeFormat, GetStream(), targetStream, options.GetBufferSize());
			GetStream().Dispose();
		}
		base.Dispose3(disposing);
	}

	/// <summary>
	/// This writer accepts neither column entries nor the streams the base routes here; both throw
	/// NotSupportedException.
	/// </summary>
	protected override void WriteColumn(ColumnIndex column)
	{
		throw new NotSupportedException();
	}

	protected override void WriteUnsupportedStream(PdfStream stream)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Empty, so the call from WriteInlineImage adds no per-node work.
	/// </summary>
	protected override void OnContentStart(DataNode2 node)
	{
	}

	/// <summary>
	/// This sink raises no progress or completion events, so adding or removing listeners has no
	/// effect.
	/// </summary>
	void OperandSink.AddProgressListener(EventHandler<ContentEventArgs> value)
	{
	}

	void OperandSink.RemoveProgressListener(EventHandler<ContentEventArgs> value)
	{
	}

	void OperandSink.AddCompletedListener(EventHandler value)
	{
	}

	void OperandSink.RemoveCompletedListener(EventHandler value)
	{
	}

	private sealed class NameMapper
	{
		public static Func<PdfValue, PdfValue> MapForward;

		public static Func<PdfValue, PdfValue> MapBackward;

		public static readonly NameMapper Instance = new NameMapper();

		/// <summary>
		/// Returns the paired entry from inlineValueAbbreviations for a name found there; values of
		/// other kinds and unmatched names come back unchanged.
		/// </summary>
		internal PdfValue MapName(PdfValue value)
		{
			if (value.GetKind() != ValueKind.Name || !inlineValueAbbreviations.TryGetValue((BinarySequence)value, out BinarySequence mapped))
			{
				return value;
			}
			return mapped;
		}
	}
}
