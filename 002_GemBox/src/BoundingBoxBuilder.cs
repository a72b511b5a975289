/*
 * Computes the combined extent of a group's children and moves them so the content starts at the
 * group's own origin. GetBounds builds one min/max box from every child's position and size. Each
 * child's box is first widened by a visible outline and replaced by its rotated form.
 * NormalizeOrigin subtracts the minimum from every child. When the group has a section, it adds
 * the same amount to the group itself and then stores the resulting size. NamedElementContainer is
 * a separate plain holder for children plus a title, link target and tooltip.
 */
using System;
using System.Numerics;

internal sealed class ElementGroup2 : BreakOpportunity, ElementGroup {
	private readonly ContentCollection elements;
	private PreciseRect layoutBox;
	private PreciseRect renderBox;

	#region Public and protected members

	public ElementGroup2() {
		elements = new ContentCollection(this);
	}

	public ContentCollection Elements => elements;

	public PreciseRect GetLayoutBox() {
		return layoutBox;
	}

	public void SetLayoutBox(PreciseRect value) {
		layoutBox = value;
	}

	public PreciseRect GetRenderBox() {
		return renderBox;
	}

	public void SetRenderBox(PreciseRect value) {
		renderBox = value;
	}

	public override FloatingObject CreateRenderer() {
		return new GroupFloatingObject(this);
	}

	/// <summary>
	/// Starts from inverted extremes so the first child sets all four values. With no children they
	/// stay at double.MaxValue and double.MinValue, and NormalizeOrigin depends on that.
	/// </summary>
	private void GetBounds(out double minX, out double minY, out double maxX, out double maxY) {
		minX = double.MaxValue;
		minY = double.MaxValue;
		maxX = double.MinValue;
		maxY = double.MinValue;

		foreach (BreakOpportunity element in Elements) {
			double left = element.GetSection().GetPrimaryContext().GetNumber();
			double top = element.GetSection().GetSecondaryContext().GetNumber();
			DoubleSize size = element.GetStyle();
			PreciseRect bounds = new PreciseRect(left, top, size.GetWidth(), size.GetHeight());

			RenderState state = element as RenderState;
			if (state != null && !state.GetBrush().IsInvisible())
				bounds.Inflate(new EdgeThickness(state.GetBrush().GetThickness()));

			// Rotation turns the rectangle about its centre and replaces bounds with the
			// transformed result.
			if (element.GetContext().GetRotation() != 0d) {
				Matrix3x2 rotation = GeometryHelpers.CreateRotation(element.GetContext().GetRotation(),
					bounds.GetLeft() + bounds.GetWidth() / 2d, bounds.GetTop() + bounds.GetHeight() / 2d);
				MatrixExtensions.ApplyToDoubleBounds(in rotation, ref bounds);
			}

			double right = bounds.GetLeft() + bounds.GetWidth();
			double bottom = bounds.GetTop() + bounds.GetHeight();

			if (minX > bounds.GetLeft())
				minX = bounds.GetLeft();
			if (minY > bounds.GetTop())
				minY = bounds.GetTop();
			if (maxX < right)
				maxX = right;
			if (maxY < bottom)
				maxY = bottom;
		}
	}

	/// <summary>
	/// Example: children at x 5 and 20, each 10 wide, give minX 5 and maxX 30. With shifting on,
	/// the children move to 0 and 15 and the group's x rises by 5, so nothing moves on the page.
	/// The width becomes 25.
	/// </summary>
	public void NormalizeOrigin() {
		GetBounds(out double minX, out double minY, out double maxX, out double maxY);

		bool shiftX, shiftY;
		// Without a section, an axis shifts only when content passes below zero. With a section,
		// an axis shifts only when its alignment is Undefined, even if the minimum is positive.
		if (GetSection() == null) {
			shiftX = minX < 0d;
			shiftY = minY < 0d;
		}
		else {
			shiftX = GetSection().GetPrimaryContext().GetAlignment() == Alignment.Undefined;
			shiftY = GetSection().GetSecondaryContext().GetAlignment() == Alignment.Undefined;
		}

		if (shiftX && minX != 0d) {
			foreach (BreakOpportunity element in Elements) {
				RenderContext context = element.GetSection();
				context.SetPrimaryContext((GraphicsState2) (element.GetSection().GetPrimaryContext().GetNumber() - minX));
			}
		}

		if (shiftY && minY != 0d) {
			foreach (BreakOpportunity element in Elements) {
				RenderContext context = element.GetSection();
				context.SetSecondaryContext((ResourceContext3) (element.GetSection().GetSecondaryContext().GetNumber() - minY));
			}
		}

		// Moves the group to make up for its children's shift. The MaxValue check skips this for
		// an empty group.
		if (GetSection() != null) {
			if (shiftX && minX != double.MaxValue) {
				RenderContext context = GetSection();
				context.SetPrimaryContext((GraphicsState2) (GetSection().GetPrimaryContext().GetNumber() + minX));
			}

			if (shiftY && minY != double.MaxValue) {
				RenderContext context = GetSection();
				context.SetSecondaryContext((ResourceContext3) (GetSection().GetSecondaryContext().GetNumber() + minY));
			}
		}

		// An unshifted axis is measured from zero. Math.Max gives an empty group 0 instead of
		// MinValue minus MaxValue.
		double width = Math.Max(0d, maxX - (shiftX ? minX : 0d));
		double height = Math.Max(0d, maxY - (shiftY ? minY : 0d));
		SetStyle(new DoubleSize(width, height));
	}

	#endregion
}

internal sealed class NamedElementContainer : LayoutElement, ElementGroup {
	private readonly ContentCollection elements;
	private string title;
	private LinkTarget target;
	private string tooltip;

	#region Public and protected members

	public NamedElementContainer() {
		elements = new ContentCollection(this);
	}

	public ContentCollection Elements => elements;

	public string GetTitle() {
		return title;
	}

	public void SetTitle(string value) {
		title = value;
	}

	public LinkTarget GetTarget() {
		return target;
	}

	public void SetTarget(LinkTarget value) {
		target = value;
	}

	public string GetTooltip() {
		return tooltip;
	}

	public void SetTooltip(string value) {
		tooltip = value;
	}

	#endregion
}
