/*
 * Base decorator for IDrawingMetrics in which every member forwards to the wrapped inner object,
 * so subclasses override only the virtuals they change. The two mutating calls, SetValueAt and
 * ClearValues, forward first and then refresh the cached marginBottom. The cache therefore follows
 * whatever the inner object did with the change.
 */
using System.Runtime.CompilerServices;

internal abstract class ForwardingFilter : IDrawingMetrics
{
	/// <summary>
	/// Snapshot of GetMarginBottom taken after each SetValueAt or ClearValues. It stays at zero
	/// until one of those runs.
	/// </summary>
	protected internal int marginBottom;

	protected internal IDrawingMetrics inner;

	/// <summary>
	/// The wrapped object is stored as given. Every forwarded call dereferences it, so a null
	/// argument fails at the first call, not here.
	/// </summary>
	protected internal ForwardingFilter(IDrawingMetrics wrapped)
	{
		this.inner = wrapped;
	}

	[SpecialName]
	public virtual int GetWidth()
	{
		return this.inner.GetWidth();
	}

	[SpecialName]
	public virtual int GetHeight()
	{
		return this.inner.GetHeight();
	}

	[SpecialName]
	public virtual int GetOffsetX()
	{
		return this.inner.GetOffsetX();
	}

	[SpecialName]
	public virtual int GetOffsetY()
	{
		return this.inner.GetOffsetY();
	}

	[SpecialName]
	public virtual int GetMarginLeft()
	{
		return this.inner.GetMarginLeft();
	}

	[SpecialName]
	public virtual int GetMarginRight()
	{
		return this.inner.GetMarginRight();
	}

	[SpecialName]
	public virtual int GetMarginTop()
	{
		return this.inner.GetMarginTop();
	}

	/// <summary>
	/// Overriding this also changes what marginBottom caches, because the refresh calls this
	/// virtual rather than inner directly.
	/// </summary>
	[SpecialName]
	public virtual int GetMarginBottom()
	{
		return this.inner.GetMarginBottom();
	}

	[SpecialName]
	public virtual int GetSpacing()
	{
		return this.inner.GetSpacing();
	}

	[SpecialName]
	public virtual int GetPadding()
	{
		return this.inner.GetPadding();
	}

	[SpecialName]
	public virtual int GetStride()
	{
		return this.inner.GetStride();
	}

	[SpecialName]
	public virtual int GetCount()
	{
		return this.inner.GetCount();
	}

	public virtual int GetValueAt(int component)
	{
		return this.inner.GetValueAt(component);
	}

	public virtual int __n4227faad3c394c5665eba34c(int component)
	{
		return this.inner.__n4227faad3c394c5665eba34c(component);
	}

	public virtual int SetRange(int x, int component)
	{
		return this.inner.SetRange(x, component);
	}

	public virtual int GetRange(int y, int component)
	{
		return this.inner.GetRange(y, component);
	}

	public virtual int ResolveIndex(int y)
	{
		return this.inner.ResolveIndex(y);
	}

	public virtual int GetOffsetFor(int x)
	{
		return this.inner.GetOffsetFor(x);
	}

	public virtual int GetMappedIndex(int x)
	{
		return this.inner.GetMappedIndex(x);
	}

	public virtual void SetValueAt(int x, int value)
	{
		this.inner.SetValueAt(x, value);
		// The margin is read only after inner has applied the value, so the snapshot reflects the
		// new state.
		this.marginBottom = this.GetMarginBottom();
	}

	public virtual void ClearValues()
	{
		this.inner.ClearValues();
		// Same order as SetValueAt: the values are cleared first, then the margin is re-read.
		this.marginBottom = this.GetMarginBottom();
	}

	public virtual CoordinatePair Transform(CoordinatePair point)
	{
		return this.inner.Transform(point);
	}

	public virtual int GetScaled(int x)
	{
		return this.inner.GetScaled(x);
	}

	public virtual int __na8194ac9cd3c1fbceeababe3(int x)
	{
		return this.inner.__na8194ac9cd3c1fbceeababe3(x);
	}

	public virtual CoordinatePair TransformBack(CoordinatePair point)
	{
		return this.inner.TransformBack(point);
	}

	public virtual int GetDefault()
	{
		return this.inner.GetDefault();
	}
}
