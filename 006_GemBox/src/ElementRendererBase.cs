/*
 * Base for renderers that act as their own IObjectMap child of a DrawContext2, reporting a fixed
 * size and taking depth and metrics from that parent. Drawing happens in Store: it opens a context
 * on the given surface, swaps in the layout's ClipState, renders, and then restores the previous
 * ClipState.
 */
using System;

internal abstract class ElementRendererBase : IObjectMap
{
	protected readonly DrawContext2 Surface;
	private readonly SizeD size;

	public abstract void Render(DrawingContextBase p0, Bounds p1);

	protected ElementRendererBase(DrawContext2 a, SizeD b)
	{
		Surface = a;
		size = b;
	}

	/// <summary>
	/// Clears with PenColor.bnpc first only when the surface reports CanRead.
	/// </summary>
	private void RenderCore(DrawingContextBase a, DrawingSurface b, Bounds c)
	{
		if (b.CanRead())
			a.Clear(PenColor.bnpc);
		Render(a, c);
	}

	#region IObjectMap

	IElementSource IObjectMap.GetTable() { throw new NotSupportedException(); }
	int IObjectMap.__n832fece2ad84de15087b6267() { return 1; }
	ISignatureDetails IObjectMap.GetMetrics() { return Surface.brza().bggh(); }
	int IObjectMap.GetDepth() { return ((IObjectMap)Surface).GetDepth(); }
	IObjectMap IObjectMap.GetParent() { return Surface; }
	SizeD IObjectMap.GetEntry(int a) { return size; }
	BoundingBox6 IObjectMap.Lookup(int a, object b) { return default(BoundingBox6); }

	/// <summary>
	/// A null context ends the call without drawing. When the surface reports CanWrite, the element
	/// is centered. For example, a settings minimum X of 200 and a size.anzz() of 100 give an
	/// origin X of (200 - 100) / 2 = 50.
	/// </summary>
	void IObjectMap.Store(int a, object b, object c)
	{
		var surface = (DrawingSurface)c;
		using (DrawingContextBase context = surface.CreateDrawingContext(b))
		{
			if (context == null) return;

			DocumentLayout layout = Surface.brza();
			ClipState clipState = context.cyzj;
			context.cyzj = layout.bgfz();
			RenderSettings settings = layout.bgfy().cyhk.bsnx();
			RenderCore(context, surface, surface.CanWrite()
				? new Bounds(PolygonGeometry2.CreateVector((settings.GetMinX() - size.anzz()) / 2d, (settings.GetMinY() - size.aoab()) / 2d), size)
				: new Bounds(size));
			context.cyzj = clipState;
		}
	}

	ExportOptionsBase IObjectMap.Replace(int a, ExportOptionsBase b)
	{
		return Surface.brza().bgfy().cyhk.bsnx();
	}

	object IObjectMap.Resolve(Type a)
	{
		return null;
	}

	#endregion
}
