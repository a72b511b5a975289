internal sealed partial class ChannelMaskedImage<T> : SpanElementBase<T>
  where T : unmanaged, IPixel<T>
{
  public ChannelMaskedImage(gid? palette, gwm masks)
  {
    this.redBits = masks.bmhg;
    this.greenBits = masks.bmhh;
    this.blueBits = masks.bmhi;
    this.alphaBits = masks.bmhj;
    // Each max is the largest value a channel of that bit count can hold, stored as a float. For
    // example, 5 bits give (1 << 5) - 1 = 31.
    this.redMax = (1 << this.redBits) - 1f;
    this.greenMax = (1 << this.greenBits) - 1f;
    this.blueMax = (1 << this.blueBits) - 1f;
    this.alphaMax = (1 << this.alphaBits) - 1f;
    this.palette = palette;
  }
}
