/*
 * Image filter that keeps a rectangle checked to lie inside an image of the given size. It creates
 * one OperationFrameProcessor per frame, passing this operation to it.
 */
using System;
internal sealed class ProcessingOperation : ImageFilterBase
{
  private readonly ProcessingOptions config;
  public ProcessingOperation(ProcessingOptions config, ColorSpace3 size)
  {
    // The rectangle must fit inside the origin-anchored area of the given size.
    Guard2.RequireTrue(new ProcessingOptions(IntPoint.Empty, size).Contains(config), ResourceStrings.ResolveString(1898388382), ResourceStrings.ResolveString(1898388362));
    this.config = config;
  }
  public ProcessingOptions GetConfig()
  {
    return this.config;
  }
  public override ImageProcessor2<TPixel> CreateFrameProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options)
  {
    return new OperationFrameProcessor<TPixel>(cache, this, frame, options);
  }
}
