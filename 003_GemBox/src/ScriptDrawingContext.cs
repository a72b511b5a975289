/*
 * Drawing context that renders nothing: each drawing, clip, layer, hyperlink, bookmark and comment
 * call becomes one text entry written to a ContentWriter3, prefixed by spaces for the current
 * nesting depth. Most entries share one shape: the indent, a label from StringTable, the arguments
 * joined by one shared separator label, a closing ')', then qls(). Push and Pop change the indent,
 * so the output nests the way the calls do. Page and line numbers come from the PageCursor, and
 * image sources are looked up or created through the writer's qlp() object.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System;

sealed internal class ScriptDrawingContext : DrawingContext2
{
	#region Implementation
	/// <summary>
	/// Supplies the page and line numbers, and is passed on when an image source is created.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PageCursor pageCursor;
	/// <summary>
	/// Receives every entry; this class only appends to it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ContentWriter3 writer;
	/// <summary>
	/// Number of spaces placed before each entry; only Push and Pop change it, two at a time.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int indent;
	public ScriptDrawingContext(ContentWriter3 a, PageCursor b)
	{
		this.writer = a;
		this.pageCursor = b;
	}
	public override int PageNumber => this.pageCursor.bmqj();
	/// <summary>
	/// Both get and set go through the page cursor, so the line number is held there and not in
	/// this object.
	/// </summary>
	public override int LineNumber { get => this.pageCursor.bmql(); set => this.pageCursor.bmqm(value); }
	/// <summary>
	/// Writes nothing and leaves the writer open.
	/// </summary>
	public override void Close()
	{
	}
	public override void Clear(Brush3 brush)
	{
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535387042)).qlu(brush, true).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void DrawLine(Pen pen, System.Numerics.Vector2 point0, System.Numerics.Vector2 point1)
	{
		// The two endpoints follow the pen in call order, each preceded by the separator label.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535387061)).qlu(pen, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(in point0).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(in point1).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void DrawRectangle(Brush3 brush, Pen pen, ClipRegion rectangle)
	{
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535387013)).qlu(brush, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(pen, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(in rectangle).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void DrawRoundRect(Brush3 brush, Pen pen, ClipRegion rectangle, ImageSize radius)
	{
		// The radius is written after its own label, following the rectangle.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535387040)).qlu(brush, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(pen, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(in rectangle).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386228)).__nde552da7cee9b7b2857f11da(in radius).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void DrawEllipse(Brush3 brush, Pen pen, System.Numerics.Vector2 center, ImageSize size)
	{
		// The center and the size are each written after their own label.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386182)).qlu(brush, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(pen, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386195)).__nde552da7cee9b7b2857f11da(in center).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386228)).__nde552da7cee9b7b2857f11da(in size).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void __nfef7fb2cd2e9cf209115342b(Pen pen, System.Numerics.Vector2[] points)
	{
		// Writes the pen, then an opening label for the point list.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386149)).qlu(pen, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386161));
		// A null array writes no points, but the opening and closing labels are still written.
		if (points != null)
		{
			for (int i = 0; i < points.Length; i++)
			{
				// The separator goes only between points, so three points give p0, separator, p1,
				// separator, p2.
				if (i > 0)
				{
					writer.__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664));
				}

				writer.__nde552da7cee9b7b2857f11da(in points[i]);
			}
		}

		// This entry ends with a closing label passed to qls instead of ')'.
		writer.qls(StringTable.GetLabel(-535386114));
	}
	public override void DrawPolygon(Brush3 brush, Pen pen, System.Numerics.Vector2[] points, FillRule3 fillMode)
	{
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386121)).qlu(brush, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(pen, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386161));
		if (points != null)
		{
			for (int i = 0; i < points.Length; i++)
			{
				if (i > 0)
				{
					writer.__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664));
				}

				writer.__nde552da7cee9b7b2857f11da(in points[i]);
			}
		}

		// The fill rule is written as its enum name, after the point list's closing label and a
		// label of its own.
		writer.__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386342)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535387338)).__nde552da7cee9b7b2857f11da(fillMode.ToString()).qls(StringTable.GetLabel(-535621368));
	}
	public override void DrawRoundedRectangle(Brush3 brush, Pen pen, ClipRegion rectangle, double startAngle, double sweepAngle)
	{
		// Both angles are written after their own labels, following the rectangle.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386348)).qlu(brush, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(pen, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(in rectangle).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386365)).__nde552da7cee9b7b2857f11da(in startAngle).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386315)).__nde552da7cee9b7b2857f11da(in sweepAngle).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void DrawPath(Brush3 brush, Pen pen, PathGeometry path)
	{
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386330)).qlu(brush, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(pen, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(path).__nde552da7cee9b7b2857f11da(')').qls();
	}
	/// <summary>
	/// DrawPath is overridden to write the path itself, and any call that reaches this core hook
	/// throws NotSupportedException.
	/// </summary>
	private protected override void DrawPathCore(Brush3 brush, Pen pen, PathGeometry path)
	{
		throw new System.NotSupportedException();
	}
	public override void DrawGlyphRun(GlyphRun3 gr, System.Numerics.Vector2 originVector)
	{
		gr.Owner.oxl().ceap(deml, out double fontEmSize);
		// The run is written together with its owner, then the origin after its own label.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386282)).qlu(gr, gr.Owner, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386246)).__nde552da7cee9b7b2857f11da(in originVector).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void DrawGlyphRun(GlyphRun3 gr, System.Numerics.Matrix3x2 substitution, Pen pen)
	{
		gr.Owner.oxl().ceap(deml, out double fontEmSize);
		// This overload writes the transform matrix and the pen where the other one writes an
		// origin.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386282)).qlu(gr, gr.Owner, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386264)).__nde552da7cee9b7b2857f11da<System.Numerics.Matrix3x2>(substitution).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(pen, true).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void DrawImage(ImageSource imgSrc, ClipRegion rectangle)
	{
		// A CachedImage is written by its bnrx() value through qlt; any other source is written by
		// the value of its __nccf6b25b4385b0fe88954e46() member.
		if (imgSrc is CachedImage imgSrcPdf)
		{
			writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386467)).qlt(imgSrcPdf.bnrx()).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(in rectangle).__nde552da7cee9b7b2857f11da(')').qls();
		}
		else
		{
			writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386467)).__nac89cf7468fbd578bdffed49(imgSrc.__nccf6b25b4385b0fe88954e46()).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(in rectangle).__nde552da7cee9b7b2857f11da(')').qls();
		}
	}
	public override void DrawRectangleWithCorners(Brush3 brush, Pen pen, ClipRegion rectangle, double offset, double length, double startArrowScale, double endArrowScale)
	{
		// The offset, the start scale and the end scale are each written after their own label.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386482)).qlu(brush, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(pen, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(in rectangle).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386365)).__nde552da7cee9b7b2857f11da(in offset).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386446)).__nde552da7cee9b7b2857f11da(in startArrowScale).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386458)).__nde552da7cee9b7b2857f11da(in endArrowScale).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void PushLayer(BlendMode3 blendMode = BlendMode3.Normal, LayerFilter clipRectangle = null)
	{
		// With the defaults, BlendMode3.Normal and a null filter are written, and qlu receives the
		// filter with the same true flag it gets for brushes and pens.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386424)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386375)).__nde552da7cee9b7b2857f11da<BlendMode3>(blendMode).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).qlu(clipRectangle, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void PopLayer()
	{
		// Writes only the label; pushing and popping layers does not change the indent.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386390)).qls();
	}
	public override void Push()
	{
		// The opening label is written at the old depth, and later entries move two spaces right.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).qls(StringTable.GetLabel(-535386597));
		indent += 2;
	}
	public override void Pop()
	{
		// The indent drops before writing, so the closing label lines up with its Push; Push and
		// Pop calls must stay balanced or later entries shift.
		indent -= 2;
		writer.__nde552da7cee9b7b2857f11da(' ', indent).qls(StringTable.GetLabel(-535386616));
	}
	public override void PrependTransform(System.Numerics.Matrix3x2 transform)
	{
		// The matrix is written whole; this context keeps no transform of its own.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386620)).qlu(in transform).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void IntersectClip(ClipRegion clipRectangle)
	{
		// The rectangle, path and glyph-run forms share one clip label; only the argument differs.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386580)).qlu(in clipRectangle).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void IntersectClip(PathGeometry path)
	{
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386580)).qlu(path).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void IntersectClip(System.Collections.Generic.IEnumerable<System.ValueTuple<GlyphRun3, System.Numerics.Matrix3x2>> glyphRuns)
	{
		// The glyph-run form spans several entries: a header with the label, one entry per run
		// indented two more spaces, and a closing ')' entry; an empty sequence gives just the
		// header and the ')' entry.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).qls(StringTable.GetLabel(-535386580));
		// A null sequence throws NullReferenceException here.
		IEnumerator<System.ValueTuple<GlyphRun3, System.Numerics.Matrix3x2>> enumerator = glyphRuns.GetEnumerator();
		bool hasNext = enumerator.MoveNext();
		while (hasNext)
		{
			var (gr, substitution) = enumerator.Current;
			gr.Owner.oxl().ceap(deml, out double fontEmSize);
			writer.__nde552da7cee9b7b2857f11da(' ', indent + 2).__nde552da7cee9b7b2857f11da('{').qlu(gr, gr.Owner, true).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386264)).__nde552da7cee9b7b2857f11da<System.Numerics.Matrix3x2>(substitution);
			// Reading one step ahead shows whether the current run is the last: earlier runs end
			// with a label passed to qls, and the last one ends with '}'.
			hasNext = enumerator.MoveNext();
			if (hasNext)
			{
				writer.qls(StringTable.GetLabel(-535386543));
			}
			else
			{
				writer.__nde552da7cee9b7b2857f11da('}').qls();
			}
		}
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void BeginHyperlink(string url, bool anchored, int page, string name)
	{
		// Writes the url, the anchored flag, the page and the name, in that order, each after its
		// own label.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386550)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386512)).__nde552da7cee9b7b2857f11da(url).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386516)).__nde552da7cee9b7b2857f11da<bool>(anchored).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535385702)).__nde552da7cee9b7b2857f11da(page).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535385706)).__nde552da7cee9b7b2857f11da(name).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override void EndHyperlink(ClipRegion rectangle)
	{
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535385721)).qlu(in rectangle).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override bool IsSignatureAnnotation(object element)
	{
		// No element is treated as a signature annotation here.
		return false;
	}
	public override DrawingContext2 CreateSignatureDrawingContext(ClipRegion rectangle)
	{
		// Signature content is traced into this same output at the current indent.
		return this;
	}
	public override object SignatureDetached => null;
	/// <summary>
	/// Bookmarks are not generated from headings or from bookmarks, yet AddBookmark still writes an
	/// entry whenever it is called.
	/// </summary>
	public override bool CreateBookmarksUsingHeadings => false;
	public override bool CreateBookmarksUsingBookmarks => false;
	public override void AddBookmark(int level, string header)
	{
		// Writes the level, then the header text, each after its own label.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535385685)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535385634)).__nde552da7cee9b7b2857f11da(level).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535621664)).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535386656)).__nde552da7cee9b7b2857f11da(header).__nde552da7cee9b7b2857f11da(')').qls();
	}
	public override ImageSource GetImageSource(object imageSourceData)
	{
		// A hit in the writer's qlp() object is returned before the type of the data is checked.
		if (writer.qlp().__n467e9e34a37def34ea95aad5(imageSourceData, out CachedImage imageSourcePdf))
		{
			return imageSourcePdf;
		}

		// Anything that is neither a cached hit nor a Stream yields null.
		if (!(imageSourceData is System.IO.Stream stream))
		{
			return null;
		}

		ImageFormat format = ChartModel.aulr(stream, out string formatName);
		// Streams detected as WMF, EMF or SWF give no image source; every other stream is wrapped
		// in an EncodedImage.
		if (format == ImageFormat.Wmf || format == ImageFormat.Emf || format == ImageFormat.Swf)
		{
			return null;
		}

		return new EncodedImage(stream, stream, ImageCodec.Png, stream, default(ClipPath), 0d);
	}
	protected override DrawingContext2 CreateImageSourceCore(object imageSourceData, ImageSize pieSector, out ImageSource imageSource)
	{
		// On failure, both the out value and the returned context are null.
		if (!writer.qlp().__n853f3e6d68569ce819bbae4f(imageSourceData, pieSector, pageCursor, out CachedImage imageSourcePdf))
		{
			imageSource = null;
			return null;
		}

		imageSource = imageSourcePdf;
		// The caller draws the image's content through the context the cached image supplies, not
		// through this one.
		return imageSourcePdf.bnrz();
	}
	public override void WriteComment(string commentText)
	{
		// The comment text is written as given, between the label and ')'.
		writer.__nde552da7cee9b7b2857f11da(' ', indent).__nde552da7cee9b7b2857f11da(StringTable.GetLabel(-535385653)).__nde552da7cee9b7b2857f11da(commentText).__nde552da7cee9b7b2857f11da(')').qls();
	}
	#endregion
}
