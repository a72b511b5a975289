/// <summary>
/// A visitor that gives an ImageCache's store ImageDecoderFactory.aoop() with an ImageEncoder4 and
/// with a FormatterB, then adds a GifHeaderDetector.
/// </summary>
sealed class ServiceRegistrar3 : IContentVisitor
{
   public ServiceRegistrar3()
   {
   }

   public void Visit(ImageCache manager)
   {
      manager.GetStore().aioi(ImageDecoderFactory.aoop(), new ImageEncoder4());
      manager.GetStore().aioj(ImageDecoderFactory.aoop(), new FormatterB());
      manager.GetStore().aiol(new GifHeaderDetector());
   }
}
