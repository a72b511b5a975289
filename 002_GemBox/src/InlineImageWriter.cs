/*
 * Writes PDF content-stream operators as bytes into a memory buffer, with the operands first and
 * the operator token last. Each public operator method calls PrepareOperator to write the
 * separator chosen by the text settings, then writes its operands through base-class helpers, then
 * calls WriteOperator to write the operator bytes. PaintInlineImage writes an image in place as
 * BI, its dictionary entries, ID, the raw bytes and EI. Finish and Dispose2 hand the collected
 * bytes, together with _stream, to PdfStreamExtensions.WriteStreamData. When the source allows it,
 * Finish then starts a new PdfStream and a new writer over the same emptied buffer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed partial class InlineImageWriter : PdfContentWriter, IPdfContentWriter, IDisposable
{
	[System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextSettings _settings;

	[System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ContentSource _source;

	[System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfStream _stream;

	/// <summary>
	/// Both names are resolved once in the static constructor and reused as values in shortNameMap,
	/// so those two entries share these instances.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfName hackName1;

	[System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfName hackName2;

	/// <summary>
	/// Both maps are filled once in the static constructor and never change afterwards, so every
	/// instance of the writer shares them.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<PdfName, PdfName> shortNameMap;

	[System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<PdfName, PdfName> fullNameMap;

	/// <summary>
	/// The base writer wraps the given memory buffer. _stream reuses the source's existing stream
	/// when __n4fa73ddea63765d64a1f5baa returns true, and otherwise starts as a new empty
	/// PdfStream.
	/// </summary>
	internal InlineImageWriter(ContentSource resources, MemoryStream stream, TextSettings host)
		: base(CreateWriter(stream), host)
	{
		_settings = host;
		_source = resources;
		_stream = (resources.__n4fa73ddea63765d64a1f5baa() ? ((PdfStream)resources.__n2b316e5e129272151367af24()) : PdfStream.Create());
	}

	static InlineImageWriter()
	{
		hackName1 = PdfName.bosv(ResourceStrings.ResolveString(1898425362));
		hackName2 = PdfName.bosv(ResourceStrings.ResolveString(1898417161));
		shortNameMap = new Dictionary<PdfName, PdfName>
		{
			{
				PdfImage.bmek.GetPdfName(),
				PdfName.bosv(ResourceStrings.ResolveString(1898165866))
			},
			{
				PdfImage.bmej.GetPdfName(),
				hackName1
			},
			{
				PdfImage.bmeo.GetPdfName(),
				PdfName.bosv(ResourceStrings.ResolveString(1898417177))
			},
			{
				PdfStream.bouc.GetPdfName(),
				PdfName.bosv(ResourceStrings.ResolveString(1898165916))
			},
			{
				PdfStream.boub.GetPdfName(),
				hackName2
			},
			{
				PdfImage.bmei.GetPdfName(),
				PdfName.bosv(ResourceStrings.ResolveString(1898421680))
			},
			{
				PdfImage.bmem.GetPdfName(),
				PdfName.bosv(ResourceStrings.ResolveString(1898165909))
			},
			{
				PdfImage.bmep.GetPdfName(),
				PdfName.bosv(ResourceStrings.ResolveString(1898417209))
			},
			{
				PdfImage.bmeh.GetPdfName(),
				PdfName.bosv(ResourceStrings.ResolveString(1898417297))
			},
			{
				PdfName.bosv(ResourceStrings.ResolveString(1898406373)),
				PdfName.bosv(ResourceStrings.ResolveString(1898417185))
			}
		};
		fullNameMap = new Dictionary<PdfName, PdfName>
		{
			{
				PdfName.bosv(ResourceStrings.ResolveString(1898165902)),
				PdfName.bosv(ResourceStrings.ResolveString(1898417153))
			},
			{
				PdfName.bosv(ResourceStrings.ResolveString(1898165937)),
				PdfName.bosv(ResourceStrings.ResolveString(1898165951))
			},
			{
				PdfName.bosv(ResourceStrings.ResolveString(1898165972)),
				PdfName.bosv(ResourceStrings.ResolveString(1898165921))
			},
			{
				PdfName.bosv(ResourceStrings.ResolveString(1898165957)),
				PdfName.bosv(ResourceStrings.ResolveString(1898417209))
			}
		};
	}

	/// <summary>
	/// The constructor and Finish both build the underlying writer here, so a writer created after
	/// a flush is set up the same way as the first one.
	/// </summary>
	private static LineTrackingWriter CreateWriter(Stream stream)
	{
		return new LineTrackingWriter(stream, true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfStreamSegment GetContentInfo()
	{
		// Builds a new segment on each call from the current _stream, which Finish may have
		// replaced, and from the currently open buffer.
		return new PdfStreamSegment(_stream, OpenStream(), GetSourceLength(), GetSourceOffset(), GetSourceCount());
	}

	/// <summary>
	/// Every operator method follows this pattern: separator, then operands in the order the PDF
	/// operator takes them, then the operator token. For example, SetLineWidth(0.5) writes 0.5
	/// followed by the line-width operator.
	/// </summary>
	public void SetLineWidth(double lineWidth)
	{
		PrepareOperator();
		WriteNumber(lineWidth);
		WriteOperator(PdfOperator.SetLineWidth);
	}

	public void SetLineCap(int lineCap)
	{
		PrepareOperator();
		WriteInt32(lineCap);
		WriteOperator(PdfOperator.SetLineCap);
	}

	public void SetLineJoin(int lineJoin)
	{
		PrepareOperator();
		WriteInt32(lineJoin);
		WriteOperator(PdfOperator.SetLineJoin);
	}

	public void SetMiterLimit(double miterLimit)
	{
		PrepareOperator();
		WriteNumber(miterLimit);
		WriteOperator(PdfOperator.SetMiterLimit);
	}

	public void SetDashPattern(PdfArray array, double phase)
	{
		PrepareOperator();
		WriteArray(array);
		WriteNumber(phase);
		WriteOperator(PdfOperator.SetDashPattern);
	}

	public void SetRenderingIntent(PdfName name)
	{
		PrepareOperator();
		WriteName(name);
		WriteOperator(PdfOperator.SetRenderingIntent);
	}

	public void SetFlatness(double flatness)
	{
		PrepareOperator();
		WriteNumber(flatness);
		WriteOperator(PdfOperator.SetFlatness);
	}

	public void SetGraphicsState(PdfName name)
	{
		PrepareOperator();
		WriteName(name);
		WriteOperator(PdfOperator.SetExtGState);
	}

	public void SaveGraphicsState()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.SaveGraphicsState);
	}

	public void RestoreGraphicsState()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.RestoreGraphicsState);
	}

	public void ConcatenateMatrix(double a, double b, double c, double d, double e, double f)
	{
		PrepareOperator();
		WriteNumber(a);
		WriteNumber(b);
		WriteNumber(c);
		WriteNumber(d);
		WriteNumber(e);
		WriteNumber(f);
		WriteOperator(PdfOperator.ConcatMatrix);
	}

	public void MoveTo(double x, double y)
	{
		PrepareOperator();
		WriteNumber(x);
		WriteNumber(y);
		WriteOperator(PdfOperator.MoveTo);
	}

	public void LineTo(double x, double y)
	{
		PrepareOperator();
		WriteNumber(x);
		WriteNumber(y);
		WriteOperator(PdfOperator.LineTo);
	}

	public void CurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
	{
		PrepareOperator();
		WriteNumber(x1);
		WriteNumber(y1);
		WriteNumber(x2);
		WriteNumber(y2);
		WriteNumber(x3);
		WriteNumber(y3);
		WriteOperator(PdfOperator.CurveTo);
	}

	public void CurveToV(double x2, double y2, double x3, double y3)
	{
		PrepareOperator();
		WriteNumber(x2);
		WriteNumber(y2);
		WriteNumber(x3);
		WriteNumber(y3);
		WriteOperator(PdfOperator.CurveToV);
	}

	public void CurveToY(double x1, double y1, double x3, double y3)
	{
		PrepareOperator();
		WriteNumber(x1);
		WriteNumber(y1);
		WriteNumber(x3);
		WriteNumber(y3);
		WriteOperator(PdfOperator.CurveToY);
	}

	public void ClosePath()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.ClosePath);
	}

	public void AppendRectangle(double x, double y, double width, double height)
	{
		PrepareOperator();
		WriteNumber(x);
		WriteNumber(y);
		WriteNumber(width);
		WriteNumber(height);
		WriteOperator(PdfOperator.AppendRectangle);
	}

	public void Stroke()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.StrokePath);
	}

	public void CloseAndStroke()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.CloseStrokePath);
	}

	public void FillNonZero()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.FillPath);
	}

	[Obsolete("Use f instead.")]
	public void FillNonZeroLegacy()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.FillPathObsolete);
	}

	public void FillEvenOdd()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.f_star);
	}

	public void FillAndStroke()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.FillAndStroke);
	}

	public void FillEvenOddAndStroke()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.B_star);
	}

	public void CloseFillAndStroke()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.CloseFillAndStroke);
	}

	public void CloseFillEvenOddAndStroke()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.b_star);
	}

	public void EndPath()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.EndPath);
	}

	public void ClipNonZero()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.ClipNonZero);
	}

	public void ClipEvenOdd()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.W_star);
	}

	public void BeginText()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.BeginText);
	}

	public void EndText()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.EndText);
	}

	public void SetCharacterSpacing(double charSpace)
	{
		PrepareOperator();
		WriteNumber(charSpace);
		WriteOperator(PdfOperator.SetCharSpacing);
	}

	public void SetWordSpacing(double wordSpace)
	{
		PrepareOperator();
		WriteNumber(wordSpace);
		WriteOperator(PdfOperator.SetWordSpacing);
	}

	public void SetHorizontalScaling(double horScale)
	{
		PrepareOperator();
		WriteNumber(horScale);
		WriteOperator(PdfOperator.SetHorizontalScale);
	}

	public void SetLeading(double leading)
	{
		PrepareOperator();
		WriteNumber(leading);
		WriteOperator(PdfOperator.SetTextLeading);
	}

	public void SetFont(PdfName font, double size)
	{
		PrepareOperator();
		WriteName(font);
		WriteNumber(size);
		WriteOperator(PdfOperator.SetFont);
	}

	public void SetTextRenderingMode(int renderMode)
	{
		PrepareOperator();
		WriteInt32(renderMode);
		WriteOperator(PdfOperator.SetTextRenderMode);
	}

	public void SetTextRise(double rise)
	{
		PrepareOperator();
		WriteNumber(rise);
		WriteOperator(PdfOperator.SetTextRise);
	}

	public void MoveTextPosition(double tx, double ty)
	{
		PrepareOperator();
		WriteNumber(tx);
		WriteNumber(ty);
		WriteOperator(PdfOperator.MoveTextPosition);
	}

	public void MoveTextPositionSetLeading(double tx, double ty)
	{
		PrepareOperator();
		WriteNumber(tx);
		WriteNumber(ty);
		WriteOperator(PdfOperator.MoveTextSetLeading);
	}

	public void SetTextMatrix(double a, double b, double c, double d, double e, double f)
	{
		PrepareOperator();
		WriteNumber(a);
		WriteNumber(b);
		WriteNumber(c);
		WriteNumber(d);
		WriteNumber(e);
		WriteNumber(f);
		WriteOperator(PdfOperator.SetTextMatrix);
	}

	public void NextLine()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.T_star);
	}

	public void ShowText(PdfString text)
	{
		PrepareOperator();
		WriteString(text);
		WriteOperator(PdfOperator.ShowText);
	}

	public void ShowTextNextLine(PdfString text)
	{
		PrepareOperator();
		WriteString(text);
		WriteOperator(PdfOperator._apos);
	}

	public void ShowTextNextLineWithSpacing(double wordSpace, double charSpace, PdfString text)
	{
		PrepareOperator();
		WriteNumber(wordSpace);
		WriteNumber(charSpace);
		WriteString(text);
		WriteOperator(PdfOperator._quot);
	}

	public void ShowTextArray(PdfArray array)
	{
		PrepareOperator();
		WriteArray(array);
		WriteOperator(PdfOperator.ShowTextArray);
	}

	public void SetGlyphWidth(double wx, double wy)
	{
		PrepareOperator();
		WriteNumber(wx);
		WriteNumber(wy);
		WriteOperator(PdfOperator.SetGlyphWidth);
	}

	public void SetGlyphWidthAndBox(double wx, double wy, double llx, double lly, double urx, double ury)
	{
		PrepareOperator();
		WriteNumber(wx);
		WriteNumber(wy);
		WriteNumber(llx);
		WriteNumber(lly);
		WriteNumber(urx);
		WriteNumber(ury);
		WriteOperator(PdfOperator.SetGlyphWidthBBox);
	}

	public void SetStrokeColorSpace(PdfName name)
	{
		PrepareOperator();
		WriteName(name);
		WriteOperator(PdfOperator.SetStrokeColorSpace);
	}

	public void SetFillColorSpace(PdfName name)
	{
		PrepareOperator();
		WriteName(name);
		WriteOperator(PdfOperator.SetFillColorSpace);
	}

	/// <summary>
	/// components must not be null, because its Count is read unconditionally and null throws
	/// NullReferenceException. An empty list writes the operator with no operands.
	/// </summary>
	public void SetStrokeColor(IList<double> components)
	{
		PrepareOperator();
		for (int i = 0; i < components.Count; i++)
		{
			WriteNumber(components[i]);
		}
		WriteOperator(PdfOperator.SetStrokeColor);
	}

	/// <summary>
	/// Unlike SetStrokeColor, a null components list or a null name is skipped. A name-only call
	/// therefore writes just the name and the operator.
	/// </summary>
	public void SetStrokePatternColor(IList<double> components, PdfName name)
	{
		PrepareOperator();
		if (components != null)
		{
			for (int i = 0; i < components.Count; i++)
			{
				WriteNumber(components[i]);
			}
		}
		if (name != null)
		{
			WriteName(name);
		}
		WriteOperator(PdfOperator.SetStrokeColorN);
	}

	public void SetFillColor(IList<double> components)
	{
		PrepareOperator();
		for (int i = 0; i < components.Count; i++)
		{
			WriteNumber(components[i]);
		}
		WriteOperator(PdfOperator.SetFillColor);
	}

	/// <summary>
	/// Uses the same null handling as SetStrokePatternColor, ending with the fill variant of the
	/// operator.
	/// </summary>
	public void SetFillPatternColor(IList<double> components, PdfName name)
	{
		PrepareOperator();
		if (components != null)
		{
			for (int i = 0; i < components.Count; i++)
			{
				WriteNumber(components[i]);
			}
		}
		if (name != null)
		{
			WriteName(name);
		}
		WriteOperator(PdfOperator.SetFillColorN);
	}

	public void SetGrayStroke(double gray)
	{
		PrepareOperator();
		WriteNumber(gray);
		WriteOperator(PdfOperator.SetGrayStroke);
	}

	public void SetGrayFill(double gray)
	{
		PrepareOperator();
		WriteNumber(gray);
		WriteOperator(PdfOperator.SetGrayFill);
	}

	public void SetRgbStroke(double r, double g, double b)
	{
		PrepareOperator();
		WriteNumber(r);
		WriteNumber(g);
		WriteNumber(b);
		WriteOperator(PdfOperator.SetRgbStroke);
	}

	public void SetRgbFill(double r, double g, double b)
	{
		PrepareOperator();
		WriteNumber(r);
		WriteNumber(g);
		WriteNumber(b);
		WriteOperator(PdfOperator.SetRgbFill);
	}

	public void SetCmykStroke(double c, double m, double y, double k)
	{
		PrepareOperator();
		WriteNumber(c);
		WriteNumber(m);
		WriteNumber(y);
		WriteNumber(k);
		WriteOperator(PdfOperator.SetCmykStroke);
	}

	public void SetCmykFill(double c, double m, double y, double k)
	{
		PrepareOperator();
		WriteNumber(c);
		WriteNumber(m);
		WriteNumber(y);
		WriteNumber(k);
		WriteOperator(PdfOperator.SetCmykFill);
	}

	public void PaintXObject(PdfName shadingName)
	{
		PrepareOperator();
		WriteName(shadingName);
		WriteOperator(PdfOperator.ShadeFill);
	}

	/// <summary>
	/// The data segment is taken from the stream before any bytes are written. ClearChildrenState
	/// runs only after EI has been written.
	/// </summary>
	public void PaintInlineImage(PdfStream imageStream)
	{
		imageStream.SetChildrenShallow();
		// This class overrides WriteContainerHeader as empty, so nothing is written for the
		// container itself.
		WriteContainerHeader(imageStream);
		ByteSegment dataStream = imageStream.bovj();
		PrepareOperator();
		WriteOperator(PdfOperator.BeginInlineImage);
		WriteInlineImageDictionary(imageStream.Dictionary);
		WriteOperator(PdfOperator.InlineImageData);
		// Inline image syntax needs white space between ID and the binary data; without it, the
		// first data byte would join the operator token.
		WriteSpace();
		WriteInlineImageData(dataStream);
		// The space keeps the last data byte from merging with the EI operator.
		WriteSpace();
		WriteOperator(PdfOperator.EndInlineImage);
		imageStream.ClearChildrenState();
	}

	/// <summary>
	/// Entries come from AbbreviateEntries and are written one after another with no dictionary
	/// delimiters, because inline image entries sit directly between BI and ID.
	/// </summary>
	private void WriteInlineImageDictionary(PdfDictionary dictionary)
	{
		foreach (PdfDictionaryEntry item in AbbreviateEntries(dictionary))
		{
			WriteDictionaryEntry(item);
		}
	}

	/// <summary>
	/// Copies data.jfz byte by byte from index data.jfx up to but not including data.jfy. When jfx
	/// is not below jfy, nothing is written.
	/// </summary>
	private void WriteInlineImageData(ByteSegment data)
	{
		for (int i = data.jfx; i < data.jfy; i++)
		{
			WriteByte(data.jfz[i]);
		}
	}

	public void BeginMarkedContent(PdfName xObject)
	{
		PrepareOperator();
		WriteName(xObject);
		WriteOperator(PdfOperator.PaintXObject);
	}

	public void BeginMarkedContentSequence(PdfName markPointName)
	{
		PrepareOperator();
		WriteName(markPointName);
		WriteOperator(PdfOperator.MarkedPoint);
	}

	/// <summary>
	/// A dictionary operand goes through __n7c4c60f5339d7f570cadd9c0, and anything else is cast to
	/// PdfName. An operand of another type throws InvalidCastException, and a null operand throws
	/// NullReferenceException on ObjectType. In both cases the separator and the first name have
	/// already been written.
	/// </summary>
	public void BeginMarkedContentWithProperties(PdfName markPoint, PdfBasicObject dictionaryOrPropsName)
	{
		PrepareOperator();
		WriteName(markPoint);
		if (dictionaryOrPropsName.ObjectType == PdfBasicObjectType.Dictionary)
		{
			__n7c4c60f5339d7f570cadd9c0((PdfDictionary)dictionaryOrPropsName);
		}
		else
		{
			WriteName((PdfName)dictionaryOrPropsName);
		}
		WriteOperator(PdfOperator.MarkedPointProperties);
	}

	public void DrawMarkedContentPoint(PdfName markPointName)
	{
		PrepareOperator();
		WriteName(markPointName);
		WriteOperator(PdfOperator.BeginMarkedContent);
	}

	/// <summary>
	/// Handles the second operand the same way as BeginMarkedContentWithProperties, then writes a
	/// different operator.
	/// </summary>
	public void DrawMarkedContentPointWithProperties(PdfName markedContentName, PdfBasicObject dictionaryOrPropsName)
	{
		PrepareOperator();
		WriteName(markedContentName);
		if (dictionaryOrPropsName.ObjectType == PdfBasicObjectType.Dictionary)
		{
			__n7c4c60f5339d7f570cadd9c0((PdfDictionary)dictionaryOrPropsName);
		}
		else
		{
			WriteName((PdfName)dictionaryOrPropsName);
		}
		WriteOperator(PdfOperator.BeginMarkedContentProperties);
	}

	public void EndMarkedContent()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.EndMarkedContent);
	}

	public void BeginCompatibilitySection()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.BeginCompatibility);
	}

	public void EndCompatibilitySection()
	{
		PrepareOperator();
		WriteOperator(PdfOperator.EndCompatibility);
	}

	/// <summary>
	/// Picks the separator written before an operator from the configured line terminator. It calls
	/// WriteEolIfNeeded for '\n' and WriteSpaceIfDelimiter for ' ', and writes nothing for any
	/// other character.
	/// </summary>
	private void PrepareOperator()
	{
		switch (_settings.GetLineTerminator())
		{
		case '\n':
			WriteEolIfNeeded();
			break;
		case ' ':
			WriteSpaceIfDelimiter();
			break;
		}
	}

	/// <summary>
	/// Writes the operator's integer value low byte first, shifting right by 8 until the value
	/// reaches zero. For example, 0x714F writes 0x4F and then 0x71. A value of zero or below writes
	/// no bytes at all.
	/// </summary>
	private void WriteOperator(PdfOperator command)
	{
		WriteSpaceIfRegular();
		for (int num = (int)command; num > 0; num >>= 8)
		{
			byte value = (byte)num;
			WriteByte(value);
		}
	}

	/// <summary>
	/// Replays a parsed operation by writing every operand from the tail as an object. The operator
	/// from the head is written only when it is not -1.
	/// </summary>
	public void WriteOperation(TypedValueChain operatorDesc, NamedReference operands)
	{
		PrepareOperator();
		PdfOperandList operandList = operatorDesc.GetTail();
		for (int i = 0; i < operandList.Count; i++)
		{
			WriteObject(operandList[i]);
		}
		if (operatorDesc.GetHead() != (PdfOperator)(-1))
		{
			WriteOperator(operatorDesc.GetHead());
		}
	}

	/// <summary>
	/// Handles operators given as text instead of as a PdfOperator value: the operands are written
	/// as objects, then the string is written as one token.
	/// </summary>
	public void RegisterObject(string encodedOperator, PdfOperandList operands)
	{
		PrepareOperator();
		for (int i = 0; i < operands.Count; i++)
		{
			WriteObject(operands[i]);
		}
		WriteToken(encodedOperator);
	}

	/// <summary>
	/// Runs only when __n082f3f72c76561cf24ab6007 returns true. The collected bytes go to
	/// WriteStreamData with the current _stream before _stream is replaced. The buffer is then
	/// truncated to zero and a new writer is set over it, so later operators start at the beginning
	/// of the buffer and are flushed into the new stream.
	/// </summary>
	public void Finish()
	{
		if (_source.__n082f3f72c76561cf24ab6007())
		{
			PdfStreamExtensions.WriteStreamData(_source, OpenStream(), _stream, _settings.GetBufferSize());
			_stream = PdfStream.Create();
			OpenStream().SetLength(0L);
			ReplaceSource(CreateWriter(OpenStream()));
		}
	}

	/// <summary>
	/// Unlike the operator methods, this skips PrepareOperator and adds a space only when
	/// WriteSpaceIfRegular calls for one.
	/// </summary>
	public void WriteComment(string text)
	{
		WriteSpaceIfRegular();
		WriteComment2(text);
	}

	/// <summary>
	/// While the writer is still open, the remaining bytes are handed to WriteStreamData with
	/// _stream and the buffer is disposed before the base class disposes. A writer that reports
	/// itself closed skips both steps.
	/// </summary>
	protected override void Dispose2(bool finalizing)
	{
		if (!IsClosed())
		{
			PdfStreamExtensions.WriteStreamData(_source, OpenStream(), _stream, _settings.GetBufferSize());
			OpenStream().Dispose();
		}
		base.Dispose2(finalizing);
	}

	/// <summary>
	/// This writer rejects indirect object identifiers and stream objects by throwing
	/// NotSupportedException, so any operands given to it must be direct objects.
	/// </summary>
	protected override void __ne0220423eda998b45ceccb38(PdfIndirectObjectIdentifier oi)
	{
		throw new NotSupportedException();
	}

	protected override void WriteStreamObject(PdfStream pdfStream)
	{
		throw new NotSupportedException();
	}

	protected override void WriteContainerHeader(PdfBasicContainer pdfBasicContainer)
	{
	}

	/// <summary>
	/// All four event members ignore their handlers, so subscribers to this writer are never stored
	/// or called.
	/// </summary>
	void IPdfContentWriter.SubscribeStateChanged(EventHandler<ContentEventArgs> handler)
	{
	}

	void IPdfContentWriter.UnsubscribeStateChanged(EventHandler<ContentEventArgs> handler)
	{
	}

	void IPdfContentWriter.SubscribeClosed(EventHandler handler)
	{
	}

	void IPdfContentWriter.UnsubscribeClosed(EventHandler handler)
	{
	}
}
