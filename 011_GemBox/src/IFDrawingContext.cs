/*
 * Records every drawing call as one indented line of pseudo-code text in an output sink instead of
 * rendering anything, so a page's drawing sequence can be read or compared as text. Page and line
 * numbers are read from and written to a shared ReportState, while indentation is kept locally and
 * grows by two spaces on Push and shrinks on Pop, so nested drawing shows as deeper indentation.
 * Image requests go to the sink's image cache first. A small operator descriptor follows, which
 * gives fixed answers and checks that its operands are numeric.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

internal sealed class TextDrawingContext : RenderTarget
{
	/// <summary>
	/// The sink receives every logged line and the state supplies page and line numbers; both
	/// references are kept for the object's lifetime.
	/// </summary>
	public TextDrawingContext(IOutputSink output, ReportState state)
	{
		_output=output;
		_state=state;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ReportState _state;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly IOutputSink _output;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int _indentSize;

	/// <summary>
	/// Read from the shared state on every access, never cached here.
	/// </summary>
	public override int PageNumber => _state.GetPageNumber();

	/// <summary>
	/// Both get and set go straight to the shared state, so any other user of the same ReportState
	/// sees the change.
	/// </summary>
	public override int LineNumber
	{
		get =>_state.GetLineNumber();
		set => _state.SetLineNumber(value);
	}

	/// <summary>
	/// Nothing is buffered, because each call writes straight to the sink, so closing has no work
	/// to do.
	/// </summary>
	public override void Close()
	{}

	public override void Clear(BackgroundType color)
	{
		_output.Append(' ',_indentSize).Append(@"Clear(").Write(color,true).Append(')').AppendLine();
	}

	/// <summary>
	/// For example, at indent 0 this writes one line of the form DrawLine(color, begin, end), with
	/// each value formatted by the sink.
	/// </summary>
	public override void DrawLine(Bounds color, Vector2 baseLineBegin, Vector2 baseLineEnd)
	{
		_output.Append(' ', _indentSize)
			 .Append("DrawLine(")
			 .Write(color, true)
			 .Append(", ")
			 .Append(baseLineBegin)
			 .Append(", ")
			 .Append(baseLineEnd)
			 .Append(')')
			 .AppendLine();
	}

	public override void DrawRectangle(BackgroundType fillColor, Bounds lineColor, Bounds3 rectangle)
	{
		_output.Append(' ', _indentSize)
			.Append("DrawRectangle(")
			.Write(fillColor, true)
			.Append(", ")
			.Write(lineColor, true)
			.Append(", ")
			.Write(rectangle)
			.Append(')')
			.AppendLine();
	}

	/// <summary>
	/// Logged under the label RoundRectangle, with the corner radius written after the rectangle.
	/// </summary>
	public override void DrawRectangleWithBrush(BackgroundType fillColor, Bounds lineColor, Bounds3 rectangle, PageSize cornerRadius)
	{
		_output.Append(' ', _indentSize)
			.Append("RoundRectangle(")
			.Write(fillColor, true)
			.Append(", ")
			.Write(lineColor, true)
			.Append(", ")
			.Write(rectangle)
			.Append(", ")
			.Append("")
			.Append(cornerRadius)
			.Append(')')
			.AppendLine();
	}

	public override void DrawEllipse(BackgroundType fillColor, Bounds lineColor, Vector2 center, PageSize radii)
	{
		_output.Append(' ', _indentSize)
			.Append("DrawEllipse(")
			.Write(fillColor, true)
			.Append(", ")
			.Write(lineColor, true)
			.Append(", ")
			.Append("")
			.Append(center)
			.Append("")
			.Append(radii)
			.Append(')')
			.AppendLine();
	}

	/// <summary>
	/// Logged as DrawLines, with the points inside new[]{...}; two points give new[]{p0, p1}, and a
	/// null array gives empty braces.
	/// </summary>
	public override void DrawPolyline(Bounds lineColor, Vector2[] points)
	{
		_output.Append(' ', _indentSize)
			.Append("DrawLines(")
			.Write(lineColor, true)
			.Append(", ")
			.Append("new[]{");

		if(points != null)
		{
			for(int i=0;i<points.Length;i++)
			{
				if(i!=0)
					_output.Append(", ");
				_output.Append(points[i]);
			}
		}
		_output.AppendLine("})");
	}

	/// <summary>
	/// Points are written the same way as in DrawPolyline, and the fill rule is written by its enum
	/// name through ToString.
	/// </summary>
	public override void DrawPolygon(BackgroundType fillColor, Bounds lineColor, Vector2[] points, PathFillRule fillMode)
	{
		_output.Append(' ', _indentSize)
			.Append("DrawPolygon(")
			.Write(fillColor, true)
			.Append(", ")
			.Write(lineColor, true)
			.Append(", ")
			.Append("new[]{");

		if(points != null)
		{
			for(int i=0;i<points.Length;i++)
			{
				if(i!=0)
					_output.Append(", ");
				_output.Append(points[i]);
			}
		}
		_output.Append("}, ")
			.Append("")
			.Append(fillMode.ToString())
			.AppendLine("")
			;
	}

	public override void DrawArc(BackgroundType fillColor, Bounds lineColor, Bounds3 rectangle, double begin, double end)
	{
		_output.Append(' ', _indentSize)
			.Append("DrawArc(")
			.Write(fillColor, true)
			.Append(", ")
			.Write(lineColor, true)
			.Append(", ")
			.Write(rectangle)
			.Append(", ")
			.Append("")
			.Append(begin)
			.Append(", ")
			.Append("")
			.Append(end)
			.Append(')')
			.AppendLine();
	}

	public override void DrawPath(BackgroundType fillColor, Bounds lineColor, Geometry2 data)
	{
		_output.Append(' ', _indentSize)
			.Append("DrawPath(")
			.Write(fillColor, true)
			.Append(", ")
			.Write(lineColor, true)
			.Append(", ")
			.Write(data)
			.Append(')')
			.AppendLine();
	}

	/// <summary>
	/// Only the public DrawPath above is used for logging here; this core entry point refuses to
	/// run.
	/// </summary>
	private protected override void DrawPathCore(BackgroundType fillColor, Bounds lineColor, Geometry2 data)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// The glyph run is written together with its font, followed by the origin point.
	/// </summary>
	public override void DrawGlyphRun(GlyphPositions glyphRun, Vector2 origin)
	{
		_ = glyphRun.Font
			.GetTypeface()
			.GetFontSize(DefaultFontSize, out var fontSizePixels);

		_output.Append(' ', _indentSize)
			.Append("DrawGlyphRun(")
			.Write(glyphRun, glyphRun.Font, true)
			.Append(", ")
			.Append("")
			.Append(origin)
			.Append(')')
			.AppendLine();
	}

	/// <summary>
	/// Like the origin overload, but it writes the full transform matrix and the brush.
	/// </summary>
	public override void DrawGlyphRun(GlyphPositions glyphRun, Matrix3x2 transform, Bounds brush)
	{
		_ = glyphRun.Font
			.GetTypeface()
			.GetFontSize(DefaultFontSize, out var fontSizePixels);

		_output.Append(' ', _indentSize)
			.Append("DrawGlyphRun(")
			.Write(glyphRun, glyphRun.Font, true)
			.Append(", ")
			.Append("")
			.Append(transform)
			.Append(", ")
			.Write(brush, true)
			.Append(')')
			.AppendLine();
	}

	/// <summary>
	/// An EmbeddedImage2 is logged through its bitmap. Any other source is opened as a stream and
	/// logged through WriteStream.
	/// </summary>
	public override void DrawImage(IContentBox imageSource, Bounds3 rectangle)
	{
		if (imageSource is EmbeddedImage2 skBitmapImageSource)
		{
			_output.Append(' ', _indentSize)
				.Append("DrawImage(")
				.WriteBitmap(skBitmapImageSource.GetBitmap())
				.Append(", ")
				.Write(rectangle)
				.Append(')')
				.AppendLine();
		}
		else
		{
			_output.Append(' ', _indentSize)
				.Append("DrawImage(")
				.WriteStream(imageSource.OpenStream())
				.Append(", ")
				.Write(rectangle)
				.Append(')')
				.AppendLine();
		}
	}

	/// <summary>
	/// Logged under the label DrawGlow, with shadow colour, outline, bounds, offset and blur
	/// values.
	/// </summary>
	public override void DrawRectangleWithCornerRadii(BackgroundType shadowColor, Bounds outlineColor, Bounds3 bounds,
		double offsetX, double offsetY, double blurX, double blurY)
	{
		_output.Append(' ', _indentSize)
			.Append("DrawGlow(")
			.Write(shadowColor, true)
			.Append(", ")
			.Write(outlineColor, true)
			.Append(", ")
			.Write(bounds)
			.Append(", ")
			.Append("")
			.Append(offsetX)
			.Append(", ")
			.Append("")
			.Append(blurX)
			.Append(", ")
			.Append("")
			.Append(blurY)
			.Append(", ")
			.Append(')')
			.AppendLine();
	}

	/// <summary>
	/// With no arguments, this logs the Normal blend mode and a null mask.
	/// </summary>
	public override void PushLayer(BlendMode4 opacity = BlendMode4.Normal, LayerMask bounds = null)
	{
		_output.Append(' ', _indentSize)
			.Append("PushLayer(")
			.Append("")
			.Append(opacity)
			.Append(", ")
			.Write(bounds, true)
			.Append(", ")
			.Append(')')
			.AppendLine();
	}

	public override void PopLayer()
	{
		_output.Append(' ', _indentSize)
			.Append("PopLayer()")
			.AppendLine();
	}

	#region Draw Pushpop

	/// <summary>
	/// The Push line is written at the current indent before the indent grows. For example, at
	/// indent 0 Push appears at column 0, and the next DrawLine appears after two spaces until the
	/// matching Pop.
	/// </summary>
	public override void Push()
	{
		_output.Append(' ', _indentSize).AppendLine("Push()");

		_indentSize+=2;
	}

	/// <summary>
	/// The indent shrinks before writing, so each Pop line lines up with its Push.
	/// </summary>
	public override void Pop()
	{
		_indentSize-=2;
		_output.Append(' ', _indentSize).AppendLine("Pop()");
	}

	public override void PrependTransform(Matrix3x2 transform)
	{
		_output.Append(' ', _indentSize)
			.Append("PrependTransform(")
			.Write(transform)
			.Append(')')
			.AppendLine();
	}

	#endregion Draw Pushpop

	#region Clip

	public override void IntersectClip(Bounds3 rectangle)
	{
		_output.Append(' ', _indentSize)
			.Append("IntersectClip(")
			.Write(rectangle)
			.Append(')')
			.AppendLine();
	}

	public override void IntersectClip(Geometry2 geometry)
	{
		_output.Append(' ', _indentSize)
			.Append("IntersectClip(")
			.Write(geometry)
			.Append(')')
			.AppendLine();
	}

	/// <summary>
	/// A manual enumerator is used so the loop knows whether another item follows before it writes
	/// a separator. Each item starts with '{' at two extra spaces. Every item except the last ends
	/// with a comma and a newline, and the last ends with '}'. An empty sequence gives only the
	/// opening and closing lines.
	/// </summary>
	public override void IntersectClip(IEnumerable<(GlyphPositions TextObject, Matrix3x2 Transform)> textObjects)
	{
		_output.Append(' ', _indentSize).AppendLine("IntersectClip(");

		var enumerator = textObjects.GetEnumerator();
		var moveNext = enumerator.MoveNext();

		while (moveNext)
		{
			var (textObject, transform) = enumerator.Current;

			_ = textObject.Font
				.GetTypeface()
				.GetFontSize(DefaultFontSize, out var fontSizePixels);

			_output.Append(' ', _indentSize+2)
				.Append('{')
				.Write(textObject, textObject.Font, true)
				.Append(',').Append(' ')
				.Append("")
				.Append(transform)
				;

			if ((moveNext = enumerator.MoveNext()))
				_output.AppendLine(",");
			else
				_output.Append('}').AppendLine();
		}

		_output.Append(' ', _indentSize).Append(')').AppendLine();
	}

	#endregion Clip

	#region Hyperlink

	/// <summary>
	/// Writes the uri, the internal flag, the page number and the location in that order.
	/// </summary>
	public override void BeginHyperlink(string uri, bool isInternal, int pageNumber, string location)
	{
		_output.Append(' ', _indentSize)
			.Append("BeginHyperlink(")
			.Append('\"')
			.Append(uri)
			.Append(", ")
			.Append("")
			.Append(isInternal)
			.Append(", ")
			.Append("")
			.Append(pageNumber)
			.Append(", ")
			.Append("")
			.Append(location)
			.Append(')')
			.AppendLine();
	}

	public override void EndHyperlink(Bounds3 shapeBounds)
	{
		_output.Append(' ', _indentSize)
			.Append("EndHyperlink(")
			.Write(shapeBounds)
			.Append(')')
			.AppendLine();
	}

	#endregion Hyperlink

	#region Signature

	/// <summary>
	/// No annotation is ever treated as a signature here.
	/// </summary>
	public override bool IsSignatureAnnotation(object info)
	{
		return false;
	}

	/// <summary>
	/// Returns this same context, so any signature drawing goes into the same output at the current
	/// indent.
	/// </summary>
	public override RenderTarget CreateSignatureDrawingContext(Bounds3 shapeBounds)
	{
		return this;
	}

	public override object SignatureDetached => null;

	#endregion Signature

	#region Bookmark

	/// <summary>
	/// With both flags false, no bookmarks come from headings or document bookmarks, so only
	/// explicit AddBookmark calls appear in the output.
	/// </summary>
	public override bool CreateBookmarksUsingHeadings => false;

	public override bool CreateBookmarksUsingBookmarks => false;

	public override void AddBookmark(int level, string name)
	{
		_output.Append(' ', _indentSize)
			.Append("AddBookmark(")
			.Append("")
			.Append(level)
			.Append(", ")
			.Append("\"")
			.Append(name)
			.Append(')')
			.AppendLine();
	}

	#endregion Bookmark

	#region Image

	/// <summary>
	/// The sink's image cache is tried first. On a miss, a Stream blob has its format detected:
	/// WMF, EMF and SVG give null, and any other stream is wrapped in an EncodedImageSource tagged
	/// as PNG. A null blob or any other type also gives null.
	/// </summary>
	public override IContentBox GetImageSource(object blob)
	{
		if (_output.GetImageCache().TryGetImageSource(blob, out var imageSource))
			return imageSource;
		else if (blob is Stream stream)
		{
			var format = AlphaDetector.Detect(stream, out _);
			return format == ImageFormat2.Wmf || format == ImageFormat2.Emf || format == ImageFormat2.Svg ? null : new EncodedImageSource(stream, stream, ImageFormat3.Png, stream, default(Padding), 0);
		}
		else
			return null;
	}

	/// <summary>
	/// Creation is delegated to the image cache together with the shared state. On failure both the
	/// out value and the result are null. On success the caller gets the image source and a render
	/// target from that source.
	/// </summary>
	protected override RenderTarget CreateImageSourceCore(object blob, PageSize dpi, out IContentBox imageSource)
	{
		if (!_output.GetImageCache().TryCreateImageSource(blob, dpi, _state, out var bitmapImageSource))
		{
			imageSource = null;
			return null;
		}

		imageSource = bitmapImageSource;
		return bitmapImageSource.CreateRenderTarget();
	}

	/// <summary>
	/// The value is written as it is, with no quoting or escaping.
	/// </summary>
	public override void WriteComment(string value)
	{
		_output.Append(' ', _indentSize)
			.Append("WriteComment(")
			.Append(value)
			.Append(')')
			.AppendLine();
	}

	#endregion Image
}

/// <summary>
/// An operator descriptor whose category, graphics state and operator code are constants, and which
/// works only with numeric operands.
/// </summary>
internal sealed class FunctionBase : ColorFunctionBase
{
	public ColorSpace5 Category()
	{
		return ColorSpace5.M;
	}

	public GraphicsState DefaultGraphicsState()
	{
		return GraphicsState.GeneralGraphicsState;
	}

	public int OperatorCode()
	{
		return 135;
	}

	/// <summary>
	/// The first operand is cast to NumericValue, so an operand of any other type throws
	/// InvalidCastException instead of being written.
	/// </summary>
	public void WriteFirstArgument(ContentOperandList b, OperandSink c)
	{
		c.WriteNumber(((NumericValue)b[0]).GetDouble());
	}

	/// <summary>
	/// The check is delegated to OperatorFactory and requires number operands, the same kind that
	/// WriteFirstArgument's cast needs.
	/// </summary>
	public ErrorInfo Evaluate(ContentOperandList b)
	{
		return OperatorFactory.CheckOperands(this, b, ValueKind.Number);
	}
}
