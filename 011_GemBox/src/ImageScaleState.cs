/*
 * Holds requested bounds and lazily caches two results from the provider: computed bounds and
 * segments, each built from a gdk wrapping the bounds. SetState clears both caches, so the next
 * read recomputes them. The parameterless constructor uses a DecoratedPathGeometry with a null
 * first argument and an empty dictionary as provider.
 */
using System.Collections.Generic;

internal sealed class ImageScaleState
{
	private readonly glz provider;

	private Bounds3 bounds;

	private System.Nullable<Bounds3> computedBounds;

	private Geometry2[] segments;

	public ImageScaleState()
		: this(new DecoratedPathGeometry(null, new Dictionary<string, double>()))
	{
	}

	public ImageScaleState(glz a)
	{
		provider = a;
	}

	private void Invalidate()
	{
		computedBounds = default(System.Nullable<Bounds3>);
		segments = null;
	}

	public Bounds3 GetState()
	{
		return bounds;
	}

	public void SetState(Bounds3 a)
	{
		bounds = a;
		Invalidate();
	}

	public Bounds3 GetOrComputeState()
	{
		if (!computedBounds.HasValue)
		{
			computedBounds = new System.Nullable<Bounds3>(ComputeStateCore(new gdk(bounds)));
		}
		return computedBounds.GetValueOrDefault();
	}

	/// <summary>
	/// Clamps the size and applies it, then scales each axis by requested over computed size so the
	/// computed result can approach the request. For example, a requested width of 100 computed as
	/// 80 becomes 125. The second SetState clears the caches again.
	/// </summary>
	public void ResizeTo(PageSize a)
	{
		PageSize size = ClampSize(a);
		SetState(new Bounds3(bounds.caky(), size));
		PageSize computedSize = GetOrComputeState().cala();
		double num;
		double num2;
		if (computedSize != size)
		{
			num = size.arej() / computedSize.arej();
			num2 = size.arel() / computedSize.arel();
			SetState(new Bounds3(bounds.caky(), new PageSize(size.arej() * num, size.arel() * num2)));
		}
	}

	public Geometry2[] GetSegments()
	{
		if (segments == null)
		{
			segments = ComputeSegments(new gdk(bounds));
		}
		return segments;
	}

	public bool CanRender()
	{
		return provider.__ne1711fd93626d4428018beef();
	}

	private Bounds3 ComputeStateCore(gdk a)
	{
		return provider.ComputeBounds(a);
	}

	private Geometry2[] ComputeSegments(gdk a)
	{
		return provider.GetDecoratedPaths(a);
	}

	private PageSize ClampSize(PageSize a)
	{
		return provider.ClampSize(a);
	}

	public Bounds3 ComputeState(Bounds3 a)
	{
		return ComputeStateCore(new gdk(a));
	}

	/// <summary>
	/// The copy shares the provider and bounds but starts with empty caches.
	/// </summary>
	public ImageScaleState Clone()
	{
		return new ImageScaleState(provider)
		{
			bounds = bounds
		};
	}
}
