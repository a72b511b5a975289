/*
 * Generic pixel source whose constructor stores an image buffer and a flag.
 */
using System;

internal sealed partial class ImageSourceStage<T0> : PixelSource<T0> where T0 : unmanaged, IPixel<T0> {
    public ImageSourceStage(ImageBuffer b, Boolean c) {
        afdk = b;
        afdj = c;
    }
}
