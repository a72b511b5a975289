/*
 * Builds child elements from the items of one collection, then draws each child in list order
 * between two renderer calls, after applying this element's transform and a second transform made
 * from two values of yjq().
 */
using System;
using System.Collections;
using System.Numerics;
using System.Linq;

internal sealed partial class CanvasRenderer : RendererBase<RenderHost>
{
	public CanvasRenderer(RenderHost host) : base(host, new ehw())
	{
	}

	protected override void BuildChildren(fla host, cnv options, flo layout, dau style, bool clipped)
	{
		// Bundles the build arguments so that the per-item delegate state.abli can use them.
		ListBuildState state = new ListBuildState();
		state.Host = host;
		state.Options = options;
		state.Layout = layout;
		state.Style = style;
		state.Clipped = clipped;

		// OfType drops items that are not air; the new list replaces ablc.
		ablc = ((IEnumerable)kcm().__n161fc6053785f875eb7f3e6a()).OfType<air>()
			.Select(new Func<air, cri>(state.abli))
			.ToList();
	}

	protected override void Draw(aiu renderer, fla host, cnv options)
	{
		renderer.__n14c568f557507ed502ce0590();

		Matrix3x2 transform = yjv();
		// An identity transform is skipped, since applying it would change nothing.
		if (!transform.IsIdentity)
			renderer.__n7a982ad5e9303254a09ada83(transform);

		renderer.__n7a982ad5e9303254a09ada83(azy.oyq(yjq().zpt(), yjq().zpu()));

		// Children draw in ablc order, after both transforms have been applied.
		foreach (cri element in ablc)
			element.yiv(renderer, host, options);

		renderer.__nf963fd0f8902b9fd243e2fc9();
	}

	private sealed partial class ListBuildState
	{
		public fla Host;
		public cnv Options;
		public flo Layout;
		public dau Style;
		public bool Clipped;
	}
}
