/*
 * Channel scaler whose constructor only records one flag in mdp.
 */
using System;

internal sealed partial class FlagBuffer<TPixel> : ChannelScalerBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {

    public FlagBuffer(Boolean flag) {
        mdp = flag;
    }
}
