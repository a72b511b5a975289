/*
 * Abstract base for visual content elements. Each element holds a graphics-state value and a
 * transformation matrix, and exposes that state through internal virtual accessors. Getters read
 * sub-parts of GraphicsState, and setters hand the write to GraphicsStateExtensions. The explicit
 * IGraphicsState and ContentStream members forward to those accessors or to ApplyGraphicsState, so
 * overrides in derived elements also apply when the element is reached through an interface. The
 * transform and bounds helpers climb the owner chain (the owning collection's _parentGroup, or the
 * form content that owns a content) to compose matrices, and they map Bounds through
 * TransformMatrix or its inverse.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

/// <summary>
///   Represents a visual content element in a content.
/// </summary>
public abstract class PdfVisualContentElement : PdfContentElement, IGraphicsState, ContentStream, IDocumentProvider
{
	/// <summary>
	/// Graphics state that every getter below reads from. It is written through ApplyGraphicsState
	/// when a change must be noticed, and assigned directly by ReplaceGraphicsState and
	/// CopyAppearance.
	/// </summary>
	[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal TextAppearance GraphicsState;

	/// <summary>
	/// Matrix from this element's coordinate space to its parent's. An identity matrix lets the
	/// bounds helpers skip inversion entirely.
	/// </summary>
	[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfMatrix TransformMatrix;

	/// <summary>
	///   Gets or sets the format of the element.
	/// </summary>
	/// <value>
	///   The format of the element.
	/// </value>
	public PdfContentFormat Format
	{
		// Each read wraps this element in a new PdfContentFormat. Assigning copies the state of
		// the given format into this element through CopyState.
		get => new(this);
		set => PdfContentFormat.CopyState(this, value);
	}

	/// <summary>
	///   Gets or sets the transformation matrix that maps the element’s coordinate space to that of its parent.
	/// </summary>
	/// <value>
	///   The transformation matrix that maps the element’s coordinate space to that of its parent.
	/// </value>
	public PdfMatrix Transform
	{
		get => TransformMatrix;
		set
		{
			// An element that reports itself as transform root stores the matrix directly. Every
			// other element goes through SetProperty instead.
			if (IsTransformRoot())
				TransformMatrix = value;
			else
				this.SetProperty(ref TransformMatrix, value);
		}
	}

	/// <summary>
	///   Gets the bounding box that encloses the visual element.
	/// </summary>
	/// <value>
	///   The bounding box that encloses the visual element.
	/// </value>
	public abstract PdfQuad Bounds { get; }

	/// <summary>
	/// Scope that CanMerge passes to MatchesScope when comparing two graphics states.
	/// </summary>
	internal abstract ApplyScope GetClipContext();

	private protected PdfVisualContentElement(PdfContentElementCollection? elementOwner,
		TextAppearance graphicsState) : base(elementOwner)
	{
		// The caller supplies the initial graphics state. The matrix keeps its field default until
		// it is assigned or copied.
		GraphicsState = graphicsState;
	}

	/// <summary>
	/// Maps Bounds through the inverse of TransformMatrix and flattens the resulting quad with
	/// ToRect. For example, with a uniform scale of 2 and Bounds covering 0..20 on each axis, the
	/// inverse halves the quad and the result covers 0..10.
	/// </summary>
	internal virtual PdfRect GetTransformedBounds()
	{
		var clipBounds = Bounds;

		if (!TransformMatrix.IsIdentity)
		{
			var inverseTransform = TransformMatrix;

			// A singular matrix, such as one with a zero scale factor, cannot be inverted, so the
			// method throws rather than return a rectangle it cannot compute.
			if (!inverseTransform.Invert())
				throw new InvalidOperationException();

			inverseTransform.Transform(ref clipBounds);
		}

		return clipBounds.ToRect();
	}

	/// <summary>
	/// Returns Bounds grown by half the line width when stroking is on, so the stroke's outer edge
	/// is included. Bounds is returned unchanged when stroking is off or the width is zero.
	/// </summary>
	internal PdfQuad GetStrokedBounds()
	{
		var renderBounds = Bounds;

		if (!GetStrokeEnabled())
			return renderBounds;

		// For a line width of 4, Expand is called with 2.
		var lineWidthHalf = (float) GetLineWidth() / 2;

		if (lineWidthHalf == 0)
			return renderBounds;

		if (TransformMatrix.IsIdentity)
		{
			// With no transform, the quad is expanded directly.
			renderBounds.Expand(lineWidthHalf);
		}
		else
		{
			var inverseTransform = TransformMatrix;
			// The quad is mapped back into the element's own space, expanded there, and mapped
			// forward with TransformMatrix. This way the added margin is scaled by the same
			// transform as the element.
			inverseTransform.Invert();

			inverseTransform.Transform(ref renderBounds);
			renderBounds.Expand(lineWidthHalf);
			TransformMatrix.Transform(ref renderBounds);
		}

		return renderBounds;
	}

	[SpecialName]
	internal sealed override bool IsVisualContent() => true;

	/// <summary>
	/// False by default. Elements that override it to true mark the top of a transform chain, which
	/// the Transform setter and GetAccumulatedTransform test for.
	/// </summary>
	internal virtual bool IsTransformRoot() => false;

	/// <summary>
	/// Starts from identity and prepends the matrix of this element, then of each enclosing group
	/// reached through _elementOwner._parentGroup. The loop stops when an element has no owner or
	/// the owner has no parent group. Unlike GetAccumulatedTransform, it never adds a page or form
	/// transform.
	/// </summary>
	internal PdfMatrix GetCombinedTransform()
	{
		var combinedTransform = PdfMatrix.Identity;

		for (PdfVisualContentElement? element = this; element != null; element = element._elementOwner?._parentGroup)
			combinedTransform.Prepend(in element.TransformMatrix);

		return combinedTransform;
	}

	[SpecialName]
	internal virtual void SetGraphicsState(TextAppearance value) => ApplyGraphicsState(ref GraphicsState, value);

	[SpecialName]
	internal virtual void SetContentTag(FillColorState value) => GraphicsStateExtensions.SetFillState(this, value);

	[SpecialName]
	internal virtual bool GetVisible() => GraphicsStateExtensions.IsFillEnabled(this);

	[SpecialName]
	internal virtual void SetVisible(bool value) => GraphicsStateExtensions.SetFillEnabled(this, value);

	[SpecialName]
	internal virtual PdfColor GetStrokeColor() => GraphicsState.GetPosition().ToPdfColor();

	[SpecialName]
	internal virtual void SetStrokeColor(PdfColor value) => GraphicsStateExtensions.SetFillColor(this, value, true);

	[SpecialName]
	internal virtual double GetStrokeOpacity() => GraphicsState.GetPosition().GetAlpha();

	[SpecialName]
	internal virtual void SetStrokeOpacity(double value) => GraphicsStateExtensions.SetFillAlpha(this, value, true);

	/// <summary>
	/// The base class reports a fixed nonzero winding rule, and the matching setter ignores its
	/// value. Derived elements can override both.
	/// </summary>
	[SpecialName]
	internal virtual PdfFillRule GetFillRule() => PdfFillRule.NonzeroWindingNumber;

	[SpecialName]
	internal virtual void SetFillRule(PdfFillRule value)
	{
	}

	[SpecialName]
	internal virtual void SetStrokeStyle(StrokeStyle3 value) => GraphicsStateExtensions.SetStrokeState(this, value);

	[SpecialName]
	internal virtual bool GetStrokeEnabled() => GraphicsStateExtensions.IsStrokeEnabled(this);

	[SpecialName]
	internal virtual void SetStrokeEnabled(bool value) => GraphicsStateExtensions.SetStrokeEnabled(this, value);

	[SpecialName]
	internal virtual PdfColor GetFillColor() => GraphicsState.GetBounds().GetColor();

	[SpecialName]
	internal virtual void SetFillColor(PdfColor value) => GraphicsStateExtensions.SetStrokeColor(this, value, true);

	[SpecialName]
	internal virtual double GetMiterLimit() => GraphicsState.GetBounds().GetAlpha();

	[SpecialName]
	internal virtual void SetMiterLimit(double value) => GraphicsStateExtensions.SetStrokeAlpha(this, value, true);

	[SpecialName]
	internal virtual double GetLineWidth() => GraphicsState.GetBounds().GetWidth();

	[SpecialName]
	internal virtual void SetLineWidth(double value) => GraphicsStateExtensions.SetLineWidth(this, value, true);

	[SpecialName]
	internal virtual PdfLineCap GetLineCap() => GraphicsState.GetBounds().GetLineCap();

	[SpecialName]
	internal virtual void SetLineCap(PdfLineCap value) => GraphicsStateExtensions.SetLineCap(this, value, true);

	[SpecialName]
	internal virtual PdfLineJoin GetLineJoin() => GraphicsState.GetBounds().GetLineJoin();

	[SpecialName]
	internal virtual void SetLineJoin(PdfLineJoin value) => GraphicsStateExtensions.SetLineJoin(this, value, true);

	[SpecialName]
	internal virtual double GetFlatness() => GraphicsState.GetBounds().GetMiterLimit();

	[SpecialName]
	internal virtual void SetFlatness(double value) => GraphicsStateExtensions.SetMiterLimit(this, value, true);

	[SpecialName]
	internal virtual PdfLineDashPattern GetDashPattern() => GraphicsState.GetBounds().GetDashPattern();

	[SpecialName]
	internal virtual void SetDashPattern(PdfLineDashPattern value) => GraphicsStateExtensions.SetDashPattern(this, value, true);

	[SpecialName]
	internal virtual bool GetStrokeOverprint() => GraphicsState.GetBounds().GetIsAdjusted();

	[SpecialName]
	internal virtual void SetStrokeOverprint(bool value) => GraphicsStateExtensions.SetStrokeAdjustment(this, value, true);

	[SpecialName]
	internal virtual void SetTextState(TextState value) => GraphicsStateExtensions.SetTextState(this, value);

	[SpecialName]
	internal virtual bool GetFillFlag() => GraphicsStateExtensions.IsFillEnabled(this);

	[SpecialName]
	internal virtual void SetFillFlag(bool value) => GraphicsStateExtensions.SetFillEnabled(this, value);

	[SpecialName]
	internal virtual bool GetFillEnabled() => GraphicsStateExtensions.IsStrokeEnabled(this);

	[SpecialName]
	internal virtual void SetFillEnabled(bool value) => GraphicsStateExtensions.SetStrokeEnabled(this, value);

	[SpecialName]
	internal virtual bool GetFillOverprint() => GraphicsStateExtensions.IsClipEnabled(this);

	[SpecialName]
	internal virtual void SetFillOverprint(bool value) => GraphicsStateExtensions.SetClipEnabled(this, value);

	/// <summary>
	/// Builds a new PdfFont on every call from the font and size stored in the glyph part of the
	/// state. When IsInsideBounds is true, bold simulation is requested from CreateFontFace. If no
	/// basic font is set, null is returned.
	/// </summary>
	[SpecialName]
	internal virtual PdfFont? GetFont()
	{
		var basicFont = GraphicsState.GetGlyphs().GetFontAndSize(out var fontSize);
		var fontSimulation = FontSimulation.None;

		if (GraphicsState.IsInsideBounds())
			fontSimulation |= FontSimulation.BoldSimulation;

		if (basicFont is null)
			return null;

		return new PdfFont(fontSize, basicFont.CreateFontFace(fontSimulation, false, null));
	}

	/// <summary>
	/// Returns the stored basic font and its size without building a font face, unlike GetFont.
	/// </summary>
	internal virtual PdfBasicFont GetBasicFont(out double fontSize) => GraphicsState.GetGlyphs().GetFontAndSize(out fontSize);

	internal virtual void SetBasicFont(PdfBasicFont? basicFont, double fontSize) =>
		GraphicsStateExtensions.SetFont(this, basicFont, fontSize, true);

	[SpecialName]
	internal virtual double GetFontSize() => GraphicsState.GetGlyphs().GetCharacterSpacing();

	[SpecialName]
	internal virtual void SetFontSize(double value) => GraphicsStateExtensions.SetCharacterSpacing(this, value, true);

	[SpecialName]
	internal virtual double GetCharacterSpacing() => GraphicsState.GetGlyphs().GetWordSpacing();

	[SpecialName]
	internal virtual void SetCharacterSpacing(double value) => GraphicsStateExtensions.SetWordSpacing(this, value, true);

	[SpecialName]
	internal virtual double GetWordSpacing() => GraphicsState.GetGlyphs().GetHorizontalScaling();

	[SpecialName]
	internal virtual void SetWordSpacing(double value) => GraphicsStateExtensions.SetHorizontalScaling(this, value, true);

	[SpecialName]
	internal virtual double GetHorizontalScaling() => GraphicsState.GetGlyphs().GetLeading();

	[SpecialName]
	internal virtual void SetHorizontalScaling(double value) => GraphicsStateExtensions.SetLeading(this, value, true);

	[SpecialName]
	internal virtual double GetLeading() => GraphicsState.GetGlyphs().GetRise();

	[SpecialName]
	internal virtual void SetLeading(double value) => GraphicsStateExtensions.SetRise(this, value, true);

	[SpecialName]
	internal virtual bool GetTextFlag() => GraphicsState.GetGlyphs().GetKnockout();

	[SpecialName]
	internal virtual void SetTextFlag(bool value) => GraphicsStateExtensions.SetKnockout(this, value, true);

	[SpecialName]
	internal virtual bool GetTextFlagEnabled() => GraphicsStateExtensions.IsClipEnabled(this);

	[SpecialName]
	internal virtual void SetTextFlagEnabled(bool value) => GraphicsStateExtensions.SetClipEnabled(this, value);

	/// <summary>
	/// As with GetFillRule, the base text fill rule is fixed at nonzero winding and its setter does
	/// nothing unless a derived element overrides them.
	/// </summary>
	[SpecialName]
	internal virtual PdfFillRule GetTextFillRule() => PdfFillRule.NonzeroWindingNumber;

	[SpecialName]
	internal virtual void SetTextFillRule(PdfFillRule value)
	{
	}

	[SpecialName]
	internal virtual void SetTextRenderMode(ExtGState value) => GraphicsStateExtensions.SetTransparencyState(this, value);

	[SpecialName]
	internal virtual PdfObjectKey GetTextMatrix() => new PdfObjectKey(GraphicsState.GetLine().RenderingIntent2());

	[SpecialName]
	internal virtual void SetTextMatrix(PdfObjectKey value) => GraphicsStateExtensions.SetRenderingIntent(this, value, true);

	[SpecialName]
	internal virtual PdfBasicObject? GetColorSpaceObject() => GraphicsState.GetLine().BlendMode2();

	[SpecialName]
	internal virtual void SetColorSpaceObject(PdfBasicObject? value) => GraphicsStateExtensions.SetBlendMode(this, value, true);

	[SpecialName]
	internal virtual PdfBasicObject? GetPatternObject() => GraphicsState.GetLine().SoftMask2();

	[SpecialName]
	internal virtual void SetPatternObject(PdfBasicObject? value) => GraphicsStateExtensions.SetSoftMask(this, value, true);

	[SpecialName]
	internal virtual bool GetObjectFlag() => GraphicsState.GetLine().AlphaSource2();

	[SpecialName]
	internal virtual void SetObjectFlag(bool value) => GraphicsStateExtensions.SetAlphaSource(this, value, true);

	[SpecialName]
	internal virtual PdfName GetResourceName() => GraphicsState.GetLine().BlackPointCompensation2();

	[SpecialName]
	internal virtual void SetResourceName(PdfName value) => GraphicsStateExtensions.SetBlackPointCompensation(this, value, true);

	[SpecialName]
	internal virtual void SetGraphicsMode(BorderStyle value) => GraphicsStateExtensions.SetRenderingState(this, value);

	[SpecialName]
	internal virtual bool GetImageFlag() => GraphicsState.GetBorder().GetOverprintFill();

	[SpecialName]
	internal virtual void SetImageFlag(bool value) => GraphicsStateExtensions.SetOverprintFill(this, value, true);

	[SpecialName]
	internal virtual bool GetInterpolateFlag() => GraphicsState.GetBorder().GetOverprintStroke();

	[SpecialName]
	internal virtual void SetInterpolateFlag(bool value) => GraphicsStateExtensions.SetOverprintStroke(this, value, true);

	[SpecialName]
	internal virtual int GetSampleCount() => GraphicsState.GetBorder().GetOverprintMode();

	[SpecialName]
	internal virtual void SetSampleCount(int value) => GraphicsStateExtensions.SetOverprintMode(this, value, true);

	[SpecialName]
	internal virtual PdfBasicObject? GetMaskObject() => GraphicsState.GetBorder().GetBlackGeneration();

	[SpecialName]
	internal virtual void SetMaskObject(PdfBasicObject? value) => GraphicsStateExtensions.SetBlackGeneration(this, value, true);

	[SpecialName]
	internal virtual PdfBasicObject? GetDecodeObject() => GraphicsState.GetBorder().GetUndercolorRemoval();

	[SpecialName]
	internal virtual void SetDecodeObject(PdfBasicObject? value) => GraphicsStateExtensions.SetUndercolorRemoval(this, value, true);

	[SpecialName]
	internal virtual PdfBasicObject? GetSMaskObject() => GraphicsState.GetBorder().GetTransfer();

	[SpecialName]
	internal virtual void SetSMaskObject(PdfBasicObject? value) => GraphicsStateExtensions.SetTransfer(this, value, true);

	[SpecialName]
	internal virtual PdfBasicObject? GetFilterObject() => GraphicsState.GetBorder().GetHalftone();

	[SpecialName]
	internal virtual void SetFilterObject(PdfBasicObject? value) => GraphicsStateExtensions.SetHalftone(this, value, true);

	[SpecialName]
	internal virtual PdfPoint? GetOriginPoint() => GraphicsState.GetBorder().GetHalftoneOrigin();

	/// <summary>
	/// The argument is unwrapped with Nullable.Value, so passing null throws
	/// InvalidOperationException.
	/// </summary>
	[SpecialName]
	internal virtual void SetOriginPoint(PdfPoint? value) => GraphicsStateExtensions.SetHalftoneOrigin(this, value.Value, true);

	[SpecialName]
	internal virtual double GetOriginX() => GraphicsState.GetBorder().GetFlatness();

	[SpecialName]
	internal virtual void SetOriginX(double value) => GraphicsStateExtensions.SetFlatness(this, value, true);

	[SpecialName]
	internal virtual double GetOriginY() => GraphicsState.GetBorder().GetSmoothness();

	[SpecialName]
	internal virtual void SetOriginY(double value) => GraphicsStateExtensions.SetSmoothness(this, value, true);

	/// <summary>
	/// SetStateIfChanged reports whether the stored state actually changed. Only in that case, and
	/// only for elements that are not groups, is the cached element state info invalidated; an
	/// unchanged value causes no invalidation.
	/// </summary>
	private void ApplyGraphicsState(ref TextAppearance field, TextAppearance value)
	{
		if (GraphicsStateExtensions.SetStateIfChanged(this, ref field, value) && ElementType != PdfContentElementType.Group)
			InvalidateElementStateInfo();
	}

	/// <summary>
	/// Two elements can be merged only when their matrices are approximately equal and their
	/// graphics states match within this element's clip context.
	/// </summary>
	internal bool CanMerge(TextAppearance graphicsState, ref PdfMatrix transform)
	{
		return TransformMatrix.IsApproximatelyEqual(ref transform) && GraphicsState.MatchesScope(graphicsState, GetClipContext());
	}

	/// <summary>
	/// Gathers blend mode, soft mask and fill alpha, each with its own flag, and returns true if
	/// any flag is set. The blend mode comes from GetColorSpaceObject and the soft mask from
	/// GetPatternObject.
	/// </summary>
	internal bool GetBlendInfo(out PdfBlendMode blendMode, out SoftMask? softMask, out double fillAlpha, out bool hasBlendMode, out bool hasSoftMask, out bool hasFillAlpha)
	{
		hasBlendMode = BlendModeConverter.TryGetBlendMode(GetColorSpaceObject(), out blendMode);

		// For an image element whose image reports IsOpaqueLuminosity, no soft mask is reported,
		// whatever the pattern object holds.
		if (ElementType == PdfContentElementType.Image && ((PdfImageContent) this).Image.IsOpaqueLuminosity())
		{
			softMask = null;
			hasSoftMask = false;
		}
		else
		{
			softMask = SoftMask.FromObject(GetPatternObject());
			hasSoftMask = softMask != null;
		}

		// Only path, text and shading elements report an alpha, taken from GetStrokeOpacity. It
		// counts only when below 1.0: for example, a path with opacity 0.5 gives fillAlpha 0.5 and
		// hasFillAlpha true, while an image always gives 1.0 and false.
		switch (ElementType)
		{
			case PdfContentElementType.Path:
			case PdfContentElementType.Text:
			case PdfContentElementType.Shading:
				fillAlpha = GetStrokeOpacity();
				hasFillAlpha = fillAlpha < 1.0;
				break;
			default:
				fillAlpha = 1.0;
				hasFillAlpha = false;
				break;
		}

		return hasBlendMode || hasSoftMask || hasFillAlpha;
	}

	/// <summary>
	/// Copies the matrix and graphics state from another element. Without a copy context, the state
	/// is obtained through ResolveStateRef on the source's field, which is passed by reference.
	/// With a context, the state is cloned through CloneState using that context.
	/// </summary>
	private protected void CopyAppearance(PdfVisualContentElement otherElement, OutlineCopyContext? copyContext)
	{
		TransformMatrix = otherElement.TransformMatrix;

		if (copyContext is null)
			GraphicsState = GraphicsStateExtensions.ResolveStateRef(otherElement, ref otherElement.GraphicsState);
		else
			GraphicsState = otherElement.GraphicsState.CloneState(copyContext);
	}

	/// <summary>
	/// Starts with this element's matrix and climbs through TryGetParent, prepending each parent
	/// transform it returns. When the climb ends at a transform root, that element is treated as
	/// PdfContent, and the transform of its owning page or form is prepended; any other owner adds
	/// identity.
	/// </summary>
	private protected PdfMatrix GetAccumulatedTransform()
	{
		var contextTransform = TransformMatrix;
		var currentElement = this;

		while (TryGetParent(currentElement, out var parentElement, out var transform))
		{
			contextTransform.Prepend(in transform);
			// The loop ends when TryGetParent returns false, which leaves currentElement at the
			// topmost element reached.
			currentElement = parentElement;
		}

		if (currentElement.IsTransformRoot())
		{
			var contentTransform = ((PdfContent) currentElement).ContentOwner switch
			{
				PdfPage page => page.Transform,
				PdfForm form => form.Transform,
				_ => PdfMatrix.Identity
			};

			contextTransform.Prepend(in contentTransform);
		}

		return contextTransform;
	}

	/// <summary>
	/// The document is taken from the content this element belongs to.
	/// </summary>
	PdfDocument IDocumentProvider.GetDocument() => _content._document;

	TextAppearance ContentStream.GetGraphicsState() => GraphicsState;

	/// <summary>
	/// Interface writes take the same change-checked path as SetGraphicsState.
	/// </summary>
	void ContentStream.UpdateGraphicsState(TextAppearance value) => ApplyGraphicsState(ref GraphicsState, value);

	/// <summary>
	/// Assigns directly, skipping both the change check and the invalidation that
	/// UpdateGraphicsState performs.
	/// </summary>
	void ContentStream.ReplaceGraphicsState(TextAppearance value) => GraphicsState = value;

	/// <summary>
	/// The explicit IGraphicsState members below each call the internal virtual of the same role,
	/// so interface callers see any overrides.
	/// </summary>
	void IGraphicsState.SetGraphicsState(TextAppearance value) => SetGraphicsState(value);

	void IGraphicsState.SetContentTag(FillColorState value) => SetContentTag(value);

	bool IGraphicsState.GetVisible() => GetVisible();

	void IGraphicsState.SetVisible(bool value) => SetVisible(value);

	PdfColor IGraphicsState.GetStrokeColor() => GetStrokeColor();

	void IGraphicsState.SetStrokeColor(PdfColor value) => SetStrokeColor(value);

	double IGraphicsState.GetStrokeOpacity() => GetStrokeOpacity();

	void IGraphicsState.SetStrokeOpacity(double value) => SetStrokeOpacity(value);

	PdfFillRule IGraphicsState.GetFillRule() => GetFillRule();

	void IGraphicsState.SetFillRule(PdfFillRule value) => SetFillRule(value);

	void IGraphicsState.SetStrokeStyle(StrokeStyle3 value) => SetStrokeStyle(value);

	bool IGraphicsState.GetStrokeEnabled() => GetStrokeEnabled();

	void IGraphicsState.SetStrokeEnabled(bool value) => SetStrokeEnabled(value);

	PdfColor IGraphicsState.GetFillColor() => GetFillColor();

	void IGraphicsState.SetFillColor(PdfColor value) => SetFillColor(value);

	double IGraphicsState.GetMiterLimit() => GetMiterLimit();

	void IGraphicsState.SetMiterLimit(double value) => SetMiterLimit(value);

	double IGraphicsState.GetLineWidth() => GetLineWidth();

	void IGraphicsState.SetLineWidth(double value) => SetLineWidth(value);

	PdfLineCap IGraphicsState.GetLineCap() => GetLineCap();

	void IGraphicsState.SetLineCap(PdfLineCap value) => SetLineCap(value);

	PdfLineJoin IGraphicsState.GetLineJoin() => GetLineJoin();

	void IGraphicsState.SetLineJoin(PdfLineJoin value) => SetLineJoin(value);

	double IGraphicsState.GetFlatness() => GetFlatness();

	void IGraphicsState.SetFlatness(double value) => SetFlatness(value);

	PdfLineDashPattern IGraphicsState.GetDashPattern() => GetDashPattern();

	void IGraphicsState.SetDashPattern(PdfLineDashPattern value) => SetDashPattern(value);

	bool IGraphicsState.GetStrokeOverprint() => GetStrokeOverprint();

	void IGraphicsState.SetStrokeOverprint(bool value) => SetStrokeOverprint(value);

	void IGraphicsState.SetTextState(TextState value) => SetTextState(value);

	bool IGraphicsState.GetFillFlag() => GetFillFlag();

	void IGraphicsState.SetFillFlag(bool value) => SetFillFlag(value);

	bool IGraphicsState.GetFillEnabled() => GetFillEnabled();

	void IGraphicsState.SetFillEnabled(bool value) => SetFillEnabled(value);

	bool IGraphicsState.GetFillOverprint() => GetFillOverprint();

	void IGraphicsState.SetFillOverprint(bool value) => SetFillOverprint(value);

	/// <summary>
	/// Each read builds a new PdfFont through GetFont and may return null.
	/// </summary>
	PdfFont? IGraphicsState.Font2 => GetFont();

	PdfBasicFont IGraphicsState.GetBasicFont(out double fontSize) => GetBasicFont(out fontSize);

	void IGraphicsState.SetBasicFont(PdfBasicFont basicFont, double fontSize) => SetBasicFont(basicFont, fontSize);

	double IGraphicsState.GetFontSize() => GetFontSize();

	void IGraphicsState.SetFontSize(double value) => SetFontSize(value);

	double IGraphicsState.GetCharacterSpacing() => GetCharacterSpacing();

	void IGraphicsState.SetCharacterSpacing(double value) => SetCharacterSpacing(value);

	double IGraphicsState.GetWordSpacing() => GetWordSpacing();

	void IGraphicsState.SetWordSpacing(double value) => SetWordSpacing(value);

	double IGraphicsState.GetHorizontalScaling() => GetHorizontalScaling();

	void IGraphicsState.SetHorizontalScaling(double value) => SetHorizontalScaling(value);

	double IGraphicsState.GetLeading() => GetLeading();

	void IGraphicsState.SetLeading(double value) => SetLeading(value);

	bool IGraphicsState.GetTextFlag() => GetTextFlag();

	void IGraphicsState.SetTextFlag(bool value) => SetTextFlag(value);

	bool IGraphicsState.GetTextFlagEnabled() => GetTextFlagEnabled();

	void IGraphicsState.SetTextFlagEnabled(bool value) => SetTextFlagEnabled(value);

	PdfFillRule IGraphicsState.GetTextFillRule() => GetTextFillRule();

	void IGraphicsState.SetTextFillRule(PdfFillRule value) => SetTextFillRule(value);

	void IGraphicsState.SetTextRenderMode(ExtGState value) => SetTextRenderMode(value);

	PdfObjectKey IGraphicsState.GetTextMatrix() => GetTextMatrix();

	void IGraphicsState.SetTextMatrix(PdfObjectKey value) => SetTextMatrix(value);

	PdfBasicObject? IGraphicsState.GetColorSpaceObject() => GetColorSpaceObject();

	void IGraphicsState.SetColorSpaceObject(PdfBasicObject value) => SetColorSpaceObject(value);

	PdfBasicObject? IGraphicsState.GetPatternObject() => GetPatternObject();

	void IGraphicsState.SetPatternObject(PdfBasicObject value) => SetPatternObject(value);

	bool IGraphicsState.GetObjectFlag() => GetObjectFlag();

	void IGraphicsState.SetObjectFlag(bool value) => SetObjectFlag(value);

	PdfName IGraphicsState.GetResourceName() => GetResourceName();

	void IGraphicsState.SetResourceName(PdfName value) => SetResourceName(value);

	void IGraphicsState.SetGraphicsMode(BorderStyle value) => SetGraphicsMode(value);

	bool IGraphicsState.GetImageFlag() => GetImageFlag();

	void IGraphicsState.SetImageFlag(bool value) => SetImageFlag(value);

	bool IGraphicsState.GetInterpolateFlag() => GetInterpolateFlag();

	void IGraphicsState.SetInterpolateFlag(bool value) => SetInterpolateFlag(value);

	int IGraphicsState.GetSampleCount() => GetSampleCount();

	void IGraphicsState.SetSampleCount(int value) => SetSampleCount(value);

	PdfBasicObject? IGraphicsState.GetMaskObject() => GetMaskObject();

	void IGraphicsState.SetMaskObject(PdfBasicObject value) => SetMaskObject(value);

	PdfBasicObject? IGraphicsState.GetDecodeObject() => GetDecodeObject();

	void IGraphicsState.SetDecodeObject(PdfBasicObject value) => SetDecodeObject(value);

	PdfBasicObject? IGraphicsState.GetSMaskObject() => GetSMaskObject();

	void IGraphicsState.SetSMaskObject(PdfBasicObject value) => SetSMaskObject(value);

	PdfBasicObject? IGraphicsState.GetFilterObject() => GetFilterObject();

	void IGraphicsState.SetFilterObject(PdfBasicObject value) => SetFilterObject(value);

	PdfPoint? IGraphicsState.GetOriginPoint() => GetOriginPoint();

	void IGraphicsState.SetOriginPoint(PdfPoint? value) => SetOriginPoint(value);

	double IGraphicsState.GetOriginX() => GetOriginX();

	void IGraphicsState.SetOriginX(double value) => SetOriginX(value);

	double IGraphicsState.GetOriginY() => GetOriginY();

	void IGraphicsState.SetOriginY(double value) => SetOriginY(value);

	/// <summary>
	/// Finds the element one level up together with the matrix that applies at that step. Returns
	/// false with identity when there is no parent.
	/// </summary>
	internal static bool TryGetParent(PdfVisualContentElement element,
		[NotNullWhen(returnValue: true)] out PdfVisualContentElement? parentElement, out PdfMatrix transform)
	{
		// An element held in a collection reports that collection's parent group and the group's
		// own matrix.
		if (element._elementOwner is not null)
		{
			parentElement = element._elementOwner._parentGroup;
			transform = parentElement.TransformMatrix;

			return true;
		}

		// An element that is its own content has no owner collection. If that content is owned by
		// a PdfFormContent, the form content becomes the parent.
		if (ReferenceEquals(element, element._content))
		{
			if (element._content.ContentOwner is PdfFormContent formContent)
			{
				parentElement = formContent;
				// The form's Transform is used, or identity when Form is null. The form content's
				// own matrix is then prepended, so both are applied in one step.
				transform = formContent.Form?.Transform ?? PdfMatrix.Identity;
				transform.Prepend(in formContent.TransformMatrix);

				return true;
			}
		}

		// Reached for elements with no owner collection that are not a form-owned content, which
		// ends the climb in GetAccumulatedTransform.
		parentElement = null;
		transform = PdfMatrix.Identity;

		return false;
	}
}
