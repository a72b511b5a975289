/*
 * Applies a vector operation to pixels in place. The target region is clipped, then each row span
 * is converted to scaled Vector4, transformed by emj.axdm with the fill parameters, and written
 * back in the original pixel type.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal partial class VectorFillRenderer<T> : irh<T> where T : unmanaged, lsw<T>, IEquatable<T>
{
	public VectorFillRenderer(dfr m, cn o, eng<T> p, ixl q) : base(m, p, q)
	{
		beai = o;
	}

	protected override void __ndb73e96df0c726952261adaf(ext<T> p)
	{
		// Clipping the fill bounds to the target first keeps the row and column offsets used by
		// the worker inside the buffer.
		var dest = ixl.bzsl(bxve(), p.nhp());
		var function = new VectorFillWorker(dest.bzrs(), p.dftn, beai.nrp(), dgcr);
		kap.chgd<VectorFillWorker, Vector4>(dgcr, dest, in function);
	}

	private readonly partial struct VectorFillWorker : luo<Vector4>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public VectorFillWorker(int m, jnr<T> n, xv o, dfr p)
		{
			beaj = m;
			beak = n;
			beal = o;
			beam = p;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void ProcessSpan(int m, Span<Vector4> n)
		{
			// Row m is sliced from the clipped left edge for exactly the span length, so the span
			// can be converted back into the same pixels afterwards.
			Span<T> inputValues = beak.cdvq(m).Slice(beaj, n.Length);
			dhb<T>.dfpn.__n465dea72755918927e0d68c5(beam, inputValues, n, epi.Scale);
			// Unsafe.AsRef passes the readonly field by reference, with no defensive copy of the
			// struct.
			emj.axdm(n, ref Unsafe.AsRef(in beal));
			dhb<T>.dfpn.__n37cc07a259de0be325ec3034(beam, n, inputValues, epi.Scale);
		}
	}
}
