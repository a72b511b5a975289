/*
 * Implements the content writer by tracking graphics state instead of emitting operators.
 * State-setting calls forward their values to GraphicsStateExtensions on this object, while path,
 * text-showing, image and marked-content calls only clear the pending font name through
 * OnOperator. The first SetTextMatrix is kept and read back through GetPendingMatrix.
 * BuildFontName assembles a pending font name from operand pieces, and RecoverFromError uses it,
 * the catalog's layers and the document's standard fonts to carry out a failed SetFont instead of
 * throwing. Dispose raises Disposed once, and ResolvedResource asks ResourceRequested handlers for
 * a stream segment.
 */
using System.Collections.Generic;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

/// <summary>
/// Content writer that applies graphics state changes and recovers from invalid font operators.
/// </summary>
internal sealed class ContentStreamWriter2:PdfDocumentSource, ContentWriter, System.IDisposable
{
	#region Fields

	/// <summary>
	/// Source of the layers searched first when RecoverFromError looks up a font by its resource
	/// name.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PdfCatalog catalog;

	/// <summary>
	/// Set by the first Dispose call, so later calls return without raising Disposed again.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool disposed;

	/// <summary>
	/// Holds only the matrix from the first SetTextMatrix call; once it has a value, further
	/// SetTextMatrix calls are handled like any other operator and leave it unchanged.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private CachedValue<PdfMatrix> textMatrix;

	/// <summary>
	/// Font name assembled by BuildFontName, used by RecoverFromError when a SetFont operator
	/// arrives with only its size. Each method that handles a content operator clears it, so it
	/// survives only across consecutive BuildFontName calls up to the next operator.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PdfName pendingFontName;

	#endregion


	#region Constructors

	/// <summary>
	/// Passes null as the second base argument; the catalog is kept for RecoverFromError's font
	/// lookup.
	/// </summary>
	internal ContentStreamWriter2(PdfDocument document, PdfCatalog catalog)
		: base(document, null)
	{
		this.catalog = catalog;
	}

	#endregion


	#region Properties

	/// <summary>
	/// Gets the text matrix that was set before any other operator, or the identity matrix.
	/// </summary>
	public PdfMatrix GetPendingMatrix()
	{
		// With no SetTextMatrix seen yet, the identity matrix is returned, so callers never get an
		// unset value.
		if (textMatrix.HasValue()) { return textMatrix.GetValue(); }
		return PdfMatrix.Identity;
	}

	#endregion

	#region Graphics state

	/// <summary>
	/// Like each state setter here, clears the pending font name first and then applies the value
	/// to this writer's own graphics state.
	/// </summary>
	public void SetLineWidth(double value)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetLineWidth(this, value, true);
	}

	public void SetLineCap(PdfLineCap newLineCap)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetLineCap(this, newLineCap, true);
	}

	public void SetLineJoin(PdfLineJoin value)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetLineJoin(this, value, true);
	}

	public void SetMiterLimit(double value)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetMiterLimit(this, value, true);
	}

	public void SetDashPattern(PdfLineDashPattern newArrayBasicObject)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetDashPattern(this, newArrayBasicObject, true);
	}

	public void SetRenderingIntent(PdfObjectKey renderingIntent)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetRenderingIntent(this, renderingIntent, true);
	}

	public void SetFlatness(double flatness)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetFlatness(this, flatness, true);
	}

	/// <summary>
	/// Hands the whole resource to ApplyHandlers instead of setting a single value.
	/// </summary>
	public void SetGraphicsState(GraphicsStateResource extGState)
	{
		pendingFontName = null;
		GraphicsStateExtensions.ApplyHandlers(this, extGState);
	}

	/// <summary>
	/// Saving and restoring only reset the pending font name; no state stack is kept in this class.
	/// </summary>
	public void SaveState()
	{
		OnOperator(PdfOperator.SaveGraphicsState);
	}

	public void RestoreState()
	{
		OnOperator(PdfOperator.RestoreGraphicsState);
	}

	#endregion

	#region Path

	/// <summary>
	/// Path construction and painting methods ignore their arguments: only the operator identity
	/// reaches OnOperator, which clears the pending font name.
	/// </summary>
	public void ConcatMatrix(double a, double b, double c, double d, double e, double f)
	{
		OnOperator(PdfOperator.ConcatMatrix);
	}

	public void MoveTo(PdfPoint point)
	{
		OnOperator(PdfOperator.MoveTo);
	}

	public void LineTo(PdfPoint point)
	{
		OnOperator(PdfOperator.LineTo);
	}

	public void CurveTo(PdfPoint point0, PdfPoint point1, PdfPoint point2)
	{
		OnOperator(PdfOperator.CurveTo);
	}

	public void CurveToStartControl(PdfPoint point0, PdfPoint point1)
	{
		OnOperator(PdfOperator.CurveToV);
	}

	public void CurveToEndControl(PdfPoint point0, PdfPoint point1)
	{
		OnOperator(PdfOperator.CurveToY);
	}

	public void ClosePath()
	{
		OnOperator(PdfOperator.ClosePath);
	}

	public void AppendRectangle(PdfPoint bottomLeft, double width, double height)
	{
		OnOperator(PdfOperator.AppendRectangle);
	}

	public void StrokePath()
	{
		OnOperator(PdfOperator.StrokePath);
	}

	public void CloseStrokePath()
	{
		OnOperator(PdfOperator.CloseStrokePath);
	}

	public void FillPath()
	{
		OnOperator(PdfOperator.FillPath);
	}

	[System.Obsolete("Use FillPath instead.")]
	public void FillPathLegacy()
	{
		OnOperator(PdfOperator.FillPathObsolete);
	}

	public void FillPathEvenOdd()
	{
		OnOperator(PdfOperator.f_star);
	}

	public void FillAndStrokePath()
	{
		OnOperator(PdfOperator.FillAndStroke);
	}

	public void FillAndStrokePathEvenOdd()
	{
		OnOperator(PdfOperator.B_star);
	}

	public void CloseFillAndStrokePath()
	{
		OnOperator(PdfOperator.CloseFillAndStroke);
	}

	public void CloseFillAndStrokePathEvenOdd()
	{
		OnOperator(PdfOperator.b_star);
	}

	public void EndPath()
	{
		OnOperator(PdfOperator.EndPath);
	}

	public void ClipPath()
	{
		OnOperator(PdfOperator.ClipNonZero);
	}

	public void ClipPathEvenOdd()
	{
		OnOperator(PdfOperator.W_star);
	}

	#endregion

	#region Text

	public void BeginText()
	{
		OnOperator(PdfOperator.BeginText);
	}

	public void EndText()
	{
		OnOperator(PdfOperator.EndText);
	}

	public void SetCharacterSpacing(double spacing)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetCharacterSpacing(this, spacing, true);
	}

	public void SetWordSpacing(double spacing)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetWordSpacing(this, spacing, true);
	}

	public void SetHorizontalScaling(double scale)
	{
		// The scale arrives as a percentage and is stored as a fraction: 150 becomes 1.5, and 100
		// becomes 1.
		pendingFontName = null;
		GraphicsStateExtensions.SetHorizontalScaling(this, scale / 100, true);
	}

	public void SetLeading(double leading)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetLeading(this, leading, true);
	}

	/// <summary>
	/// Also the target of RecoverFromError once a font has been resolved.
	/// </summary>
	public void SetFont(global::GemBox.Pdf.Content.Text.PdfBasicFont font, double size)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetFont(this, font, size, true);
	}

	public void SetTextRenderingMode(PaintMode mode)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetRenderingMode(this, mode, true);
	}

	public void SetTextRise(double rise)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetRise(this, rise, true);
	}

	public void MoveToNextLineOffset(PdfPoint offset)
	{
		OnOperator(PdfOperator.MoveTextPosition);
	}

	public void MoveToNextLineSetLeading(PdfPoint offset)
	{
		OnOperator(PdfOperator.MoveTextSetLeading);
	}

	/// <summary>
	/// Only the first text matrix is captured for GetPendingMatrix; later ones fall through to
	/// OnOperator.
	/// </summary>
	public void SetTextMatrix(double a, double b, double c, double d, double e, double f)
	{
		if (textMatrix.HasValue())
		{
			OnOperator(PdfOperator.SetTextMatrix);
		}
		else
		{
			pendingFontName = null;
			// The explicit cast wraps the new matrix so HasValue reports true from here on.
			textMatrix = (CachedValue<PdfMatrix>)new PdfMatrix(a, b, c, d, e, f);
		}
	}

	public void NextLine()
	{
		OnOperator(PdfOperator.T_star);
	}

	public void ShowText(PdfEncodedContentString text)
	{
		OnOperator(PdfOperator.ShowText);
	}

	public void ShowTextNextLine(PdfEncodedContentString text)
	{
		OnOperator(PdfOperator._apos);
	}

	public void ShowTextNextLineWithSpacing(double wordSpacing, double characterSpacing, PdfEncodedContentString text)
	{
		OnOperator(PdfOperator._quot);
	}

	public void ShowTextWithPositioning(PdfEncodedContentString text)
	{
		OnOperator(PdfOperator.ShowTextArray);
	}

	#endregion

	#region Glyph metrics

	public void SetGlyphWidth(PdfPoint width)
	{
		OnOperator(PdfOperator.SetGlyphWidth);
	}

	public void SetGlyphWidthAndBox(PdfPoint width, PdfPoint lowerLeft, PdfPoint upperRight)
	{
		OnOperator(PdfOperator.SetGlyphWidthBBox);
	}

	#endregion

	#region Colors

	public void SetFillColorSpace(PdfColorSpace value)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetStrokeColorSpace(this, value, true);
	}

	public void SetNonStrokingColorSpace(PdfColorSpace value)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetFillColorSpace(this, value, true);
	}

	/// <summary>
	/// The component-list overloads wrap the list through ColorValue4.Create, with the pattern null
	/// when none is given.
	/// </summary>
	public void SetStrokeColor(IList<double> components)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetStrokeColorValue(this, ColorValue4.Create(components, null, false), true);
	}

	public void SetStrokeColor(IList<double> components, PdfPattern pattern)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetStrokeColorValue(this, ColorValue4.Create(components, pattern, false), true);
	}

	public void SetFillColor(IList<double> components)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetFillColorValue(this, ColorValue4.Create(components, null, false), true);
	}

	public void SetFillColor(IList<double> components, PdfPattern pattern)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetFillColorValue(this, ColorValue4.Create(components, pattern, false), true);
	}

	public void SetStrokeColor(double gray)
	{
		pendingFontName = null;
		// Single-value overloads build a DeviceGray color; the three- and four-value overloads
		// below use DeviceRGB and DeviceCMYK.
		GraphicsStateExtensions.SetStrokeColor((ContentStream)this, new PdfColor(DeviceGrayColorSpace.Instance, (ColorValue4)new UnitValue(gray)), true);
	}

	public void SetFillColor(double gray)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetFillColor((ContentStream)this, new PdfColor(DeviceGrayColorSpace.Instance, (ColorValue4)new UnitValue(gray)), true);
	}

	public void SetStrokeColor(double red, double green, double blue)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetStrokeColor((ContentStream)this, new PdfColor(DeviceRgbColorSpace.Instance, (ColorValue4)new DoubleVector3(red, green, blue)), true);
	}

	public void SetFillColor(double red, double green, double blue)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetFillColor((ContentStream)this, new PdfColor(DeviceRgbColorSpace.Instance, (ColorValue4)new DoubleVector3(red, green, blue)), true);
	}

	public void SetStrokeColor(double cyan, double magenta, double yellow, double black)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetStrokeColor((ContentStream)this, new PdfColor(DeviceCmykColorSpace.Instance, (ColorValue4)new CmykColorValues(cyan, magenta, yellow, black)), true);
	}

	public void SetFillColor(double cyan, double magenta, double yellow, double black)
	{
		pendingFontName = null;
		GraphicsStateExtensions.SetFillColor((ContentStream)this, new PdfColor(DeviceCmykColorSpace.Instance, (ColorValue4)new CmykColorValues(cyan, magenta, yellow, black)), true);
	}

	#endregion

	#region XObjects

	/// <summary>
	/// Shadings, inline images and XObjects are not drawn; their arguments are ignored and only the
	/// pending font name is cleared.
	/// </summary>
	public void PaintShading(PdfShading shading)
	{
		OnOperator(PdfOperator.ShadeFill);
	}

	public void PaintInlineImage(PdfImage value)
	{
		OnOperator(PdfOperator.BeginInlineImage);
	}

	public void PaintXObject(PdfExternalObject xObj)
	{
		OnOperator(PdfOperator.PaintXObject);
	}

	#endregion

	#region Marked content

	public void MarkPoint(global::GemBox.Pdf.Content.Marked.PdfContentMarkTag tag)
	{
		OnOperator(PdfOperator.MarkedPoint);
	}

	public void MarkPointWithProperties(global::GemBox.Pdf.Content.Marked.PdfContentMarkTag tag, global::GemBox.Pdf.Content.Marked.PdfContentMarkProperties properties)
	{
		OnOperator(PdfOperator.MarkedPointProperties);
	}

	public void BeginMarkedContent(global::GemBox.Pdf.Content.Marked.PdfContentMarkTag tag)
	{
		OnOperator(PdfOperator.BeginMarkedContent);
	}

	public void BeginMarkedContentWithProperties(global::GemBox.Pdf.Content.Marked.PdfContentMarkTag tag, global::GemBox.Pdf.Content.Marked.PdfContentMarkProperties properties)
	{
		OnOperator(PdfOperator.BeginMarkedContentProperties);
	}

	public void EndMarkedContent()
	{
		OnOperator(PdfOperator.EndMarkedContent);
	}

	#endregion


	/// <summary>
	/// Compatibility section markers only clear the pending font name.
	/// </summary>
	public void BeginCompatibilitySection()
	{
		OnOperator(PdfOperator.BeginCompatibility);
	}

	public void EndCompatibilitySection()
	{
		OnOperator(PdfOperator.EndCompatibility);
	}

	#region Events

	/// <summary>
	/// Gets the resource supplied by a <see cref="ResourceRequested"/> handler.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public PdfStreamSegment ResolvedResource
	{
		get
		{
			// Stays null when no handler is attached, because the null-conditional call then skips
			// evaluating its argument, so the getter returns null.
			ContentEventArgs e = null;
			// A new argument object is created on each read, so every access raises the event
			// again.
			ResourceRequested?.Invoke(this, e = new ContentEventArgs());
			return e?.GetResource();
		}
	}

	[field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public event System.EventHandler<ContentEventArgs> ResourceRequested;

	[field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public event System.EventHandler Disposed;

	#endregion

	#region Error recovery

	/// <summary>
	/// Handles errors for SetFont and SetExtGState only; anything else, including SetFont errors
	/// not matched below, ends in a WrappedPdfException.
	/// </summary>
	public void RecoverFromError(TypedValueChain chain, NamedReference reference)
	{
		switch(chain.GetHead())
		{
			case PdfOperator.SetFont:
				int index;
				global::GemBox.Pdf.Content.Text.PdfBasicFont font;
				PdfName fontName;
				string error;
				// The reference supplies the error code and the index of the faulty operand; the
				// branch below expects index -1 together with an operand-count error.
				ErrorCode code = reference.GetOwner();
				int operandIndex = reference.GetIndex();

				index = 0;

				PdfNumber fontSize;
				// Pending-name case: a count error with a single numeric operand while
				// BuildFontName has assembled a name. For example, a pending name and operands
				// [12] select that font at size 12.
				if (code == ErrorCode.InvalidNumberOfOperands & operandIndex == -1 && chain.GetTail().Count == 1
					&& chain.GetTail()[0].ObjectType == PdfBasicObjectType.Number
					&& pendingFontName != null
					)
				{
					fontName = pendingFontName;
					fontSize = (PdfNumber)chain.GetTail()[index++];
				}
				else
				{
					// Otherwise the first operand is the name and the next is the size; an empty
					// first name is skipped, so [empty name, /F1, 10] reads F1 at size 10 and
					// leaves index at 3.
					fontName = (PdfName)chain.GetTail()[index++];
					if (fontName.GetByteSegment().GetLength() == 0)
					{
						fontName = (PdfName)chain.GetTail()[index++];
					}
					fontSize = (PdfNumber)chain.GetTail()[index++];
				}

				// A resource lookup happens only when every operand was consumed; leftover
				// operands go straight to the error-code check below.
				if (chain.GetTail().Count == index)
				{
					font = catalog.GetLayers().FindFont(fontName, 0, out error);
					if (font != null)
					{
						SetFont(font, fontSize.Value);
						pendingFontName = null;
						return;
					}

					// Reclassifying a failed lookup as a bad first operand sends it into the
					// fallback search below.
					code = ErrorCode.InvalidOperandValue;
					operandIndex = 0;
				}

				// Reached with the original error code or after a failed lookup; both paths return
				// here without throwing, even when no font is found.
				if ((code == ErrorCode.InvalidOperandValue) && (operandIndex == 0)) // Resource does not exist.
				{
					string name = fontName.ToString();
					// Tries the name against standard fonts in order: exact, matched, with commas
					// turned to hyphens, then by typeface, and the first non-null result wins. For
					// example, Arial,Bold is retried as Arial-Bold.
					font = document.GetStandardFont(name)
						?? document.MatchStandardFont(name)
						?? document.GetStandardFont(name.Replace(',', '-'))
						?? document.FindFontByTypeface(name);
					// One specific name falls back to Helvetica when every other lookup has
					// failed.
					if (font == null && (name == ResourceStrings.ResolveString(1898165167)))
					{
						font = document.GetStandardFont(EnumHelper.GetName<StandardFont>(StandardFont.Helvetica).ToString());
					}

					if (font != null)
					{
						SetFont(font, fontSize.Value);
					}
					pendingFontName = null;
					return;
				}
				// SetFont errors with other codes or indexes leave the switch and are thrown
				// wrapped.
				break;

			// Errors while setting an external graphics state are ignored; only the pending name
			// is cleared.
			case PdfOperator.SetExtGState:
				pendingFontName = null;
				return;
		}

		var exception = new WrappedPdfException(chain, reference);
		throw exception;
	}

	#endregion


	/// <summary>
	/// Grows or starts the pending font name from split operands. With no operands, an existing
	/// pending name gets a separator and the suffix appended. With one name operand and nothing
	/// pending, a new name is started from that operand. Any other combination clears the pending
	/// name.
	/// </summary>
	public void BuildFontName(string suffix, PdfOperandList operands)
	{
		switch (operands.Count)
		{
			case 0:
				if (pendingFontName == null)
				{
					break;
				}
				// For example, pending Foo with suffix Bold becomes Foo, the separator string,
				// then Bold.
				pendingFontName = PdfName.Create(pendingFontName.ToString() + ResourceStrings.ResolveString(1898437289) + suffix);
				return;

			case 1:
				// A name operand arriving while a name is already pending does not extend it; it
				// falls through and clears the pending name.
				if (pendingFontName == null && operands[0].ObjectType == PdfBasicObjectType.Name)
				{
					pendingFontName = PdfName.Create(operands[0].ToString() + ResourceStrings.ResolveString(1898437289) + suffix);
					return;
				}
				break;

			default:
				break;
		}

		pendingFontName = null;
	}

	/// <summary>
	/// Nothing is buffered, so flushing and writing comments do nothing.
	/// </summary>
	public void Flush() { }

	public void WriteComment(string comment) { }

	#region Dispose

	// Disposable interface implementation.

	public void Dispose()
	{
		// Guards against a second Dispose raising Disposed twice.
		if (disposed) { return; }
		disposed = true;

		Disposed?.Invoke(this, System.EventArgs.Empty);
	}

	#endregion

	#region Helpers

	/// <summary>
	/// Each operator that carries no tracked state ends here; clearing the pending name keeps it
	/// from attaching to a later SetFont.
	/// </summary>
	private void OnOperator(PdfOperator operatorValue)
	{
		pendingFontName = null;
	}

	#endregion
}
