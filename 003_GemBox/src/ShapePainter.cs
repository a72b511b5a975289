/*
 * Base for painters that present one shape drawing as a one-page document: the DocumentContext
 * members report a single page of the given size, take properties, first page number and print
 * setup from the host, and send rendering to the abstract Draw. RenderPage builds a drawing
 * context on the target surface, places the region and calls DrawPage, which may clear to white
 * first.
 */
using System;

internal abstract class ShapePainter : DocumentContext
{
	protected readonly RenderOptions2 Host;
	private readonly ImageSize size;

	public abstract void Draw(DrawingContext2 context, ClipRegion region);

	protected ShapePainter(RenderOptions2 host, ImageSize size)
	{
		this.Host = host;
		this.size = size;
	}

	private void DrawPage(DrawingContext2 context, DrawingSurfaceBase surface, ClipRegion region)
	{
		if (surface.ClearsBackground())
			context.Clear(BorderColor.White);

		Draw(context, region);
	}

	IResourceProvider DocumentContext.GetResourceProvider()
	{
		// These drawings have no resource provider; asking for one throws NotSupportedException.
		throw new NotSupportedException();
	}

	int DocumentContext.GetPageCount()
	{
		return 1;
	}

	DocumentProperties2 DocumentContext.GetProperties()
	{
		return Host.GetImageOptions().GetDefaults();
	}

	int DocumentContext.GetFirstPageNumber()
	{
		return ((DocumentContext)Host).GetFirstPageNumber();
	}

	DocumentContext DocumentContext.GetParent()
	{
		return Host;
	}

	ImageSize DocumentContext.GetPageSize(int pageIndex)
	{
		return size;
	}

	ClipPath DocumentContext.GetClip(int pageIndex, object state)
	{
		return default(ClipPath);
	}

	void DocumentContext.RenderPage(int pageIndex, object state, object target)
	{
		DrawingSurfaceBase surface = (DrawingSurfaceBase)target;
		DrawingContext2 context = surface.CreateContext(state);
		try
		{
			// A null context means nothing is drawn, and the finally block skips disposal in that
			// case.
			if (context == null)
				return;

			ImageOptions options = Host.GetImageOptions();
			// The host's converter is used only while drawing; the previous one is put back after
			// DrawPage returns.
			Converter2 previousConverter = context.Converter;
			context.Converter = options.GetHost();
			PrintSetup setup = options.GetContext().Settings.GetPrintSetup();
			// On a centering surface the region is offset by half the spare space: a 600 by 800
			// setup with a 400 by 300 image starts at (100, 250).
			DrawPage(context, surface, surface.IsCentered()
				? new ClipRegion(PointFactory.Create((setup.GetWidth() - size.GetWidth()) / 2d, (setup.GetHeight() - size.GetHeight()) / 2d), size)
				: new ClipRegion(size));
			context.Converter = previousConverter;
		}
		finally
		{
			if (context != null)
				((IDisposable)context).Dispose();
		}
	}

	IValueSource2 DocumentContext.ResolveSource(int pageIndex, IValueSource2 source)
	{
		return Host.GetImageOptions().GetContext().Settings.GetPrintSetup();
	}

	object DocumentContext.GetService(Type serviceType)
	{
		return null;
	}
}
