/*
 * Receives content-stream operators as IGraphicsContext calls and keeps only graphics and text
 * state. State setters forward to GraphicsStateExtensions on this object, most drawing and
 * text-showing calls are dropped, and the first text matrix is cached. SetLink rebuilds a font
 * name split across tokens in _PendingName, and SetMetadata uses it when the next Tf reports an
 * error. Nearly every other call clears _PendingName, so only tokens directly before that Tf are
 * joined. ContentRequested is raised each time RenderResult is read, and Closed once on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

#pragma warning disable MA0048

internal sealed class PdfContentWriter : ResourceHolder3, IGraphicsContext, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly PdfResourceDictionary _Resources;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool _Disposed;
	/// <summary>
	/// Holds no value until the first DrawCubicBezier call and is never replaced after it;
	/// CurrentMatrix returns AffineTransform2.GetEmpty() until then.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private CachedValue<AffineTransform2> _TextMatrix;
	/// <summary>
	/// The name being assembled from tokens by SetLink, or null when none is in progress.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private BinarySequence _PendingName;
	[field: DebuggerBrowsable(DebuggerBrowsableState.Never)] private event EventHandler<ContentEventArgs> ContentRequested;
	[field: DebuggerBrowsable(DebuggerBrowsableState.Never)] private event EventHandler Closed;

	internal PdfContentWriter(PdfDocument document, PdfResourceDictionary resources) : base(document, null)
	{
		this._Resources = resources;
	}

	public AffineTransform2 CurrentMatrix()
		=> this._TextMatrix.HasValue() ? this._TextMatrix.GetValue() : AffineTransform2.GetEmpty();

	/// <summary>
	/// Each setter clears _PendingName first, so a name assembled earlier cannot reach a later Tf.
	/// It then passes its value to a GraphicsStateExtensions setter with the final argument true.
	/// </summary>
	public void SetLineWidth(double width)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetStrokeWidth(this, width, true);
	}

	/// <summary>
	/// Here and in the next setters up to SetTransform, the method name differs from what is set;
	/// the parameter and the extension call show the real state, here the stroke line cap.
	/// </summary>
	public void SetFillBrush(LineCap2 lineCap)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetStrokeLineCap(this, lineCap, true);
	}

	public void SetFont(BlendKind lineJoin)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetStrokeLineJoin(this, lineJoin, true);
	}

	public void SetOpacity(double miterLimit)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetStrokeMiterLimit(this, miterLimit, true);
	}

	public void SetStrokeStyle(CellValue dashPattern)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetStrokeDashPattern(this, dashPattern, true);
	}

	public void SetLineCap(ColorIntentValue renderingIntent)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetRenderingIntent(this, renderingIntent, true);
	}

	public void SetRotation(double flatness)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetFlatness(this, flatness, true);
	}

	public void SetTransform(Annotation2 state)
	{
		this._PendingName = null;

		GraphicsStateExtensions.DispatchChange(this, state);
	}

	/// <summary>
	/// IgnoreOperator only clears _PendingName, so each of these calls has no other effect.
	/// </summary>
	public void BeginPath()
		=> this.IgnoreOperator(ColorSpace5.q);

	public void ClosePath()
		=> this.IgnoreOperator(ColorSpace5.Q);

	public void ConcatMatrix(double a, double b, double c, double d, double e, double f)
		=> this.IgnoreOperator(ColorSpace5.cm);

	public void MoveTo2(Point4 point)
		=> this.IgnoreOperator(ColorSpace5.m);

	public void MoveTo(Point4 point)
		=> this.IgnoreOperator(ColorSpace5.l);

	public void CurveTo(Point4 point1, Point4 point2, Point4 point3)
		=> this.IgnoreOperator(ColorSpace5.c);

	public void QuadraticBezierTo(Point4 point2, Point4 point3)
		=> this.IgnoreOperator(ColorSpace5.v);

	public void ArcTo(Point4 point1, Point4 point3)
		=> this.IgnoreOperator(ColorSpace5.y);

	public void StrokePath()
		=> this.IgnoreOperator(ColorSpace5.h);

	public void AddEllipse(Point4 location, double width, double height)
		=> this.IgnoreOperator(ColorSpace5.re);

	public void FillPath()
		=> this.IgnoreOperator(ColorSpace5.S);

	public void StrokeAndFillPath()
		=> this.IgnoreOperator(ColorSpace5.s);

	public void SaveState()
		=> this.IgnoreOperator(ColorSpace5.f);

	[Obsolete("Use FillPath instead.")]
	public void RestoreState()
		=> this.IgnoreOperator(ColorSpace5.F);

	public void ResetTransform()
		=> this.IgnoreOperator(ColorSpace5.f_star);

	public void Flush()
		=> this.IgnoreOperator(ColorSpace5.B);

	public void ClearClip()
		=> this.IgnoreOperator(ColorSpace5.B_star);

	public void EndLayer()
		=> this.IgnoreOperator(ColorSpace5.b);

	public void BeginLayer()
		=> this.IgnoreOperator(ColorSpace5.b_star);

	public void EndGroup()
		=> this.IgnoreOperator(ColorSpace5.n);

	public void BeginGroup()
		=> this.IgnoreOperator(ColorSpace5.W);

	public void ApplyClip()
		=> this.IgnoreOperator(ColorSpace5.W_star);

	public void Reset()
		=> this.IgnoreOperator(ColorSpace5.BT);

	public void Commit()
		=> this.IgnoreOperator(ColorSpace5.ET);

	/// <summary>
	/// The text state setters follow the same pattern, and again the parameter names, not the
	/// method names, show the value set.
	/// </summary>
	public void SetMiterLimit(double characterSpacing)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetTextCharacterSpacing(this, characterSpacing, true);
	}

	public void SetFlatness(double wordSpacing)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetTextWordSpacing(this, wordSpacing, true);
	}

	public void SetShadowBlur(double horizontalScaling)
	{
		this._PendingName = null;

		// Horizontal scaling arrives as a percentage and is stored as a factor: 150 becomes 1.5.
		GraphicsStateExtensions.SetTextHorizontalScaling(this, horizontalScaling / 100d, true);
	}

	public void SetTextLeading(double leading)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetTextLeading(this, leading, true);
	}

	public void SetTextFont(FontBase font, double fontSize)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetTextFont(this, font, fontSize, true);
	}

	public void SetColorSpace(PaintMode renderingMode)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetTextRenderingMode(this, renderingMode, true);
	}

	public void SetScale(double rise)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetTextRise(this, rise, true);
	}

	public void DrawLine(Point4 offset)
		=> this.IgnoreOperator(ColorSpace5.Td);

	public void DrawPolyline(Point4 offset)
		=> this.IgnoreOperator(ColorSpace5.TD);

	/// <summary>
	/// Only the first call sets the text matrix and clears _PendingName; once _TextMatrix has a
	/// value, later calls act like an ignored operator.
	/// </summary>
	public void DrawCubicBezier(double a, double b, double c, double d, double e, double f)
	{
		if (this._TextMatrix.HasValue())
		{
			this.IgnoreOperator(ColorSpace5.Tm);
			return;
		}

		this._PendingName = null;
		this._TextMatrix = (CachedValue<AffineTransform2>)new AffineTransform2(a, b, c, d, e, f);
	}

	public void DrawLine()
		=> this.IgnoreOperator(ColorSpace5.T_star);

	public void DrawRectangle(TextContent text)
		=> this.IgnoreOperator(ColorSpace5.Tj);

	public void MoveToNextLineAndShowText(TextContent text)
		=> this.IgnoreOperator(ColorSpace5._apos);

	public void MoveToNextLineAndShowText(double wordSpacing, double characterSpacing, TextContent text)
		=> this.IgnoreOperator(ColorSpace5._quot);

	public void FillRectangle(TextContent text)
		=> this.IgnoreOperator(ColorSpace5.TJ);

	public void SetGlyphWidth(Point4 width)
		=> this.IgnoreOperator(ColorSpace5.d0);

	public void SetGlyphWidth(Point4 width, Point4 lowerLeft, Point4 upperRight)
		=> this.IgnoreOperator(ColorSpace5.d1);

	/// <summary>
	/// The colour setters come in pairs, stroke first and then fill: DrawImage/DrawImageMask set
	/// colour spaces, and the component, gray, RGB and CMYK setters pair the same way.
	/// </summary>
	public void DrawImage(ColorSpace colorSpace)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetStrokeColor(this, colorSpace, true);
	}

	public void DrawImageMask(ColorSpace colorSpace)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetFillColor(this, colorSpace, true);
	}

	/// <summary>
	/// FromComponents receives the ParameterSet as the pattern in the two-argument overloads and
	/// null otherwise.
	/// </summary>
	public void SetDashPattern(IList<double> components)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetStrokeColorValue(this, Color3.FromComponents(components, null, false), true);
	}

	public void SetDashPattern(IList<double> components, ParameterSet pattern)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetStrokeColorValue(this, Color3.FromComponents(components, pattern, false), true);
	}

	public void SetPositions(IList<double> components)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetFillColorValue(this, Color3.FromComponents(components, null, false), true);
	}

	public void SetPositions(IList<double> components, ParameterSet pattern)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetFillColorValue(this, Color3.FromComponents(components, pattern, false), true);
	}

	public void SetDashOffset(double gray)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetStrokePaint(this, new ColorSpecification2(GrayColorSpace.Instance, new GrayColor(gray)), true);
	}

	public void SetGradientOffset(double gray)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetFillPaint(this, new ColorSpecification2(GrayColorSpace.Instance, new GrayColor(gray)), true);
	}

	public void SetColorRgb(double red, double green, double blue)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetStrokePaint(this, new ColorSpecification2(DeviceRgbColorSpace.Instance, new RgbColor3(red, green, blue)), true);
	}

	public void SetStrokeRgb(double red, double green, double blue)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetFillPaint(this, new ColorSpecification2(DeviceRgbColorSpace.Instance, new RgbColor3(red, green, blue)), true);
	}

	public void SetColorCmyk(double cyan, double magenta, double yellow, double black)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetStrokePaint(this, new ColorSpecification2(DeviceCmykColorSpace.Instance, new CmykColor(cyan, magenta, yellow, black)), true);
	}

	public void SetStrokeCmyk(double cyan, double magenta, double yellow, double black)
	{
		this._PendingName = null;

		GraphicsStateExtensions.SetFillPaint(this, new ColorSpecification2(DeviceCmykColorSpace.Instance, new CmykColor(cyan, magenta, yellow, black)), true);
	}

	public void Paint(PdfAnnotation shading)
		=> this.IgnoreOperator(ColorSpace5.sh);

	public void DrawText(PdfImage image)
		=> this.IgnoreOperator(ColorSpace5.BI);

	public void Paint(ContentObject2 xObject)
		=> this.IgnoreOperator(ColorSpace5.Do);

	public void DrawPath(ElementInfo tag)
		=> this.IgnoreOperator(ColorSpace5.MP);

	public void DrawPath(ElementInfo tag, PropertyList properties)
		=> this.IgnoreOperator(ColorSpace5.DP);

	public void BeginMarkedContent(ElementInfo tag)
		=> this.IgnoreOperator(ColorSpace5.BMC);

	public void BeginMarkedContent(ElementInfo tag, PropertyList properties)
		=> this.IgnoreOperator(ColorSpace5.BDC);

	public void EndMarkedContent()
		=> this.IgnoreOperator(ColorSpace5.EMC);

	public void EndDocument()
		=> this.IgnoreOperator(ColorSpace5.BX);

	public void BeginPage()
		=> this.IgnoreOperator(ColorSpace5.EX);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ContentRequest RenderResult
	{
		// With no subscriber, the null-conditional call skips evaluating its argument, so e stays
		// null and the property returns null. Otherwise the handlers get a fresh ContentEventArgs,
		// and the request read back from it is returned.
		get
		{
			ContentEventArgs e = null;
			this.ContentRequested?.Invoke(this, e = new ContentEventArgs());
			return e?.GetRequest();
		}
	}

	/// <summary>
	/// AddPageStarted and AddPageEnded subscribe and unsubscribe the same ContentRequested event;
	/// AddFlushed and AddClosed do the same for Closed.
	/// </summary>
	public void AddPageStarted(EventHandler<ContentEventArgs> handler)
		=> this.ContentRequested += handler;

	public void AddPageEnded(EventHandler<ContentEventArgs> handler)
		=> this.ContentRequested -= handler;

	public void AddFlushed(EventHandler handler)
		=> this.Closed += handler;

	public void AddClosed(EventHandler handler)
		=> this.Closed -= handler;

	/// <summary>
	/// Handles an error reported for an operation. A Tf error may still set a font and a gs error
	/// is dropped. Every other case throws WrappedException carrying the operation and error.
	/// </summary>
	public void SetMetadata(PendingOperation operation, ErrorInfo error)
	{
		switch (operation.GetOperator())
		{
			case ColorSpace5.Tf:
			{
				ErrorCode code = error.GetCode();
				int operandIndex = error.GetOperandIndex();
				int index = 0;
				BinarySequence fontName;
				NumericValue fontSize;
				FontBase font;

				// This branch needs all of these together: a count error with no operand index, a
				// sole numeric operand, and a name pending from SetLink. An example is a Tf left
				// with just 12 as its operand.
				if (code == ErrorCode.InvalidNumberOfOperands && operandIndex == -1 && operation.GetOperands().Count == 1 && operation.GetOperands()[0].GetKind() == ValueKind.Number && this._PendingName != null)
				{
					// The font name was split into the preceding tokens.
					fontName = this._PendingName;
					fontSize = (NumericValue)operation.GetOperands()[index++];
				}
				else
				{
					fontName = (BinarySequence)operation.GetOperands()[index++];
					// An empty first name operand is skipped, and the next operand is read as the
					// name.
					if (fontName.GetSegment().GetLength() == 0)
						fontName = (BinarySequence)operation.GetOperands()[index++];

					fontSize = (NumericValue)operation.GetOperands()[index++];
				}

				// The resource lookup runs only when the operands were used exactly: [name, 12]
				// reaches it with index 2, while a third operand skips it. A failed lookup is
				// recast as an invalid first operand so the fallback below runs.
				if (operation.GetOperands().Count == index)
				{
					font = this._Resources.GetShadings().FindFont(fontName, 0, out _);
					if (font != null)
					{
						this.SetTextFont(font, fontSize.GetDouble());
						this._PendingName = null;
						return;
					}

					code = ErrorCode.InvalidOperandValue;
					operandIndex = 0;
				}

				// The fallback tries, in order, the name as given, the mode lookup, the name with
				// commas replaced by hyphens, then AddTextRunAs. For one StringTable name it falls
				// back to Helvetica. It returns even when no font is found, leaving the font
				// unchanged.
				if (code == ErrorCode.InvalidOperandValue && operandIndex == 0)
				{
					string name = fontName.ToString();
					font = this.Resource.AddTextRun(name) ?? this.Resource.AddTextRunWithMode(name) ?? this.Resource.AddTextRun(name.Replace(',', '-')) ?? this.Resource.AddTextRunAs(name);
					if (font == null && name == StringTable.GetString(-1060954113))
						font = this.Resource.AddTextRun(EnumMapper.ToInvCode(StandardFont.Helvetica).ToString());

					if (font != null)
						this.SetTextFont(font, fontSize.GetDouble());

					this._PendingName = null;
					return;
				}

				// Other Tf errors fall through to the throw.
				break;
			}

			// Errors on gs are swallowed, only ending any pending name.
			case ColorSpace5.gs:
				this._PendingName = null;
				return;
		}

		throw new WrappedException(operation, error);
	}

	/// <summary>
	/// A token with no operands extends an existing pending name. A token after exactly one Name
	/// operand starts a new name when none is pending. Anything else discards it. Parts are joined
	/// through the same StringTable string.
	/// </summary>
	public void SetLink(string token, ContentOperandList operands)
	{
		int count = operands.Count;
		if (count == 0)
		{
			if (this._PendingName != null)
				this._PendingName = BinarySequence.Parse(this._PendingName.ToString() + StringTable.GetString(-1060707010) + token);

			return;
		}

		if (count == 1 && this._PendingName == null && operands[0].GetKind() == ValueKind.Name)
		{
			this._PendingName = BinarySequence.Parse(operands[0].ToString() + StringTable.GetString(-1060707010) + token);
			return;
		}

		this._PendingName = null;
	}

	public void EndPage()
	{
	}

	public void SetTitle(string name)
	{
	}

	/// <summary>
	/// The _Disposed flag makes Closed fire at most once however often Dispose is called.
	/// </summary>
	public void Dispose()
	{
		if (this._Disposed)
			return;

		this._Disposed = true;
		this.Closed?.Invoke(this, EventArgs.Empty);
	}

	private void IgnoreOperator(ColorSpace5 op)
	{
		this._PendingName = null;
	}
}
