using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace GemBox.Pdf.Content;

/// <summary>
/// Represents a content element that draws text.
/// </summary>
public sealed class PdfTextContent : PdfVisualContentElement
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfEncodedContentString EncodedContent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfMatrix TextMatrix;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private GlyphCollection glyphs;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BoundsCache boundsCache;

	/// <inheritdoc />
	public override PdfContentElementType ElementType => PdfContentElementType.Text;

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfTextContent"/> class.
	/// </summary>
	/// <param name="encodedString">The encoded string that will be drawn.</param>
	internal PdfTextContent(PdfContentElementCollection collection, TextAppearance textState, PdfEncodedContentString encodedString)
		: base(collection, textState)
	{
		EncodedContent = encodedString;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfTextContent"/> class.
	/// </summary>
	/// <param name="operand">The content operand that will be drawn.</param>
	internal PdfTextContent(PdfContentElementCollection collection, TextAppearance textState, PdfBasicObject operand)
		: this(collection, textState, operand.ObjectType is PdfBasicObjectType.String ? new PdfEncodedContentString((PdfString)operand) : new PdfEncodedContentString((PdfArray)operand))
	{
	}

	/// <summary>
	/// The cache object is created on first use and kept for the life of the element, so repeated
	/// Bounds or width queries reuse one instance.
	/// </summary>
	private BoundsCache GetBoundsCache() => boundsCache ?? (boundsCache = new BoundsCache());

	internal double GetCachedWidth() => GetBoundsCache().Measure(this).GetWidth();

	/// <summary>
	/// Text always gets the Text scope; Device is added only when the paint mode also fills or
	/// strokes, so an invisible or clip-only mode yields Text alone.
	/// </summary>
	private ApplyScope GetApplyScope(PaintMode mode)
	{
		ApplyScope scope = ApplyScope.Text;
		switch (mode)
		{
		case PaintMode.Fill:
		case PaintMode.FillClip:
			scope |= ApplyScope.Fill;
			break;
		case PaintMode.FillStroke:
		case PaintMode.FillStrokeClip:
			scope |= (ApplyScope.Fill | ApplyScope.Stroke);
			break;
		case PaintMode.Stroke:
		case PaintMode.StrokeClip:
			scope |= ApplyScope.Stroke;
			break;
		}
		if (scope != ApplyScope.Text)
		{
			scope |= ApplyScope.Device;
		}
		return scope;
	}

	[SpecialName]
	internal override ApplyScope GetClipContext()
	{
		return GetApplyScope(GraphicsState.GetGlyphs().GetRenderingMode());
	}

	/// <summary>
	/// Gets a <see cref="PdfContentString" /> instance that represents the string of this text content.
	/// </summary>
	public PdfContentString Text
	{
		get
		{
			return new PdfContentString(this);
		}
	}

	/// <summary>
	/// Gets a <see cref="PdfEncodedContentString" /> instance that represents the encoded string of this text content.
	/// Setting the value will remove all modifications provided by <see cref="TextTransform" /> increment properties.
	/// </summary>
	public PdfEncodedContentString EncodedText
	{
		get
		{
			// Pending glyph edits are committed first so the returned encoded string reflects
			// changes made through the glyph collection.
			glyphs?.CommitText();
			return EncodedContent;
		}
		set
		{
			// An empty encoded string is rejected, because an element that draws nothing would
			// have no glyphs to measure or split.
			if (value.IsEmpty())
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898141193));
			}
			this.SetProperty(ref EncodedContent, value);
		}
	}

	/// <summary>
	/// Gets or sets the transform that is applied after each number that is stored in the <see cref="EncodedText" />.
	/// </summary>
	public PdfMatrix TextTransform
	{
		get
		{
			return TextMatrix;
		}
		set
		{
			this.SetProperty(ref TextMatrix, value);
		}
	}

	/// <summary>
	/// The collection is built once and afterwards only synchronized, so callers always see glyphs
	/// that match the current encoded content.
	/// </summary>
	internal GlyphCollection GetGlyphCollection()
	{
		if (glyphs == null)
		{
			glyphs = new GlyphCollection(this);
		}
		else
		{
			glyphs.Synchronize();
		}
		return glyphs;
	}

	/// <summary>
	/// Gets the text drawing point. The text origin in text space is calculated using the <see cref="TextTransform" />,
	/// <see cref="PdfContentElement.Transform" />, and current text state during the document compilation process.
	/// </summary>
	public PdfPoint Location => TextRenderingTransform.GetOffset();

	/// <summary>
	/// Gets the text transform to the device space.
	/// </summary>
	public PdfMatrix TextRenderingTransform
	{
		get
		{
			TextState currentPdfCompilerState = GraphicsState.GetGlyphs();
			double num = currentPdfCompilerState.GetFontSize();
			// Font size scaled horizontally, font size vertically, and rise as the Y offset; then
			// the text matrix and the element transform are prepended. Example: size 10, scaling
			// 1, rise 2 gives (10, 0, 0, 10, 0, 2) before the two prepends.
			PdfMatrix result = new PdfMatrix(num * currentPdfCompilerState.GetHorizontalScaling(), 0.0, 0.0, num, 0.0, currentPdfCompilerState.GetRise());
			result.Prepend(in TextMatrix);
			result.Prepend(in TransformMatrix);
			return result;
		}
	}

	/// <summary>
	/// Gets the bounds of this content element.
	/// </summary>
	public override PdfQuad Bounds => GetBoundsCache().Measure(this).GetBounds();

	/// <summary>
	/// Returns the X coordinates of all glyphs in this content element when text is drawn horizontally, or the Y coordinates when text is drawn vertically.
	/// </summary>
	[Obsolete("Use the Text property instead as described in the documentation of this member.")]
	public IEnumerable<double> GetGlyphOffsets()
	{
		PdfContentString pdfContentString = Text;
		PdfMatrix pdfMatrix = TextTransform;
		// Glyph bounds are in device space; inverting the text transform brings them back to text
		// space before reading Right.
		pdfMatrix.Invert();
		foreach (PdfContentChar item in pdfContentString)
		{
			PdfQuad pdfQuad = item.Bounds;
			pdfMatrix.Transform(ref pdfQuad);
			yield return pdfQuad.Right;
		}
	}

	/// <summary>
	/// Splits the text decomposed in arrays so that each number greater than absolute value
	/// of two in arrays is used to split the text if not in between two numbers greater than
	/// absolute value of two.
	/// </summary>
	/// <returns>Returns the number of split operations made.</returns>
	public int Split()
	{
		// A detached element cannot insert siblings, so it is never split.
		if (ParentCollection == null)
		{
			return 0;
		}
		PdfBasicObject pdfBasicObject = EncodedText.GetContent();
		// Only array operands carry spacing numbers; a plain string has nothing to split at.
		if (pdfBasicObject.ObjectType != PdfBasicObjectType.Array)
		{
			return 0;
		}
		int num = 0;
		TextState currentPdfCompilerState = GraphicsState.GetGlyphs();
		double num2 = 0.0;
		// Array numbers are in thousandths of text space and a positive number moves left, so they
		// are scaled by the negated scaled font size to get a displacement comparable with the
		// ascent.
		double num3 = -currentPdfCompilerState.GetScaledFontSize();
		double num4 = currentPdfCompilerState.GetAscent();
		GemBox.Pdf.Content.Text.PdfBasicFont pdfBasicFont = currentPdfCompilerState.GetFontAndSize(out var _);
		if (pdfBasicFont == null)
		{
			return 0;
		}
		// Vertical metrics exist only for multi-byte Type 0 fonts; in that case gaps move along Y
		// instead of X.
		bool isVertical = !pdfBasicFont.IsSingleByte() && ((PdfType0Font)(object)pdfBasicFont).HasVerticalMetrics();
		int num5 = 0;
		PdfTextContent pdfTextContent = this;
		PdfMatrix transform = TextTransform;
		PdfArray pdfArray = (PdfArray)pdfBasicObject;
		for (int i = 0; i < pdfArray.Count; i++)
		{
			PdfBasicObject pdfBasicObject2 = pdfArray[i];
			switch (pdfBasicObject2.ObjectType)
			{
			case PdfBasicObjectType.Number:
				// Consecutive numbers are summed so a run of adjustments counts as one gap.
				num2 += ((PdfNumber)pdfBasicObject2).Value;
				break;
			case PdfBasicObjectType.String:
				if (num2 != 0.0)
				{
					num2 *= num3;
					// Only a gap wider than the ascent starts a new piece; smaller adjustments
					// stay inside the current piece.
					if (num2 > num4)
					{
						// The slice ends before the gap numbers, so those spacing values are not
						// kept in the emitted piece; the gap is instead applied to the next
						// piece's transform.
						int num6 = EncodedContent.CountTrailingNumbers(i - 1, num5);
						if (num6 > 0)
						{
							GraphicsStateExtensions.ResolveState(this);
							pdfTextContent = ParentCollection.InsertAfter(pdfTextContent, EncodedContent.Slice(num5, num6), GraphicsState);
							pdfTextContent.TransformMatrix = TransformMatrix;
							pdfTextContent.TextMatrix = transform;
							// Advances the running transform by the width of the emitted slice, so
							// the next piece starts where this one ended.
							pdfTextContent.EncodedContent.TransformMatrix(ref transform, GraphicsState.GetGlyphs());
							num5 = i;
							num++;
						}
						if (isVertical)
						{
							transform.TranslateY(num2);
						}
						else
						{
							transform.TranslateX(num2);
						}
					}
					num2 = 0.0;
				}
				break;
			}
		}
		// The tail after the last gap is emitted only if at least one split already happened;
		// otherwise the element is left as is.
		if (num5 > 0)
		{
			int num7 = EncodedContent.CountTrailingNumbers(pdfArray.Count - 1, num5);
			if (num7 > 0)
			{
				GraphicsStateExtensions.ResolveState(this);
				pdfTextContent = ParentCollection.InsertAfter(pdfTextContent, EncodedContent.Slice(num5, num7), GraphicsState);
				pdfTextContent.TransformMatrix = TransformMatrix;
				pdfTextContent.TextMatrix = transform;
				num++;
			}
		}
		if (num > 0)
		{
			// The original is removed only after all pieces were inserted after it, because
			// InsertAfter uses it as the anchor for the first piece.
			ParentCollection.Remove(this);
		}
		return num;
	}

	/// <inheritdoc />
	[SpecialName]
	internal override void SetGraphicsState(TextAppearance textState)
	{
		double num;
		// Font and size are read before the base call replaces the state, then reapplied so a
		// state change does not drop the element's font.
		GemBox.Pdf.Content.Text.PdfBasicFont pdfBasicFont = GraphicsState.GetGlyphs().GetFontAndSize(out num);
		base.SetGraphicsState(textState);
		GraphicsStateExtensions.SetFont(this, pdfBasicFont, num, true);
	}

	/// <inheritdoc />
	[SpecialName]
	internal override void SetTextState(TextState newState)
	{
		double num;
		GemBox.Pdf.Content.Text.PdfBasicFont pdfBasicFont = GraphicsState.GetGlyphs().GetFontAndSize(out num);
		base.SetTextState(newState);
		GraphicsStateExtensions.SetFont(this, pdfBasicFont, num, true);
	}

	[SpecialName]
	internal override PdfFont CreateFont()
	{
		TextState currentPdfCompilerState = GraphicsState.GetGlyphs();
		GemBox.Pdf.Content.Text.PdfBasicFont pdfBasicFont = currentPdfCompilerState.GetFont();
		if (pdfBasicFont != null)
		{
			double num = currentPdfCompilerState.GetFontSize();
			double num2 = 1.0;
			// The size ratio comes from the text matrix scale; NaN or zero font size, or a zero
			// scale component, leaves the ratio at 1 to avoid dividing by zero.
			if (!double.IsNaN(num) && num != 0.0)
			{
				TextMatrix.GetScale(out var num3, out var num4);
				if (num3 != 0.0 && num4 != 0.0)
				{
					num2 = num4 / num3;
				}
			}
			FontSimulation simulation = FontSimulation.None;
			if (GraphicsState.IsInsideBounds())
			{
				simulation |= FontSimulation.BoldSimulation;
			}
			// A text matrix that only skews X is treated as italic, so an italic font face is
			// simulated.
			if (TextMatrix.HasOnlySkewX())
			{
				simulation |= FontSimulation.ItalicSimulation;
			}
			// A negative font size flips glyphs but the reported size is its absolute value.
			return new PdfFont(Math.Abs(num) * num2, pdfBasicFont.CreateFontFace(simulation, false, null));
		}
		return null;
	}

	/// <summary>
	/// Returns a string that represents the current <see cref="PdfTextContent"/>.
	/// </summary>
	/// <returns>A string that represents the current <see cref="PdfTextContent"/>.</returns>
	public override string ToString()
	{
		StringBuilder sb = StringBuilderPool.Acquire(16);
		AppendTo(sb);
		return StringBuilderPool.ToStringAndRelease(sb);
	}

	internal void AppendTo(StringBuilder builder)
	{
		// Extracts this element alone as one run with identity transforms, so the output is the
		// plain text without page layout.
		TextExtractor extractor = new TextExtractor(CopyMode.Default, new MarkedContentGrouper.TextRun2[1]
		{
			new MarkedContentGrouper.TextRun2(GetGlyphCollection().Cast<IQuadProvider>().ToList(), PdfMatrix.Identity, false)
		}, PdfTextOptions.Default, PdfMatrix.Identity, PdfMatrix.Identity, builder, null);
		extractor.Extract();
	}

	private protected override PdfContentElement CloneElement(PdfContentElementCollection ce, PdfDocumentCopier ctx)
	{
		return CloneFor(ce, ctx);
	}

	internal PdfTextContent CloneFor(PdfContentElementCollection ceCol, PdfDocumentCopier ctx)
	{
		// EncodedText is used instead of the field so pending glyph edits are committed into the
		// copy.
		PdfTextContent pdfTextContent = new PdfTextContent(ceCol, TextAppearance.Default, EncodedText)
		{
			TextMatrix = TextMatrix
		};
		pdfTextContent.CopyAppearance(this, ctx);
		return pdfTextContent;
	}

	private struct CachedBounds
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfQuad bounds;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double width;

		public CachedBounds(PdfQuad bounds, double width)
		{
			this.bounds = bounds;
			this.width = width;
		}

		public readonly PdfQuad GetBounds()
		{
			return bounds;
		}

		public readonly double GetWidth()
		{
			return width;
		}
	}

	private sealed class BoundsCache
	{
		private TextState textState;

		private PdfMatrix textTransform;

		private PdfMatrix transform;

		private PdfBasicObject content;

		private CachedBounds bounds;

		public CachedBounds Measure(PdfTextContent element)
		{
			// The cached value is reused only if text state, both transforms and the content
			// object are all unchanged; text state and content are compared by reference.
			if (ReferenceEquals(textState, GraphicsStateExtensions.ResolveTextState(element)) && transform == element.Transform && textTransform == element.TextTransform)
			{
				if (ReferenceEquals(content, element.EncodedText.GetContent()))
				{
					return bounds;
				}
			}
			TextGlyphBox glyphBox = GraphicsStateExtensions.ResolveTextState(element).GetOrCreateState(null);
			PdfRect rect = PdfRect.Union(element.GetGlyphCollection().Select(span => span.GetBounds()));
			PdfMatrix matrix = element.TextTransform * element.Transform;
			PdfQuad quad = glyphBox.GetQuad(rect, matrix);
			// Width is the union rectangle width scaled by M11 only, so a rotated or skewed matrix
			// does not give the true visual width.
			double width = rect.Width * matrix.M11;
			bounds = new CachedBounds(quad, width);
			textState = GraphicsStateExtensions.ResolveTextState(element);
			transform = element.Transform;
			textTransform = element.TextTransform;
			content = element.EncodedText.GetContent();
			return bounds;
		}
	}
}
