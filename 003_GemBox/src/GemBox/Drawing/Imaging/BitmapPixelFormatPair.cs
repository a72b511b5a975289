/*
 * Describes how a BitmapPixelFormat corresponds to a format of the type TNativePixelFormat. This
 * includes the format pixels are turned into and optional converters for each direction.
 * BitmapPixelFormatPairs is a list whose Add overloads fill in defaults and build the pairs.
 */
using System.Collections.Generic;

namespace GemBox.Drawing.Imaging;

internal struct BitmapPixelFormatPair<TNativePixelFormat>
{
  public BitmapPixelFormat PixelFormat;
  public TNativePixelFormat NativePixelFormat;
  public BitmapPixelFormat ConvertedPixelFormat;
  public BitmapPixelFormatConverter? ToNativeConverter;
  public BitmapPixelFormatConverter? FromNativeConverter;

  public BitmapPixelFormatPair(BitmapPixelFormat pixelFormat, TNativePixelFormat nativePixelFormat,
    BitmapPixelFormat? convertedPixelFormat = null, BitmapPixelFormatConverter? toNativeConverter = null)
  {
    PixelFormat = pixelFormat;
    NativePixelFormat = nativePixelFormat;
    // Without an explicit converted format, the pair converts to its own format.
    ConvertedPixelFormat = convertedPixelFormat ?? pixelFormat;
    ToNativeConverter = toNativeConverter;
    // Only the to-native converter is supplied; the reverse direction is its counterpart, so both
    // are null together when none is given.
    FromNativeConverter = toNativeConverter?.GetCounterpart();
  }
}

/// <summary>
/// Every Add overload funnels into the four-argument form, which fills any omitted converted format
/// with bitmapPixelFormat and any omitted converter with null.
/// </summary>
internal class BitmapPixelFormatPairs<TNativePixelFormat> : List<BitmapPixelFormatPair<TNativePixelFormat>>
{
  public void Add(BitmapPixelFormat bitmapPixelFormat, TNativePixelFormat nativePixelFormat)
  {
    this.Add(bitmapPixelFormat, nativePixelFormat, bitmapPixelFormat);
  }

  public void Add(BitmapPixelFormat bitmapPixelFormat, TNativePixelFormat nativePixelFormat,
    BitmapPixelFormat convertedPixelFormat)
  {
    this.Add(bitmapPixelFormat, nativePixelFormat, convertedPixelFormat, toNativeConverter: null);
  }

  public void Add(BitmapPixelFormat bitmapPixelFormat, TNativePixelFormat nativePixelFormat,
    BitmapPixelFormatConverter toNativeConverter)
  {
    this.Add(bitmapPixelFormat, nativePixelFormat, bitmapPixelFormat, toNativeConverter);
  }

  public void Add(BitmapPixelFormat bitmapPixelFormat, TNativePixelFormat nativePixelFormat,
    BitmapPixelFormat convertedPixelFormat, BitmapPixelFormatConverter? toNativeConverter)
  {
    base.Add(new BitmapPixelFormatPair<TNativePixelFormat>(bitmapPixelFormat, nativePixelFormat,
      convertedPixelFormat, toNativeConverter));
  }
}
