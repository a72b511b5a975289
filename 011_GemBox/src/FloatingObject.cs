/*
 * Abstract base for objects placed on a page through an optional anchor record. The constructor
 * derives the wrapping mode, wrap distances and starting frame rectangle from the source, and
 * subclasses finish setup in InitializeFromRecord, which Create calls right after construction.
 * Geometry flows from the frame rectangle to a lazily cached rotation and flip transform, then to
 * layout bounds and crop-adjusted clip bounds; SetFrameBounds clears those caches through
 * ResetCaches. Line layout asks TryResolveCollision, its mirror TryResolveCollisionReverse and
 * ComputeWrappedBounds how the clip bounds cut into a candidate text area, while CompareTo orders
 * objects. Render wraps RenderContent with hyperlink and signature handling, and the object also
 * acts as an IAudioEndpoint whose extent comes from its content bounds.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal abstract partial class FloatingObject : IComparable<FloatingObject>, IAudioEndpoint
{
	/// <summary>
	/// Wrapping mode, taken from the anchor through ToWrapType, or Inline when the source has no
	/// anchor; it selects the branch in every collision and ordering method.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TextWrapping wrapType;

	/// <summary>
	/// Wrap distances after AdjustDistance has trimmed them for the mode; GetClipBounds combines
	/// them with the layout bounds.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ImageCropRegion cropRegion;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private jfn frame;

	/// <summary>
	/// This and the two bounds caches below are filled lazily, and null means recompute on the next
	/// read. Only ResetCaches clears them, so inputs changed by other means stay stale in the
	/// caches.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Matrix3x2? transformCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DoubleRect? layoutBoundsCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DoubleRect? clipBoundsCache;

	/// <summary>
	/// Null for sources without an anchor, because the constructor assigns it only in the amor
	/// branch; readers therefore check for null.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly eif anchor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool keepWithNext;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool lockAnchor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool allowOverlap;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool behindText;

	/// <summary>
	/// Position applied and then cleared by Render's finally block once drawing is over.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Vector2? pendingOffset;

	protected abstract void InitializeFromRecord(PagedLayoutRenderer renderer, IThemeReference theme, Base container, DoubleRect area, bool flag);

	protected abstract void RenderContent(DrawingContext2 context, PagedLayoutRenderer renderer, IThemeReference theme);

	protected FloatingObject(dtt source, jfn frameField)
	{
		// Starts at (0,0); an axis takes the anchor offset only when its alignment is Undefined,
		// so aligned objects keep 0 on that axis.
		var position = default(Vector2);
		SetSource(source);

		if (source.amor())
		{
			anchor = source.amoh();
			wrapType = ToWrapType(anchor.aqgx(), anchor.aqgz());
			// Read after wrapType because AdjustDistance trims the distances according to the
			// mode.
			cropRegion = AdjustDistance((ImageCropRegion)anchor.aqhb(), wrapType);

			if (anchor.aqgp().bdao() == Alignment.Undefined)
				position.X = (float)anchor.aqgp().bdan();

			if (anchor.aqgr().pkw() == Alignment.Undefined)
				position.Y = (float)anchor.aqgr().pkv();
		}
		else
		{
			// Without an anchor the object is inline and carries no wrap distance.
			wrapType = TextWrapping.Inline;
			cropRegion = default;
		}

		frame = frameField;
		// Sets the frame directly rather than through SetFrameBounds, which is harmless because
		// the caches are still null here.
		frame.bzgm(new DoubleRect(position, source.amoj()));
	}

	public Alignment GetHorizontalAlignment()
	{
		var currentAnchor = anchor;

		// Objects without an anchor report Undefined on both axes.
		return currentAnchor is null ? Alignment.Undefined : currentAnchor.aqgp().bdao();
	}

	public Alignment GetVerticalAlignment()
	{
		var currentAnchor = anchor;

		return currentAnchor is null ? Alignment.Undefined : currentAnchor.aqgr().pkw();
	}

	/// <summary>
	/// Overrides must call the base so the three geometry caches are cleared.
	/// </summary>
	protected virtual void ResetCaches()
	{
		transformCache = null;
		layoutBoundsCache = null;
		clipBoundsCache = null;
	}

	public bool GetKeepWithNext()
	{
		return keepWithNext;
	}

	public void SetKeepWithNext(bool value)
	{
		keepWithNext = value;
	}

	public bool GetLockAnchor()
	{
		return lockAnchor;
	}

	public void SetLockAnchor(bool value)
	{
		lockAnchor = value;
	}

	public bool GetAllowOverlap()
	{
		return allowOverlap;
	}

	public void SetAllowOverlap(bool value)
	{
		allowOverlap = value;
	}

	public bool GetBehindText()
	{
		return behindText;
	}

	public void SetBehindText(bool value)
	{
		behindText = value;
	}

	public Vector2? GetPendingOffset()
	{
		return pendingOffset;
	}

	public void SetPendingOffset(Vector2? value)
	{
		pendingOffset = value;
	}

	public dtt GetSource()
	{
		return bdhx;
	}

	public void SetSource(dtt value)
	{
		bdhx = value;
	}

	public dtt GetDocumentObject()
	{
		return __n11da4f527a61028a560226b9();
	}

	protected jfn GetFrameField()
	{
		return frame;
	}

	/// <summary>
	/// None sorts before every other wrap mode in CompareTo (-1 versus 0).
	/// </summary>
	private int GetWrapOrder() => wrapType == TextWrapping.None ? -1 : 0;

	/// <summary>
	/// Zero when the document object has no anchor or aqhd() yields null.
	/// </summary>
	private int GetRelativeHeight() => GetDocumentObject().amor() ? anchor.aqhd() ?? 0 : 0;

	internal TextWrapping GetWrapType()
	{
		return wrapType;
	}

	internal void SetWrapType(TextWrapping value)
	{
		wrapType = value;
	}

	private int GetAnchorOrder() => anchor?.aqhf() ?? 0;

	public bool IsWrapped() => wrapType != TextWrapping.None;

	public bool IsBelowText() => anchor?.aqhj() ?? false;

	public bool IsLocked() => anchor?.aqhl() ?? false;

	/// <summary>
	/// Inline and every mode other than None and InFrontOfText return true.
	/// </summary>
	public bool IsFloatingAroundText()
	{
		switch (wrapType)
		{
			case TextWrapping.None:
			case TextWrapping.InFrontOfText:
				return false;

			default:
				return true;
		}
	}

	public bool IsWrapNone() => wrapType == TextWrapping.None;

	public bool IsInFrontOfText() => wrapType == TextWrapping.InFrontOfText;

	public DoubleRect GetFrameBounds()
	{
		return frame.bzgl();
	}

	/// <summary>
	/// Frame changes go through here so the cached transform and bounds follow the new rectangle.
	/// </summary>
	protected void SetFrameBounds(DoubleRect value)
	{
		frame.bzgm(value);
		ResetCaches();
	}

	protected double GetRotationAngle()
	{
		// Vertical text adds an offset: BottomToTop subtracts 270 and TopToBottom 90, so a base of
		// 30 with TopToBottom gives -60. Any other value, or no text direction, uses the base
		// angle alone.
		var verticalType = GetTextVerticalType();
		if (verticalType is null)
			return GetDocumentObject().amon().bhqn();

		var offset = 0;
		switch (verticalType.GetValueOrDefault())
		{
			case ffs.BottomToTop:
				offset = -270;
				break;

			case ffs.TopToBottom:
				offset = -90;
				break;
		}

		return GetDocumentObject().amon().bhqn() + offset;
	}

	protected bool IsFlippedX()
	{
		return GetDocumentObject().amon().bhqp();
	}

	protected bool IsFlippedY()
	{
		return GetDocumentObject().amon().bhqr();
	}

	private ImageCropRegion GetCropRegion()
	{
		return cropRegion;
	}

	protected Matrix3x2 GetTransform()
	{
		// Computed once from frame, angle, flips and alignments; changes to the angle or flips
		// reach it only after ResetCaches.
		if (!transformCache.HasValue)
			transformCache = ComputeRotationMatrix(GetFrameBounds(), GetRotationAngle(), IsFlippedX(), IsFlippedY(), GetHorizontalAlignment(), GetVerticalAlignment());

		return transformCache.Value;
	}

	public DoubleRect GetLayoutBounds()
	{
		if (!layoutBoundsCache.HasValue)
			layoutBoundsCache = ComputeBounds();

		return layoutBoundsCache.Value;
	}

	internal DoubleRect GetClipBounds()
	{
		// Built on GetLayoutBounds, so it depends on that cache as well.
		if (!clipBoundsCache.HasValue)
			clipBoundsCache = DoubleRect.bfvu(GetLayoutBounds(), GetCropRegion());

		return clipBoundsCache.Value;
	}

	public Vector2 GetPosition() => GetFrameBounds().bfvj();

	/// <summary>
	/// Keeps the frame size from bfva() and replaces only the position.
	/// </summary>
	public void SetPosition(Vector2 value) => SetFrameBounds(new DoubleRect(value, GetFrameBounds().bfva()));

	public Vector2 GetCenter() => GetLayoutBounds().bfvl();

	/// <summary>
	/// Shifts the frame by the distance between the target and the layout-bounds center, because
	/// the layout bounds can be transformed; a center at (50,40) and a target at (60,40) move the
	/// frame 10 along X.
	/// </summary>
	public void MoveTo(Vector2 value)
	{
		var center = GetCenter();
		double deltaX = value.X - center.X;
		double deltaY = value.Y - center.Y;

		var bounds = GetFrameBounds();
		SetFrameBounds(new DoubleRect(MatrixFactory.cbjx(bounds.bfuo() + deltaX, bounds.bfuq() + deltaY), bounds.bfva()));
	}

	/// <summary>
	/// The object is built by source.__n119020ab1b9be295660d39b3(), and InitializeFromRecord then
	/// runs, so subclass setup always follows the base constructor.
	/// </summary>
	public static FloatingObject Create(dtt source, PagedLayoutRenderer renderer, IThemeReference theme, Base container, DoubleRect area, bool flag)
	{
		var floatingObject = source.__n119020ab1b9be295660d39b3();

		floatingObject.InitializeFromRecord(renderer, theme, container, area, flag);
		return floatingObject;
	}

	public void Render(DrawingContext2 context, PagedLayoutRenderer renderer, IThemeReference theme)
	{
		try
		{
			// A non-null amop() opens a hyperlink region, which EndHyperlink closes over the
			// layout bounds after drawing.
			if (GetDocumentObject().amop() is not null)
				tl.oni(context, GetDocumentObject().amop(), theme);

			if (context.IsSignatureAnnotation(GetDocumentObject().amof()))
			{
				FloatingObject target;

				// Without a detached signature object, this object is itself drawn into the
				// signature context.
				if (context.SignatureDetached is null)
				{
					target = this;
				}
				else
				{
					var detached = (dtt)context.SignatureDetached;

					// The detached object is laid out against an area of MaxValue width and
					// height. It is then placed through the fxp layout and MatrixHelper.auew when
					// it has an anchor, or centred on this object's center otherwise.
					target = Create(detached, renderer, theme, null, new DoubleRect(0d, 0d, double.MaxValue, double.MaxValue), false);

					if (detached.amor())
					{
						var layout = new fxp(detached, target, target.GetFrameBounds().bfva(), this, context.PageNumber, default(Vector2), default(Vector2), false);

						var position = GetPosition();
						MatrixHelper.auew(ref position, layout.bblp(), layout.bblq());
						target.SetPosition(position);
					}
					else
					{
						target.MoveTo(GetCenter());
					}
				}

				// Sized from the target's frame bounds and disposed in the finally block.
				DrawingContext2 signatureContext = context.CreateSignatureDrawingContext(target.GetFrameBounds());

				try
				{
					// When the target is this object, only a clone is drawn, into the signature
					// context, and its frame is replaced with target.frame.bzgu() before
					// SetPosition moves it. In the detached case this object is drawn into the
					// main context first.
					if (ReferenceEquals(target, this))
					{
						target = (FloatingObject)MemberwiseClone();
						target.frame = target.frame.bzgu();
					}
					else
					{
						RenderCore(context, renderer, theme);
					}

					// The target is moved to (0,0) before it is drawn into the signature context.
					target.SetPosition(default);
					target.RenderCore(signatureContext, renderer, theme);
				}
				finally
				{
					if (signatureContext != null)
						((IDisposable)signatureContext).Dispose();
				}
			}
			else
			{
				RenderCore(context, renderer, theme);
			}

			if (GetDocumentObject().amop() is not null)
				context.EndHyperlink(GetLayoutBounds());
		}
		finally
		{
			// Runs even when drawing throws, so a pending offset is applied once and then cleared.
			if (GetPendingOffset() is Vector2 offset)
			{
				SetPosition(offset);
				SetPendingOffset(null);
			}
		}
	}

	private void RenderCore(DrawingContext2 context, PagedLayoutRenderer renderer, IThemeReference theme)
	{
		RenderContent(context, renderer, theme);
	}

	internal DoubleRect GetTransformedBounds()
	{
		return DoubleRect.bfvs(GetFrameBounds(), GetTransform());
	}

	/// <summary>
	/// Default layout bounds are the frame passed through GetTransform; subclasses may override
	/// this.
	/// </summary>
	protected virtual DoubleRect ComputeBounds()
	{
		return GetTransformedBounds();
	}

	/// <summary>
	/// Tests a candidate line area against the clip bounds. It returns true when text may use the
	/// area unchanged. Otherwise skipLine asks for the line to be skipped, or nextX gives where
	/// text can resume, and obstacle reports the blocking rectangle.
	/// </summary>
	public bool TryResolveCollision(in DoubleRect area, double minWidth, IAudioEndpoint container, bool skipLocked, out double? nextX, out bool skipLine, out DoubleRect obstacle)
	{
		var bounds = GetClipBounds();
		nextX = null;
		skipLine = false;
		obstacle = default;

		// Locked objects are ignored only when the caller asks for it.
		if (skipLocked && IsLocked())
			return true;

		switch (wrapType)
		{
			// These modes never push text away.
			case TextWrapping.None:
			case TextWrapping.InFrontOfText:
				return true;

			case TextWrapping.TopBottom:
			{
				if (IsOutsideHorizontally(bounds, container))
					return true;

				// The obstacle spans the container's whole GetPeakLevel and GetAverageLevel extent
				// across the object's band, so any overlap skips the line.
				obstacle = new DoubleRect(container.GetPeakLevel(), bounds.bfvd(), container.GetAverageLevel(), bounds.bfuu());

				if (obstacle.bfvo(area))
					skipLine = true;

				break;
			}
			case TextWrapping.Left:
			{
				// Any overlap skips the line; nextX is never set in this branch.
				obstacle = area;

				if (obstacle.bfvo(bounds))
					skipLine = true;

				break;
			}
			case TextWrapping.Right:
			{
				if (IsOutsideHorizontally(bounds, container))
					return true;

				// Runs from the smaller of the object's bfuo and the container's GetPeakLevel up
				// to the object's bfve.
				double left = Math.Min(bounds.bfuo(), container.GetPeakLevel());
				obstacle = new DoubleRect(left, bounds.bfvd(), bounds.bfve() - left, bounds.bfuu());

				if (obstacle.bfvo(area))
				{
					// With a container of 0 + 400 and a minWidth of 50, an edge at 300 gives nextX
					// 300.001, while an edge at 380 (430 > 400) skips the line.
					if (bounds.bfve() + minWidth > container.GetPeakLevel() + container.GetAverageLevel())
						skipLine = true;
					else
						nextX = bounds.bfve() + 0.001;
				}

				break;
			}
			case TextWrapping.BothSides:
			{
				// Handled as Right only when the area overlaps the bounds; otherwise nothing
				// blocks.
				if (area.bfvo(bounds))
					goto case TextWrapping.Right;

				break;
			}
			case TextWrapping.Largest:
			{
				if (IsOutsideHorizontally(bounds, container))
					return true;

				// Ties in IsMoreSpaceOnLeft go to Left.
				if (IsMoreSpaceOnLeft(bounds, container))
					goto case TextWrapping.Left;

				goto case TextWrapping.Right;
			}
			default:
				// Inline and unknown modes throw.
				throw new InvalidOperationException();
		}

		// True only when neither a skip nor a resume point was produced.
		return !skipLine && nextX is null;
	}

	/// <summary>
	/// Mirror of TryResolveCollision in which the Left and Right branches swap roles, and the
	/// resume point lies just before the object's bfvc edge.
	/// </summary>
	public bool TryResolveCollisionReverse(in DoubleRect area, double minWidth, IAudioEndpoint container, bool skipLocked, out double? nextX, out bool skipLine, out DoubleRect obstacle)
	{
		var bounds = GetClipBounds();
		nextX = null;
		skipLine = false;
		obstacle = default;

		if (skipLocked && IsLocked())
			return true;

		switch (wrapType)
		{
			case TextWrapping.None:
			case TextWrapping.InFrontOfText:
				return true;

			case TextWrapping.TopBottom:
			{
				if (IsOutsideHorizontally(bounds, container))
					return true;

				obstacle = new DoubleRect(container.GetPeakLevel(), bounds.bfvd(), container.GetAverageLevel(), bounds.bfuu());

				if (obstacle.bfvo(area))
					skipLine = true;

				break;
			}
			case TextWrapping.Right:
			{
				obstacle = area;

				if (obstacle.bfvo(bounds))
					skipLine = true;

				break;
			}
			case TextWrapping.Left:
			{
				if (IsOutsideHorizontally(bounds, container))
					return true;

				obstacle = new DoubleRect(bounds.bfvc(), bounds.bfvd(), container.GetPeakLevel() + container.GetAverageLevel(), bounds.bfuu());

				if (obstacle.bfvo(area))
				{
					// With a GetPeakLevel of 0 and a minWidth of 50, an edge at 40 skips the line
					// and an edge at 200 gives nextX 199.999.
					if (container.GetPeakLevel() + minWidth > bounds.bfvc())
						skipLine = true;
					else
						nextX = bounds.bfvc() - 0.001;
				}

				break;
			}
			case TextWrapping.BothSides:
			{
				// Here an overlapping area is handled by the Left branch.
				if (area.bfvo(bounds))
					goto case TextWrapping.Left;

				break;
			}
			case TextWrapping.Largest:
			{
				if (IsOutsideHorizontally(bounds, container))
					return true;

				if (IsMoreSpaceOnLeft(bounds, container))
					goto case TextWrapping.Left;

				goto case TextWrapping.Right;
			}
			default:
				throw new InvalidOperationException();
		}

		return !skipLine && nextX is null;
	}

	/// <summary>
	/// Shrinks a line area to the part text may use beside the object. Locked objects are included,
	/// and an area with no conflict in the forward pass comes back unchanged.
	/// </summary>
	public DoubleRect ComputeWrappedBounds(in DoubleRect area, double minWidth, IAudioEndpoint container)
	{
		if (TryResolveCollision(area, minWidth, container, false, out var nextX, out _, out _))
			return area;

		var bounds = GetClipBounds();

		switch (wrapType)
		{
			case TextWrapping.TopBottom:
			{
				return new DoubleRect(area.bfvj(), area.bfvj());
			}
			case TextWrapping.Left:
			{
				// Keeps the stretch from the area's bfuo to the object's bfuo; an area at 0 and an
				// object at 120 give a width of 120.
				double leftWidth = bounds.bfuo() - area.bfuo();
				return leftWidth > 0 ?
					new DoubleRect(area.bfuo(), area.bfuq(), leftWidth, area.bfuu()) :
					new DoubleRect(area.bfvj(), area.bfvj());
			}
			case TextWrapping.Right:
			{
				// Uses nextX from the forward pass; when that pass skipped the line, nextX is null
				// and -1 forces the fallback.
				double rightWidth = nextX is not null ? area.bfve() - nextX.Value : -1d;
				return rightWidth > 0d ?
					new DoubleRect(nextX.Value, area.bfuq(), rightWidth, area.bfuu()) :
					new DoubleRect(area.bfvj(), area.bfvj());
			}
			case TextWrapping.BothSides:
			case TextWrapping.Largest:
			{
				// The side with more room wins, and ties go Left.
				if (IsMoreSpaceOnLeft(bounds, container))
					goto case TextWrapping.Left;

				goto case TextWrapping.Right;
			}
			default:
				throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Compares keys in turn: below-text objects first (-1 - 1 = -2 when only this one is below),
	/// then None before other modes, then relative height, then anchor order. A null other sorts
	/// before this one.
	/// </summary>
	public int CompareTo(FloatingObject otherShape)
	{
		if (otherShape is null)
			return 1;

		int result = ((IsBelowText() ? -1 : 1) - (otherShape.IsBelowText() ? -1 : 1));

		if (result == 0)
			result = GetWrapOrder() - otherShape.GetWrapOrder();

		if (result == 0)
			result = GetRelativeHeight() - otherShape.GetRelativeHeight();

		if (result == 0)
			result = GetAnchorOrder() - otherShape.GetAnchorOrder();

		return result;
	}

	internal static Matrix3x2 ComputeScaleMatrix(DoubleRect destination, DoubleRect source)
	{
		// A zero source dimension yields a scale of 0 instead of a division by zero.
		double scaleX = source.bfus() != 0 ? destination.bfus() / source.bfus() : 0;
		double scaleY = source.bfuu() != 0 ? destination.bfuu() / source.bfuu() : 0;

		var matrix = Matrix3x2.Identity;
		MatrixHelper.auej(ref matrix, scaleX, scaleY);
		// The scaled source bfuo lands on the destination bfuo: with a source of 10, a destination
		// of 50 and a scale of 2 the offset is 30, and 10 * 2 + 30 = 50.
		MatrixHelper.auen(ref matrix, destination.bfuo() - scaleX * source.bfuo(), destination.bfuq() - scaleY * source.bfuq());
		return matrix;
	}

	internal static Matrix3x2 ComputeRotationMatrix(DoubleRect bounds, double angle, bool flipX, bool flipY, Alignment horizontal, Alignment vertical)
	{
		double centerX = bounds.bfuo() + bounds.bfus() / 2;
		double centerY = bounds.bfuq() + bounds.bfuu() / 2;

		var matrix = Matrix3x2.Identity;
		// The calls run in order: move the center to the origin, flip, rotate, then move back.
		MatrixHelper.auen(ref matrix, -centerX, -centerY);
		MatrixHelper.auej(ref matrix, (float)(flipX ? -1 : 1), (float)(flipY ? -1 : 1));
		MatrixHelper.aueg(ref matrix, angle);

		// Only exactly 90 or 270 shifts the restore point by half the width-height difference for
		// each alignment. Width 200, height 100 and Right alignment add 50 to centerX, while
		// Bottom alignment adds -50 to centerY.
		if (angle == 90 || angle == 270)
		{
			if (horizontal == Alignment.Right)
			{
				centerX += (bounds.bfus() - bounds.bfuu()) / 2;
			}
			else if (horizontal == Alignment.Left)
			{
				centerX -= (bounds.bfus() - bounds.bfuu()) / 2;
			}

			if (vertical == Alignment.Bottom)
			{
				centerY += (bounds.bfuu() - bounds.bfus()) / 2;
			}
			else if (vertical == Alignment.Top)
			{
				centerY -= (bounds.bfuu() - bounds.bfus()) / 2;
			}
		}

		MatrixHelper.auen(ref matrix, centerX, centerY);
		return matrix;
	}

	/// <summary>
	/// Square maps by side, Inline never comes out of here, and unknown values throw.
	/// </summary>
	internal static TextWrapping ToWrapType(dc wrapText, gcd wrapSide)
	{
		switch (wrapText)
		{
			case dc.Square:
			{
				switch (wrapSide)
				{
					case gcd.Both:
						return TextWrapping.BothSides;
					case gcd.Left:
						return TextWrapping.Left;
					case gcd.Right:
						return TextWrapping.Right;
					case gcd.Largest:
						return TextWrapping.Largest;

					default:
						throw new InvalidOperationException();
				}
			}
			case dc.TopBottom:
				return TextWrapping.TopBottom;
			case dc.None:
				return TextWrapping.None;
			case dc.InFrontOfText:
				return TextWrapping.InFrontOfText;

			default:
				throw new InvalidOperationException();
		}
	}

	private static ImageCropRegion AdjustDistance(ImageCropRegion distance, TextWrapping wrapping)
	{
		switch (wrapping)
		{
			case TextWrapping.TopBottom:
				// Keeps only the bpuc and bpug distances and zeroes the other two.
				return new ImageCropRegion(0d, distance.bpuc(), 0d, distance.bpug());

			// Modes that never push text carry no distance.
			case TextWrapping.Inline:
			case TextWrapping.None:
			case TextWrapping.InFrontOfText:
				return default;

			default:
				return distance;
		}
	}

	private static bool IsMoreSpaceOnLeft(in DoubleRect bounds, IAudioEndpoint container)
	{
		// Compares the gap from GetPeakLevel to the object's bfvc with the gap from its bfve to
		// GetPeakLevel + GetAverageLevel; equal gaps count as left.
		return bounds.bfvc() - container.GetPeakLevel() >= container.GetPeakLevel() + container.GetAverageLevel() - bounds.bfve();
	}

	private static bool IsOutsideHorizontally(in DoubleRect bounds, IAudioEndpoint container)
	{
		// True when bfve is below GetPeakLevel or bfvc exceeds GetPeakLevel + GetAverageLevel.
		return bounds.bfve() < container.GetPeakLevel() || bounds.bfvc() > container.GetPeakLevel() + container.GetAverageLevel();
	}

	private ffs? GetTextVerticalType()
	{
		// Walks from the source to the text, paragraph and properties; any missing link returns
		// null, which GetRotationAngle treats as no offset.
		if (GetSource().scj()?.been() is not External.Rendering.DocumentObjectModel.FormattedText text)
			return null;

		if (text.scj()?.been() is not ecx paragraph)
			return null;

		if (paragraph.bcli()?.blur() is not ibm properties)
			return null;

		return properties.brry().ahpc();
	}

	protected virtual DoubleRect GetContentBounds()
	{
		// Built from the frame size alone, so it carries no frame position.
		return new DoubleRect(GetFrameBounds().bfva());
	}

	DoubleRect IAudioEndpoint.GetVolume() => new DoubleRect(GetFrameBounds().bfva());

	void IAudioEndpoint.SetVolume(DoubleRect value) => throw new NotSupportedException();

	DoubleRect IAudioEndpoint.__ndd9992fb5045addf42d5b9f9() => GetContentBounds();

	void IAudioEndpoint.SetMaxVolume(DoubleRect value) => throw new NotSupportedException();

	/// <summary>
	/// The collision methods read a container through these two values, which here are the content
	/// bounds' bfvc and bfus.
	/// </summary>
	double IAudioEndpoint.GetPeakLevel() => GetContentBounds().bfvc();

	double IAudioEndpoint.GetAverageLevel() => GetContentBounds().bfus();

	bool IAudioEndpoint.IsSupported(FloatingObject floatingObject) => false;

	DoubleRect IAudioEndpoint.ReadVolume(FloatingObject floatingObject) => throw new NotSupportedException();

	/// <summary>
	/// Returns the same instance, not a copy.
	/// </summary>
	IAudioEndpoint IAudioEndpoint.Duplicate() => this;
}
