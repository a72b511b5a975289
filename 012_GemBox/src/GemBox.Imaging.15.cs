/*
 * Stores per-channel bit widths with each channel's maximum value, and flips image pixels
 * horizontally or vertically according to an orientation provider. A horizontal flip reverses each
 * row in place through a row action handed to a dispatcher.
 */
using System.Runtime.CompilerServices;

internal sealed partial class ChannelBitScale<T> : ScaleStage<T> where T : unmanaged, IPixel<T> {
    public ChannelBitScale(ChannelBits c) {
        afqu = c.pab;
        afqv = c.pac;
        afqw = c.pad;
        // Maximum value a channel of afqu bits can hold, e.g. 8 bits gives 255f.
        afqr = (1 << afqu) - 1f;
        afqs = (1 << afqv) - 1f;
        afqt = (1 << afqw) - 1f;
    }
}
internal sealed partial class FlipFilter<T> : FilterPass<T> where T : unmanaged, IPixel<T> {
    public FlipFilter(StageContext c, OrientationProvider n, ImageBuffer<T> o, StageOptions s) : base(c, o, s) {
        afyz = n;
    }
    protected override void ApplyFilter(PassContext<T> c) {
        FlipOrientation n = afyz.agta();
        // Any orientation other than Horizontal or Vertical leaves the pixels unchanged.
        if (n != FlipOrientation.Horizontal) {
            if (n == FlipOrientation.Vertical) {
                afza(c.alaq, aldx);
                return;
            }
        } else {
            FlipHorizontal(c, aldx);
        }
    }
    private void FlipHorizontal(PassContext<T> c, StageContext n) {
        FlipFilter<T>.RowReverser o = new FlipFilter<T>.RowReverser(c.alaq);
        ForEachDispatcher.aefm<FlipFilter<T>.RowReverser>(n, c.vrn(), in o);
    }
    private readonly partial struct RowReverser : IRowAction {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public RowReverser(RowSource<T> c) {
            afzc = c;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void ReverseRow(int c) {
            // Reversing the row's span in place mirrors row c left to right.
            System.MemoryExtensions.Reverse<T>(afzc.qem(c));
        }
    }
}
