/*
 * Holds a 64-element work buffer, a Sample scratch span, the grid's extent, an engine built from
 * the grid and three state blocks that persist across Process calls, which feed an 8x8 block at
 * (x, y) through Dispatcher and Executor, then update those state blocks.
 */
using System;
using System.Runtime.InteropServices;

internal ref partial struct BlockProcessor<T0> where T0 : unmanaged, IScalar<T0>
{
    public BlockProcessor(IGrid<T0> grid)
    {
        stateOne = default(StateBlock);
        stateTwo = default(StateBlock);
        stateThree = default(StateBlock);

        // 64 elements, one per cell of the 8x8 BlockExtent.
        workBuffer = new T0[64].AsSpan();
        // Sample count is (192 + aged()) bytes divided by the Sample size, rounded down.
        scratchSamples =
            MemoryMarshal.Cast<byte, Sample>(
                new byte[192 + KernelSettings.aged()].AsSpan()
            );

        shape = new Extent(grid.abrk(), grid.abrm());
        engine = EngineFactory.mas((GridContext)grid);

        // Process re-checks agec(), and only its false branch uses backend.
        if (!KernelSettings.agec())
        {
            backend = FallbackKernel.sru();
        }
        else
        {
            backend = default(FallbackKernel);
        }
    }

    private static Extent BlockExtent()
    {
        return new(8, 8);
    }

    public void Process(int x, int y, ref Plane<T0> plane)
    {
        Dispatcher<T0>.mdo(plane, workBuffer, new Range(x, y), BlockExtent(), shape);
        Executor<T0>.apkl.a4p(engine, (ReadOnlySpan<T0>)workBuffer, scratchSamples);

        // By-ref passing lets the kernel update the fields in place.
        ref StateBlock first = ref stateOne;
        ref StateBlock second = ref stateTwo;
        ref StateBlock third = ref stateThree;

        if (KernelSettings.agec())
        {
            KernelSettings.agee((ReadOnlySpan<Sample>)scratchSamples, ref first, ref second, ref third);
        }
        else
        {
            backend.sry(scratchSamples, ref first, ref second, ref third);
        }
    }
}
