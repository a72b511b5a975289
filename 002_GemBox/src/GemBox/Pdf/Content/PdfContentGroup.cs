using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

/// <summary>
/// Represents a page content group.
/// </summary>
public class PdfContentGroup : PdfVisualContentElement
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly PdfContentElementCollection elements;

	internal PdfContentGroup(PdfContentElementCollection parent, TextAppearance appearance) : base(parent, appearance) =>
		this.elements = new PdfContentElementCollection(this);

	/// <summary>
	/// Every existing child is removed before the renderer opens, so drawing starts from an empty
	/// group. OpenWriter appends to the current children instead.
	/// </summary>
	internal DrawingContext3 ResetAndOpenWriter()
	{
		this.Elements.Clear();
		return new PdfContentRenderer(this, null, default(PdfALevel?));
	}

	internal DrawingContext3 OpenWriter() => new PdfContentRenderer(this, null, default(PdfALevel?));

	/// <inheritdoc/>
	public override PdfContentElementType ElementType => PdfContentElementType.Group;

	/// <inheritdoc/>
	public override PdfQuad Bounds
	{
		get
		{
			// Start from the opposite extremes so that the first visual child always sets all four
			// edges. Example: children spanning x 10..20 and x 5..15 give left 5 and right 20.
			var left = double.MaxValue;
			var bottom = double.MaxValue;
			var right = double.MinValue;
			var top = double.MinValue;

			// Non-visual children are skipped; only visual elements contribute to the bounding
			// box.
			foreach (var item in this.Elements)
			{
				if (item.IsVisualContent())
				{
					var quad = ((PdfVisualContentElement)item).Bounds;
					// Each child's bounds are mapped through this group's own matrix, so the
					// result is in the coordinate space that contains the group, not in the
					// group's inner space.
					this.TransformMatrix.Transform(ref quad);

					var itemLeft = quad.Left;
					var itemBottom = quad.Bottom;
					var itemRight = quad.Right;
					var itemTop = quad.Top;

					if (itemLeft < left)
						left = itemLeft;
					if (itemBottom < bottom)
						bottom = itemBottom;
					if (itemRight > right)
						right = itemRight;
					if (itemTop > top)
						top = itemTop;
				}
			}

			// No visual child was found, so left is still its initial sentinel and the group has
			// no bounds. The default quad is returned instead of an inverted box with MaxValue and
			// MinValue corners.
			if (left == double.MaxValue)
				return default;

			return new PdfQuad(
				new PdfPoint(left, bottom),
				new PdfPoint(right, bottom),
				new PdfPoint(right, top),
				new PdfPoint(left, top));
		}
	}

	/// <summary>
	/// Gets the <see cref="PdfContentGroup"/>'s ordered collection of <see cref="PdfContentElement"/> items.
	/// </summary>
	/// <value>The <see cref="PdfContentGroup"/>'s ordered collection of <see cref="PdfContentElement"/> items.</value>
	public PdfContentElementCollection Elements => this.elements;

	/// <summary>
	/// Gets all the textual content from all of the <see cref="PdfContentElementCollection"/>'s elements.
	/// </summary>
	/// <returns>All the textual content from all of the <see cref="PdfContentElementCollection"/>'s elements.</returns>
	public PdfText GetText() => this.GetText(PdfTextOptions.Default);

	/// <summary>
	/// Gets all the textual content from all of the <see cref="PdfContentElementCollection"/>'s elements using the specified <paramref name="options"/>.
	/// </summary>
	/// <param name="options">The <see cref="PdfTextOptions"/> instance that hold text extraction options.</param>
	/// <returns>All the textual content from all of the <see cref="PdfContentElementCollection"/>'s elements using the specified <paramref name="options"/>.</returns>
	public PdfText GetText(PdfTextOptions options) =>
		new PdfText(this.ownerPdfObject.OwnerDocument, this.Elements.All(false), this.GetTransform(), this.TransformMatrix, options
			?? throw new ArgumentNullException(StringTable.ResolveString(1898141606)));

	/// <summary>
	/// A group reports no clipping scope of its own.
	/// </summary>
	internal override ApplyScope GetClipContext() => ApplyScope.None;

	internal override void SetGraphicsState(TextAppearance value)
	{
		// The base state is set first, then resolved, so children receive the group's fully
		// resolved graphics state rather than the raw value.
		base.SetGraphicsState(value);
		GraphicsStateExtensions.ResolveState(this);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetGraphicsState(value),
			this.GraphicsState);
	}

	internal override void SetContentTag(FillColorState value)
	{
		base.SetContentTag(value);

		// Children receive the group's resolved fill state, not the raw argument. The other
		// resolving setters below follow the same pattern.
		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetContentTag(value),
			GraphicsStateExtensions.ResolveFillState(this));
	}

	internal override bool GetVisible() => base.GetVisible();

	internal override void SetVisible(bool value)
	{
		base.SetVisible(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetVisible(value),
			value);
	}

	internal override PdfColor GetStrokeColor() => base.GetStrokeColor();

	internal override void SetStrokeColor(PdfColor value)
	{
		base.SetStrokeColor(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetStrokeColor(value),
			value);
	}

	internal override double GetStrokeOpacity() => base.GetStrokeOpacity();

	internal override void SetStrokeOpacity(double value)
	{
		base.SetStrokeOpacity(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetStrokeOpacity(value),
			value);
	}

	internal override PdfFillRule GetFillRule() => base.GetFillRule();

	internal override void SetFillRule(PdfFillRule value)
	{
		base.SetFillRule(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetFillRule(value),
			value);
	}

	internal override void SetStrokeStyle(StrokeStyle3 value)
	{
		base.SetStrokeStyle(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetStrokeStyle(value),
			GraphicsStateExtensions.ResolveStrokeState(this));
	}

	internal override bool GetStrokeEnabled() => base.GetStrokeEnabled();

	internal override void SetStrokeEnabled(bool value)
	{
		base.SetStrokeEnabled(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetStrokeEnabled(value),
			value);
	}

	internal override PdfColor GetFillColor() => base.GetFillColor();

	internal override void SetFillColor(PdfColor value)
	{
		base.SetFillColor(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetFillColor(value),
			value);
	}

	internal override double GetMiterLimit() => base.GetMiterLimit();

	internal override void SetMiterLimit(double value)
	{
		base.SetMiterLimit(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetMiterLimit(value),
			value);
	}

	internal override double GetLineWidth() => base.GetLineWidth();

	internal override void SetLineWidth(double value)
	{
		base.SetLineWidth(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetLineWidth(value),
			value);
	}

	internal override PdfLineCap GetLineCap() => base.GetLineCap();

	internal override void SetLineCap(PdfLineCap value)
	{
		base.SetLineCap(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetLineCap(value),
			value);
	}

	internal override PdfLineJoin GetLineJoin() => base.GetLineJoin();

	internal override void SetLineJoin(PdfLineJoin value)
	{
		base.SetLineJoin(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetLineJoin(value),
			value);
	}

	internal override double GetFlatness() => base.GetFlatness();

	internal override void SetFlatness(double value)
	{
		base.SetFlatness(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetFlatness(value),
			value);
	}

	internal override PdfLineDashPattern GetDashPattern() => base.GetDashPattern();

	internal override void SetDashPattern(PdfLineDashPattern value)
	{
		base.SetDashPattern(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetDashPattern(value),
			value);
	}

	internal override bool GetStrokeOverprint() => base.GetStrokeOverprint();

	internal override void SetStrokeOverprint(bool value)
	{
		base.SetStrokeOverprint(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetStrokeOverprint(value),
			value);
	}

	internal override void SetTextState(TextState value)
	{
		base.SetTextState(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetTextState(value),
			GraphicsStateExtensions.ResolveTextState(this));
	}

	internal override bool GetRenderFlag() => base.GetRenderFlag();

	internal override void SetRenderFlag(bool value)
	{
		base.SetRenderFlag(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetRenderFlag(value),
			value);
	}

	internal override bool GetFillEnabled() => base.GetFillEnabled();

	internal override void SetFillEnabled(bool value)
	{
		base.SetFillEnabled(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetFillEnabled(value),
			value);
	}

	internal override bool GetFillOverprint() => base.GetFillOverprint();

	internal override void SetFillOverprint(bool value)
	{
		base.SetFillOverprint(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetFillOverprint(value),
			value);
	}

	internal override void SetBasicFont(PdfBasicFont font, double size)
	{
		base.SetBasicFont(font, size);

		// Font and size travel together as one pair so that a single broadcast can pass both
		// values to each child.
		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetBasicFont(value.Key, value.Value),
			value: new KeyValuePair<PdfBasicFont, double>(font, size));
	}

	internal override double GetFontSize() => base.GetFontSize();

	internal override void SetFontSize(double value)
	{
		base.SetFontSize(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetFontSize(value),
			value);
	}

	internal override double GetCharacterSpacing() => base.GetCharacterSpacing();

	internal override void SetCharacterSpacing(double value)
	{
		base.SetCharacterSpacing(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetCharacterSpacing(value),
			value);
	}

	internal override double GetWordSpacing() => base.GetWordSpacing();

	internal override void SetWordSpacing(double value)
	{
		base.SetWordSpacing(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetWordSpacing(value),
			value);
	}

	internal override double GetHorizontalScaling() => base.GetHorizontalScaling();

	internal override void SetHorizontalScaling(double value)
	{
		base.SetHorizontalScaling(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetHorizontalScaling(value),
			value);
	}

	internal override double GetLeading() => base.GetLeading();

	internal override void SetLeading(double value)
	{
		base.SetLeading(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetLeading(value),
			value);
	}

	internal override bool GetTextFlag() => base.GetTextFlag();

	internal override void SetTextFlag(bool value)
	{
		base.SetTextFlag(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetTextFlag(value),
			value);
	}

	internal override bool GetTextFlagEnabled() => base.GetTextFlagEnabled();

	internal override void SetTextFlagEnabled(bool value)
	{
		base.SetTextFlagEnabled(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetTextFlagEnabled(value),
			value);
	}

	internal override PdfFillRule GetTextFillRule() => base.GetTextFillRule();

	internal override void SetTextFillRule(PdfFillRule value)
	{
		base.SetTextFillRule(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetTextFillRule(value),
			value);
	}

	internal override void SetTextRenderMode(ExtGState value)
	{
		base.SetTextRenderMode(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetTextRenderMode(value),
			GraphicsStateExtensions.ResolveTransparencyState(this));
	}

	internal override PdfObjectKey GetTextMatrix() => base.GetTextMatrix();

	internal override void SetTextMatrix(PdfObjectKey value)
	{
		base.SetTextMatrix(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetTextMatrix(value),
			value);
	}

	internal override PdfBasicObject GetColorSpaceObject() => base.GetColorSpaceObject();

	internal override void SetColorSpaceObject(PdfBasicObject value)
	{
		base.SetColorSpaceObject(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetColorSpaceObject(value),
			value);
	}

	internal override PdfBasicObject GetPatternObject() => base.GetPatternObject();

	internal override void SetPatternObject(PdfBasicObject value)
	{
		base.SetPatternObject(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetPatternObject(value),
			value);
	}

	internal override bool GetObjectFlag() => base.GetObjectFlag();

	internal override void SetObjectFlag(bool value)
	{
		base.SetObjectFlag(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetObjectFlag(value),
			value);
	}

	internal override PdfName GetResourceName() => base.GetResourceName();

	internal override void SetResourceName(PdfName value)
	{
		base.SetResourceName(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetResourceName(value),
			value);
	}

	internal override void SetGraphicsMode(BorderStyle value)
	{
		base.SetGraphicsMode(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetGraphicsMode(value),
			GraphicsStateExtensions.ResolveRenderingState(this));
	}

	internal override bool GetImageFlag() => base.GetImageFlag();

	internal override void SetImageFlag(bool value)
	{
		base.SetImageFlag(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetImageFlag(value),
			value);
	}

	internal override bool GetInterpolateFlag() => base.GetInterpolateFlag();

	internal override void SetInterpolateFlag(bool value)
	{
		base.SetInterpolateFlag(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetInterpolateFlag(value),
			value);
	}

	internal override int GetSampleCount() => base.GetSampleCount();

	internal override void SetSampleCount(int value)
	{
		base.SetSampleCount(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetSampleCount(value),
			value);
	}

	internal override PdfBasicObject GetMaskObject() => base.GetMaskObject();

	internal override void SetMaskObject(PdfBasicObject value)
	{
		base.SetMaskObject(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetMaskObject(value),
			value);
	}

	internal override PdfBasicObject GetDecodeObject() => base.GetDecodeObject();

	internal override void SetDecodeObject(PdfBasicObject value)
	{
		base.SetDecodeObject(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetDecodeObject(value),
			value);
	}

	internal override PdfBasicObject GetSMaskObject() => base.GetSMaskObject();

	internal override void SetSMaskObject(PdfBasicObject value)
	{
		base.SetSMaskObject(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetSMaskObject(value),
			value);
	}

	internal override PdfBasicObject GetFilterObject() => base.GetFilterObject();

	internal override void SetFilterObject(PdfBasicObject value)
	{
		base.SetFilterObject(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetFilterObject(value),
			value);
	}

	internal override PdfPoint? GetOriginPoint() => base.GetOriginPoint();

	internal override void SetOriginPoint(PdfPoint? value)
	{
		base.SetOriginPoint(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetOriginPoint(value),
			value);
	}

	internal override double GetOriginX() => base.GetOriginX();

	internal override void SetOriginX(double value)
	{
		base.SetOriginX(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetOriginX(value),
			value);
	}

	internal override double GetOriginY() => base.GetOriginY();

	internal override void SetOriginY(double value)
	{
		base.SetOriginY(value);

		this.Broadcast(
			elementBroadcast: static (element, value) => element.SetOriginY(value),
			value);
	}

	private PdfMatrix GetTransform()
	{
		// The page is found by reference equality with its content. A group that is not a page's
		// content, or one without a document, gets the identity matrix.
		var page = this.ownerPdfObject.OwnerDocument?.Pages.FirstOrDefault((page) => ReferenceEquals(page.Content, this));
		return page?.Transform ?? PdfMatrix.Identity;
	}

	internal IEnumerable<(TVisualElement Element, PdfQuad Bounds)> EnumerateVisuals<TVisualElement>(
		PdfMatrix transform, bool respectVisibility, PdfContentElementType[] allowedElementTypes) where TVisualElement : PdfVisualContentElement
	{
		var enumerator = this.Elements.All(transform, respectVisibility).GetEnumerator();

		while (enumerator.MoveNext())
		{
			// An empty or null type filter allows every element of the requested type. Otherwise
			// the element type must appear in the array.
			if (enumerator.Current is TVisualElement visualElement &&
				(allowedElementTypes is not { Length: > 0 } || Array.IndexOf(allowedElementTypes, visualElement.ElementType) >= 0))
			{
				var quad = visualElement.Bounds;
				// The transform accumulated by the enumerator for the current depth maps each
				// bound into the outer space of the traversal.
				enumerator.Transform.Transform(ref quad);
				yield return (visualElement, quad);
			}
		}
	}

	internal PdfPathContent DrawQuads(IEnumerable<PdfQuad> quads)
	{
		return this.Elements.Add().CreateStrokedPath(quads, PathPaintMode.Stroke);
	}

	internal PdfPathContent CreateStrokedPath(IEnumerable<PdfQuad> quads, PathPaintMode paintType)
	{
		// Lists take the indexed overload, which sizes the subpath list up front.
		if (quads is IList<PdfQuad> quadsList)
			return this.CreateStrokedPath(quadsList, paintType);

		var subpaths = new List<PdfSubpath>();

		foreach (var quad in quads)
		{
			// Each quad becomes one closed subpath of four corners. The filled variants instead
			// repeat Corner0 as an explicit fifth point with the closed flag false.
			subpaths.Add(new PdfSubpath(
				quad.Corner0, true, quad.Corner1, quad.Corner2, quad.Corner3));
		}

		return this.Elements.AddPath(subpaths, paintType);
	}

	internal PdfPathContent CreateStrokedPath(IList<PdfQuad> quads, PathPaintMode paintType)
	{
		var subpaths = new List<PdfSubpath>(quads.Count);

		for (int i = 0, count = quads.Count; i < count; i++)
		{
			var quad = quads[i];
			subpaths.Add(new PdfSubpath(
				quad.Corner0, true, quad.Corner1, quad.Corner2, quad.Corner3));
		}

		return this.Elements.AddPath(subpaths, paintType);
	}

	internal PdfPathContent CreateFilledPath(IList<PdfQuad> quads, PathPaintMode paintType)
	{
		var subpaths = new List<PdfSubpath>(quads.Count);

		for (int i = 0, count = quads.Count; i < count; i++)
		{
			var quad = quads[i];
			subpaths.Add(new PdfSubpath(
				quad.Corner0, false,
				quad.Corner1, quad.Corner2, quad.Corner3, quad.Corner0));
		}

		return this.Elements.AddPath(subpaths, paintType);
	}

	internal PdfPathContent CreateStrokedQuadPath(PdfQuad quad, PathPaintMode paintType)
	{
		return this.Elements.AddPath(
			new List<PdfSubpath>(1) { new PdfSubpath(
				quad.Corner0, true, quad.Corner1, quad.Corner2, quad.Corner3) },
			paintType);
	}

	internal PdfPathContent CreateFilledQuadPath(PdfQuad quad, PathPaintMode paintType)
	{
		return this.Elements.AddPath(
			new List<PdfSubpath>(1) { new PdfSubpath(
				quad.Corner0, false, quad.Corner1, quad.Corner2, quad.Corner3, quad.Corner0) },
			paintType);
	}

	internal PdfPathContent CreateLinePath(PdfPoint point0, PdfPoint point1)
	{
		return this.Elements.AddPath(
			new List<PdfSubpath>(1) { new PdfSubpath(point0, point1) },
			PathPaintMode.Stroke);
	}

	/// <summary>
	/// Draws the specified <paramref name="formattedText"/> starting at the specified <paramref name="origin"/>,
	/// after the last element in the collection.
	/// </summary>
	/// <param name="formattedText">The text to draw.</param>
	/// <param name="origin">The left corner of the first line of text.</param>
	public void DrawText(PdfFormattedText formattedText, PdfPoint origin)
	{
		this.WriteText(formattedText, new PdfMatrix(1, 0, 0, 1, origin.X, origin.Y), this.Elements.Last);
	}

	/// <summary>
	/// Draws the specified <paramref name="formattedText"/>
	/// starting from the 0,0 origin transformed with the specified <paramref name="transform"/>,
	/// after the last element in the collection.
	/// </summary>
	/// <param name="formattedText">The text to draw.</param>
	/// <param name="transform">The transformation used for starting the 0,0 origin.</param>
	public void DrawText(PdfFormattedText formattedText, PdfMatrix transform)
	{
		this.WriteText(formattedText, transform, this.Elements.Last);
	}

	internal void WriteText(PdfFormattedText formattedText, PdfMatrix transform, int index)
	{
		// Index may equal Count, meaning "append at the end"; anything outside 0..Count is
		// rejected.
		if (index < 0 || index > this.Elements.Count)
			throw new ArgumentOutOfRangeException(StringTable.ResolveString(1898141657), index, ArgumentFormatter.FormatPairValues(0, StringTable.ResolveString(1898141644) + this.Elements.Count.ToString() + StringTable.ResolveString(1898437031)));

		// Picks the element after which text is inserted. Index Count means after the last
		// element, index 0 anchors on the first element, and any other index anchors on the
		// element just before it.
		var appendElement = index == this.Elements.Count ? this.Elements.Last :
			index == 0 ? this.Elements.First : this.Elements[index - 1];

		this.WriteText(formattedText, transform, appendElement);
	}

	internal void WriteText(PdfFormattedText formattedText, PdfMatrix transform, PdfContentElement? appendElement)
	{
		ArgumentChecks.ThrowIfNull(formattedText, StringTable.ResolveString(1898141675));

		PdfPoint origin;
		PdfContentElementCollection insertCollection;

		// Identity and pure translation are written directly into this group by shifting the
		// origin. Any other matrix (scale, rotate, skew) wraps the text in a new child group that
		// carries the matrix, so the text is laid out from an untransformed origin.
		switch (transform.Kind)
		{
			case MatrixKind.Identity:
				// The origin's Y is raised by the text height so the text's top edge sits at the
				// target point. Example: text 30 high drawn with a translation to (10, 100) starts
				// at (10, 130).
				origin = new PdfPoint(0, formattedText.Height);
				insertCollection = this.Elements;
				break;
			case MatrixKind.Translation:
				origin = new PdfPoint(transform.OffsetX, transform.OffsetY + formattedText.Height);
				insertCollection = this.Elements;
				break;
			default:
				origin = new PdfPoint(0, formattedText.Height);

				PdfContentGroup insertGroup;

				if (appendElement != null)
				{
					// The new group takes the anchor's place in the sequence. The anchor is
					// cleared because the text is written into the new group's own collection,
					// where the anchor does not belong.
					insertGroup = this.Elements.Insert(appendElement);
					appendElement = null;
				}
				else
				{
					insertGroup = this.Elements.Add();
				}

				insertGroup.TransformMatrix = transform;
				insertCollection = insertGroup.Elements;
				break;
		}

		this.ownerPdfObject.GetTextSerializer().WriteText(
			formattedText, origin, insertCollection, appendElement);
	}

	/// <summary>
	/// Draws the specified <paramref name="formattedTextLine"/> starting at the specified <paramref name="origin"/>,
	/// after the last element in the collection.
	/// </summary>
	/// <param name="formattedTextLine">The text to draw.</param>
	/// <param name="origin">The left corner of the line of text.</param>
	public void DrawText(PdfFormattedTextLine formattedTextLine, PdfPoint origin)
	{
		ArgumentChecks.ThrowIfNull(formattedTextLine, StringTable.ResolveString(1898140695));

		var line = formattedTextLine.Line;
		PdfContentElement appendElement = this.Elements.Last;
		PdfContentRenderer? saveQState = null;

		try
		{
			// The baseline is placed one ascender below the origin's Y plus ascender, so the given
			// origin marks the line's bottom-left and the glyphs rise above it.
			this.ownerPdfObject.GetTextSerializer().WriteText(
				line, GeometryHelpers.CreateVector(origin.X, origin.Y + line.GetAscender()), this.Elements, ref appendElement, ref saveQState);
		}
		finally
		{
			// The serializer may open a saved graphics state while writing; closing it in finally
			// keeps the state stack balanced even if writing throws.
			saveQState?.Close();
		}
	}

	/// <summary>
	/// Draws the specified <paramref name="image"/>
	/// using its size starting at the specified <paramref name="origin"/>.
	/// </summary>
	/// <param name="image">The image to draw.</param>
	/// <param name="origin">The left-bottom corner of the image.</param>
	public void DrawImage(PdfImage image, PdfPoint origin)
	{
		// A null image is passed on so that WriteImage raises the argument exception. Its size
		// falls back to the default.
		this.DrawImage(image, origin, image?.Size ?? default);
	}

	/// <summary>
	/// Draws the specified <paramref name="image"/>
	/// using the specified <paramref name="size"/> starting at the specified <paramref name="origin"/>.
	/// </summary>
	/// <param name="image">The image to draw.</param>
	/// <param name="origin">The left-bottom corner of the image.</param>
	/// <param name="size">The size of the image.</param>
	/// <remarks>
	///	The image is drawn as a unit square translated by <paramref name="origin"/> and scaled by <paramref name="size"/>.
	/// </remarks>
	public void DrawImage(PdfImage image, PdfPoint origin, PdfSize size)
	{
		// Images are drawn as a unit square, so the size becomes the scale factors. Example: a
		// 200x100 size at origin (50, 50) gives the matrix [200 0 0 100 50 50].
		this.WriteImage(image, new PdfMatrix(size.Width, 0, 0, size.Height, origin.X, origin.Y), this.Elements.Last);
	}

	/// <summary>
	/// Draws the specified <paramref name="image"/> transformed by the specified <paramref name="transform"/>,
	/// after the last element in the collection.
	/// </summary>
	/// <param name="image">The image to draw.</param>
	/// <param name="transform">An initial <see cref="PdfMatrix"/> which corresponds to the unit square used to draw the image.</param>
	/// <remarks>
	///	The transformation <paramref name="transform"/> is applied to the image unit square to place, scale, rotate, or skew it.
	/// </remarks>
	public void DrawImage(PdfImage image, PdfMatrix transform)
	{
		this.WriteImage(image, transform, this.Elements.Last);
	}

	internal void WriteImage(PdfImage image, PdfMatrix transform, PdfContentElement? appendElement)
	{
		ArgumentChecks.ThrowIfNull(image, StringTable.ResolveString(1898422623));

		PdfContentGroup insertGroup = appendElement == null ? this.Elements.Add() : this.Elements.Insert(appendElement);

		// The image's orientation correction is appended to the caller's matrix so the picture
		// appears upright within the requested placement.
		if (image.GetOrientation() != default)
		{
			var orientationTransform = PdfImage.GetOrientationMatrix(image.GetOrientation(), transform);
			transform.Append(in orientationTransform);
		}

		// The image is attached to this document before use so that the element refers to an
		// object of the owning document.
		var convertedImage = (PdfImage)image.Attach(this.ownerPdfObject.OwnerDocument);
		insertGroup.Elements.AddImageElement(convertedImage, TextAppearance.Default, false, false).TransformMatrix = transform;
	}

	/// <summary>
	/// Draws the specified <paramref name="form"/>
	/// with the lower-left corner of its bounding box translated to the specified <paramref name="origin"/>.
	/// </summary>
	/// <param name="form">The form to draw.</param>
	/// <param name="origin">The left-bottom corner of the form.</param>
	public void DrawForm(PdfForm form, PdfPoint origin)
	{
		ArgumentChecks.ThrowIfNull(form, StringTable.ResolveString(1898141259));

		var boundingQuad = GetBoundingQuad(form);

		// The form is shifted so that the lower-left corner of its transformed bounding box lands
		// on the origin. Example: a box starting at (-5, 10) drawn at (0, 0) is shifted by (5,
		// -10).
		var x = origin.X - boundingQuad.Left;
		var y = origin.Y - boundingQuad.Bottom;

		this.WriteForm(form, new PdfMatrix(1, 0, 0, 1, x, y), this.Elements.Last);
	}

	/// <summary>
	/// Draws the specified <paramref name="form"/>
	/// with the lower-left corner of its bounding box translated to the specified <paramref name="origin"/>
	/// and its bounding box resized to the specified <paramref name="size"/>.
	/// </summary>
	/// <param name="form">The form to draw.</param>
	/// <param name="origin">The left-bottom corner of the form.</param>
	/// <param name="size">The size of the form.</param>
	public void DrawForm(PdfForm form, PdfPoint origin, PdfSize size)
	{
		ArgumentChecks.ThrowIfNull(form, StringTable.ResolveString(1898141259));

		var boundingQuad = GetBoundingQuad(form);

		double boundingWidth = boundingQuad.Right - boundingQuad.Left;
		double boundingHeight = boundingQuad.Top - boundingQuad.Bottom;

		// A zero-width or zero-height box keeps scale 1 on that axis instead of dividing by zero.
		var scaleX = boundingWidth > 0 ? size.Width / boundingWidth : 1;
		var scaleY = boundingHeight > 0 ? size.Height / boundingHeight : 1;

		// The box corner is scaled before subtraction, so after scaling it still lands on the
		// origin. Example: left 10, scaleX 2, origin X 100 gives x = 80.
		var x = origin.X - (boundingQuad.Left * scaleX);
		var y = origin.Y - (boundingQuad.Bottom * scaleY);

		this.WriteForm(form, new PdfMatrix(scaleX, 0, 0, scaleY, x, y), this.Elements.Last);
	}

	/// <summary>
	/// Draws the specified <paramref name="form"/> transformed by the specified <paramref name="transform"/>,
	/// after the last element in the collection.
	/// </summary>
	/// <param name="form">The form to draw.</param>
	/// <param name="transform">An initial <see cref="PdfMatrix"/> used to position the form.</param>
	/// <remarks>
	///	The transformation <paramref name="transform"/> is applied to the form to place, scale, rotate, or skew it.
	/// </remarks>
	public void DrawForm(PdfForm form, PdfMatrix transform)
	{
		this.WriteForm(form, transform, this.Elements.Last);
	}

	internal void WriteForm(PdfForm form, PdfMatrix transform, PdfContentElement? appendElement)
	{
		ArgumentChecks.ThrowIfNull(form, StringTable.ResolveString(1898141259));

		PdfContentGroup insertGroup = appendElement == null ? this.Elements.Add() : this.Elements.Insert(appendElement);
		var convertedForm = (PdfForm)form.Attach(this.ownerPdfObject.OwnerDocument);

		// The attached form is given the Form role unless it already has one, before it is placed
		// as a form element.
		if (PdfObjectExtensions.GetOptionalFlagValue(convertedForm, false, false, PdfObjectRole.Form) != PdfObjectRole.Form)
			convertedForm.SetFlags(PdfObjectRole.Form);

		insertGroup.Elements.AddFormElement(convertedForm, TextAppearance.Default).TransformMatrix = transform;
	}

	private static PdfQuad GetBoundingQuad(PdfForm form)
	{
		var boundingBox = form.BoundingBox;
		var quad = new PdfQuad(
			new PdfPoint(boundingBox.Left, boundingBox.Bottom),
			new PdfPoint(boundingBox.Right, boundingBox.Bottom),
			new PdfPoint(boundingBox.Right, boundingBox.Top),
			new PdfPoint(boundingBox.Left, boundingBox.Top));
		// The form's own matrix is applied, so placement uses the box as it actually appears, not
		// the raw BBox.
		form.Transform.Transform(ref quad);
		return quad;
	}

	/// <summary>
	/// Draws the specified <paramref name="annotation"/>.
	/// </summary>
	/// <param name="annotation">The annotation to draw.</param>
	public void DrawAnnotation(PdfAnnotation annotation)
	{
		this.DrawAnnotation(annotation, PdfMatrix.Identity);
	}

	/// <summary>
	/// Draws the specified <paramref name="annotation"/> transformed by the specified <paramref name="transform"/>,
	/// after the last element in the collection.
	/// </summary>
	/// <param name="annotation">The annotation to draw.</param>
	/// <param name="transform">An initial <see cref="PdfMatrix"/> used to position the annotation.</param>
	/// <remarks>
	///	The transformation <paramref name="transform"/> is applied to the annotation appearance
	///	to place, scale, rotate, or skew it.
	/// </remarks>
	public void DrawAnnotation(PdfAnnotation annotation, PdfMatrix transform)
	{
		this.WriteAnnotation(annotation, transform, PdfViewerUsage.Screen, this.Elements.Last, null);
	}

	internal void WriteAnnotation(PdfAnnotation annotation, PdfMatrix transform, PdfViewerUsage forViewer, PdfContentElement? appendElement, PdfForm? normalAppearanceState)
	{
		ArgumentChecks.ThrowIfNull(annotation, StringTable.ResolveString(1898140735));

		// Without a supplied appearance state, existing appearance mapping is detached first, so
		// the drawing info is resolved afresh.
		if (normalAppearanceState == null)
			annotation.Appearance.DetachMappingAndRemoveKey(false);

		if (annotation.TryGetDrawingInfo(forViewer, normalAppearanceState, out var shouldTransformBBoxAndRect, out normalAppearanceState, out var bboxForDrawing, out var rectForDrawing))
		{
			// When the drawing info calls for it, the rotation of the annotation's page is applied
			// about the box's top-left corner, so the appearance keeps the same orientation as on
			// the page.
			if (shouldTransformBBoxAndRect && annotation.Page != null)
			{
				var angle = PdfMatrix.NormalizeAngle(annotation.Page.Rotate);

				if (angle != 0)
				{
					transform.Rotate(angle, bboxForDrawing.Left, bboxForDrawing.Top);
				}
			}

			// Map the X-Form BBox to the annotation Rectangle.

			var appearanceTransform = normalAppearanceState.Transform;
			var initialTransform = PdfAppearance.CreateTransformToFitBBoxInRectangle(
				bboxForDrawing, rectForDrawing, in appearanceTransform);

			// The fit-to-rectangle matrix is appended after any page rotation, so both apply to
			// the appearance form.
			transform.Append(in initialTransform);

			// Mimic PdfContentGroup.DrawForm logic.

			PdfContentGroup insertGroup = appendElement == null ? this.Elements.Add() : this.Elements.Insert(appendElement);
			var convertedForm = (PdfForm)normalAppearanceState.Attach(this.ownerPdfObject.OwnerDocument);

			if (PdfObjectExtensions.GetOptionalFlagValue(convertedForm, false, false, PdfObjectRole.Form) != PdfObjectRole.Form)
				convertedForm.SetFlags(PdfObjectRole.Form);

			insertGroup.Elements.AddFormElement(convertedForm, TextAppearance.Default).TransformMatrix = transform;
		}
	}

	internal void WritePage(PdfPage page, PdfMatrix transformation, PdfViewerUsage forViewer)
	{
		this.WritePage(page, transformation, forViewer, null);
	}

	private void WritePage(PdfPage page, PdfMatrix transformation, PdfViewerUsage forViewer, PdfContentElement? appendElement)
	{
		ArgumentChecks.ThrowIfNull(page, StringTable.ResolveString(1898344800));

		PdfContentGroup insertGroup = appendElement == null ? this.Elements.Add() : this.Elements.Insert(appendElement);
		var formContent = page.ConvertToForm(this.ownerPdfObject.OwnerDocument);

		insertGroup.Elements.AddForm(formContent, null).TransformMatrix = transformation;
	}

	/// <summary>
	/// Moves the elements of this group into its parent in place of the group.
	/// </summary>
	/// <returns><c>true</c> if the group was unwrapped into its parent; otherwise, <c>false</c>.</returns>
	internal bool UnwrapIntoParent()
	{
		// A group with no parent group cannot be dissolved; the caller receives false and the
		// element tree is left unchanged.
		if (this.ownerParentContentGroup == null)
			return false;

		// Each pass removes the current first child and re-inserts it after the previously moved
		// element, so the children land in the parent in their original order, directly after the
		// group. The loop ends when the group's collection is empty.
		var original = this.Elements.First;
		// Starts as the group itself so the first child is placed directly after the group. The
		// group stays in the parent until all children are moved, to serve as the anchor.
		var newCurrent = (PdfContentElement)this;

		while (original != null)
		{
			this.Elements.Remove(original);
			this.ownerParentContentGroup.AddAfter(newCurrent, original);

			newCurrent = original;
			original = this.Elements.First;
		}

		// Removing empty group from parent.

		this.ownerParentContentGroup.Remove(this);
		return true;
	}

	/// <summary>
	/// Returns a string that represents the current instance.
	/// </summary>
	/// <returns>A string that represents the current instance.</returns>
	public override string ToString() => new PdfTextExtractor(this.Elements).Extract();

	/// <summary>
	/// Only visual children receive the change; other elements are left alone. The static lambdas
	/// capture nothing, so the value is passed through as an argument.
	/// </summary>
	private void Broadcast<T>(Action<PdfVisualContentElement, T> elementBroadcast, T value)
	{
		foreach (var element in this.Elements)
		{
			if (element.IsVisualContent())
				elementBroadcast((PdfVisualContentElement)element, value);
		}
	}

	/// <summary>
	/// Stops at the first visual child for which the predicate returns true. Only direct children
	/// are checked, and false is returned when there is none.
	/// </summary>
	internal bool AnyVisualChild(Func<PdfVisualContentElement, bool> action)
	{
		foreach (var element in this.Elements)
		{
			if (element.IsVisualContent() &&
				action((PdfVisualContentElement)element))
			{
				return true;
			}
		}

		return false;
	}

	private protected sealed override PdfContentElement CloneElement(PdfContentElementCollection clonedHost, OutlineCopyContext copyContext)
		=> this.CloneGroup(clonedHost, copyContext);

	internal PdfContentGroup CloneGroup(PdfContentElementCollection clonedHost, OutlineCopyContext copyContext)
	{
		// The clone starts with the default appearance. Children are copied first and the
		// appearance is copied last from this group.
		var clonedElement = new PdfContentGroup(clonedHost, TextAppearance.Default);

		foreach (var element in this.Elements)
			clonedElement.Elements.InternalAdd(element, copyContext);

		clonedElement.CopyAppearance(this, copyContext);
		return clonedElement;
	}

	private bool MatchesPage(PdfPage page) => ReferenceEquals(page.Content, this);
}
