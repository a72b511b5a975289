internal abstract partial class PixelWriterBase<T0> where T0 : unmanaged, IPixel<T0> {
  /// <summary>
  /// The constructor is protected, so only derived writers can be created.
  /// </summary>
  protected PixelWriterBase() {
  }
}
