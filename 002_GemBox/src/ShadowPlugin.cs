/*
 * Registers BMP support on an image cache: an encoder and a writer keyed by the BMP format, plus a
 * format detector.
 */
using System.Runtime.CompilerServices;

internal sealed class ShadowPlugin : IContentVisitor {
    public ShadowPlugin() {}

    public void Visit(ImageCache cache) {
        cache.GetStore().SetEncoder(BmpFactory.GetFormat(), new ImageEncoder2());
        cache.GetStore().SetWriter(BmpFactory.GetFormat(), new ResourceWriter());
        cache.GetStore().AddDetector(new BmpDetector());
    }
}
