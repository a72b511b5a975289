internal sealed partial class CacheKey2 : Fill
{
  private sealed partial class TiledPixelAccessor<T0> : ImageFilterBase<T0> where T0 : unmanaged, IPixel<T0>
  {
    public TiledPixelAccessor(
      ExecutionSettings settings,
      Anchor anchor,
      Chunk<T0> chunk,
      Image<T0> image,
      FloatRect bounds,
      FloatRect tileBounds,
      Coordinate origin,
      Alignment alignment,
      float? scale,
      bool ownsImage)
      : base(settings, anchor, chunk)
    {
      this.image = image;
      this.pixels = image.cydk.cysu;
      this.ownsImage = ownsImage;
      this.alignment = alignment;
      this.pixelInfo = this.pixels.wda();
      this.tile = Context.bwby(kf.ocx(image), Context.bwce(tileBounds));
      // The mirror flag is set when the origin's integer quotient by tile.bwbj() is odd. For
      // example, 250 / 100 = 2 leaves it false, while 350 / 100 = 3 sets it.
      this.flipX = (int) origin.bkcq() / this.tile.bwbj() % 2 == 1;
      this.flipY = (int) origin.bkcs() / this.tile.bwbl() % 2 == 1;
      // The offset starts one full period before bounds left plus the origin's remainder. With
      // left 10, origin 250 and period 100, that is (int)(10 + 50 - 100) = -40.
      this.offsetX = (int) (bounds.GetLeft() + origin.bkcq() % this.tile.bwbj() - this.tile.bwbj());
      this.offsetY = (int) (bounds.GetTop() + origin.bkcs() % this.tile.bwbl() - this.tile.bwbl());
      this.scale = scale;
    }

    internal T0 GetPixel(int x, int y)
    {
      // Positions wrap by the period and are then shifted by tile.bwbf(). With offsetX -40 and x
      // 75, (75 + 40) % 100 = 15 before the shift.
      int column = (x - this.offsetX) % this.tile.bwbj() + this.tile.bwbf();
      int row = (y - this.offsetY) % this.tile.bwbl() + this.tile.bwbh();
      return this.pixels[column, row];
    }

    protected override void ReleaseResources(bool A_1)
    {
      if (this.disposed)
        return;
      // The image is disposed only when the argument is true and the accessor owns it. Both fields
      // are cleared in every case, and the flag makes later calls return at once.
      if (A_1 && this.ownsImage)
        this.image?.Dispose();
      this.image = null;
      this.pixels = null;
      this.disposed = true;
    }
  }
}
