/*
 * Lays out and draws floating objects and answers how text wraps around them. FloatingObject keeps
 * each object's wrap mode, wrap distance and page rectangle, and lazily caches its rotation/flip
 * transform and outer bounds. Line layout asks TryWrapLeft, TryWrapRight and AdjustForWrap how
 * much of a candidate area is still usable beside the object. Draw clips the object to its outer
 * bounds, and can also redirect it into a signature drawing context. Smaller types write a
 * three-part payload to a stream, open resource streams through a loader set once, and run a
 * two-number PDF content operator.
 */
using GemBox.Pdf.Objects;
using System;
using System.IO;
using System.Numerics;

/// <summary>
/// Immutable bundle of layout, content and options; the constructor is private, so instances come
/// only from Create.
/// </summary>
readonly struct StreamPayload
{
	#region Fields

	private readonly BrushStyle layout;

	private readonly ContentData content;

	private readonly OptionData options;

	#endregion

	#region Constructors

	private StreamPayload(BrushStyle layout, ContentData content, OptionData options)
	{
		this.layout = layout;
		this.content = content;
		this.options = options;
	}

	#endregion

	#region Methods

	public BrushStyle Layout() => layout;

	public ContentData Content() => content;

	public OptionData Options() => options;

	#endregion

	#region Static methods

	public static StreamPayload Create(BrushStyle layout, ContentData content, OptionData options) => new(layout, content, options);

	#endregion

	#region Methods

	/// <summary>
	/// Writes layout, content and options in that fixed order, so a reader must consume them in the
	/// same order; content serializes itself while the other two go through
	/// StreamExtensions5.WriteValue.
	/// </summary>
	public void WriteTo(Stream stream)
	{
		StreamExtensions5.WriteValue<BrushStyle>(stream, Layout());
		Content().WriteTo(stream);
		StreamExtensions5.WriteValue<OptionData>(stream, Options());
	}

	#endregion
}

sealed class ResourceResolver
{
	#region Fields

	/// <summary>
	/// Shared by every caller of OpenStream; SetLoader must run first or OpenStream throws.
	/// </summary>
	private static ResourceLoader3 loader;

	#endregion

	#region Methods

	public static void SetLoader(ResourceLoader3 value) => loader = value;

	/// <summary>
	/// Checks the loader before the arguments, so a missing loader is reported even when the name
	/// or type is also null; after the checks it passes both strings straight to the loader.
	/// </summary>
	internal static Stream OpenStream(string resourceName, string resourceType)
	{
		if (loader == null)
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898367755));

		if (resourceName == null)
			throw new ArgumentNullException(ResourceStrings.ResolveString(1898367839));

		if (resourceType == null)
			throw new ArgumentNullException(ResourceStrings.ResolveString(1898367826));

		return loader.LoadStream(resourceName, resourceType);
	}

	#endregion
}

abstract partial class FloatingObject : IComparable<FloatingObject>, IStrokeStyle
{
	#region Fields

	/// <summary>
	/// Changed by SetWrapping after construction, but distance below was derived from the
	/// constructor's wrap mode and is not recomputed.
	/// </summary>
	private TextWrapping3 wrapping;

	private readonly EdgeThickness distance;

	private PageLayoutCache layoutCache;

	/// <summary>
	/// This and the two nullable rectangles below are lazy caches: transform feeds outerBounds,
	/// which feeds cachedOuterBounds, and InvalidateCache clears all three together.
	/// </summary>
	private Matrix3x2? transform;

	private PreciseRect? outerBounds;

	private PreciseRect? cachedOuterBounds;

	/// <summary>
	/// Left null for non-floating elements, so the alignment, depth and text-layer queries fall
	/// back to defaults.
	/// </summary>
	private readonly RenderContext renderContext;

	private bool locked;

	private bool hidden;

	private bool anchored;

	private bool inCell;

	/// <summary>
	/// A location to restore once Draw finishes; it is applied and cleared in Draw's finally block.
	/// </summary>
	private Vector2? offset;

	#endregion

	#region Constructors

	/// <summary>
	/// Floating elements take their wrap mode and trimmed distance from the render context. The
	/// starting position is zero and each axis takes the context offset only when that axis's
	/// alignment is the default. For example, a default primary alignment with offset 12 gives X =
	/// 12. Non-floating elements become Inline with zero distance. The page rectangle is then set
	/// from that position and the element's size.
	/// </summary>
	protected FloatingObject(BreakOpportunity element, PageLayoutCache layoutCache)
	{
		Vector2 size = default;
		SetElement(element);

		if (element.IsFloating())
		{
			renderContext = element.GetRenderContext();

			wrapping = ToWrapMode(renderContext.GetTransformState(), renderContext.GetTextState());
			distance = GetEffectiveDistance((EdgeThickness)renderContext.GetPathState(), wrapping);

			if (renderContext.GetPrimaryContext().GetAlignment() == default(Alignment))
				size.X = (float)renderContext.GetPrimaryContext().GetOffset();

			if (renderContext.GetSecondaryContext().GetAlignment() == default(Alignment))
				size.Y = (float)renderContext.GetSecondaryContext().GetOffset();
		}
		else
		{
			wrapping = TextWrapping3.Inline;
			distance = default;
		}

		this.layoutCache = layoutCache;
		this.layoutCache.SetPageSize(new PreciseRect(size, element.GetSize()));
	}

	#endregion

	#region Abstract methods

	protected abstract void Prepare(LayoutBudget budget, NameTable3 names, RenderedItem item, PreciseRect area, bool restricted);

	protected abstract void DrawContent(DrawingContext3 context, LayoutBudget budget, NameTable3 names);

	#endregion

	#region Methods

	public Alignment HorizontalAlignment()
	{
		var context = renderContext;
		if (context == null)
			return Alignment.Undefined;

		return context.GetPrimaryContext().GetAlignment();
	}

	public Alignment VerticalAlignment()
	{
		var context = renderContext;
		if (context == null)
			return Alignment.Undefined;

		return context.GetSecondaryContext().GetAlignment();
	}

	/// <summary>
	/// Called from SetBounds so that any change of position or size forces the transform and both
	/// bound rectangles to be rebuilt on next use.
	/// </summary>
	protected virtual void InvalidateCache()
	{
		transform = null;
		outerBounds = null;
		cachedOuterBounds = null;
	}

	public bool IsLocked() => locked;

	public void SetLocked(bool value) => locked = value;

	public bool IsHidden() => hidden;

	public void SetHidden(bool value) => hidden = value;

	public bool IsAnchored() => anchored;

	public void SetAnchored(bool value) => anchored = value;

	public bool IsInCell() => inCell;

	public void SetInCell(bool value) => inCell = value;

	public Vector2? Offset() => offset;

	public void SetOffset(Vector2? value) => offset = value;

	public BreakOpportunity GetElement() => element;

	public void SetElement(BreakOpportunity value) => element = value;

	public BreakOpportunity SourceElement() => ResolveSourceElement();

	protected PageLayoutCache GetLayoutCache() => layoutCache;

	/// <summary>
	/// Makes objects with no wrapping sort before all other wrap modes in CompareTo.
	/// </summary>
	private int GetWrapOrder()
	{
		if (wrapping == TextWrapping3.None)
			return -1;

		return 0;
	}

	/// <summary>
	/// Returns 0 when the source element is not floating, or when the context has no index.
	/// </summary>
	private int GetOptionalIndex()
	{
		if (!SourceElement().IsFloating())
			return 0;

		return renderContext.GetOptionalIndex().GetValueOrDefault();
	}

	internal TextWrapping3 Wrapping() => wrapping;

	internal void SetWrapping(TextWrapping3 value) => wrapping = value;

	private int GetDepth() => renderContext?.GetDepth() ?? 0;

	public bool HasWrap() => !(wrapping == TextWrapping3.None);

	public bool IsBehindText() => renderContext?.GetIsSilent() ?? false;

	public bool IsInFrontOfText() => renderContext?.GetIsOptimized() ?? false;

	/// <summary>
	/// Inline counts as affecting layout; only None and InFrontOfText do not.
	/// </summary>
	public bool AffectsLayout() => !(wrapping == TextWrapping3.None || wrapping == TextWrapping3.InFrontOfText);

	public bool IsNone() => wrapping == TextWrapping3.None;

	public bool IsInFrontOfTextMode() => wrapping == TextWrapping3.InFrontOfText;

	public PreciseRect Bounds() => layoutCache.PageSize();

	/// <summary>
	/// Clears the caches after writing the rectangle; the constructor writes the cache directly and
	/// does not need this step because the caches start empty.
	/// </summary>
	protected void SetBounds(PreciseRect value)
	{
		layoutCache.SetPageSize(value);
		InvalidateCache();
	}

	/// <summary>
	/// Adjusts the source rotation for vertical text. For example, 30 degrees gives 30 - 270 = -240
	/// for BottomToTop and 30 - 90 = -60 for TopToBottom; with no text direction found, the raw
	/// rotation is returned.
	/// </summary>
	protected double RotationAngle()
	{
		var direction = GetTextDirection();
		if (!direction.HasValue)
			return SourceElement().GetTransform().GetRotation();

		int correction = 0;
		if (direction.GetValueOrDefault() == TextDirection.BottomToTop)
			correction = -270;

		else if (direction.GetValueOrDefault() == TextDirection.TopToBottom)
			correction = -90;

		return SourceElement().GetTransform().GetRotation() + correction;
	}

	protected bool FlipHorizontal() => SourceElement().GetTransform().IsFlippedHorizontally();

	protected bool FlipVertical() => SourceElement().GetTransform().IsFlippedVertically();

	private EdgeThickness Distance() => distance;

	/// <summary>
	/// Built once from the current bounds, angle, flips and alignments, and reused until
	/// InvalidateCache.
	/// </summary>
	protected Matrix3x2 Transform()
	{
		if (!transform.HasValue)
			transform = ComputeRotation(Bounds(), RotationAngle(), FlipHorizontal(), FlipVertical(), HorizontalAlignment(), VerticalAlignment());

		return transform.Value;
	}

	public PreciseRect OuterBounds()
	{
		if (!outerBounds.HasValue)
			outerBounds = ComputeOuterBounds();

		return outerBounds.Value;
	}

	/// <summary>
	/// Outer bounds grown by the wrap distance; every wrap query measures against this rectangle,
	/// not against the bare outer bounds.
	/// </summary>
	internal PreciseRect CachedOuterBounds()
	{
		if (!cachedOuterBounds.HasValue)
			cachedOuterBounds = PreciseRect.Inflate(OuterBounds(), Distance());

		return cachedOuterBounds.Value;
	}

	public Vector2 Location() => Bounds().GetTopLeft();

	public void SetLocation(Vector2 value) => SetBounds(new PreciseRect(value, Bounds().GetSize()));

	/// <summary>
	/// Returns the bottom-left corner of the outer bounds, not a width and height; MoveBy and Draw
	/// use it as a reference point.
	/// </summary>
	public Vector2 Size() => OuterBounds().GetBottomLeft();

	/// <summary>
	/// Shifts the bounds so that the point reported by Size lands on target. For example, Size
	/// (10,40) with target (30,40) gives dx 20 and dy 0, so the rectangle moves 20 to the right
	/// with its size unchanged.
	/// </summary>
	public void MoveBy(Vector2 target)
	{
		Vector2 current = Size();
		double dx = target.X - current.X;
		double dy = target.Y - current.Y;

		PreciseRect bounds = Bounds();
		SetBounds(new PreciseRect(GeometryHelpers.CreateVector(bounds.GetX() + dx, bounds.GetY() + dy), bounds.GetSize()));
	}

	/// <summary>
	/// The element creates the concrete subclass, and Prepare runs before the object is returned,
	/// so callers always receive a prepared object.
	/// </summary>
	public static FloatingObject Create(BreakOpportunity element, LayoutBudget budget, NameTable3 names, RenderedItem item, PreciseRect area, bool restricted)
	{
		FloatingObject result = element.CreateFloatingObject();
		result.Prepare(budget, names, item, area, restricted);
		return result;
	}

	/// <summary>
	/// Begins and ends a hyperlink around the drawing when the source element has one. The finally
	/// block applies any pending offset even if drawing throws.
	/// </summary>
	public void Draw(DrawingContext3 context, LayoutBudget budget, NameTable3 names)
	{
		try
		{
			if (SourceElement().GetHyperlink() != null)
				IPdfVisitor.BeginHyperlink(context, SourceElement().GetHyperlink(), names);

			if (context.IsSignatureAnnotation(SourceElement().GetAnnotation()))
			{
				FloatingObject target;
				// With no detached signature element, this object itself is drawn into the
				// signature context.
				if (context.SignatureDetached == null)
				{
					target = this;
				}
				else
				{
					var detached = (BreakOpportunity)context.SignatureDetached;
					// The detached element is prepared against an unbounded area so its size is
					// not limited by the page.
					target = Create(detached, budget, names, null, new PreciseRect(0d, 0d, double.MaxValue, double.MaxValue), false);

					if (detached.IsFloating())
					{
						// A floating detached element is placed at this object's location, shifted
						// by the frame position computed relative to this object.
						var position = new FramePosition(detached, target, target.Bounds().GetSize(), this, context.PageNumber, default(Vector2), default(Vector2), false);
						Vector2 location = Location();
						MatrixExtensions.Offset(ref location, position.GetHorizontalPosition(), position.GetVerticalPosition());
						target.SetLocation(location);
					}
					else
					{
						// A non-floating detached element is moved so its bottom-left reference
						// point matches this object's.
						target.MoveBy(Size());
					}
				}

				using (DrawingContext3 signatureContext = context.CreateSignatureDrawingContext(target.Bounds()))
				{
					// MemberwiseClone copies the layoutCache reference, so the cache is cloned
					// too; otherwise the SetLocation below would also move this object.
					if (ReferenceEquals(target, this))
					{
						target = (FloatingObject)MemberwiseClone();
						target.layoutCache = target.layoutCache.Clone();
					}
					else
					{
						// In the detached case, this object still draws normally on the page, and
						// only the detached element goes into the signature context.
						DrawClipped(context, budget, names);
					}

					// The signature context was sized from target.Bounds(), so the target is drawn
					// at its origin.
					target.SetLocation(default(Vector2));
					target.DrawClipped(signatureContext, budget, names);
				}
			}
			else
			{
				DrawClipped(context, budget, names);
			}

			if (SourceElement().GetHyperlink() != null)
				context.EndHyperlink(OuterBounds());
		}
		finally
		{
			Vector2? pending = Offset();
			if (pending.HasValue)
			{
				SetLocation(Offset().GetValueOrDefault());
				SetOffset(null);
			}
		}
	}

	/// <summary>
	/// Push and Pop bracket the clip, so the outer-bounds clip does not apply to anything drawn
	/// later in the context.
	/// </summary>
	private void DrawClipped(DrawingContext3 context, LayoutBudget budget, NameTable3 names)
	{
		context.Push();
		context.IntersectClip(OuterBounds());
		DrawContent(context, budget, names);
		context.Pop();
	}

	internal PreciseRect ContentBounds() => PreciseRect.Transform(Bounds(), Transform());

	protected virtual PreciseRect ComputeOuterBounds() => ContentBounds();

	/// <summary>
	/// Returns true when the object leaves the area free. Otherwise it returns false and either
	/// sets skip (the area cannot be used) or sets position (the x where text may resume to the
	/// right of the object). overlap receives the blocked region, and the container's left edge is
	/// read through GetOpacity.
	/// </summary>
	public bool TryWrapLeft(in PreciseRect area, double minWidth, IStrokeStyle container, bool ignoreInFront, out double? position, out bool skip, out PreciseRect overlap)
	{
		PreciseRect bounds = CachedOuterBounds();

		position = default;
		skip = default;
		overlap = default;

		if (ignoreInFront && IsInFrontOfText())
			return true;

		switch (wrapping)
		{
			case TextWrapping3.None:
			case TextWrapping3.InFrontOfText:
				return true;

			case TextWrapping3.TopBottom:
				if (IsOutside(in bounds, container))
					return true;

				// TopBottom blocks a band across the whole container width at the object's height.
				overlap = new PreciseRect(container.GetOpacity(), bounds.GetTop(), container.GetWidth(), bounds.GetHeight());
				if (overlap.Intersects(area))
					skip = true;

				break;

			case TextWrapping3.Left:
				overlap = area;
				if (overlap.Intersects(bounds))
					skip = true;

				break;

			case TextWrapping3.Right:
				if (IsOutside(in bounds, container))
					return true;

				var left = Math.Min(bounds.GetX(), container.GetOpacity());
				overlap = new PreciseRect(left, bounds.GetTop(), bounds.GetRight() - left, bounds.GetHeight());

				if (overlap.Intersects(area))
				{
					// Example: object right edge 200, minWidth 50, container left 0 and width 240
					// gives 250 > 240, so skip is set; with width 300, position becomes 200.001.
					if (bounds.GetRight() + minWidth > container.GetOpacity() + container.GetWidth())
						skip = true;

					else
						position = bounds.GetRight() + 0.001;
				}

				break;

			// Only an intersecting area is handled like Right; otherwise the object does not
			// constrain it and true is returned.
			case TextWrapping3.BothSides:
				if (area.Intersects(bounds))
					goto case TextWrapping3.Right;

				break;

			// Wraps on whichever side has more free container space; IsLeftLarger decides.
			case TextWrapping3.Largest:
				if (IsOutside(in bounds, container))
					return true;

				if (!IsLeftLarger(in bounds, container))
					goto case TextWrapping3.Right;

				goto case TextWrapping3.Left;

			default:
				throw new InvalidOperationException();
		}

		return !skip && !position.HasValue;
	}

	/// <summary>
	/// Mirror of TryWrapLeft: here position is an x just left of the object, where text to its left
	/// must end.
	/// </summary>
	public bool TryWrapRight(in PreciseRect area, double minWidth, IStrokeStyle container, bool ignoreInFront, out double? position, out bool skip, out PreciseRect overlap)
	{
		PreciseRect bounds = CachedOuterBounds();

		position = default;
		skip = default;
		overlap = default;

		if (ignoreInFront && IsInFrontOfText())
			return true;

		switch (wrapping)
		{
			case TextWrapping3.None:
			case TextWrapping3.InFrontOfText:
				return true;

			case TextWrapping3.TopBottom:
				if (IsOutside(in bounds, container))
					return true;

				overlap = new PreciseRect(container.GetOpacity(), bounds.GetTop(), container.GetWidth(), bounds.GetHeight());
				if (overlap.Intersects(area))
					skip = true;

				break;

			case TextWrapping3.Right:
				overlap = area;
				if (area.Intersects(bounds))
					skip = true;

				break;

			case TextWrapping3.Left:
				if (IsOutside(in bounds, container))
					return true;

				overlap = new PreciseRect(bounds.GetLeft(), bounds.GetTop(), container.GetOpacity() + container.GetWidth(), bounds.GetHeight());

				if (overlap.Intersects(area))
				{
					// Example: container left 0 and minWidth 50 against object left 40 gives 50 >
					// 40, so skip is set; object left 100 gives position 99.999.
					if ((container.GetOpacity() + minWidth) > bounds.GetLeft())
						skip = true;

					else
						position = bounds.GetLeft() - 0.001;
				}

				break;

			case TextWrapping3.BothSides:
				if (area.Intersects(bounds))
					goto case TextWrapping3.Left;

				break;

			case TextWrapping3.Largest:
				if (IsOutside(in bounds, container))
					return true;

				if (!IsLeftLarger(in bounds, container))
					goto case TextWrapping3.Right;

				goto case TextWrapping3.Left;

			default:
				throw new InvalidOperationException();
		}

		return !skip && !position.HasValue;
	}

	/// <summary>
	/// Returns the area unchanged when TryWrapLeft reports no conflict; otherwise it reshapes the
	/// area for the wrap mode, reusing the position TryWrapLeft produced.
	/// </summary>
	public PreciseRect AdjustForWrap(in PreciseRect area, double minWidth, IStrokeStyle container)
	{
		PreciseRect bounds = CachedOuterBounds();

		if (TryWrapLeft(in area, minWidth, container, false, out double? position, out _, out _))
			return area;

		switch (wrapping)
		{
			case TextWrapping3.TopBottom:
				return new PreciseRect(area.GetTopLeft(), area.GetTopLeft());

			case TextWrapping3.Left:
				// Example: area x 0 and object x 120 keep a 120-wide area; a non-positive width
				// yields the rectangle built only from the area's top-left point.
				double width = bounds.GetX() - area.GetX();
				if (width > 0)
					return new PreciseRect(area.GetX(), area.GetY(), width, area.GetHeight());

				else
					return new PreciseRect(area.GetTopLeft(), area.GetTopLeft());

			case TextWrapping3.Right:
				// Example: area right 300 and position 200.001 give a 99.999-wide area starting at
				// the position; with no position, rest is -1 and the fallback rectangle is
				// returned.
				double rest = position.HasValue ? area.GetRight() - position.Value : -1;
				if (rest > 0)
					return new PreciseRect(position.Value, area.GetY(), rest, area.GetHeight());

				else
					return new PreciseRect(area.GetTopLeft(), area.GetTopLeft());

			case TextWrapping3.BothSides:
			case TextWrapping3.Largest:
				if (!IsLeftLarger(in bounds, container))
					goto case TextWrapping3.Right;

				goto case TextWrapping3.Left;

			default:
				throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// A null other sorts first. Behind-text objects come before the rest, then objects with no
	/// wrapping, then lower optional index, then lower depth.
	/// </summary>
	public int CompareTo(FloatingObject other)
	{
		if (other == null)
			return 1;

		int result = (IsBehindText() ? -1 : 1) - (other.IsBehindText() ? -1 : 1);

		if (result == 0)
			result = GetWrapOrder() - other.GetWrapOrder();

		if (result == 0)
			result = GetOptionalIndex() - other.GetOptionalIndex();

		if (result == 0)
			result = GetDepth() - other.GetDepth();

		return result;
	}

	/// <summary>
	/// Maps source onto target. For example, source (0,0,10,10) and target (5,5,20,40) give scales
	/// 2 and 4 and translation (5,5). A zero source width or height gives scale 0 on that axis.
	/// </summary>
	internal static Matrix3x2 ComputeScale(PreciseRect target, PreciseRect source)
	{
		double scaleX = source.GetWidth() != 0 ? (target.GetWidth() / source.GetWidth()) : 0;
		double scaleY = source.GetHeight() != 0 ? (target.GetHeight() / source.GetHeight()) : 0;

		var result = Matrix3x2.Identity;
		MatrixExtensions.Scale(ref result, scaleX, scaleY);
		MatrixExtensions.Translate(ref result, target.GetX() - (scaleX * source.GetX()), target.GetY() - (scaleY * source.GetY()));

		return result;
	}

	/// <summary>
	/// Rotates and flips about the rectangle's center. For exact 90 or 270 degree turns, the center
	/// is shifted toward the aligned edge so the turned box sits against it. For example, a 100x40
	/// box at the origin with Right alignment moves centerX from 50 to 80. Other angles, including
	/// -90, skip the shift.
	/// </summary>
	internal static Matrix3x2 ComputeRotation(PreciseRect bounds, double angle, bool flipHorizontal, bool flipVertical, Alignment horizontal, Alignment vertical)
	{
		double centerX = bounds.GetX() + (bounds.GetWidth() / 2);
		double centerY = bounds.GetY() + (bounds.GetHeight() / 2);

		var result = Matrix3x2.Identity;
		MatrixExtensions.Translate(ref result, -centerX, -centerY);
		MatrixExtensions.Scale(ref result, (float)(flipHorizontal ? -1 : 1), (float)(flipVertical ? -1 : 1));
		MatrixExtensions.Rotate(ref result, angle);

		bool quarterTurn = angle == 90 || angle == 270;

		if (quarterTurn)
		{
			if (horizontal == Alignment.Right)
				centerX += (bounds.GetWidth() - bounds.GetHeight()) / 2;

			else if (horizontal == Alignment.Left)
				centerX -= (bounds.GetWidth() - bounds.GetHeight()) / 2;

			if (vertical == Alignment.Bottom)
				centerY += (bounds.GetHeight() - bounds.GetWidth()) / 2;

			else if (vertical == Alignment.Top)
				centerY -= (bounds.GetHeight() - bounds.GetWidth()) / 2;
		}

		MatrixExtensions.Translate(ref result, centerX, centerY);

		return result;
	}

	/// <summary>
	/// Square wrapping is split by side into four modes; Inline is never produced here, and unknown
	/// values throw.
	/// </summary>
	internal static TextWrapping3 ToWrapMode(TextWrapping2 flow, TextContext side)
	{
		switch (flow)
		{
			case TextWrapping2.Square:
				switch (side)
				{
					case TextContext.Both:
						return TextWrapping3.BothSides;

					case TextContext.Left:
						return TextWrapping3.Left;

					case TextContext.Right:
						return TextWrapping3.Right;

					case TextContext.Largest:
						return TextWrapping3.Largest;

					default: throw new InvalidOperationException();
				}

			case TextWrapping2.TopBottom:
				return TextWrapping3.TopBottom;

			case TextWrapping2.None:
				return TextWrapping3.None;

			case TextWrapping2.InFrontOfText:
				return TextWrapping3.InFrontOfText;

			default: throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// TopBottom keeps only the top and bottom distances, and modes that do not wrap get zero
	/// distance.
	/// </summary>
	private static EdgeThickness GetEffectiveDistance(EdgeThickness distance, TextWrapping3 wrapping)
	{
		switch (wrapping)
		{
			case TextWrapping3.TopBottom:
				return new EdgeThickness(0, distance.GetTop(), 0, distance.GetBottom());

			case TextWrapping3.Inline:
			case TextWrapping3.None:
			case TextWrapping3.InFrontOfText:
				return default;

			default:
				return distance;
		}
	}

	/// <summary>
	/// Compares free space left and right of the object within the container; ties count as left
	/// being larger.
	/// </summary>
	private static bool IsLeftLarger(in PreciseRect bounds, IStrokeStyle container)
	{
		double leftSpace = bounds.GetLeft() - container.GetOpacity();
		double containerRight = container.GetOpacity() + container.GetWidth();
		return leftSpace >= containerRight - bounds.GetRight();
	}

	/// <summary>
	/// True only when the object lies wholly left or wholly right of the container; touching an
	/// edge still counts as inside.
	/// </summary>
	private static bool IsOutside(in PreciseRect bounds, IStrokeStyle container)
	{
		if (bounds.GetRight() < container.GetOpacity())
			return true;

		return bounds.GetLeft() > container.GetOpacity() + container.GetWidth();
	}

	/// <summary>
	/// Walks from the element up through formatted text, layout item and text block; any missing
	/// link yields null.
	/// </summary>
	private TextDirection? GetTextDirection()
	{
		var text = GetElement().GetParent()?.GetOwner() as External.Rendering.DocumentObjectModel.FormattedText;
		if (text == null)
			return null;

		var item = text.GetParent()?.GetOwner() as LayoutItem;
		if (item == null)
			return null;

		var block = item.GetContent()?.GetOwner() as TextBlock;
		if (block == null)
			return null;

		return block.GetFormat().GetDirection();
	}

	/// <summary>
	/// A rectangle at the origin with the object's size; through IStrokeStyle, its left edge and
	/// width let this object act as a wrap container.
	/// </summary>
	protected virtual PreciseRect GetLineBrush() => new(Bounds().GetSize());

	PreciseRect IStrokeStyle.GetFillBrush() => new(Bounds().GetSize());

	/// <summary>
	/// The setters and GetWrapBounds throw, and Clone returns this same instance.
	/// </summary>
	void IStrokeStyle.SetFillBrush(PreciseRect value) => throw new NotSupportedException();

	PreciseRect IStrokeStyle.GetLineBrush() => GetLineBrush();

	void IStrokeStyle.SetLineBrush(PreciseRect value) => throw new NotSupportedException();

	double IStrokeStyle.GetOpacity() => GetLineBrush().GetLeft();

	double IStrokeStyle.GetWidth() => GetLineBrush().GetWidth();

	bool IStrokeStyle.HasStyle(FloatingObject other) => false;

	PreciseRect IStrokeStyle.GetWrapBounds(FloatingObject other) => throw new NotSupportedException();

	IStrokeStyle IStrokeStyle.Clone() => this;

	#endregion
}

/// <summary>
/// Binds the SetGlyphWidth content operator to the Type3Fonts compatibility level.
/// </summary>
sealed class Type3FontEntry : IDocumentSource2
{
	#region Methods

	public PdfOperator GetMetadata() => PdfOperator.SetGlyphWidth;

	public CompatibilityLevel GetColorSpace() => CompatibilityLevel.Type3Fonts;

	public int GetObjectCount() => 268;

	/// <summary>
	/// Casts the first two operands to PdfNumber, and GetObject validates for two Number operands.
	/// </summary>
	public void Execute(PdfOperandList operands, IPdfContentWriter writer)
	{
		writer.SetGlyphWidth(((PdfNumber)operands[0]).Value, ((PdfNumber)operands[1]).Value);
	}

	public NamedReference GetObject(PdfOperandList operands) => OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Number, 2);

	#endregion
}
