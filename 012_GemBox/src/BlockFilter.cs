/*
 * Processes an image in 8×8 blocks. ProcessRegion copies the block at (x, y) into a 64-element
 * buffer, transforms it into a block array, then feeds three accumulator fields through a SIMD
 * routine or a scalar kernel.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal ref partial struct BlockFilter<T0> where T0 : unmanaged, IArithmetic<T0>
{
    public BlockFilter(BandSource<T0> source)
    {
        acml = default;
        acmm = default;
        acmn = default;
        acmp = new T0[64].AsSpan();
        acmq = new Block[(192 + SimdSupport.xgm()) / Unsafe.SizeOf<Block>()].AsSpan();
        acmr = new(source.xdh(), source.xdi());
        acms = TransformFactory.abjx(source);
        // The scalar kernel is created only when the SIMD path is unavailable; otherwise it stays
        // default and is never called.
        acmo = SimdSupport.xgl() ? default : ScalarKernel.hfy();
    }

    private static BlockSize GetBlockSize() => new(8, 8);

    public void ProcessRegion(int x, int y, ref PixelRow<T0> row)
    {
        WindowProcessor<T0>.wbv(row, acmp, new(x, y), GetBlockSize(), acmr);
        Resampler<T0>.ScalingKernels.__nc78e36dcaa62a7a8ad65ff5d(acms, acmp, acmq);
        ref Accumulator first = ref acml, second = ref acmm, third = ref acmn;
        if (SimdSupport.xgl()) SimdSupport.xgl(acmq, ref first, ref second, ref third);
        else acmo.hfy(acmq, ref first, ref second, ref third);
    }
}
