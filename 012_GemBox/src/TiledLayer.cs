/*
 * Tiles a pattern image across an image and decodes packed sample rows into pixels.
 * WrappedTileGrid precomputes a tile origin from the image offset and scroll position, then maps
 * any image coordinate back into the pattern by modulo arithmetic. TileSetLayer copies tile bounds
 * and mode from a layer descriptor when it has them. IntensityPixelReader turns fixed-width
 * samples into inverted gray pixels, and BitmapPixelReader turns bytes of eight pixels into black
 * and white pixels.
 */
using System;
using System.Numerics;
using System.Reflection;
using static System.Math;
 
internal sealed partial class TiledLayer:ComputeKernelBase
{
 
 
  [DefaultMember("Item")]
  private sealed partial class WrappedTileGrid<T0>:CodecBase<T0>where T0:unmanaged,IPixel<T0>
  {
 
    public WrappedTileGrid(ComputeStream imageInfo,ImageDataSource imageLayout,PixelRegion<T0>frozenInputImage,PixelImage<T0>resizedPatternImage,ImageBounds imageOffset,ImageBounds patternSize,ScrollState rectangle,FlipMode wraparoundMode,float?outlineWidth,bool disposeResizedPatternImage):base(imageInfo,imageLayout,frozenInputImage)
    {
      this.patternImage=resizedPatternImage;
      this.patternPixels=resizedPatternImage.Frame.Pixels;
      this.disposePatternImage=disposeResizedPatternImage;
      this.wraparoundMode=wraparoundMode;
      this.patternPixelBounds=this.patternPixels.GetBounds();
      // Sampling uses only the part of the pattern that lies both inside the resized image and
      // inside patternSize.
      this.patternBounds=PixelBounds.Intersect(ImageUtility.GetImageBounds(resizedPatternImage),PixelBounds.FromImageBounds(patternSize));
      // Integer division gives the index of the tile the scroll position falls in, and this flag
      // records its parity. For example, X 250 with width 100 gives tile 2, which is even.
      this.isOddTileColumn=(int)rectangle.GetX()/this.patternBounds.GetWidth()%2==1;
      this.isOddTileRow=(int)rectangle.GetY()/this.patternBounds.GetHeight()%2==1;
      // Subtracting a full width keeps the offset at or left of the image offset. For example,
      // offset 0, scroll X 250 and width 100 give 0 + 50 - 100 = -50, so GetTileAt at imageX 0
      // reads pattern column (0 + 50) % 100 = 50.
      this.tileOffsetX=(int)(imageOffset.GetX()+rectangle.GetX()%this.patternBounds.GetWidth()-this.patternBounds.GetWidth());
      this.tileOffsetY=(int)(imageOffset.GetY()+rectangle.GetY()%this.patternBounds.GetHeight()-this.patternBounds.GetHeight());
      this.outlineWidth=outlineWidth;
    }
 
    internal T0 GetTileAt(int imageX,int imageY)
    {
      // C# % keeps the sign of the dividend, so an imageX left of tileOffsetX would give a
      // negative index.
      var patternX=(imageX-this.tileOffsetX)%this.patternBounds.GetWidth()+this.patternBounds.GetLeft();
      var patternY=(imageY-this.tileOffsetY)%this.patternBounds.GetHeight()+this.patternBounds.GetTop();
      return this.patternPixels[patternX,patternY];
    }
 
 
    protected override void Dispose3(bool disposingResources)
    {
      // Repeated calls return here and do nothing.
      if(this.isDisposed)
        return;
      // The pattern image is released only when this grid was told it owns it and managed
      // resources are being disposed.
      if(disposingResources&&this.disposePatternImage)
        this.patternImage?.Dispose();
      this.patternImage=null;
      this.patternPixels=null;
      this.isDisposed=true;
    }
 
  }
 
}
internal sealed partial class TileSetLayer<T0>:PixelOperationBase<T0>where T0:unmanaged,IPixel<T0>
{
 
 
  public TileSetLayer(ComputeStream imageInfo,LayerDescriptor image,PixelImage<T0>resizedImage,PixelBounds imageSize):base(imageInfo,resizedImage,imageSize)
  {
    var antialiasingMode=image.GetTileSetInfo();
    // Without tile-set info, tileBounds and tileMode keep their default values.
    if(antialiasingMode!=null)
    {
      this.tileBounds=PixelBounds.FromImageBounds(antialiasingMode.GetTileBounds());
      this.tileMode=antialiasingMode.GetTileMode();
    }
    this.layer=image;
  }
 
 
 
  private static bool TryGetMatchingLayer(ImageDataSource imageLayout,ComputeKernelBase image,out ImageLayer patternImage)
  {
    // The as cast yields null for any other kernel type, and then no match is reported.
    patternImage=(object)image as ImageLayer;
    if(patternImage==null)
      return false;
    return LayerMatcher.Matches(imageLayout,patternImage.GetSource());
  }
 
}
internal sealed partial class FlagBuffer<T0>:ImageFilterBase<T0>where T0:unmanaged,IPixel<T0>
{
 
 
  public FlagBuffer(bool isPixelizedImageGrayscale)
  {
    this.isGrayscale=isPixelizedImageGrayscale;
  }
 
}
internal sealed partial class IntensityPixelReader<T0>:ImageFilterBase<T0>where T0:unmanaged,IPixel<T0>
{
 
 
  public IntensityPixelReader(ImageHeader imageProperties)
  {
    this.bitsPerSample=imageProperties.BitsPerSample;
    // For example, 8 bits per sample gives 255.
    this.maxSampleValue=(float)Pow(2,this.bitsPerSample)-1;
  }
 
 
  public override void ReadPixels(ReadOnlySpan<byte>scan0,PixelMemoryView<T0>image,int imageX,int imageY,int widthInPixels,int heightInPixels)
  {
    var pixel=default(T0);
    var bitStream=new BitReader(scan0);
    for(int j=imageY;j<imageY+heightInPixels;j++)
    {
      var scanLine=image.GetRow(j);
      var pixelsInScanLine=scanLine.Slice(imageX,widthInPixels);
      for(int i=0;i<pixelsInScanLine.Length;i++)
      {
        int grayscale=bitStream.ReadBits(this.bitsPerSample);
        // Intensity is inverted: sample 0 becomes 1.0 (white) and the maximum becomes 0.0 (black).
        float gray=1-(grayscale/this.maxSampleValue);
        pixel.FromVector4(new Vector4(gray,gray,gray,1));
        pixelsInScanLine[i]=pixel;
      }
 
 
      // Each row begins on a fresh byte, so padding bits at the end of a row are skipped.
      bitStream.AlignToByte();
    }
  }
 
}
internal sealed class BitmapPixelReader<T0>:ImageFilterBase<T0>where T0:unmanaged,IPixel<T0>
{
 
 
  public BitmapPixelReader()
  {
  }
 
 
  public override void ReadPixels(ReadOnlySpan<byte>scan0,PixelMemoryView<T0>image,int imageX,int imageY,int widthInPixels,int heightInPixels)
  {
    var zero=default(T0);
    zero.FromColor((ColorAccumulator)ColorTable.Black);
    var one=default(T0);
    one.FromColor((ColorAccumulator)ColorTable.White);
    int imagePosition=0;
    for(int j=imageY;j<imageY+heightInPixels;j++)
    {
      for(int i=imageX;i<imageX+widthInPixels;i+=8)
      {
        // A row uses one byte per eight pixels, and imagePosition keeps advancing across rows.
        byte currentPixels=scan0[imagePosition];
        imagePosition++;
        // The last byte of a row may be partly used. A width of 10 reads 8 bits from the first
        // byte, then 2 from the second.
        int stopIndex=Min(imageX+widthInPixels-i,8);
        for(int k=0;k<stopIndex;k++)
        {
          // The - binds tighter than >>, so bits are read most significant first, and a set bit
          // gives white.
          int currentPixelInByte=currentPixels>>7-k&1;
          image[i+k,j]=currentPixelInByte==0 ? zero:one;
        }
      }
 
    }
  }
 
}
internal sealed partial class PixelFlagHolder<T0>:ImageFilterBase<T0>where T0:unmanaged,IPixel<T0>
{
 
 
  public PixelFlagHolder(bool isPixelizedImageGrayscale)
  {
    this.isGrayscale=isPixelizedImageGrayscale;
  }
 
}
