/*
 * Reader layer whose constructor only stores a render context and a flag.
 */
using System;

internal sealed partial class FilterLayer<TPixel> : ElementReader<TPixel> where TPixel : unmanaged, IPixel<TPixel> {

    public FilterLayer(RenderContext2 context, Boolean flag) {
        nzx = context;
        nzw = flag;
    }
}
