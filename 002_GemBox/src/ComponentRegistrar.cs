/// <summary>
/// When visited, registers an encoder and a decoder on the image cache's store under the same
/// provider instance, plus a JPEG format detector.
/// </summary>
internal sealed class ComponentRegistrar : IContentVisitor {
    public ComponentRegistrar() {
    }
    public void Visit(ImageCache cache) {
        cache.GetStore().RegisterEncoder(ProviderSingleton.GetInstance(), new ImageEncoder());
        cache.GetStore().RegisterDecoder(ProviderSingleton.GetInstance(), new JpegDecodeOptions());
        cache.GetStore().RegisterDetector(new JpegDetector());
    }
}
