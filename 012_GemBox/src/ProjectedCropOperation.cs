/*
 * Projects a source layout onto the operation's image. Execute runs the base pass first, then
 * builds layoutState from the layout (its offset folded in by ResetOffset) and from context data,
 * and lets bbn project into it. Each image later gets the state's entries applied in zxm order,
 * and Release disposes the state.
 */
using System.Linq;
using System.Numerics;

internal partial class ProjectedCropOperation<T> : ImageOperation<T>
	where T : unmanaged, IPixel<T>
{
	private axa layoutState;
	private readonly object cachedOverlay;
	private readonly cvh sourceLayout;


	public ProjectedCropOperation(PipelineContext context, cvh sourceLayout, PixelBuffer<T> buffer, PassOptions options)
		: base(context, buffer, options)
	{
		this.cachedOverlay = sourceLayout.amco?.__na81444557ee6c6943bf7c4b2();
		this.sourceLayout = sourceLayout;
	}


	internal axa GetLayoutState() =>
		this.layoutState;


	internal void SetLayoutState(axa state) =>
		this.layoutState = state;


	protected override void Execute()
	{
		base.Execute();

		jw layout = ResetOffset(this.sourceLayout.acjk());
		this.layoutState = new axa(layout, this.sourceLayout.acjj(), this.alxl.tcq(), this.sourceLayout.acjm(), this.sourceLayout.acjh());

		var projector = new bbn(this.layoutState);
		projector.uba(this.sourceLayout.acjl(), (afm)layout);
	}


	protected override void Release()
	{
		base.Release();
		this.layoutState?.Dispose();
		this.layoutState = null;
	}


	protected override void __n3a6cacd8097a59fdcc842684(Image<T> image) =>
		this.SortRow(image);


	internal void SortRow(Image<T> image)
	{
		// Needs Execute to have set layoutState first; when there are no entries, nothing is
		// applied.
		if (this.layoutState.stz().Count > 0)
			this.qer(this.layoutState.stz().OrderBy(entry => entry.zxm()), image);
	}


	private static bool qep(cay target, ans source, out asv shape)
	{
		shape = source as asv;

		// Sources that are not asv never match.
		if (shape == null)
			return false;

		return dig.afnw(target, shape.qyb());
	}


	private static jw ResetOffset(jw layout)
	{
		// A non-zero offset is folded into icd through agg.oib and reset to zero on a new jw,
		// which leaves the input unchanged.
		if (layout.icd() != null && layout.ocg() != Vector2.Zero)
		{
			var result = new jw(layout);
			result.och(Vector2.Zero);
			result.ice(agg.oib(layout.icd(), (ddj)layout.ocg()));
			return result;
		}

		return layout;
	}
}
