/*
 * Resampler that builds its kernel weights once, in the constructor, and reuses them through an
 * ayo gradient for each target it fills.
 */
using System;
using System.Drawing.Drawing2D;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class KernelResampler<T> : irh<T> where T : unmanaged, lsw<T>, IEquatable<T>
{
	public KernelResampler(dfr m, dok n, eng<T> o, ixl p) : base(m, o, p)
	{
		// The weight count is always odd (2k + 1), which leaves a middle entry with k on each
		// side. For example, k = 3 gives 7 weights.
		int rangeCount = n.aqxs() * 2 + 1;
		bbvb = bgu.abfc(rangeCount, n.aqxr());
	}

	public float[] GetWeights() => bbvb;

	protected override void __ndb73e96df0c726952261adaf(ext<T> p)
	{
		using var gradient = new ayo<T>(dgcr, GetWeights(), false, dgcq, bxve());
		gradient.bxvg(p);
	}
}
