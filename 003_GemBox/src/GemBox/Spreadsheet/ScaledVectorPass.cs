/*
 * Scales T values in place through Vector4 buffers. ExecuteScaled works out the range for the
 * incoming pass and dispatches a filler over it, and each fill converts one span to vectors,
 * applies the scale parameters and writes the results back.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet;

internal partial class ScaledVectorPass<T> : ScaledPassBase<T> where T : unmanaged, IScalable<T>
{
	public ScaledVectorPass(RenderTarget syncBuffer, ScaleSource secondaryColors, BufferProvider<T> oldData, CommandBuffer fullRange)
		: base(syncBuffer, oldData, fullRange)
	{
		ckpk = secondaryColors;
	}

	protected override void ExecuteScaled(RenderPass<T> newData)
	{
		CommandBuffer range = CommandBuffer.bdud(nwe(), newData.bpmh());
		int rowStart = range.bdtk();
		// The scale parameters are fetched once through bjju(), so every dispatched fill uses the
		// same values.
		ScaledVectorFiller values = new ScaledVectorFiller(rowStart, newData.ddbv, ckpk.bjju(), dcvy);
		Dispatcher.cisj<ScaledVectorFiller, Vector4>(dcvy, range, in values);
	}

	private readonly partial struct ScaledVectorFiller : IVectorFiller<Vector4>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ScaledVectorFiller(int rowStart, SpanProvider<T> newData, ScaleParams m, RenderTarget range)
		{
			ckpl = rowStart;
			ckpm = newData;
			ckpn = m;
			ckpo = range;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void FillScaled(int index, Span<Vector4> values)
		{
			// Takes values.Length items from rowStart so items and vectors pair one to one; for
			// example, rowStart 4 with 8 vectors covers items 4 to 11.
			Span<T> span = ckpm.bfje(index).Slice(ckpl, values.Length);
			ScaleKernels<T>.ddut.__n8a9dc23539f06020f6080c66(ckpo, span, values, ScaleMode.Scale);
			// Unsafe.AsRef passes the readonly field by reference without making a copy.
			SpanUtils.cbmb(values, ref Unsafe.AsRef(in ckpn));
			// Writes the adjusted vectors back over the span they were read from.
			ScaleKernels<T>.ddut.__n5bd96e3ec02bb8e3e0eda7de(ckpo, values, span, ScaleMode.Scale);
		}
	}
}
