/*
 * Adapts a WPF BitmapSource to the library's raster image base class, and translates between the
 * library's ImageFormat values and WPF pixel formats through one shared two-way map. Reading
 * pixels copies the wrapped source into a pooled byte buffer. Writing pixels builds a new
 * BitmapSource from a caller's byte segment and replaces the wrapped one. Width, height and pixel
 * reads all go through the current source, so SetSource or WritePixels must run before any of
 * them.
 */
using System;
using System.Buffers;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

internal sealed class BitmapSourceFrame : PlatformRasterImage<PixelFormat>
{
    /// <summary>
    /// Built once in the static constructor and shared by every instance, it pairs sixteen
    /// ImageFormat values with their WPF counterparts and serves lookups in both directions.
    /// </summary>
    private static readonly TwoWayDictionary<ImageFormat, PixelFormat> pixelFormatMap;

    private BitmapSource bitmapSource;

    static BitmapSourceFrame()
    {
        var map = new TwoWayDictionary<ImageFormat, PixelFormat>();
        map.Add(ImageFormat.BlackWhite, PixelFormats.BlackWhite);
        map.Add(ImageFormat.Gray2, PixelFormats.Gray2);
        map.Add(ImageFormat.Gray4, PixelFormats.Gray4);
        map.Add(ImageFormat.Gray8, PixelFormats.Gray8);
        map.Add(ImageFormat.Gray16, PixelFormats.Gray16);
        map.Add(ImageFormat.Indexed1, PixelFormats.Indexed1);
        map.Add(ImageFormat.Indexed2, PixelFormats.Indexed2);
        map.Add(ImageFormat.Indexed4, PixelFormats.Indexed4);
        map.Add(ImageFormat.Indexed8, PixelFormats.Indexed8);
        map.Add(ImageFormat.Rgb24, PixelFormats.Rgb24);
        map.Add(ImageFormat.Bgra32, PixelFormats.Bgra32);
        map.Add(ImageFormat.Pbgra32, PixelFormats.Pbgra32);
        map.Add(ImageFormat.Rgb48, PixelFormats.Rgb48);
        map.Add(ImageFormat.Rgba64, PixelFormats.Rgba64);
        map.Add(ImageFormat.Prgba64, PixelFormats.Prgba64);
        map.Add(ImageFormat.Cmyk32, PixelFormats.Cmyk32);

        pixelFormatMap = map;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override TwoWayDictionary<ImageFormat, PixelFormat> GetFormatMap()
    {
        return pixelFormatMap;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override Int32 GetPixelWidth()
    {
        return GetSource().PixelWidth;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override Int32 GetPixelHeight()
    {
        return GetSource().PixelHeight;
    }

    public BitmapSource GetSource()
    {
        return this.bitmapSource;
    }

    public void SetSource(BitmapSource bitmapSource)
    {
        this.bitmapSource = bitmapSource;
    }

    protected override FakeArrayResource<Byte> CreatePixelBuffer(ArrayPool<Byte> pool, Int32 size)
    {
        Int32Rect rect = new Int32Rect(0, 0, this.GetPixelWidth(), this.GetPixelHeight());
        Int32 stride = MediaHelper.CalculateBitmapStride(this.GetPixelFormat(), this.GetPixelWidth());
        // The buffer holds at least one full copy of the image, stride times height, and grows to
        // the requested size when that is larger. With stride 400 and height 300 it holds 120000
        // bytes, unless size asks for more.
        FakeArrayResource<Byte> dataResource = MemRes.Get<Byte>(Math.Max(stride * this.GetPixelHeight(), size), pool, false);
        this.GetSource().CopyPixels(rect, dataResource.Resource.Array!, stride, 0);

        return dataResource;
    }

    protected override Boolean WritePixels(RasterImage image, ArraySegment<Byte> data, Int32 stride)
    {
        ArrayChecks.Default.Validate(true, true);

        // The pin lives until the method returns, so the pointer passed to BitmapSource.Create
        // stays valid while that call reads the data.
        using var pin = MemoryPin.Create(data.Array!, data.Offset, out var dataPtr);

        // Palette entries are cast to WPF colors, and images without a palette pass null.
        var palette = (image.GetPalette() == null) ? null :
            new BitmapPalette(image.GetPalette()!.Select(i => (Color) i).ToArray());

        var source = BitmapSource.Create(image.GetPixelWidth(),
            image.GetPixelHeight(), image.GetHorizontalResolution(),
            image.GetVerticalResolution(), pixelFormatMap[image.GetImageFormat()],
            palette, dataPtr, data.Count, MediaHelper.CalculateBitmapStride(image.GetImageFormat(), image.GetPixelWidth()));

        this.SetSource(source);

        return true;
    }
}
