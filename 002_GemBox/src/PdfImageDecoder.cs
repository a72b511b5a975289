/*
 * Turns one PDF image, or a stencil mask painted in a given color, into a raster frame whose
 * pixels and alpha share one pooled byte array. The constructor reads the decoded image stream
 * into the front of that array and any soft mask, explicit mask or JPX alpha into the region
 * starting at imageDataLength. PostProcess then decodes, unpacks, resizes, matches bit depths,
 * converts special color spaces to device ones and moves the mask to where the final pixel format
 * expects it. GetPixelFormat, ReadPixels, SaveToStream and ApplyOrientation all read that finished
 * state. Dispose returns the array to the pool, so it has to be the last call.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

/// <summary>
/// Decodes a PDF image, together with its masks, into a pixel buffer.
/// </summary>
internal sealed partial class PdfImageDecoder : RasterImageFrame, IDisposable
{
    /// <summary>
    /// Pool that supplies imageData and every temporary array. Everything rented from it here goes
    /// back to the same pool, so a pool passed in by the caller has to stay usable for the
    /// decoder's whole lifetime.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArrayPool<byte> bufferPool;

    /// <summary>
    /// Used only when a pattern-filled stencil mask is rendered in SetPatternColor. The shorter
    /// constructor supplies RenderingDefaults.FromRaw(RenderBackend.Internal).
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly RenderingMode renderingMode;

    /// <summary>
    /// A single rented array that holds the main samples at offset 0 and the mask samples at
    /// imageDataLength. The pool may hand back a longer array than was requested, so its Length
    /// says nothing about the image size. It stays rented until Dispose.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] imageData;

    /// <summary>
    /// Pixel width of the main image. ResizeImage can raise it to the mask width, and
    /// ApplyOrientation swaps it with height on 90-degree turns.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int height;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int bitsPerComponent;

    /// <summary>
    /// Mask size. It starts as the mask's own size, and when a mask exists it ends equal to width
    /// and height once PostProcess has scaled up the smaller side.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int maskWidth;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int maskHeight;

    /// <summary>
    /// Zero means the image has no alpha. GetPixelFormat, GetBufferData, FinalizeImage and
    /// SaveToStream all branch on this value, so it must stay zero when no mask was read.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int maskBitsPerComponent;

    /// <summary>
    /// Byte offset where the mask region begins. It is sized in the constructor so that the main
    /// image has room for one extra channel in place. FinalizeImage may change it through
    /// MoveMaskData.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int imageDataLength;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfColorSpace colorSpace;

    /// <summary>
    /// Decode entries for the main image, one per component. Null means the default mapping, and
    /// ApplyDecode always sets it to null once applied.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorConstants[] imageDecode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorConstants[] maskDecode;

    /// <summary>
    /// Color key ranges, one per color component. Only PostProcess reads them, to compute an alpha
    /// channel, and then clears them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorComponentRange[] colorKeyRanges;

    /// <summary>
    /// True while the mask holds 1-bit stencil data. PrepareMask turns that data into 8-bit alpha
    /// and resets this flag, so any code that needs the original value must read it before that
    /// call.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isStencilMask;

    /// <summary>
    /// Matte values of a soft mask, one per color component. RemoveMatte uses them once, and the
    /// field is then set to null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double[] matte;

    /// <summary>
    /// NaN marks an unknown resolution. ApplyOrientation tests for NaN and derives a missing value
    /// from the other one.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double horizontalDpi;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double verticalDpi;

    /// <summary>
    /// Comes from image.GetFilterName(). It is handed to the PNG writer only when no ICC profile is
    /// written.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfObjectKey? intentKey;

    /// <summary>
    /// Convenience overload. A null pool falls back to ArrayPool&lt;byte&gt;.Shared inside the main
    /// constructor.
    /// </summary>
    public PdfImageDecoder(PdfImage image, PdfColor maskColor, PdfImageContent content, ArrayPool<byte> bufferPool = null)
        : this(image, maskColor, content, bufferPool, RenderingDefaults.FromRaw(RenderBackend.Internal))
    {
    }

    /// <summary>
    /// Stencil images (ImageMask) become a buffer filled with maskColor, with the image's own bits
    /// used as a 1-bit mask. All other images are read as samples, with an optional soft mask,
    /// explicit stencil mask, JPX alpha or color key. Both paths end in PostProcess, so when the
    /// constructor returns, the buffer already holds the final pixels.
    /// </summary>
    public PdfImageDecoder(PdfImage image, PdfColor maskColor, PdfImageContent content, ArrayPool<byte> bufferPool, RenderingMode renderingMode)
    {
        this.content = content;
        this.bufferPool = bufferPool ?? ArrayPool<byte>.Shared;
        this.renderingMode = renderingMode;

        this.width = image.Width;
        this.height = image.Height;
        // Writes straight into horizontalDpi and verticalDpi. The return value is ignored, so
        // whatever the call leaves in the fields is kept.
        image.TryGetSizeInPoints(out this.horizontalDpi, out this.verticalDpi);
        this.intentKey = image.GetFilterName();

        if (image.ImageMask)
        {
            // Order matters here. SetStencilMask rents imageData and sets imageDataLength, and
            // only then can SetExplicitMask read the image's bits into the region after that
            // length.
            SetStencilMask(maskColor);
            SetExplicitMask(image);
        }
        else
        {
            // Only the filter that bmxl returns from the stream's filter list is checked. When it
            // is JPXDecode, the samples are treated as 8-bit, and neither /BitsPerComponent nor
            // the decode array is used.
            var isJpxDecodeContent = image.GetDictionary().bonp().Filters.bmxl(out _)?.FilterType == PdfFilterType.JPXDecode;

            int jpxAlphaMode = 0;
            this.colorSpace = image.ColorSpace;
            if (isJpxDecodeContent)
            {
                this.bitsPerComponent = 8;
                this.imageDecode = null;
                // jpxAlphaMode stays 0 for other filters. For JPX images it selects below how a
                // fourth channel is handled.
                jpxAlphaMode = image.bmfp();
            }
            else
            {
                // .Value throws InvalidOperationException when BitsPerComponent is missing on a
                // non-JPX image.
                this.bitsPerComponent = image.BitsPerComponent.Value;
                this.imageDecode = image.bmfu();
            }

            var softMask = image.SoftMask;
            var explicitMask = image.ExplicitMask;
            var colorKey = image.GetDecodeRanges();
            var otherMask = softMask ?? explicitMask;
            // A soft mask wins over an explicit mask when both exist. Either can be larger than
            // the image, and ResizeImage later scales the smaller side up in place, so the buffer
            // is sized for the larger dimensions. Example: a 100×50 image with a 200×100 soft mask
            // gives nPixels = 200 × 100 = 20000. checked turns an overflowing product into an
            // OverflowException instead of a too-small buffer.
            int maxImageWidth = Math.Max(this.width, otherMask?.Width ?? 0);
            int maxImageHeight = Math.Max(this.height, otherMask?.Height ?? 0);
            int nPixels = checked(maxImageWidth * maxImageHeight);

            // Bit depth reserved for the mask region: the soft mask's own depth (8 if unset), 8
            // for an explicit mask or a color key, and 0 when there is no mask.
            int otherMaskBitsPerComponent;
            if (softMask == null)
                otherMaskBitsPerComponent = (explicitMask != null || colorKey != null) ? 8 : 0;
            else
                otherMaskBitsPerComponent = softMask.BitsPerComponent ?? 8;

            // Samples per pixel in the main region. This is the value __nc0bcf78b3f6c508c0e268eab
            // returns (4 when there is no color space), plus one slot when a mask exists.
            int componentCountWithMask = (this.colorSpace?.__nc0bcf78b3f6c508c0e268eab() ?? 4) + (otherMaskBitsPerComponent > 0 ? 1 : 0);
            // Bytes per sample for the wider of the image and mask depths: 1 for up to 8 bits, 2
            // for 16 bits.
            int bufferStride = (Math.Max(this.bitsPerComponent, otherMaskBitsPerComponent) + 7) / 8;
            // Worked example: 8-bit data at 100×50 with an 8-bit soft mask, where the color space
            // gives 3. The main region is (3 + 1) × 1 × 5000 = 20000 bytes, and the rent adds 1 ×
            // 5000 for the mask, so 25000 bytes in all.
            this.imageDataLength = checked(componentCountWithMask * bufferStride * nPixels);
            this.imageData = this.bufferPool.Rent(checked(this.imageDataLength + bufferStride * nPixels));

            int totalBytesRead;
            // The decoded stream fills the array from offset 0. totalBytesRead is used only to
            // count the JPX channels.
            using (var streamReader = image.GetDictionary().Stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                totalBytesRead = StreamExtensions2.ReadBlock(streamReader, this.imageData);

            if (isJpxDecodeContent)
            {
                // Integer division of the bytes read by the pixel count gives the JPX channel
                // count. For example, 400 bytes for a 10×10 image gives 4.
                var nComponents = totalBytesRead / (this.width * this.height);
                // Without a declared color space, one JPX channel is read as gray and any other
                // count as RGB. An Indexed space is replaced by its base space, so the samples are
                // then treated as base-space colors rather than palette indices.
                if (this.colorSpace == null)
                {
                    if (nComponents == 1)
                        this.colorSpace = PdfColorSpace.DeviceGray;
                    else
                        this.colorSpace = PdfColorSpace.DeviceRGB;
                }
                else if (this.colorSpace is IndexedColorSpace indexedColorSpace)
                {
                    this.colorSpace = indexedColorSpace.GetBaseSpace();
                }

                // Four channels in an RGB space are handled according to jpxAlphaMode. Four
                // channels under any other space are left as they are.
                if (nComponents == 4 && this.colorSpace is DeviceRgbColorSpace)
                {
                    switch (jpxAlphaMode)
                    {
                        // Modes 1 and 2 move the fourth channel into the mask region as an 8-bit
                        // soft mask the size of the image. Mode 2 also sets a three-entry matte of
                        // zeros for RemoveMatte.
                        case 1:
                        case 2:
                            SplitAlpha(this.imageData, 0, this.width, this.height, this.imageDataLength);
                            this.maskWidth = this.width;
                            this.maskHeight = this.height;
                            this.maskBitsPerComponent = 8;
                            this.maskDecode = null;
                            this.isStencilMask = false;
                            this.colorKeyRanges = null;
                            this.matte = jpxAlphaMode == 2 ? new double[3] : null;
                            // Clearing these locals keeps the mask chain below from overwriting
                            // the alpha that was just split out.
                            softMask = null;
                            explicitMask = null;
                            colorKey = null;
                            break;

                        default:
                            // Any other mode keeps the four-channel data and runs
                            // PixelConverter2.mtl over the whole width × height buffer.
                            PixelConverter2.mtl.__n95c783527dccd66863631b6b(this.imageData, 0, this.width, this.height);
                            break;
                    }
                }
            }

            // Only one mask source is used. The soft mask comes first, then an explicit mask for
            // which IsStencilMask() is true, then the color key. An explicit mask that fails
            // IsStencilMask(), with no color key, leaves the image without alpha.
            if (softMask != null)
                SetSoftMask(softMask);
            else if (explicitMask != null && explicitMask.IsStencilMask())
                SetExplicitMask(explicitMask);
            else if (colorKey != null)
                SetColorKeyMask(colorKey);
        }

        // Runs for both the stencil path and the sample path, after every mask setter has filled
        // its fields.
        PostProcess();
    }

    public override ImageDecoder3 GetColorTable()
    {
        return null;
    }

    public override int __nc4b9d14dbab6598351e501c1()
    {
        return width;
    }

    public override int GetPixelHeight()
    {
        return height;
    }

    public override double GetHorizontalDpi()
    {
        return horizontalDpi;
    }

    public override double GetVerticalDpi()
    {
        return verticalDpi;
    }

    /// <summary>
    /// Reports the layout that GetBufferData produces for the current color space and depths.
    /// ICCBased spaces are first mapped to a device family by colorant count. Masked 8-bit gray or
    /// RGB is reported as Bgra32 and masked 16-bit gray or RGB as Rgba64. CMYK is Cmyk32 at every
    /// depth, and unsupported combinations fall to Default.
    /// </summary>
    public override PixelFormat3 GetPixelFormat()
    {
        switch (GetDeviceFamily(colorSpace))
        {
            case PdfColorSpaceFamily.DeviceGray:
                switch (bitsPerComponent)
                {
                    case 1:
                        return PixelFormat3.BlackWhite;
                    case 2:
                        return PixelFormat3.Gray2;
                    case 4:
                        return PixelFormat3.Gray4;
                    case 8:
                        return maskBitsPerComponent == 0 ? PixelFormat3.Gray8 : PixelFormat3.Bgra32;
                    case 16:
                        return maskBitsPerComponent == 0 ? PixelFormat3.Gray16 : PixelFormat3.Rgba64;
                    default:
                        return PixelFormat3.Default;
                }

            case PdfColorSpaceFamily.DeviceRGB:
                switch (bitsPerComponent)
                {
                    case 8:
                        return maskBitsPerComponent == 0 ? PixelFormat3.Rgb24 : PixelFormat3.Bgra32;
                    case 16:
                        return maskBitsPerComponent == 0 ? PixelFormat3.Rgb48 : PixelFormat3.Rgba64;
                    default:
                        return PixelFormat3.Default;
                }

            case PdfColorSpaceFamily.DeviceCMYK:
                return PixelFormat3.Cmyk32;

            case PdfColorSpaceFamily.Indexed:
                switch (bitsPerComponent)
                {
                    case 1:
                        return PixelFormat3.Indexed1;
                    case 2:
                        return PixelFormat3.Indexed2;
                    case 4:
                        return PixelFormat3.Indexed4;
                    case 8:
                        return PixelFormat3.Indexed8;
                    default:
                        return PixelFormat3.Default;
                }

            default:
                return PixelFormat3.Default;
        }
    }

    /// <summary>
    /// Returns the palette colors for an Indexed image and null for every other family. ReadPixels
    /// passes the result to the converter it builds.
    /// </summary>
    public override Brush4[] GetPaints()
    {
        return colorSpace.Family == PdfColorSpaceFamily.Indexed ? ((IndexedColorSpace)colorSpace).GetPalette() : null;
    }

    /// <summary>
    /// Returns the ICC profile bytes of an ICCBased space, or of the ICCBased base of an Indexed
    /// space. Every other case, including an Indexed space over a device base, returns null.
    /// </summary>
    public override byte[] GetRawData()
    {
        IccBasedColorSpace iccColorSpace;
        switch (colorSpace.Family)
        {
            case PdfColorSpaceFamily.ICCBased:
                iccColorSpace = (IccBasedColorSpace)colorSpace;
                break;
            case PdfColorSpaceFamily.Indexed:
                iccColorSpace = ((IndexedColorSpace)colorSpace).GetBaseSpace() as IccBasedColorSpace;
                break;
            default:
                iccColorSpace = null;
                break;
        }

        if (iccColorSpace == null)
            return null;

        bool isUncached;
        return iccColorSpace.ReadStreamData(false, out isUncached);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override ResourceHolder2 ColorProfile
    {
        get { return null; }
    }

    /// <summary>
    /// Converts the finished pixels from GetPixelFormat's layout to the requested format and hands
    /// them to callback. The segment is valid only during the callback, because a rented buffer
    /// goes back to the pool in the finally block as soon as the callback returns. When no
    /// conversion is needed, the segment can point straight into imageData, so writes to it would
    /// change the decoder's own pixels.
    /// </summary>
    public override void ReadPixels(Action<ArraySegment<byte>> callback, PixelFormat3 pixelFormat = PixelFormat3.Default, PixelConverter2 converter = null, DecodeOptions decodeOptions = default, ArrayPool<byte> bufferPool = null)
    {
        var actualPixelFormat = GetPixelFormat();
        if (pixelFormat == PixelFormat3.Default)
            pixelFormat = actualPixelFormat;

        if (bufferPool == null)
            bufferPool = ArrayPool<byte>.Shared;

        // The converter for the actual and requested formats comes from muy and is passed to muz
        // together with the caller's converter. A null result means the buffer is handed out
        // without conversion.
        converter = PixelConverter2.muz(PixelConverter2.muy(actualPixelFormat, pixelFormat), converter);
        if (converter != null)
            converter.__n59fb6538c1f843b443ffc971(GetPaints());

        bool isPooledArrayRented = false;
        byte[] bufferData = null;

        try
        {
            // The capacity is the converter's __nbbdf2a024dbae70bcabea48d(width) times height, so
            // the rented copy is large enough for the converter to work in place. A capacity of 0
            // lets GetBufferData return imageData without copying, where the format allows it.
            bufferData = GetBufferData(bufferPool, converter != null ? converter.__nbbdf2a024dbae70bcabea48d(width) * height : 0, out isPooledArrayRented);
            if (converter != null)
                converter.__n95c783527dccd66863631b6b(bufferData, 0, width, height);

            // The length comes from the requested format's stride, not from the buffer size,
            // because a pooled array may be longer than the pixels.
            callback(new ArraySegment<byte>(bufferData, 0, PixelFormatExtensions.ComputeStride(pixelFormat, width) * height));
        }
        finally
        {
            if (isPooledArrayRented && bufferData != null)
                bufferPool.Return(bufferData);
        }
    }

    /// <summary>
    /// Produces the buffer whose layout matches GetPixelFormat. When no capacity is requested and
    /// the samples are already final, imageData is returned as is and isPooledArrayRented is false.
    /// Otherwise the leading bytes are copied into a rented array sized for the larger of the data
    /// and bitmapDataCapacity, and a fixed converter rearranges them in place. Returns null for
    /// depths that GetPixelFormat reports as Default.
    /// </summary>
    private byte[] GetBufferData(ArrayPool<byte> bufferPool, int bitmapDataCapacity, out bool isPooledArrayRented)
    {
        switch (GetDeviceFamily(colorSpace))
        {
            case PdfColorSpaceFamily.DeviceGray:
                switch (bitsPerComponent)
                {
                    case 1:
                    case 2:
                    case 4:
                        if (bitmapDataCapacity == 0)
                        {
                            isPooledArrayRented = false;
                            return imageData;
                        }
                        // Packed gray rows are copied at the packed stride for bitsPerComponent
                        // bits times height, so they keep their packing.
                        return RentAndCopyNewArray(PixelFormatExtensions.ComputeStride(bitsPerComponent, width) * height, bufferPool, bitmapDataCapacity, out isPooledArrayRented);

                    case 8:
                        {
                            if (maskBitsPerComponent == 0)
                            {
                                if (bitmapDataCapacity == 0)
                                {
                                    isPooledArrayRented = false;
                                    return imageData;
                                }
                                return RentAndCopyNewArray(width * height, bufferPool, bitmapDataCapacity, out isPooledArrayRented);
                            }
                            // Masked 8-bit gray copies 2 bytes per pixel. The rented size is
                            // raised to what mun asks for, because the Bgra32 layout reported for
                            // this case needs more room than the data it starts from.
                            var tmp = PixelConverter2.mun;
                            var data = RentAndCopyNewArray(2 * width * height, bufferPool, Math.Max(bitmapDataCapacity, tmp.__nbbdf2a024dbae70bcabea48d(width) * height), out isPooledArrayRented);
                            tmp.__n95c783527dccd66863631b6b(data, 0, width, height);
                            return data;
                        }

                    case 16:
                        {
                            if (maskBitsPerComponent == 0)
                            {
                                // Unmasked 16-bit gray is copied at 2 bytes per pixel and
                                // rewritten in place by mur even when no converter was requested,
                                // so this case always rents.
                                var data = RentAndCopyNewArray(2 * width * height, bufferPool, bitmapDataCapacity, out isPooledArrayRented);
                                PixelConverter2.mur.__n95c783527dccd66863631b6b(data, 0, width, height);
                                return data;
                            }
                            // Masked 16-bit gray copies 4 bytes per pixel and runs the muz
                            // combination of mup and muu, with the capacity raised to what that
                            // converter needs.
                            var tmp = PixelConverter2.muz(PixelConverter2.mup, PixelConverter2.muu);
                            var data2 = RentAndCopyNewArray(4 * width * height, bufferPool, Math.Max(bitmapDataCapacity, tmp.__nbbdf2a024dbae70bcabea48d(width) * height), out isPooledArrayRented);
                            tmp.__n95c783527dccd66863631b6b(data2, 0, width, height);
                            return data2;
                        }

                    default:
                        isPooledArrayRented = false;
                        return null;
                }

            case PdfColorSpaceFamily.DeviceRGB:
                switch (bitsPerComponent)
                {
                    case 8:
                        {
                            if (maskBitsPerComponent == 0)
                            {
                                if (bitmapDataCapacity == 0)
                                {
                                    isPooledArrayRented = false;
                                    return imageData;
                                }
                                return RentAndCopyNewArray(3 * width * height, bufferPool, bitmapDataCapacity, out isPooledArrayRented);
                            }
                            // Masked 8-bit RGB copies 4 bytes per pixel and always rents, because
                            // mud rewrites the data in place before it is handed out.
                            var data = RentAndCopyNewArray(4 * width * height, bufferPool, bitmapDataCapacity, out isPooledArrayRented);
                            PixelConverter2.mud.__n95c783527dccd66863631b6b(data, 0, width, height);
                            return data;
                        }

                    case 16:
                        {
                            if (maskBitsPerComponent == 0)
                            {
                                // 16-bit RGB always rents: 6 bytes per pixel through mut without a
                                // mask, or 8 bytes per pixel through muu with one.
                                var data = RentAndCopyNewArray(6 * width * height, bufferPool, bitmapDataCapacity, out isPooledArrayRented);
                                PixelConverter2.mut.__n95c783527dccd66863631b6b(data, 0, width, height);
                                return data;
                            }
                            var data2 = RentAndCopyNewArray(8 * width * height, bufferPool, bitmapDataCapacity, out isPooledArrayRented);
                            PixelConverter2.muu.__n95c783527dccd66863631b6b(data2, 0, width, height);
                            return data2;
                        }

                    default:
                        isPooledArrayRented = false;
                        return null;
                }

            // CMYK is copied at 4 bytes per pixel whatever bitsPerComponent is, matching Cmyk32.
            case PdfColorSpaceFamily.DeviceCMYK:
                if (bitmapDataCapacity == 0)
                {
                    isPooledArrayRented = false;
                    return imageData;
                }
                return RentAndCopyNewArray(4 * width * height, bufferPool, bitmapDataCapacity, out isPooledArrayRented);

            // Indexed data stays packed as indices and is only copied, never rewritten here.
            case PdfColorSpaceFamily.Indexed:
                switch (bitsPerComponent)
                {
                    case 1:
                    case 2:
                    case 4:
                    case 8:
                        if (bitmapDataCapacity == 0)
                        {
                            isPooledArrayRented = false;
                            return imageData;
                        }
                        return RentAndCopyNewArray(PixelFormatExtensions.ComputeStride(bitsPerComponent, width) * height, bufferPool, bitmapDataCapacity, out isPooledArrayRented);

                    default:
                        isPooledArrayRented = false;
                        return null;
                }

            default:
                isPooledArrayRented = false;
                return null;
        }
    }

    /// <summary>
    /// Rents at least the larger of the data size and the converter capacity, and flags the array
    /// as rented so that ReadPixels returns it. Only bufferDataSize bytes are copied, so any bytes
    /// past them hold whatever the pool left there.
    /// </summary>
    private byte[] RentAndCopyNewArray(int bufferDataSize, ArrayPool<byte> bufferPool, int bitmapDataCapacity, out bool isPooledArrayRented)
    {
        var bufferData = bufferPool.Rent(Math.Max(bufferDataSize, bitmapDataCapacity));

        isPooledArrayRented = true;

        // Copy data to the new array because the converter operates upon the whole buffer.
        System.Buffer.BlockCopy(imageData, 0, bufferData, 0, bufferDataSize);
        return bufferData;
    }

    /// <summary>
    /// Reads the mask as a 1-bit stencil: its packed rows, the 1-bit stride times maskHeight bytes,
    /// go into the mask region at imageDataLength. Decode comes from bmfu. The color key and matte
    /// are cleared, because only one kind of mask is active at a time.
    /// </summary>
    private void SetExplicitMask(PdfImage mask)
    {
        maskWidth = mask.Width;
        maskHeight = mask.Height;
        maskBitsPerComponent = 1;
        maskDecode = mask.bmfu();
        isStencilMask = true;
        colorKeyRanges = null;
        matte = null;

        using (var stream = mask.GetDictionary().Stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
        {
            int length = PixelFormatExtensions.ComputeStride(1, maskWidth) * maskHeight;
            StreamExtensions2.ReadBlock(stream, imageData, imageDataLength, length);
        }
    }

    /// <summary>
    /// Reads a soft mask into the mask region at imageDataLength at its own depth. A JPX-encoded
    /// mask is taken as 8-bit with no decode array. The matte comes from bmfz and is applied later
    /// by RemoveMatte.
    /// </summary>
    private void SetSoftMask(PdfImage mask)
    {
        maskWidth = mask.Width;
        maskHeight = mask.Height;

        if (mask.GetDictionary().bonp().Filters.bmxl(out _)?.FilterType == PdfFilterType.JPXDecode)
        {
            maskBitsPerComponent = 8;
            maskDecode = null;
        }
        else
        {
            maskBitsPerComponent = mask.BitsPerComponent.Value;
            maskDecode = mask.bmfu();
        }

        isStencilMask = false;
        colorKeyRanges = null;
        matte = mask.bmfz();

        using (var stream = mask.GetDictionary().Stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
        {
            int length = PixelFormatExtensions.ComputeStride(maskBitsPerComponent, maskWidth) * maskHeight;
            StreamExtensions2.ReadBlock(stream, imageData, imageDataLength, length);
        }
    }

    /// <summary>
    /// A color key mask reads no stream and reuses the image size. maskBitsPerComponent stays 0
    /// until PostProcess computes the alpha from colorKeyRanges and sets it to 8 or 16.
    /// </summary>
    private void SetColorKeyMask(ColorComponentRange[] ranges)
    {
        maskWidth = width;
        maskHeight = height;
        maskBitsPerComponent = 0;
        maskDecode = null;
        isStencilMask = false;
        colorKeyRanges = ranges;
        matte = null;
    }

    /// <summary>
    /// Brings the main image and the mask to one final shape. With a mask, the mask is decoded
    /// first and then the main image; the smaller one is scaled up to the shared maximum size, and
    /// both depths are matched before the matte is removed. With a color key, alpha is computed
    /// from the raw samples instead. Both paths then apply any remaining decode, convert special
    /// color spaces and let FinalizeImage place the mask.
    /// </summary>
    private void PostProcess()
    {
        if (maskBitsPerComponent > 0)
        {
            // Captured before PrepareMask, which turns a stencil into 8-bit alpha and clears
            // isStencilMask. ResizeImage uses this flag to pick ojk instead of ojj for masks that
            // started as 1-bit data.
            bool isBinaryMask = isStencilMask || maskBitsPerComponent == 1;
            PrepareMask(imageData, imageDataLength, maskWidth, maskHeight, ref maskBitsPerComponent, ref maskDecode, ref isStencilMask);
            // Leaves the main image at 8 or 16 bits in a non-indexed space, which ResizeImage and
            // MatchBitDepths rely on.
            ExpandMainImage(imageData, 0, width, height, ref colorSpace, ref bitsPerComponent, ref imageDecode);

            int maxImageWidth = Math.Max(width, maskWidth);
            int maxImageHeight = Math.Max(height, maskHeight);

            // Resize the main image and the mask to the larger of their dimensions.
            if (maxImageWidth > width || maxImageHeight > height)
                ResizeImage(imageData, 0, ref width, ref height, maxImageWidth, maxImageHeight, colorSpace.ColorantCount, ref bitsPerComponent, bufferPool, false);

            if (maxImageWidth > maskWidth || maxImageHeight > maskHeight)
                ResizeImage(imageData, imageDataLength, ref maskWidth, ref maskHeight, maxImageWidth, maxImageHeight, 1, ref maskBitsPerComponent, bufferPool, isBinaryMask);

            // After resizing, both regions hold width × height samples, so only the bit depths can
            // still differ.
            MatchBitDepths(imageData, 0, width, height, colorSpace, ref bitsPerComponent, maskWidth, maskHeight, ref maskBitsPerComponent, imageDataLength);

            if (matte != null)
            {
                // Needs the matched depth, because RemoveMatte only handles 8 and 16 bits and
                // reads alpha from the mask region at imageDataLength.
                RemoveMatte(imageData, 0, width, height, colorSpace, bitsPerComponent, maskBitsPerComponent, matte, imageDataLength);
                matte = null;
            }
        }
        else if (colorKeyRanges != null)
        {
            // Samples below 8 bits are unpacked but not yet scaled, so the color key compares raw
            // values, such as 0..15 for 4-bit data.
            if (bitsPerComponent < 8)
                UnpackBits(imageData, 0, width, height, colorSpace.ColorantCount, bitsPerComponent);

            if (bitsPerComponent == 16)
            {
                // Keyed pixels get alpha 0 and all others full alpha. One value per pixel is
                // written into the mask region at the image's own depth.
                ApplyColorKey16(imageData, 0, width * height, colorKeyRanges, imageDataLength);
                maskBitsPerComponent = 16;
            }
            else
            {
                ApplyColorKey8(imageData, 0, width * height, colorKeyRanges, imageDataLength);
                maskBitsPerComponent = 8;
            }

            colorKeyRanges = null;

            // Scaling happens only after keying. Indexed values are palette indices and stay
            // unscaled.
            if (bitsPerComponent < 8)
            {
                if (colorSpace.Family != PdfColorSpaceFamily.Indexed)
                    ScaleTo8Bit(imageData, 0, width * height, colorSpace.ColorantCount, bitsPerComponent);
                bitsPerComponent = 8;
            }

            ExpandMainImage(imageData, 0, width, height, ref colorSpace, ref bitsPerComponent, ref imageDecode);
            MatchBitDepths(imageData, 0, width, height, colorSpace, ref bitsPerComponent, maskWidth, maskHeight, ref maskBitsPerComponent, imageDataLength);
        }

        // Does real work only for images without a mask. Masked images already have a null decode,
        // so for them this call does nothing.
        ApplyDecode(imageData, 0, width, height, colorSpace, ref bitsPerComponent, ref imageDecode);
        // Converts Indexed, Separation, DeviceN, CalGray, CalRGB and Lab data toward device
        // spaces, and may change both colorSpace and bitsPerComponent.
        PostProcessImage(imageData, 0, width, height, ref colorSpace, ref bitsPerComponent);

        // A 16-bit mask next to an image that ended at 8 bits is reduced to 8 bits too, so the
        // final layout has a single depth.
        if (bitsPerComponent == 8 && maskBitsPerComponent == 16)
        {
            ReduceTo8Bit(imageData, imageDataLength, maskWidth * maskHeight, 1);
            maskBitsPerComponent = 8;
        }

        FinalizeImage(width, height, ref colorSpace, bitsPerComponent, maskBitsPerComponent, ref imageDataLength, imageData);
    }

    /// <summary>
    /// Returns the pooled array once. Setting the field to null makes a second call do nothing.
    /// </summary>
    public void Dispose()
    {
        if (imageData != null)
        {
            bufferPool.Return(imageData);
            imageData = null;
        }
    }

    /// <summary>
    /// ICCBased spaces with 1, 3 or 4 colorants are treated as DeviceGray, DeviceRGB or DeviceCMYK.
    /// Any other ICCBased space, and every other family, is returned unchanged, so callers fall
    /// into their default cases.
    /// </summary>
    private static PdfColorSpaceFamily GetDeviceFamily(PdfColorSpace colorSpace)
    {
        var family = colorSpace.Family;
        if (family == PdfColorSpaceFamily.ICCBased)
        {
            switch (colorSpace.ColorantCount)
            {
                case 1:
                    return PdfColorSpaceFamily.DeviceGray;
                case 3:
                    return PdfColorSpaceFamily.DeviceRGB;
                case 4:
                    return PdfColorSpaceFamily.DeviceCMYK;
            }
        }

        return family;
    }

    /// <summary>
    /// A stencil is first turned into 8-bit 0/255 alpha. DecodeSoftMask then sees 8 bits and a null
    /// decode and leaves it alone. A soft mask goes straight to DecodeSoftMask. decode is always
    /// null afterwards.
    /// </summary>
    private static void PrepareMask(byte[] data, int offset, int width, int height, ref int bitsPerComponent, ref ColorConstants[] decode, ref bool isStencilMask)
    {
        if (isStencilMask)
        {
            DecodeStencilMask(data, offset, width, height, decode);
            bitsPerComponent = 8;
            decode = null;
            isStencilMask = false;
        }

        DecodeSoftMask(data, offset, width, height, ref bitsPerComponent, decode);
        decode = null;
    }

    /// <summary>
    /// Unpacks the 1-bit mask to one byte per pixel. When decode is null or its first entry equals
    /// ColorConstants.isa, a 0 bit becomes 255 and a 1 bit becomes 0. Any other decode keeps the
    /// polarity: 0 stays 0 and 1 becomes 255.
    /// </summary>
    private static void DecodeStencilMask(byte[] data, int offset, int width, int height, ColorConstants[] decode)
    {
        Unpack1Bit(data, offset, width, height, 1);

        int count = width * height;
        if (decode == null || decode[0] == ColorConstants.isa)
        {
            for (int i = 0; i < count; i++, offset++)
                data[offset] = data[offset] == 0 ? (byte)255 : (byte)0;
            return;
        }

        for (int i = 0; i < count; i++, offset++)
            data[offset] = data[offset] == 0 ? (byte)0 : (byte)255;
    }

    /// <summary>
    /// Brings a soft mask below 8 bits up to 8 bits; for example, the 4-bit value 9 becomes 9 × 17
    /// = 153. The mask is then remapped through decode unless decode is null or starts with
    /// ColorConstants.isa. 16-bit masks stay 16-bit.
    /// </summary>
    private static void DecodeSoftMask(byte[] data, int offset, int width, int height, ref int bitsPerComponent, ColorConstants[] decode)
    {
        if (bitsPerComponent < 8)
        {
            UnpackBits(data, offset, width, height, 1, bitsPerComponent);
            ScaleTo8Bit(data, offset, width * height, 1, bitsPerComponent);
            bitsPerComponent = 8;
        }

        if (decode != null && decode[0] != ColorConstants.isa)
        {
            switch (bitsPerComponent)
            {
                case 8:
                    MapComponents8(data, offset, width * height, bitsPerComponent, decode, new ColorConstants[] { ColorConstants.isa }, 255);
                    break;
                case 16:
                    MapComponents16(data, offset, width * height, decode, new ColorConstants[] { ColorConstants.isa }, 65535);
                    break;
            }
        }
    }

    /// <summary>
    /// Decode is applied first, while samples may still be packed, because ApplyDecode unpacks them
    /// itself when needed. Palette indices are never scaled, and an Indexed image is then expanded
    /// to base-space colors.
    /// </summary>
    private static void ExpandMainImage(byte[] data, int offset, int width, int height, ref PdfColorSpace colorSpace, ref int bitsPerComponent, ref ColorConstants[] decode)
    {
        ApplyDecode(data, offset, width, height, colorSpace, ref bitsPerComponent, ref decode);

        if (bitsPerComponent < 8)
        {
            UnpackBits(data, offset, width, height, colorSpace.ColorantCount, bitsPerComponent);
            if (colorSpace.Family != PdfColorSpaceFamily.Indexed)
                ScaleTo8Bit(data, offset, width * height, colorSpace.ColorantCount, bitsPerComponent);
            bitsPerComponent = 8;
        }

        if (colorSpace.Family == PdfColorSpaceFamily.Indexed)
            ExpandIndexed(data, offset, width, height, ref colorSpace, ref bitsPerComponent);
    }

    /// <summary>
    /// Scales a region up in place from width × height to newWidth × newHeight. 16-bit data is
    /// reduced to 8 bits first, so the result is always 8-bit. The source is copied to a rented
    /// array because the output overwrites the same region. isBinary selects ojk over ojj, and the
    /// ref width and height end as the new size.
    /// </summary>
    private static void ResizeImage(byte[] data, int offset, ref int width, ref int height, int newWidth, int newHeight, int componentCount, ref int bitsPerComponent, ArrayPool<byte> bufferPool, bool isBinary)
    {
        int pixelCount = width * height;
        if (bitsPerComponent == 16)
        {
            ReduceTo8Bit(data, offset, pixelCount, componentCount);
            bitsPerComponent = 8;
        }

        int length = width * (height + 1) * componentCount;
        byte[] source = bufferPool.Rent(length);
        try
        {
            System.Buffer.BlockCopy(data, offset, source, 0, length);
            if (isBinary)
                PixelConverter3.ojk(componentCount, source, 0, width, height, data, offset, newWidth, newHeight);
            else
                PixelConverter3.ojj(componentCount, source, 0, width, height, data, offset, newWidth, newHeight);
        }
        finally
        {
            bufferPool.Return(source);
        }

        width = newWidth;
        height = newHeight;
    }

    /// <summary>
    /// Raises whichever of the image and mask has fewer bits to the other's depth. ExpandTo16Bit
    /// always doubles each sample, so the two depths are expected to be 8 and 16 by this point.
    /// </summary>
    private static void MatchBitDepths(byte[] data, int offset, int width, int height, PdfColorSpace colorSpace, ref int bitsPerComponent, int maskWidth, int maskHeight, ref int maskBitsPerComponent, int maskOffset)
    {
        if (bitsPerComponent < maskBitsPerComponent)
        {
            ExpandTo16Bit(data, offset, width * height, colorSpace.ColorantCount);
            bitsPerComponent = maskBitsPerComponent;
            return;
        }

        if (maskBitsPerComponent < bitsPerComponent)
        {
            ExpandTo16Bit(data, maskOffset, maskWidth * maskHeight, 1);
            maskBitsPerComponent = bitsPerComponent;
        }
    }

    /// <summary>
    /// Dispatches by color space family. The generic branch handles device and ICCBased spaces and
    /// never changes colorSpace.
    /// </summary>
    private static void PostProcessImage(byte[] imageData, int offset, int imageWidth, int imageHeight, ref PdfColorSpace colorSpace, ref int bitsPerComponent)
    {
        switch (colorSpace.Family)
        {
            case PdfColorSpaceFamily.Indexed:
                PostProcessIndexed(imageData, offset, imageWidth, imageHeight, ref colorSpace, ref bitsPerComponent);
                break;

            case PdfColorSpaceFamily.Separation:
            case PdfColorSpaceFamily.DeviceN:
                PostProcessImageSeparationAndDeviceN(imageData, offset, imageWidth, imageHeight, ref colorSpace, ref bitsPerComponent);
                break;

            case PdfColorSpaceFamily.CalGray:
            case PdfColorSpaceFamily.CalRGB:
            case PdfColorSpaceFamily.Lab:
                PostProcessImageCalAndLab(imageData, offset, imageWidth, imageHeight, ref colorSpace, ref bitsPerComponent);
                break;

            default:
                PostProcessImageGeneric(imageData, offset, imageWidth, imageHeight, colorSpace, ref bitsPerComponent);
                break;
        }
    }

    /// <summary>
    /// Converts the palette rather than the pixels. The lookup is padded with zeros to
    /// __nc0bcf78b3f6c508c0e268eab() times colorCount bytes and then run through PostProcessImage
    /// as a colorCount×1 8-bit image.
    /// </summary>
    private static void PostProcessIndexed(byte[] imageData, int offset, int imageWidth, int imageHeight, ref PdfColorSpace colorSpace, ref int bitsPerComponent)
    {
        var indexedColorSpace = (IndexedColorSpace)colorSpace;

        byte[] lookup = indexedColorSpace.ReadLookupBytes(out int colorCount, out PdfColorSpace baseColorSpace);
        int lookupSize = baseColorSpace.__nc0bcf78b3f6c508c0e268eab() * colorCount;
        if (lookup.Length < lookupSize)
            Array.Resize(ref lookup, lookupSize);

        int lookupBitsPerComponent = 8;
        PostProcessImage(lookup, 0, colorCount, 1, ref baseColorSpace, ref lookupBitsPerComponent);

        if (baseColorSpace.ColorantCount == 4)
        {
            // CMYK palettes are expanded into the pixels.
            ExpandIndexed(imageData, offset, imageWidth, imageHeight, ref colorSpace, ref bitsPerComponent);
            return;
        }

        // Point to the converted palette when the base color space changed.
        if (!ReferenceEquals(baseColorSpace, indexedColorSpace.GetBaseSpace()))
            colorSpace = IndexedColorSpace.Create(baseColorSpace, colorCount - 1, lookup, baseColorSpace.ColorantCount * colorCount);
    }

    /// <summary>
    /// Adjusts only the depth. 16-bit indices are clamped to one byte, RGB and CMYK below 8 bits
    /// are unpacked and scaled, and 16-bit CMYK is reduced to 8 bits. 8-bit data, and gray data of
    /// any depth, pass through untouched.
    /// </summary>
    private static void PostProcessImageGeneric(byte[] imageData, int offset, int imageWidth, int imageHeight, PdfColorSpace colorSpace, ref int bitsPerComponent)
    {
        switch (GetDeviceFamily(colorSpace))
        {
            case PdfColorSpaceFamily.Indexed:
                if (bitsPerComponent == 16)
                {
                    ClampIndices16(imageData, 0, imageWidth * imageHeight, 1, (byte)((IndexedColorSpace)colorSpace).aymz());
                    bitsPerComponent = 8;
                }
                break;

            case PdfColorSpaceFamily.DeviceRGB:
                if (bitsPerComponent < 8)
                {
                    UnpackBits(imageData, offset, imageWidth, imageHeight, 3, bitsPerComponent);
                    ScaleTo8Bit(imageData, offset, imageWidth * imageHeight, 3, bitsPerComponent);
                    bitsPerComponent = 8;
                }
                break;

            case PdfColorSpaceFamily.DeviceCMYK:
                if (bitsPerComponent < 8)
                {
                    UnpackBits(imageData, offset, imageWidth, imageHeight, 4, bitsPerComponent);
                    ScaleTo8Bit(imageData, offset, imageWidth * imageHeight, 4, bitsPerComponent);
                    bitsPerComponent = 8;
                }
                else if (bitsPerComponent == 16)
                {
                    ReduceTo8Bit(imageData, offset, imageWidth * imageHeight, 4);
                    bitsPerComponent = 8;
                }
                break;
        }
    }

    /// <summary>
    /// Moves the mask to an offset fixed by the final format, then runs the converter for that
    /// layout. Example: masked 8-bit RGB at 10×10 moves the 100 alpha bytes to offset 4 × 100 =
    /// 400, unless they are already there. Masked device CMYK is converted and relabeled as
    /// DeviceRGB.
    /// </summary>
    private static void FinalizeImage(int imageWidth, int imageHeight, ref PdfColorSpace colorSpace, int bitsPerComponent, int maskBitsPerComponent, ref int maskOffset, byte[] imageData)
    {
        int pixelCount = imageWidth * imageHeight;

        switch (GetDeviceFamily(colorSpace))
        {
            case PdfColorSpaceFamily.DeviceGray:
                if (maskBitsPerComponent == 0)
                    break;
                if (bitsPerComponent == 8)
                {
                    MoveMaskData(imageData, ref maskOffset, 2 * pixelCount, pixelCount);
                    PixelConverter2.msv.__n95c783527dccd66863631b6b(imageData, 0, imageWidth, imageHeight);
                }
                else if (bitsPerComponent == 16)
                {
                    MoveMaskData(imageData, ref maskOffset, 4 * pixelCount, 2 * pixelCount);
                    PixelConverter2.msz.__n95c783527dccd66863631b6b(imageData, 0, imageWidth, imageHeight);
                }
                break;

            case PdfColorSpaceFamily.DeviceRGB:
                if (maskBitsPerComponent == 0)
                    break;
                if (bitsPerComponent == 8)
                {
                    MoveMaskData(imageData, ref maskOffset, 4 * pixelCount, pixelCount);
                    PixelConverter2.mtn.__n95c783527dccd66863631b6b(imageData, 0, imageWidth, imageHeight);
                }
                else if (bitsPerComponent == 16)
                {
                    MoveMaskData(imageData, ref maskOffset, 8 * pixelCount, 2 * pixelCount);
                    PixelConverter2.mty.__n95c783527dccd66863631b6b(imageData, 0, imageWidth, imageHeight);
                }
                break;

            case PdfColorSpaceFamily.DeviceCMYK:
                // ICCBased CMYK also reaches this case through GetDeviceFamily. It is excluded
                // here, so its samples and mask stay where they are.
                if (maskBitsPerComponent == 0 || colorSpace.Family == PdfColorSpaceFamily.ICCBased)
                    break;
                MoveMaskData(imageData, ref maskOffset, 4 * pixelCount, pixelCount);
                PixelConverter2.muz(PixelConverter2.mub, PixelConverter2.mtl, PixelConverter2.mtn).__n95c783527dccd66863631b6b(imageData, 0, imageWidth, imageHeight);
                colorSpace = PdfColorSpace.DeviceRGB;
                break;
        }
    }

    /// <summary>
    /// Copies the mask region to targetOffset and records the new offset. Nothing happens when the
    /// mask is already at that offset.
    /// </summary>
    private static void MoveMaskData(byte[] imageData, ref int maskOffset, int targetOffset, int length)
    {
        if (targetOffset != maskOffset)
        {
            System.Buffer.BlockCopy(imageData, maskOffset, imageData, targetOffset, length);
            maskOffset = targetOffset;
        }
    }

    /// <summary>
    /// Writes the finished pixels as PNG. Four-colorant spaces return false without writing
    /// anything. The data length is the stride for the descriptor's bits per pixel times height,
    /// and an Indexed image also passes its palette.
    /// </summary>
    public bool SaveToStream(Stream stream)
    {
        if (colorSpace.ColorantCount == 4)
            return false;

        var pixelDescriptor = new PixelDescriptor(PdfImageEncoder.GetPngColorType(colorSpace, maskBitsPerComponent != 0), bitsPerComponent);

        bool isIccProfileCached;
        var iccProfile = PdfImageEncoder.GetIccProfile(colorSpace, true, out isIccProfileCached);

        using (var pngEncoder = new PngImageWriter(stream))
        {
            pngEncoder.biwo(
                width,
                height,
                pixelDescriptor,
                horizontalDpi,
                verticalDpi,
                iccProfile,
                isIccProfileCached,
                iccProfile != null ? null : PdfConversionExtensions.ToNullableIntent(intentKey),
                colorSpace.Family == PdfColorSpaceFamily.Indexed ? ((IndexedColorSpace)colorSpace).GetPalette() : null,
                null,
                new ArraySegment<byte>(imageData, 0, PixelFormatExtensions.ComputeStride(pixelDescriptor.GetBitsPerPixel(), width) * height),
                null,
                null);
        }

        return true;
    }

    /// <summary>
    /// Turns a fill color into one 8-bit sample per component. Each value has range.isd subtracted,
    /// is divided by range.isf(), scaled to 255 and rounded with +0.5. The result is then run
    /// through PostProcessImage as a 1×1 image, and colorSpaceRef ends as the space those bytes
    /// belong to.
    /// </summary>
    private static byte[] GetBackgroundColorData(PdfColor value, out PdfColorSpace colorSpaceRef)
    {
        colorSpaceRef = value.Space;
        var colorValues = value.blle();
        var componentData = new byte[colorSpaceRef.__nc0bcf78b3f6c508c0e268eab()];
        var ranges = colorSpaceRef.__nc976b8d8395bf41ed03a36d7();
        for (var i = 0; i < colorValues.GetCount(); i++)
        {
            var range = ranges[i];
            componentData[i] = (byte)((colorValues[i] - range.isd) / range.isf() * 255d + 0.5);
        }

        int bitsPerComponent = 8;
        PostProcessImage(componentData, 0, 1, 1, ref colorSpaceRef, ref bitsPerComponent);

        return componentData;
    }

    /// <summary>
    /// Writes color into every pixel, tightly packed from offset, with colorComponentCount bytes
    /// per pixel.
    /// </summary>
    private static void FillData(byte[] imageData, int offset, int imageWidth, int imageHeight, byte[] color, int colorComponentCount)
    {
        int imagePixelsCount = imageWidth * imageHeight;
        for (int i = 0; i < imagePixelsCount; i++)
        {
            for (int j = 0; j < colorComponentCount; j++)
            {
                imageData[offset + j] = color[j];
            }

            offset += colorComponentCount;
        }
    }

    /// <summary>
    /// A stencil image paints a single color, so the main image is always 8-bit with no decode. A
    /// Pattern color is rendered, and anything else is filled as a solid color.
    /// </summary>
    private void SetStencilMask(PdfColor maskColor)
    {
        bitsPerComponent = 8;
        imageDecode = null;

        if (maskColor.Space.Family == PdfColorSpaceFamily.Pattern)
        {
            SetPatternColor(maskColor);
            return;
        }

        SetSolidColor(maskColor);
    }

    /// <summary>
    /// Reserves one extra component per pixel plus a mask region of one byte per pixel. Example: at
    /// 10×10 with a space giving 1, that is (1 + 1) × 100 = 200 bytes plus 100 bytes for the mask.
    /// </summary>
    private void SetSolidColor(PdfColor maskColor)
    {
        byte[] color = GetBackgroundColorData(maskColor, out colorSpace);
        int pixelCount = checked(width * height);
        imageDataLength = checked((colorSpace.__nc0bcf78b3f6c508c0e268eab() + 1) * pixelCount);
        imageData = bufferPool.Rent(checked(imageDataLength + pixelCount));
        FillData(imageData, 0, width, height, color, colorSpace.ColorantCount);
    }

    /// <summary>
    /// Renders the pattern through a throwaway one-page document and reads the result back as 8-bit
    /// RGB. The inverted content transform, followed by the pattern's own transform, becomes the
    /// pattern's transform on that page. If the content transform cannot be inverted, the method
    /// returns after renting without drawing anything.
    /// </summary>
    private void SetPatternColor(PdfColor maskColor)
    {
        colorSpace = PdfColorSpace.DeviceRGB;
        int pixelCount = checked(width * height);
        imageDataLength = checked((colorSpace.__nc0bcf78b3f6c508c0e268eab() + 1) * pixelCount);
        imageData = bufferPool.Rent(checked(imageDataLength + pixelCount));

        var transform = content != null ? content.GetCombinedTransform() : PdfMatrix.Identity;
        if (!transform.Invert())
            return;

        var patternTransform = maskColor.Pattern.Transform;
        transform.Append(in patternTransform);

        // Render the pattern into an image of the mask's size.
        PdfImage patternImage;
        using (var stream = new MemoryStream())
        {
            using (var document = new PdfDocument())
            {
                var page = document.Pages.Add();
                // A 1×1 page filled edge to edge and saved at width × height pixels, so the output
                // has exactly one pixel per mask sample.
                page.SetMediaBox(1d, 1d);
                var fill = page.Content.Elements.AddPath(null).AddRectangle(0d, 0d, 1d, 1d).Format.Fill;
                fill.IsApplied = true;
                fill.Color = maskColor;
                fill.Color.Pattern.Transform = transform;
                document.Save(stream, new ImageSaveOptions(ImageSaveFormat.Png) { Width = width, Height = height, PixelFormat = PixelFormat.Rgb24, RenderingMode = renderingMode });
            }

            stream.Position = 0L;
            patternImage = PdfImage.Load(stream, (ImageLoadOptions)null);
        }

        // Reads only 3 × pixelCount bytes, one RGB triple per pixel. The mask region after
        // imageDataLength is filled later by SetExplicitMask.
        using (var stream = patternImage.GetDictionary().Stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
            StreamExtensions2.ReadBlock(stream, imageData, 0, 3 * pixelCount);
    }

    /// <summary>
    /// Expands packed 1-, 2- or 4-bit samples to one byte each, in place. Other depths are left
    /// untouched.
    /// </summary>
    private static void UnpackBits(byte[] data, int offset, int width, int height, int componentCount, int bitsPerComponent)
    {
        switch (bitsPerComponent)
        {
            case 1:
                Unpack1Bit(data, offset, width, height, componentCount);
                break;
            case 2:
                Unpack2Bit(data, offset, width, height, componentCount);
                break;
            case 4:
                Unpack4Bit(data, offset, width, height, componentCount);
                break;
        }
    }

    /// <summary>
    /// Each pass starts at the last packed row, at the byte and bitOffset that mvb returns for
    /// sample width − 1, and steps the cursor backward through componentCount × width samples. The
    /// source moves up one packed stride per row, while the destination runs down without gaps.
    /// </summary>
    private static void Unpack1Bit(byte[] data, int offset, int width, int height, int componentCount)
    {
        int stride = PixelFormatExtensions.ComputeStride(componentCount, width);
        int bitOffset;
        int source = offset + stride * (height - 1) + PixelConverter2.mvb(componentCount, width - 1, out bitOffset);
        int rowLength = componentCount * width;
        int destination = offset + rowLength * height - 1;

        // Unpack from the end so that packed data is not overwritten before it is read.
        for (int y = 0; y < height; y++)
        {
            var cursor = new BitCursor2(data, source, bitOffset);
            for (int x = 0; x < rowLength; x++)
            {
                data[destination] = (byte)cursor.GetBit();
                cursor.StepForward();
                destination--;
            }
            source -= stride;
        }
    }

    /// <summary>
    /// Same backward walk as Unpack1Bit with 2 bits per sample, so each value read is 0..3.
    /// </summary>
    private static void Unpack2Bit(byte[] data, int offset, int width, int height, int componentCount)
    {
        int bitsPerPixel = 2 * componentCount;
        int stride = PixelFormatExtensions.ComputeStride(bitsPerPixel, width);
        int bitOffset;
        int source = offset + stride * (height - 1) + PixelConverter2.mvb(bitsPerPixel, width - 1, out bitOffset);
        int rowLength = componentCount * width;
        int destination = offset + rowLength * height - 1;

        for (int y = 0; y < height; y++)
        {
            var cursor = new BitCursor(data, source, bitOffset);
            for (int x = 0; x < rowLength; x++)
            {
                data[destination] = (byte)cursor.CurrentValue();
                cursor.Retreat();
                destination--;
            }
            source -= stride;
        }
    }

    /// <summary>
    /// Same backward walk with 4-bit samples, so each value read is 0..15.
    /// </summary>
    private static void Unpack4Bit(byte[] data, int offset, int width, int height, int componentCount)
    {
        int bitsPerPixel = 4 * componentCount;
        int stride = PixelFormatExtensions.ComputeStride(bitsPerPixel, width);
        int bitOffset;
        int source = offset + stride * (height - 1) + PixelConverter2.mvb(bitsPerPixel, width - 1, out bitOffset);
        int rowLength = componentCount * width;
        int destination = offset + rowLength * height - 1;

        for (int y = 0; y < height; y++)
        {
            var cursor = new NibbleCursor(data, source, bitOffset);
            for (int x = 0; x < rowLength; x++)
            {
                data[destination] = (byte)cursor.CurrentNibble();
                cursor.MoveBackward();
                destination--;
            }
            source -= stride;
        }
    }

    /// <summary>
    /// Reads big-endian 16-bit values and keeps one byte each, capped at maxValue. Example with
    /// maxValue 255: bytes 0x01 0x05 are 261 and become 255. Moving forward works because the write
    /// position advances one byte for every two bytes read.
    /// </summary>
    private static void ClampIndices16(byte[] data, int offset, int pixelCount, int componentCount, byte maxValue)
    {
        int count = pixelCount * componentCount;
        int source = offset;
        int destination = offset;
        for (int i = 0; i < count; i++)
        {
            data[destination] = (byte)Math.Min(data[source] << 8 | data[source + 1], maxValue);
            source += 2;
            destination++;
        }
    }

    /// <summary>
    /// Stretches unpacked samples to 0..255 by the factor that maps the largest value to 255: 1 ×
    /// 255, 3 × 85 and 15 × 17 are all 255. Depths other than 1, 2 and 4 are left unchanged.
    /// </summary>
    private static void ScaleTo8Bit(byte[] data, int offset, int pixelCount, int componentCount, int bitsPerComponent)
    {
        int factor;
        switch (bitsPerComponent)
        {
            case 1:
                factor = 255;
                break;
            case 2:
                factor = 85;
                break;
            case 4:
                factor = 17;
                break;
            default:
                return;
        }

        for (int end = offset + pixelCount * componentCount; offset < end; offset++)
            data[offset] = (byte)(data[offset] * factor);
    }

    /// <summary>
    /// Doubles each 8-bit sample in place, working backward from the end because the output is
    /// twice as long. Multiplying by 257 repeats the byte: 0x80 becomes 0x8080, and 255 becomes
    /// 65535.
    /// </summary>
    private static void ExpandTo16Bit(byte[] data, int offset, int pixelCount, int componentCount)
    {
        int count = pixelCount * componentCount;
        int source = offset + count - 1;
        int destination = offset + 2 * (count - 1);
        for (int i = 0; i < count; i++)
        {
            int value = data[source] * 257;
            data[destination] = (byte)(value >> 8);
            data[destination + 1] = (byte)value;
            source--;
            destination -= 2;
        }
    }

    /// <summary>
    /// Halves big-endian 16-bit data in place, with rounding: 0x8080 = 32896, and 32896 / 257 =
    /// 128; 65535 becomes 255. Going forward works because the write position trails the read
    /// position.
    /// </summary>
    private static void ReduceTo8Bit(byte[] data, int offset, int pixelCount, int componentCount)
    {
        int count = pixelCount * componentCount;
        int source = offset;
        int destination = offset;
        for (int i = 0; i < count; i++)
        {
            data[destination] = (byte)((data[source] << 8 | data[source + 1]) / 257d + 0.5);
            source += 2;
            destination++;
        }
    }

    /// <summary>
    /// Writes one alpha byte per pixel into the mask region: 0 when every component falls inside
    /// its range, 255 otherwise. The number of ranges sets the bytes per pixel, so it has to equal
    /// the image's component count.
    /// </summary>
    private static void ApplyColorKey8(byte[] data, int offset, int pixelCount, ColorComponentRange[] ranges, int maskOffset)
    {
        int componentCount = ranges.Length;
        for (int i = 0; i < pixelCount; i++)
        {
            data[maskOffset] = IsInColorKeyRange8(data, offset, ranges) ? (byte)0 : (byte)255;
            offset += componentCount;
            maskOffset++;
        }
    }

    /// <summary>
    /// True only when aoft returns true for every component. The first rejection ends the check.
    /// </summary>
    private static bool IsInColorKeyRange8(byte[] data, int offset, ColorComponentRange[] ranges)
    {
        for (int i = 0; i < ranges.Length; i++)
        {
            if (!ranges[i].aoft(data[offset + i]))
                return false;
        }
        return true;
    }

    /// <summary>
    /// 16-bit variant. Each pixel spans ranges.Length × 2 bytes and gets a 2-byte alpha of 0x0000
    /// or 0xFFFF.
    /// </summary>
    private static void ApplyColorKey16(byte[] data, int offset, int pixelCount, ColorComponentRange[] ranges, int maskOffset)
    {
        int pixelSize = ranges.Length * 2;
        for (int i = 0; i < pixelCount; i++)
        {
            if (IsInColorKeyRange16(data, offset, ranges))
            {
                data[maskOffset] = 0;
                data[maskOffset + 1] = 0;
            }
            else
            {
                data[maskOffset] = 255;
                data[maskOffset + 1] = 255;
            }
            offset += pixelSize;
            maskOffset += 2;
        }
    }

    /// <summary>
    /// Reads each component as a big-endian 16-bit value through BigEndianCursor and stops at the
    /// first one that aoft rejects.
    /// </summary>
    private static bool IsInColorKeyRange16(byte[] data, int offset, ColorComponentRange[] ranges)
    {
        var cursor = new BigEndianCursor(data, offset);
        for (int i = 0; i < ranges.Length; i++)
        {
            if (!ranges[i].aoft(cursor.CurrentValue()))
                return false;
            cursor.__n3514b085300ceab15a0e8b09();
        }
        return true;
    }

    /// <summary>
    /// Remaps samples when decode differs from the default. Data below 8 bits is unpacked first and
    /// mapped into 0..255, or into 0..aymz() for Indexed, so it leaves at 8 bits. 8- and 16-bit
    /// data keep their depth. decode is cleared in every case, so a second call does nothing.
    /// </summary>
    private static void ApplyDecode(byte[] data, int offset, int width, int height, PdfColorSpace colorSpace, ref int bitsPerComponent, ref ColorConstants[] decode)
    {
        ColorConstants[] defaultDecode;
        if (!IsDefaultDecode(decode, colorSpace, bitsPerComponent, out defaultDecode))
        {
            bool isIndexed = colorSpace.Family == PdfColorSpaceFamily.Indexed;
            switch (bitsPerComponent)
            {
                case 1:
                case 2:
                case 4:
                    UnpackBits(data, offset, width, height, colorSpace.ColorantCount, bitsPerComponent);
                    MapComponents8(data, offset, width * height, bitsPerComponent, decode, defaultDecode, !isIndexed ? 255 : ((IndexedColorSpace)colorSpace).aymz());
                    bitsPerComponent = 8;
                    break;

                case 8:
                    MapComponents8(data, offset, width * height, bitsPerComponent, decode, defaultDecode, !isIndexed ? 255 : ((IndexedColorSpace)colorSpace).aymz());
                    break;

                case 16:
                    MapComponents16(data, offset, width * height, decode, defaultDecode, !isIndexed ? 65535 : ((IndexedColorSpace)colorSpace).aymz());
                    break;
            }
        }

        decode = null;
    }

    /// <summary>
    /// A null decode counts as default. For Indexed, the default is a single entry from 0 to 2^bits
    /// − 1 (for example 0..15 at 4 bits), and only the first entry is compared. Otherwise each
    /// entry is compared with the list from __nc976b8d8395bf41ed03a36d7.
    /// </summary>
    private static bool IsDefaultDecode(ColorConstants[] decode, PdfColorSpace colorSpace, int bitsPerComponent, out ColorConstants[] defaultDecode)
    {
        if (decode == null)
        {
            defaultDecode = null;
            return true;
        }

        if (colorSpace.Family == PdfColorSpaceFamily.Indexed)
        {
            defaultDecode = new ColorConstants[] { new ColorConstants(0d, (1 << bitsPerComponent) - 1, true) };
            return decode[0] == defaultDecode[0];
        }

        defaultDecode = colorSpace.__nc976b8d8395bf41ed03a36d7();
        for (int i = 0; i < decode.Length; i++)
        {
            if (decode[i] != defaultDecode[i])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Builds one mapper per decode entry and applies them to consecutive bytes, so the decode
    /// length sets the number of components per pixel.
    /// </summary>
    private static void MapComponents8(byte[] data, int offset, int pixelCount, int bitsPerComponent, ColorConstants[] sourceDecode, ColorConstants[] targetDecode, int maxValue)
    {
        var mappers = CreateComponentMappers(bitsPerComponent, sourceDecode, targetDecode, maxValue);
        int componentCount = mappers.Length;
        for (int i = 0; i < pixelCount; i++)
        {
            for (int j = 0; j < componentCount; j++)
                mappers[j].MapComponent(ref data[offset + j]);
            offset += componentCount;
        }
    }

    /// <summary>
    /// 16-bit variant over big-endian pairs. Each value that CurrentValue returns is mapped and
    /// passed to __nf8a40c1ddfe5a0a0bcdd77ec, and then __n3514b085300ceab15a0e8b09 is called.
    /// </summary>
    private static void MapComponents16(byte[] data, int offset, int pixelCount, ColorConstants[] sourceDecode, ColorConstants[] targetDecode, int maxValue)
    {
        var mappers = CreateComponentMappers(16, sourceDecode, targetDecode, maxValue);
        var cursor = new BigEndianCursor(data, offset);
        for (int i = 0; i < pixelCount; i++)
        {
            for (int j = 0; j < mappers.Length; j++)
            {
                cursor.__nf8a40c1ddfe5a0a0bcdd77ec(mappers[j].MapComponent(cursor.CurrentValue()));
                cursor.__n3514b085300ceab15a0e8b09();
            }
        }
    }

    /// <summary>
    /// Source samples span 0..2^bits − 1 (0..255 at 8 bits) and targets span 0..maxValue.
    /// targetDecode needs at least as many entries as sourceDecode, because both are indexed by the
    /// same loop.
    /// </summary>
    private static ComponentMapper[] CreateComponentMappers(int bitsPerComponent, ColorConstants[] sourceDecode, ColorConstants[] targetDecode, int maxValue)
    {
        var sourceRange = new ColorComponentRange(0, (1 << bitsPerComponent) - 1, true);
        var targetRange = new ColorComponentRange(0, maxValue, true);
        var mappers = new ComponentMapper[sourceDecode.Length];
        for (int i = 0; i < mappers.Length; i++)
            mappers[i] = new ComponentMapper(sourceRange, sourceDecode[i], targetDecode[i], targetRange);
        return mappers;
    }

    /// <summary>
    /// Runs the 8-bit or 16-bit matte removal with the ranges from __nc976b8d8395bf41ed03a36d7.
    /// Other depths are skipped.
    /// </summary>
    private static void RemoveMatte(byte[] data, int offset, int width, int height, PdfColorSpace colorSpace, int bitsPerComponent, int maskBitsPerComponent, double[] matte, int maskOffset)
    {
        switch (bitsPerComponent)
        {
            case 8:
                RemoveMatte8(data, 0, width * height, matte, colorSpace.__nc976b8d8395bf41ed03a36d7(), maskOffset);
                break;
            case 16:
                RemoveMatte16(data, 0, width * height, matte, colorSpace.__nc976b8d8395bf41ed03a36d7(), maskOffset);
                break;
        }
    }

    /// <summary>
    /// Un-mattes every pixel whose alpha, computed from the mask byte through alphaRange, is not
    /// exactly 1. The number of matte entries sets how many components a pixel has.
    /// </summary>
    private static void RemoveMatte8(byte[] data, int offset, int pixelCount, double[] matte, ColorConstants[] ranges, int maskOffset)
    {
        TintMapper[] mappers;
        ColorConstants alphaRange;
        CreateTintMappers(255, matte, ranges, out mappers, out alphaRange);
        int componentCount = mappers.Length;
        for (int i = 0; i < pixelCount; i++)
        {
            double alpha = alphaRange.isk((double)data[maskOffset]);
            if (alpha != 1d)
            {
                for (int j = 0; j < componentCount; j++)
                    mappers[j].ApplyTint(ref data[offset + j], alpha);
            }
            offset += componentCount;
            maskOffset++;
        }
    }

    /// <summary>
    /// 16-bit variant. The color cursor advances for every component even when alpha is 1, so that
    /// it stays in step with the alpha cursor.
    /// </summary>
    private static void RemoveMatte16(byte[] data, int offset, int pixelCount, double[] matte, ColorConstants[] ranges, int maskOffset)
    {
        TintMapper[] mappers;
        ColorConstants alphaRange;
        CreateTintMappers(65535, matte, ranges, out mappers, out alphaRange);
        int componentCount = mappers.Length;
        var colorCursor = new BigEndianCursor(data, offset);
        var alphaCursor = new BigEndianCursor(data, maskOffset);
        for (int i = 0; i < pixelCount; i++)
        {
            double alpha = alphaRange.isk((double)alphaCursor.CurrentValue());
            for (int j = 0; j < componentCount; j++)
            {
                if (alpha != 1d)
                    colorCursor.__nf8a40c1ddfe5a0a0bcdd77ec(mappers[j].ApplyTint(colorCursor.CurrentValue(), alpha));
                colorCursor.__n3514b085300ceab15a0e8b09();
            }
            alphaCursor.__n3514b085300ceab15a0e8b09();
        }
    }

    /// <summary>
    /// Creates one TintMapper per matte component over 0..maxValue. alphaRange is built from 0 and
    /// 1 / maxValue.
    /// </summary>
    private static void CreateTintMappers(int maxValue, double[] matte, ColorConstants[] ranges, out TintMapper[] mappers, out ColorConstants alphaRange)
    {
        var range = new ColorComponentRange(0, maxValue, true);
        mappers = new TintMapper[matte.Length];
        for (int i = 0; i < mappers.Length; i++)
            mappers[i] = new TintMapper(range, matte[i], ranges[i]);
        alphaRange = new ColorConstants(0d, 1d / maxValue, true);
    }

    /// <summary>
    /// Replaces each palette index with its base-space color. Indices are first brought to one
    /// byte: those below 8 bits are unpacked without scaling, and 16-bit ones are clamped to
    /// aymz(). An index whose entry would run past the lookup becomes all zeros; for example, index
    /// 2 in a 6-byte, 2-color RGB lookup needs bytes 6..8. colorSpace ends as the base space.
    /// </summary>
    private static void ExpandIndexed(byte[] data, int offset, int width, int height, ref PdfColorSpace colorSpace, ref int bitsPerComponent)
    {
        var indexedColorSpace = (IndexedColorSpace)colorSpace;
        if (bitsPerComponent < 8)
        {
            UnpackBits(data, offset, width, height, 1, bitsPerComponent);
            bitsPerComponent = 8;
        }
        else if (bitsPerComponent == 16)
        {
            ClampIndices16(data, offset, width * height, 1, (byte)indexedColorSpace.aymz());
            bitsPerComponent = 8;
        }

        byte[] lookup = indexedColorSpace.ReadLookupBytes(out _, out colorSpace);
        int pixelCount = width * height;
        int source = offset + pixelCount - 1;
        int componentCount = colorSpace.ColorantCount;
        int destination = offset + (pixelCount - 1) * componentCount;

        // Expand from the end so that indices are not overwritten before they are read.
        for (int i = 0; i < pixelCount; i++)
        {
            int index = data[source] * componentCount;
            if (index + componentCount <= lookup.Length)
            {
                for (int j = 0; j < componentCount; j++)
                    data[destination + j] = lookup[index + j];
            }
            else
            {
                for (int j = 0; j < componentCount; j++)
                    data[destination + j] = 0;
            }
            source--;
            destination -= componentCount;
        }
    }

    /// <summary>
    /// Replaces Separation or DeviceN samples with alternate-space samples computed through the
    /// tint transform. Packed data is unpacked and scaled to 8 bits first, while 16-bit data is
    /// converted at 16 bits. colorSpace ends as the alternate space, and any other family leaves
    /// everything unchanged.
    /// </summary>
    private static void PostProcessImageSeparationAndDeviceN(byte[] imageData, int offset, int imageWidth, int imageHeight, ref PdfColorSpace colorSpace, ref int bitsPerComponent)
    {
        PdfColorSpace downLevelColorSpace = null;
        FunctionEvaluator tintTransform = null;
        switch (colorSpace.Family)
        {
            case PdfColorSpaceFamily.Separation:
                var separationColorSpace = (SeparationColorSpace)colorSpace;
                downLevelColorSpace = separationColorSpace.vwq();
                tintTransform = separationColorSpace.vwr().bnvf();
                break;

            case PdfColorSpaceFamily.DeviceN:
                var deviceNColorSpace = (DeviceNColorSpace)colorSpace;
                downLevelColorSpace = deviceNColorSpace.GetAlternateSpace();
                tintTransform = deviceNColorSpace.GetTintTransform().bnvf();
                break;
        }

        if (downLevelColorSpace != null)
        {
            if (bitsPerComponent < 8)
            {
                UnpackBits(imageData, offset, imageWidth, imageHeight, colorSpace.ColorantCount, bitsPerComponent);
                ScaleTo8Bit(imageData, offset, imageWidth * imageHeight, colorSpace.ColorantCount, bitsPerComponent);
                bitsPerComponent = 8;
            }

            if (bitsPerComponent == 16)
                ConvertColors16(imageData, offset, imageWidth * imageHeight, colorSpace.__nc976b8d8395bf41ed03a36d7(), downLevelColorSpace.__nc976b8d8395bf41ed03a36d7(), new ColorTransform3(tintTransform.ahvp));
            else
                ConvertColors8(imageData, offset, imageWidth * imageHeight, colorSpace.__nc976b8d8395bf41ed03a36d7(), downLevelColorSpace.__nc976b8d8395bf41ed03a36d7(), new ColorTransform3(tintTransform.ahvp));

            colorSpace = downLevelColorSpace;
        }
    }

    /// <summary>
    /// Same pattern for CalGray, which maps to DeviceGray, and for CalRGB and Lab, which map to
    /// DeviceRGB. The unpack count, 1 or 3, is taken from the alternate space.
    /// </summary>
    private static void PostProcessImageCalAndLab(byte[] imageData, int offset, int imageWidth, int imageHeight, ref PdfColorSpace colorSpace, ref int bitsPerComponent)
    {
        PdfColorSpace alternate = null;
        ColorTransform3 transform = null;
        switch (colorSpace.Family)
        {
            case PdfColorSpaceFamily.CalGray:
                alternate = PdfColorSpace.DeviceGray;
                transform = new ColorTransform3(((CalGraySpace)colorSpace).rvt().__n95c783527dccd66863631b6b);
                break;

            case PdfColorSpaceFamily.CalRGB:
                alternate = PdfColorSpace.DeviceRGB;
                transform = new ColorTransform3(((CalRgbColorSpace)colorSpace).GetCalRgbParameters().__n95c783527dccd66863631b6b);
                break;

            case PdfColorSpaceFamily.Lab:
                alternate = PdfColorSpace.DeviceRGB;
                transform = new ColorTransform3(((PdfLabColorSpace)colorSpace).GetTransform().__n95c783527dccd66863631b6b);
                break;
        }

        if (alternate != null)
        {
            if (bitsPerComponent < 8)
            {
                int componentCount = alternate.Family == PdfColorSpaceFamily.DeviceGray ? 1 : 3;
                UnpackBits(imageData, offset, imageWidth, imageHeight, componentCount, bitsPerComponent);
                ScaleTo8Bit(imageData, offset, imageWidth * imageHeight, componentCount, bitsPerComponent);
                bitsPerComponent = 8;
            }

            if (bitsPerComponent == 16)
                ConvertColors16(imageData, offset, imageWidth * imageHeight, colorSpace.__nc976b8d8395bf41ed03a36d7(), alternate.__nc976b8d8395bf41ed03a36d7(), transform);
            else
                ConvertColors8(imageData, offset, imageWidth * imageHeight, colorSpace.__nc976b8d8395bf41ed03a36d7(), alternate.__nc976b8d8395bf41ed03a36d7(), transform);

            colorSpace = alternate;
        }
    }

    /// <summary>
    /// Splits four-channel pixels into three-channel color at the front and one alpha byte per
    /// pixel at alphaOffset. Example: pixel 2 is read from bytes 8..11, its color is written to
    /// bytes 6..8 and its alpha to alphaOffset + 2. Color writes never pass the read position,
    /// because they advance 3 bytes for every 4 read.
    /// </summary>
    private static void SplitAlpha(byte[] data, int offset, int width, int height, int alphaOffset)
    {
        int source = offset;
        int destination = offset;
        int alpha = alphaOffset;
        int pixelCount = width * height;
        for (int i = 0; i < pixelCount; i++)
        {
            data[destination] = data[source];
            data[destination + 1] = data[source + 1];
            data[destination + 2] = data[source + 2];
            data[alpha] = data[source + 3];
            source += 4;
            destination += 3;
            alpha++;
        }
    }

    /// <summary>
    /// Builds one normalizer per source range and one mapper per target range, both over
    /// 0..maxValue.
    /// </summary>
    private static void CreateConverters(int maxValue, ColorConstants[] sourceRanges, ColorConstants[] targetRanges, out ComponentNormalizer[] normalizers, out ValueMapper[] mappers)
    {
        var range = new ColorComponentRange(0, maxValue, true);
        normalizers = new ComponentNormalizer[sourceRanges.Length];
        for (int i = 0; i < normalizers.Length; i++)
            normalizers[i] = new ComponentNormalizer(range, sourceRanges[i]);

        mappers = new ValueMapper[targetRanges.Length];
        for (int i = 0; i < mappers.Length; i++)
            mappers[i] = new ValueMapper(targetRanges[i], range);
    }

    /// <summary>
    /// Rotates or flips the finished pixels in place. Packed data is first unpacked so that every
    /// pixel has a whole number of bytes. The per-pixel size adds an alpha channel only for masked
    /// images with fewer than 4 colorants; masked 8-bit RGB gives 4 × 8 / 8 = 4 bytes. After a
    /// 90-degree turn, known DPI values are swapped, and a single known value is rescaled by the
    /// new width-to-height ratio.
    /// </summary>
    internal void ApplyOrientation(ImageTransform command)
    {
        if (command == ImageTransform.RotateNoneFlipNone)
            return;

        if (bitsPerComponent < 8)
        {
            UnpackBits(imageData, 0, width, height, colorSpace.ColorantCount, bitsPerComponent);
            if (colorSpace.Family != PdfColorSpaceFamily.Indexed)
                ScaleTo8Bit(imageData, 0, width * height, colorSpace.ColorantCount, bitsPerComponent);
            bitsPerComponent = 8;
        }

        byte[] temporaryArray = null;

        try
        {
            int componentCount = colorSpace.ColorantCount + (maskBitsPerComponent > 0 && colorSpace.ColorantCount < 4 ? 1 : 0);
            if (ApplyTransform(command, imageData, 0, ref width, ref height, componentCount * bitsPerComponent / 8, bufferPool, ref temporaryArray))
            {
                bool isXknown = !double.IsNaN(horizontalDpi);
                bool isYknown = !double.IsNaN(verticalDpi);

                if (isXknown && isYknown)
                {
                    TextUtilities.Swap(ref horizontalDpi, ref verticalDpi);
                    return;
                }
                if (isXknown)
                    horizontalDpi = horizontalDpi * width / height;
                else if (isYknown)
                    verticalDpi = verticalDpi * height / width;
            }
        }
        finally
        {
            if (temporaryArray != null)
                bufferPool.Return(temporaryArray);
        }
    }

    /// <summary>
    /// Flips work in place and return false. The four 90-degree cases copy the pixels into a rented
    /// temporaryArray, write the turned image back into imageData, swap the dimensions and return
    /// true. The caller owns temporaryArray and returns it to the pool. stride here is the byte
    /// size of one pixel, not of a row.
    /// </summary>
    private static bool ApplyTransform(ImageTransform command, byte[] imageData, int offset, ref int imagePixelWidth, ref int imagePixelHeight, int stride, ArrayPool<byte> bufferPool, ref byte[] temporaryArray)
    {
        switch (command)
        {
            case ImageTransform.RotateNoneFlipX:
                ByteBlockReversal.ReverseRowsInPlace(imageData, offset, imagePixelWidth, imagePixelHeight, stride);
                return false;
            case ImageTransform.RotateNoneFlipXY:
                ByteBlockReversal.FlipInPlace(imageData, offset, imagePixelWidth, imagePixelHeight, stride);
                return false;
            case ImageTransform.RotateNoneFlipY:
                ByteBlockReversal.ReverseColumnsInPlace(imageData, offset, imagePixelWidth, imagePixelHeight, stride);
                return false;
            case ImageTransform.Rotate90FlipY:
                temporaryArray = RentAndCopyNewArray(imageData, offset, bufferPool, imagePixelWidth * imagePixelHeight * stride);
                ByteBlockReversal.CopyMirroredColumns(temporaryArray, 0, imageData, offset, stride, imagePixelWidth, imagePixelHeight);
                TextUtilities.Swap(ref imagePixelWidth, ref imagePixelHeight);
                return true;
            case ImageTransform.Rotate90FlipNone:
                temporaryArray = RentAndCopyNewArray(imageData, offset, bufferPool, imagePixelWidth * imagePixelHeight * stride);
                ByteBlockReversal.CopyRowsReversed(temporaryArray, 0, imageData, offset, stride, imagePixelWidth, imagePixelHeight);
                TextUtilities.Swap(ref imagePixelWidth, ref imagePixelHeight);
                return true;
            case ImageTransform.Rotate90FlipX:
                temporaryArray = RentAndCopyNewArray(imageData, offset, bufferPool, imagePixelWidth * imagePixelHeight * stride);
                ByteBlockReversal.CopyMirroredRows(temporaryArray, 0, imageData, offset, stride, imagePixelWidth, imagePixelHeight);
                TextUtilities.Swap(ref imagePixelWidth, ref imagePixelHeight);
                return true;
            case ImageTransform.Rotate90FlipXY:
                temporaryArray = RentAndCopyNewArray(imageData, offset, bufferPool, imagePixelWidth * imagePixelHeight * stride);
                ByteBlockReversal.CopyColumnsReversed(temporaryArray, 0, imageData, offset, stride, imagePixelWidth, imagePixelHeight);
                TextUtilities.Swap(ref imagePixelWidth, ref imagePixelHeight);
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Rents at least length bytes and copies length bytes starting at offset. Unlike the instance
    /// overload it reports no rented flag, so the caller tracks the array itself.
    /// </summary>
    private static byte[] RentAndCopyNewArray(byte[] imageData, int offset, ArrayPool<byte> pool, int length)
    {
        var bufferData = pool.Rent(length);
        System.Buffer.BlockCopy(imageData, offset, bufferData, 0, length);
        return bufferData;
    }

    /// <summary>
    /// Maps a value from sourceRange onto the integer target range: sourceRange.ish, then
    /// scaleRange, which spans targetRange.aofq() / sourceRange.isf() starting at targetRange.aofo,
    /// then +0.5 rounding and aofr.
    /// </summary>
    private readonly struct ValueMapper
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorConstants sourceRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorConstants scaleRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorComponentRange targetRange;

        public ValueMapper(ColorConstants sourceRange, ColorComponentRange targetRange)
        {
            this.sourceRange = sourceRange;
            this.scaleRange = new ColorConstants(targetRange.aofo, targetRange.aofq() / sourceRange.isf() + targetRange.aofo, true);
            this.targetRange = targetRange;
        }

        public int MapValue(double value)
        {
            return targetRange.aofr((int)(scaleRange.isk(sourceRange.ish(value)) + 0.5));
        }
    }

    /// <summary>
    /// Carries one sample through the decode mapping. The ordinal goes through sourceRange.aofs, is
    /// scaled by the source decode span over sourceRange.aofq(), passes through targetDecode.ish,
    /// is scaled into targetRange and is rounded with +0.5 before aofr.
    /// </summary>
    private readonly struct ComponentMapper
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorComponentRange sourceRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorComponentRange targetRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorConstants targetDecode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorConstants sourceScale;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorConstants targetScale;

        public ComponentMapper(ColorComponentRange sourceRange, ColorConstants sourceDecode, ColorConstants targetDecode, ColorComponentRange targetRange)
        {
            this.sourceRange = sourceRange;
            this.targetDecode = targetDecode;
            this.targetRange = targetRange;
            this.sourceScale = new ColorConstants(sourceDecode.isd, sourceDecode.isf() / sourceRange.aofq() + sourceDecode.isd, false);
            this.targetScale = new ColorConstants(targetRange.aofo, targetRange.aofq() / targetDecode.isf() + targetRange.aofo, true);
        }

        public int MapComponent(int sourceOrdinal)
        {
            return targetRange.aofr((int)(targetScale.isk(targetDecode.ish(sourceScale.isk((double)sourceRange.aofs(sourceOrdinal)))) + 0.5));
        }

        /// <summary>
        /// Byte overload for 8-bit data. It writes the result back into the same byte, so the
        /// target range has to fit in a byte.
        /// </summary>
        public void MapComponent(ref byte sourceComponent)
        {
            sourceComponent = (byte)MapComponent((int)sourceComponent);
        }
    }

    /// <summary>
    /// Scales an ordinal by the decode span divided by the range's aofq(), starting from
    /// decode.isd.
    /// </summary>
    private readonly struct ComponentNormalizer
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorConstants scaleRange;

        public ComponentNormalizer(ColorComponentRange sourceRange, ColorConstants decode)
        {
            this.scaleRange = new ColorConstants(decode.isd, decode.isf() / sourceRange.aofq() + decode.isd, true);
        }

        public double Normalize(int sourceOrdinal)
        {
            return scaleRange.isk((double)sourceOrdinal);
        }
    }

    /// <summary>
    /// Un-mattes one sample. The ordinal is normalized into the decode range and passed through
    /// decode.isi, and the result c becomes (c − matte) / alpha + matte before it is mapped back
    /// and rounded. Example: c = 0.3, matte = 0.5 and alpha = 0.5 give −0.2 / 0.5 + 0.5 = 0.1. When
    /// alpha is 0, the value for decode.isd is used instead.
    /// </summary>
    private readonly struct TintMapper
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorComponentRange range;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorConstants decode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorConstants normalizeRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorConstants denormalizeRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double matte;

        public TintMapper(ColorComponentRange range, double matte, ColorConstants decode)
        {
            this.range = range;
            this.matte = matte;
            this.decode = decode;
            double scale = decode.isf() / range.aofq();
            this.normalizeRange = new ColorConstants(decode.isd, scale + decode.isd, true);
            this.denormalizeRange = new ColorConstants(range.aofo, 1d / scale + range.aofo, true);
        }

        public int ApplyTint(int sourceOrdinal, double alpha)
        {
            return range.aofr((int)(denormalizeRange.isk(alpha != 0d ? decode.ish((decode.isi(normalizeRange.isk((double)range.aofs(sourceOrdinal))) - matte) / alpha + matte) : decode.isd) + 0.5));
        }

        public void ApplyTint(ref byte sourceComponent, double alpha)
        {
            sourceComponent = (byte)ApplyTint((int)sourceComponent, alpha);
        }
    }
}
