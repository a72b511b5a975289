/*
 * Base for renderers that draw layout elements. One factory builds a renderer for a ContentNode2
 * and prepares it with one geometry processor; the other builds one for a RenderedItem and
 * prepares it with two. Both set brush and stroke before the prepare hook runs. DrawElements draws
 * a list of children shifted by an offset, building a fresh renderer for each child through Draw.
 */
using System.Collections.Generic;

internal abstract class ElementRenderer
{
	internal bool parentDirty;
	private bool dirty;
	private LayoutBudget brush;
	private NameTable3 stroke;

	public abstract LayoutSource CreateFactory();

	protected abstract ContentNode2 GetTarget();

	protected abstract void SetTarget(ContentNode2 target);

	protected abstract RenderedItem GetElement();

	protected abstract void SetElement(RenderedItem element);

	protected abstract void __n11ace9f988c72f9a7bfadd58(BoundingBoxBase translation, ColorProfileBase profile);

	public abstract void Draw(DrawingContext3 target);

	protected ElementRenderer()
	{
	}

	internal bool IsDirty()
	{
		return this.dirty;
	}

	internal void SetDirty(bool value)
	{
		this.dirty = value;
	}

	protected LayoutBudget GetBrush()
	{
		return this.brush;
	}

	private void SetBrush(LayoutBudget value)
	{
		this.brush = value;
	}

	protected NameTable3 GetStroke()
	{
		return this.stroke;
	}

	private void SetStroke(NameTable3 value)
	{
		this.stroke = value;
	}

	public RenderedItem ReadElement()
	{
		return this.GetElement();
	}

	/// <summary>
	/// Runs before OnPrepare and OnPrepareWith in both factories, so overrides can already read
	/// GetBrush and GetStroke.
	/// </summary>
	private void Initialize(LayoutBudget brush, NameTable3 stroke)
	{
		this.SetBrush(brush);
		this.SetStroke(stroke);
	}

	protected virtual void OnPrepare(IGeometryProcessor processor)
	{
		// No default implementation.
	}

	protected virtual void OnPrepareWith(IGeometryProcessor first, IGeometryProcessor second)
	{
		// No default implementation.
	}

	public void Render(BoundingBoxBase translation, ColorProfileBase profile)
	{
		this.__n11ace9f988c72f9a7bfadd58(translation, profile);
	}

	public static void DrawElements(DrawingContext3 target, IEnumerable<RenderedItem> children, double deltaX, double deltaY, LayoutBudget brush, NameTable3 stroke, IGeometryProcessor first, IGeometryProcessor second)
	{
		// The two values read through child.Metrics().qjm() are shifted for the draw and restored
		// in finally, even if drawing throws; a value of 10 with deltaX 5 is drawn at 15 and then
		// reset to 10.
		foreach (var child in children)
		{
			var x = child.Metrics().qjm().__n92d642ffb0b802265759fb2d();
			var y = child.Metrics().qjm().__n0e34baca6f5bb7676b357ab8();

			child.Metrics().qjm().__n223c7df31715b12e5210120e(x + deltaX);
			child.Metrics().qjm().__naec2654b37fce0a85df485ef(y + deltaY);
			try
			{
				Draw(target, child, brush, stroke, first, second);
			}
			finally
			{
				child.Metrics().qjm().__n223c7df31715b12e5210120e(x);
				child.Metrics().qjm().__naec2654b37fce0a85df485ef(y);
			}
		}
	}

	/// <summary>
	/// The renderer type comes from node.CreateItem(); the node is stored as the target, and no
	/// element is set on this path.
	/// </summary>
	public static ElementRenderer Create(ContentNode2 node, LayoutBudget brush, NameTable3 stroke, IGeometryProcessor processor)
	{
		var context = node.CreateItem();
		context.SetTarget(node);
		context.Initialize(brush, stroke);
		context.OnPrepare(processor);
		return context;
	}

	/// <summary>
	/// Mirrors the node factory: the item's style supplies the renderer, which stores the item as
	/// its element.
	/// </summary>
	private static ElementRenderer Create(RenderedItem item, LayoutBudget brush, NameTable3 stroke, IGeometryProcessor first, IGeometryProcessor second)
	{
		var context = item.Style().CreateItem();
		context.SetElement(item);
		context.Initialize(brush, stroke);
		context.OnPrepareWith(first, second);
		return context;
	}

	public static void Draw(DrawingContext3 target, RenderedItem current, LayoutBudget brush, NameTable3 stroke, IGeometryProcessor first, IGeometryProcessor second)
	{
		Create(current, brush, stroke, first, second)
			.Draw(target);
	}
}
