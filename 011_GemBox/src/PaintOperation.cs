/*
 * Exposes one content source as a single-page Document2 whose page size is fixed at construction.
 * SetPageObject renders it: it takes a RenderTarget from the drawing context, installs the
 * source's host as the target's metrics provider, and calls the abstract Paint within the computed
 * bounds.
 */
using System;

internal abstract class PaintOperation : Document2
{
	protected readonly ContentSource source;
	private readonly PageSize pageSize;
	
	public abstract void Paint(RenderTarget target, Bounds3 bounds);
	
	protected PaintOperation(ContentSource source, PageSize pageSize)
	{
		this.source = source;
		this.pageSize = pageSize;
	}
	
	private void PaintPage(RenderTarget target, DrawingContextBase context, Bounds3 bounds)
	{
		if (context.ykn())
			target.Clear(NamedColors.White);
		Paint(target, bounds);
	}
	
	IResourceOwner Document2.GetPages()
	{
		throw new NotSupportedException();
	}
	
	int Document2.PageCount
	{
		get { return 1; }
	}
	
	PropertySource Document2.GetResources()
	{
		return source.bjnm().GetLayout();
	}
	
	int Document2.GetRotation()
	{
		return ((Document2)source).GetRotation();
	}
	
	Document2 Document2.__nbb1fc8a1eafe7fe2eab2414d()
	{
		return source;
	}
	
	PageSize Document2.GetPage(int index)
	{
		return pageSize;
	}
	
	Padding Document2.GetPageObject(int index, object key)
	{
		return default(Padding);
	}
	
	void Document2.SetPageObject(int index, object key, object state)
	{
		// state must be a DrawingContextBase, or the cast throws. The target is disposed when the
		// block ends, including on the early return.
		var context = (DrawingContextBase)state;
		using (RenderTarget target = context.ykx(key))
		{
			if (target == null)
				return;
			
			DocumentState documentState = source.bjnm();
			IMetricsProvider previousMetrics = target.cfkd;
			target.cfkd = documentState.GetHost();
			RenderState renderState = documentState.GetRenderer().cfnf.argf();
			// When yko is true the page is centered with half the size difference per axis; for
			// example, GetScaleX 600 and arej 500 give an X offset of 50.
			PaintPage(target, context, context.yko()
				? new Bounds3(Matrix3x2Factory.avnt((renderState.GetScaleX() - pageSize.arej()) / 2d, (renderState.GetScaleY() - pageSize.arel()) / 2d), pageSize)
				: new Bounds3(pageSize));
			target.cfkd = previousMetrics;
		}
	}
	
	IValueProvider2 Document2.ReplacePage(int index, IValueProvider2 value)
	{
		return source.bjnm().GetRenderer().cfnf.argf();
	}
	
	object Document2.GetService(Type serviceType)
	{
		return null;
	}
}
