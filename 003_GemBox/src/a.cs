/*
 * Converts pixel data between representations. Rgba4444Color packs four channels into 4 bits each
 * of a ushort. The converter classes fill canvas rows from byte spans. BlockDecoder gathers 8x8
 * blocks and splits them into three per-channel buffers. The nested FrameDecoder wraps a list of
 * WPF BitmapFrames: it maps their container and pixel formats onto the library's enums, reads
 * sizes, palettes, ICC profiles and metadata, and copies or converts pixels. TileBuffer disposes
 * its buffers and moves a row window forward with Advance, re-applying it through abdm.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Packed layout: bits 12-15 hold W (alpha), bits 8-11 X, bits 4-7 Y and bits 0-3 Z. Every channel
/// is quantized to 16 levels, 0..15, so a value n stands for n/15.
/// </summary>
internal struct Rgba4444Color : IColorValue
{
    public Rgba4444Color(float r, float g, float b, float a)
        : this(new System.Numerics.Vector4(r, g, b, a))
    {
    }

    /// <summary>
    /// The vector is passed by ref, so DtPacked may overwrite this local copy; the caller's
    /// argument is not affected.
    /// </summary>
    public Rgba4444Color(System.Numerics.Vector4 value)
    {
        PackedValue = DtPacked(ref value);
    }

    public ushort PackedValue { get; set; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(Rgba4444Color left, Rgba4444Color right)
    {
        return left.Equals(right);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(Rgba4444Color left, Rgba4444Color right)
    {
        return !left.Equals(right);
    }

    /// <summary>
    /// Returns a new provider on each call. All instances share the static lazily built descriptor.
    /// </summary>
    public readonly TypeInfoProviderBase<Rgba4444Color> GetTypeInfoProvider()
    {
        return new TypeInfoProvider();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void FromScaledVector4(System.Numerics.Vector4 value)
    {
        FromVector4(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly System.Numerics.Vector4 ToVector()
    {
        return UnpackVector();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void FromVector4(System.Numerics.Vector4 value)
    {
        PackedValue = DtPacked(ref value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly System.Numerics.Vector4 UnpackVector()
    {
        return new System.Numerics.Vector4(
            (PackedValue >> 8) & 0x0F,
            (PackedValue >> 4) & 0x0F,
            PackedValue & 0x0F,
            (PackedValue >> 12) & 0x0F) * (1.0f / 15);
    }

    /// <summary>
    /// Each SetFrom* overload converts its source through ToVector and repacks the result, so
    /// precision above 4 bits per channel is lost.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromKp(kp value)
    {
        FromScaledVector4(value.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromDhs(dhs value)
    {
        FromScaledVector4(value.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromHow(how value)
    {
        FromScaledVector4(value.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromBpq(bpq value)
    {
        FromScaledVector4(value.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromHew(hew value)
    {
        FromScaledVector4(value.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromIoc(ioc value)
    {
        FromScaledVector4(value.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromKmq(kmq value)
    {
        FromScaledVector4(value.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromAmq(amq value)
    {
        FromScaledVector4(value.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromCu(cu value)
    {
        FromScaledVector4(value.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromKsv(ksv value)
    {
        FromScaledVector4(value.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromFst(fst value)
    {
        FromScaledVector4(value.ToVector());
    }

    /// <summary>
    /// Unlike the other SetFrom* overloads, this one writes this color into the referenced value
    /// and leaves this instance unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromRefFst(ref fst value)
    {
        value.FromScaledVector4(this.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromJrg(jrg value)
    {
        FromScaledVector4(value.ToVector());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFromMjh(mjh value)
    {
        FromScaledVector4(value.ToVector());
    }

    /// <summary>
    /// Returns false for null or for any other type, including a boxed value of a different color
    /// struct that has the same bits.
    /// </summary>
    public override readonly bool Equals(object obj)
    {
        if (obj is Rgba4444Color)
        {
            var other = (Rgba4444Color)obj;
            return Equals(other);
        }

        return false;
    }

    /// <summary>
    /// Compares only the packed bits. Two different float inputs that round to the same nibbles are
    /// therefore equal.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly bool Equals(Rgba4444Color other)
    {
        return PackedValue.Equals(other.PackedValue);
    }

    public override readonly string ToString()
    {
        var value = UnpackVector();
        // The format arguments are passed in Z, Y, X, W order. The invariant culture keeps decimal
        // separators the same on every machine.
        return FormattableString.Invariant(FormattableStringFactory.Create(ljm.cpwm(-530159495), value.Z, value.Y, value.X, value.W));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override readonly int GetHashCode()
    {
        return PackedValue.GetHashCode();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static ushort DtPacked(ref System.Numerics.Vector4 value)
    {
        value = gnw.bjot(value, System.Numerics.Vector4.Zero, System.Numerics.Vector4.One);
        return (ushort)(
            ((int)Math.Round(value.W * 15) & 0x0F) << 12 |
            ((int)Math.Round(value.X * 15) & 0x0F) << 8 |
            ((int)Math.Round(value.Y * 15) & 0x0F) << 4 |
            (int)Math.Round(value.Z * 15) & 0x0F);
    }

    internal sealed class TypeInfoProvider : TypeInfoProviderBase<Rgba4444Color>
    {
        public TypeInfoProvider()
        {
        }

        /// <summary>
        /// ExecutionAndPublication makes the factory run once even when several threads read Value
        /// at the same moment.
        /// </summary>
        private static readonly System.Lazy<TypeDescriptor> Descriptor
            = new System.Lazy<TypeDescriptor>(
            () => TypeDescriptor.bzvn<Rgba4444Color>(cta.Unassociated), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        public override TypeDescriptor GetDescriptor()
        {
            return Descriptor.Value;
        }
    }
}

/// <summary>
/// Fills a rectangle of the canvas from a tightly packed byte span with 4 bytes per pixel and no
/// row padding. The span must hold at least 4 * canvasWidth * canvasHeight bytes.
/// </summary>
internal sealed class BytePixelConverter<T0> : ikl<T0>
    where T0 : unmanaged, lsw<T0>
{
    public BytePixelConverter()
    {
    }

    public override void ConvertPixels(
        ReadOnlySpan<byte> bytes,
        jnr<T0> canvas,
        int canvasX,
        int canvasY,
        int canvasWidth,
        int canvasHeight)
    {
        // A single T0 is reused for every pixel. Because T0 is an unmanaged struct, assigning it
        // to row[columnIndex] stores a copy.
        T0 rgba = default;
        // byteIndex keeps counting across rows rather than resetting, which is why the input must
        // have no row padding.
        var byteIndex = 0;
        for (var rowIndex = canvasY; rowIndex < canvasY + canvasHeight; rowIndex++)
        {
            var row = canvas.cdvq(rowIndex).Slice(canvasX, canvasWidth);

            for (var columnIndex = 0; columnIndex < row.Length; columnIndex++)
            {
                // Each byte is scaled to 0..1. For example, byte 255 becomes 1.0 and byte 51
                // becomes 0.2.
                var bgra = new ilw(
                    bytes[byteIndex] * (1.0f / 255.0f),
                    bytes[byteIndex + 1] * (1.0f / 255.0f),
                    bytes[byteIndex + 2] * (1.0f / 255.0f),
                    bytes[byteIndex + 3] * (1.0f / 255.0f));

                var srgb = zr.tmo(bgra);
                // Only the three components slb, slc and sld are kept. Alpha is forced to 1, so
                // the fourth input byte does not reach the output.
                rgba.FromVector4(new System.Numerics.Vector4(srgb.slb, srgb.slc, srgb.sld, 1));

                row[columnIndex] = rgba;
                byteIndex += 4;
            }
        }
    }
}

/// <summary>
/// Adds no members and relies entirely on the ikl&lt;T0&gt; base behavior.
/// </summary>
internal sealed class EmptyPixelConverter<T0> : ikl<T0>
    where T0 : unmanaged, lsw<T0>
{
    public EmptyPixelConverter()
    {
    }
}

internal ref partial struct BlockDecoder<T0>
    where T0 : unmanaged, lsw<T0>
{
    /// <summary>
    /// The 64-element span matches one 8x8 block. The ksv span is a reinterpreted view over a byte
    /// array of 192 + ill.bwlt() bytes. aanu records the image size, and aanv is built from the
    /// image.
    /// </summary>
    public BlockDecoder(ext<T0> image)
    {
        aanp = default;
        aanq = default;
        aanr = default;
        aans = new T0[64].AsSpan();
        aant = MemoryMarshal.Cast<byte, ksv>(new byte[192 + ill.bwlt()].AsSpan());
        aanu = new amt(image.nhj(), image.nhl());
        aanv = gcx.bgle(image);
    }

    /// <summary>
    /// Gathers the block at (x, y) into aans, using the 8x8 target size and the image size. It then
    /// converts aans into aant through the type's dfpn provider and finally splits aant into the
    /// three per-channel fields.
    /// </summary>
    public void DecodeBlock(int x, int y, ref dhx<T0> destination)
    {
        idf<T0>.bugu(destination, aans, new lpd(x, y), TargetSize, aanu);

        TypeInfoProviderBase<T0>.dfpn.__n34c08752bd500e211ae3edda(aanv, aans, aant);

        // These ref locals alias the fields, so the chosen compute method writes straight into
        // aanp, aanq and aanr.
        ref var r = ref aanp;
        ref var g = ref aanq;
        ref var b = ref aanr;

        // ill.bwls() selects the compute path at run time.
        if (ill.bwls())
        {
            ComputeChromaticitiesAvx2(aant, ref r, ref g, ref b);
        }
        else
        {
            ComputeChromaticitiesFallback(aant, ref r, ref g, ref b);
        }
    }

    /// <summary>
    /// A new 8x8 value is built on every access.
    /// </summary>
    private static amt TargetSize => new amt(8, 8);

    private static void ComputeChromaticitiesAvx2(
        Span<ksv> dataX,
        ref jun chromaticityR,
        ref jun chromaticityG,
        ref jun chromaticityB)
    {
    }

    /// <summary>
    /// Walks all 64 entries without bounds checks, using a raw reference to the first element.
    /// dataX must therefore hold at least 64 ksv values.
    /// </summary>
    private static void ComputeChromaticitiesFallback(
        Span<ksv> dataX,
        ref jun chromaticityR,
        ref jun chromaticityG,
        ref jun chromaticityB)
    {
        ref var dataR = ref MemoryMarshal.GetReference(dataX);

        for (var i = 0; i < 8 * 8; i++)
        {
            var x = Unsafe.Add(ref dataR, i);

            // Each entry's three fields are cast to float and stored at index i of the matching
            // channel.
            chromaticityR[i] = (float)x.cmfz;
            chromaticityG[i] = (float)x.cmga;
            chromaticityB[i] = (float)x.cmgb;
        }
    }
}

internal sealed class PixelFormatDecoder : avk
{
    private sealed class FrameDecoder : gup<System.Windows.Media.PixelFormat>
    {
        internal FrameDecoder(System.IO.Stream stream, bxy format, System.Collections.Generic.IList<System.Windows.Media.Imaging.BitmapFrame> frames)
            : base(stream, format)
        {
            // This call runs before the frame list is stored, so it happens once for each decoder
            // created, including those made by ConvertFrame.
            jzq.chbf.chbl(true, true);
            this.frames = frames;
        }

        private System.Collections.Generic.IList<System.Windows.Media.Imaging.BitmapFrame> frames;

        /// <summary>
        /// Keyed by the WPF codec's ContainerFormat GUID. Any GUID not listed maps to bxy.Unknown
        /// in GetContainerFormat.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<System.Guid, bxy> ContainerFormatsByGuid
            = new System.Collections.Generic.Dictionary<System.Guid, bxy>
            {
                { new System.Guid(ljm.cpwm(-530401918)), bxy.Bmp },
                { new System.Guid(ljm.cpwm(-530401833)), bxy.Gif },
                { new System.Guid(ljm.cpwm(-530402008)), bxy.Icon },
                { new System.Guid(ljm.cpwm(-530401923)), bxy.Jpeg },
                { new System.Guid(ljm.cpwm(-530401962)), bxy.Png },
                { new System.Guid(ljm.cpwm(-530402133)), bxy.Tiff },
                { new System.Guid(ljm.cpwm(-530402052)), bxy.Wmp },
            };

        /// <summary>
        /// Many-to-one map. For example, Bgr555, Bgr565, Bgr24 and Bgr32 all map to Rgb24,
        /// Gray32Float maps to Gray16, and the float formats map to the 48- or 64-bit integer
        /// formats.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<System.Windows.Media.PixelFormat, icj> FormatsByPixelFormat
            = new System.Collections.Generic.Dictionary<System.Windows.Media.PixelFormat, icj>
            {
                { System.Windows.Media.PixelFormats.BlackWhite, icj.BlackWhite },
                { System.Windows.Media.PixelFormats.Gray2, icj.Gray2 },
                { System.Windows.Media.PixelFormats.Gray4, icj.Gray4 },
                { System.Windows.Media.PixelFormats.Gray8, icj.Gray8 },

                { System.Windows.Media.PixelFormats.Gray16, icj.Gray16 },
                { System.Windows.Media.PixelFormats.Gray32Float, icj.Gray16 },

                { System.Windows.Media.PixelFormats.Indexed1, icj.Indexed1 },
                { System.Windows.Media.PixelFormats.Indexed2, icj.Indexed2 },
                { System.Windows.Media.PixelFormats.Indexed4, icj.Indexed4 },
                { System.Windows.Media.PixelFormats.Indexed8, icj.Indexed8 },

                { System.Windows.Media.PixelFormats.Bgr555, icj.Rgb24 },
                { System.Windows.Media.PixelFormats.Bgr565, icj.Rgb24 },
                { System.Windows.Media.PixelFormats.Bgr24, icj.Rgb24 },
                { System.Windows.Media.PixelFormats.Rgb24, icj.Rgb24 },
                { System.Windows.Media.PixelFormats.Bgr101010, icj.Rgb48 },
                { System.Windows.Media.PixelFormats.Bgr32, icj.Rgb24 },

                { System.Windows.Media.PixelFormats.Bgra32, icj.Bgra32 },
                { System.Windows.Media.PixelFormats.Pbgra32, icj.Pbgra32 },

                { System.Windows.Media.PixelFormats.Rgb48, icj.Rgb48 },

                { System.Windows.Media.PixelFormats.Rgba64, icj.Rgba64 },
                { System.Windows.Media.PixelFormats.Prgba64, icj.Prgba64 },

                { System.Windows.Media.PixelFormats.Rgb128Float, icj.Rgb48 },
                { System.Windows.Media.PixelFormats.Rgba128Float, icj.Rgba64 },
                { System.Windows.Media.PixelFormats.Prgba128Float, icj.Prgba64 },

                { System.Windows.Media.PixelFormats.Cmyk32, icj.Cmyk32 },
            };

        private static readonly dhj<icj, System.Windows.Media.PixelFormat> PixelFormatsByFormat;

        private static readonly System.Collections.Generic.HashSet<gup<System.Windows.Media.PixelFormat>.guq> EmptyFormatSet
            = new System.Collections.Generic.HashSet<gup<System.Windows.Media.PixelFormat>.guq>();

        /// <summary>
        /// Builds the reverse map with exactly one WPF format per icj value. A round trip can
        /// therefore change the format: Bgr24 maps to icj.Rgb24 and then back to
        /// PixelFormats.Rgb24.
        /// </summary>
        static FrameDecoder()
        {
            var reverseMap = new dhj<icj, System.Windows.Media.PixelFormat>();
            reverseMap.apit(icj.BlackWhite, System.Windows.Media.PixelFormats.BlackWhite);
            reverseMap.apit(icj.Gray2, System.Windows.Media.PixelFormats.Gray2);
            reverseMap.apit(icj.Gray4, System.Windows.Media.PixelFormats.Gray4);
            reverseMap.apit(icj.Gray8, System.Windows.Media.PixelFormats.Gray8);
            reverseMap.apit(icj.Gray16, System.Windows.Media.PixelFormats.Gray16);

            reverseMap.apit(icj.Indexed1, System.Windows.Media.PixelFormats.Indexed1);
            reverseMap.apit(icj.Indexed2, System.Windows.Media.PixelFormats.Indexed2);
            reverseMap.apit(icj.Indexed4, System.Windows.Media.PixelFormats.Indexed4);
            reverseMap.apit(icj.Indexed8, System.Windows.Media.PixelFormats.Indexed8);

            reverseMap.apit(icj.Rgb24, System.Windows.Media.PixelFormats.Rgb24);

            reverseMap.apit(icj.Bgra32, System.Windows.Media.PixelFormats.Bgra32);
            reverseMap.apit(icj.Pbgra32, System.Windows.Media.PixelFormats.Pbgra32);

            reverseMap.apit(icj.Rgb48, System.Windows.Media.PixelFormats.Rgb48);

            reverseMap.apit(icj.Rgba64, System.Windows.Media.PixelFormats.Rgba64);
            reverseMap.apit(icj.Prgba64, System.Windows.Media.PixelFormats.Prgba64);

            reverseMap.apit(icj.Cmyk32, System.Windows.Media.PixelFormats.Cmyk32);
            PixelFormatsByFormat = reverseMap;
        }

        internal static bxy GetContainerFormat(System.Windows.Media.Imaging.BitmapDecoder decoder)
        {
            return ContainerFormatsByGuid.TryGetValue(decoder.CodecInfo.ContainerFormat, out var format)
                ? format
                : bxy.Unknown;
        }

        /// <summary>
        /// Dispose sets frames to null, so any access after disposal throws ObjectDisposedException
        /// here.
        /// </summary>
        private System.Collections.Generic.IList<System.Windows.Media.Imaging.BitmapFrame> GetFrames()
        {
            return frames ?? throw new ObjectDisposedException(ljm.cpwm(-530402095));
        }

        /// <summary>
        /// Reads the first frame, so it requires a non-empty frame list.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapDecoder GetDecoder()
        {
            return GetFrames()[0].Decoder;
        }

        protected override System.Collections.Generic.IDictionary<System.Windows.Media.PixelFormat, icj> FormatMap => FormatsByPixelFormat;

        protected override dhj<icj, System.Windows.Media.PixelFormat> ReverseFormatMap => PixelFormatsByFormat;

        protected override System.Collections.Generic.HashSet<guq> FormatSet => EmptyFormatSet;

        protected override int FrameCount => GetFrames().Count;

        protected override void GetFrameSize(int frameIndex, out int width, out int height)
        {
            var frame = GetFrames()[frameIndex];
            width = frame.PixelWidth;
            height = frame.PixelHeight;
        }

        protected override void GetFrameResolution(int frameIndex, out double dpiX, out double dpiY)
        {
            var frame = GetFrames()[frameIndex];
            dpiX = frame.DpiX;
            dpiY = frame.DpiY;
        }

        protected override System.Windows.Media.PixelFormat GetFramePixelFormat(int frameIndex)
        {
            return GetFrames()[frameIndex].Format;
        }

        /// <summary>
        /// Returns null when the frame has no palette. Otherwise each WPF Color is converted with
        /// the explicit cast to jui, keeping the palette order.
        /// </summary>
        protected override jui[] GetFramePalette(int frameIndex)
        {
            var palette = GetFrames()[frameIndex].Palette;
            if (palette != null)
            {
                var colors = palette.Colors;
                var colorArray = new jui[colors.Count];
                for (var i = 0; i < colorArray.Length; i++)
                {
                    colorArray[i] = (jui)colors[i];
                }
                return colorArray;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Only the first color context is read. The profile stream is disposed once crl.allb has
        /// consumed it. If there are no contexts, the method returns null.
        /// </summary>
        protected override byte[] GetFrameIccProfile(int frameIndex)
        {
            var frame = GetFrames()[frameIndex];
            if (frame.ColorContexts != null && frame.ColorContexts.Count > 0)
            {
                using (var profileStream = frame.ColorContexts[0].OpenProfileStream())
                {
                    return crl.allb(profileStream);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when there is no decoder or no metadata. When the format string does not
        /// match, it returns an empty jqs.
        /// </summary>
        internal override jqs GetMetadata()
        {
            var bitmapDecoder = GetDecoder();
            var bitmapMetadata = bitmapDecoder?.Metadata;
            if (bitmapMetadata == null)
            {
                return null;
            }

            var vectorMetadata = new jqs();

            if (bitmapMetadata.Format == ljm.cpwm(-530176550))
            {
                vectorMetadata.cesi(ReadJpegMetadata(bitmapMetadata));
            }

            return vectorMetadata;
        }

        /// <summary>
        /// Recursively flattens nested metadata blocks. The outer query name and the inner key are
        /// joined with a separator string. Results are produced lazily, so GetQuery runs only as
        /// the sequence is enumerated.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>> EnumerateMetadata(System.Windows.Media.Imaging.BitmapMetadata bitmapMetadata)
        {
            foreach (var pair in bitmapMetadata)
            {
                var query = bitmapMetadata.GetQuery(pair);

                if (query is System.Windows.Media.Imaging.BitmapMetadata queryBitmapMetadata)
                {
                    foreach (var innerPair in PixelFormatDecoder.FrameDecoder.EnumerateMetadata(queryBitmapMetadata))
                    {
                        yield return new System.Collections.Generic.KeyValuePair<string, object>(
                            pair + ljm.cpwm(-530145233) + innerPair.Key,
                            innerPair.Value);
                    }
                }
                else
                {
                    yield return new System.Collections.Generic.KeyValuePair<string, object>(pair, query);
                }
            }
        }

        /// <summary>
        /// Uses a type pattern, so a boxed value must be exactly T. For example, a stored byte does
        /// not match T = ushort, and the method then returns false with value set to default.
        /// </summary>
        private static bool TryGetQuery<T>(System.Windows.Media.Imaging.BitmapMetadata bitmapMetadata, string query, out T value)
        {
            if (bitmapMetadata.GetQuery(query) is T typedValue)
            {
                value = typedValue;
                return true;
            }

            value = default(T);
            return false;
        }

        private static mo ReadJpegMetadata(System.Windows.Media.Imaging.BitmapMetadata bitmapMetadata)
        {
            var jpegMetadata = new mo();

            if (TryGetQuery<System.Windows.Media.Imaging.BitmapMetadata>(bitmapMetadata, ljm.cpwm(-530402242), out var jfifBitmapMetadata) &&
                TryGetQuery<byte[]>(jfifBitmapMetadata, ljm.cpwm(-530402260), out var versionArray) &&
                versionArray.Length >= 4)
            {
                // Reads bytes 2 and 3 of the version array as little-endian. Because << binds
                // tighter than |, the bytes combine correctly. Example: bytes 0x01 and 0x02 give
                // 0x0201, which is 513.
                jpegMetadata.qga((ushort)(versionArray[2] | versionArray[3] << 8));
            }

            if (TryGetQuery<System.Windows.Media.Imaging.BitmapMetadata>(bitmapMetadata, ljm.cpwm(-530402272), out var exifBitmapMetadata))
            {
                // bnd.Local is set only when the query returns a bool that is false. A true value,
                // a missing value or a non-bool value leaves the default.
                if (TryGetQuery<bool>(exifBitmapMetadata, ljm.cpwm(-530402286), out var endianness) && endianness == false)
                {
                    jpegMetadata.qgc(bnd.Local);
                }

                if (TryGetQuery<byte>(exifBitmapMetadata, ljm.cpwm(-530402186), out var byteOrderControl))
                {
                    jpegMetadata.qgg(byteOrderControl);
                }
            }

            return jpegMetadata;
        }

        /// <summary>
        /// Returns null when akux() is false or the frame has no metadata. The explicit cast throws
        /// if the frame's metadata is some other ImageMetadata type.
        /// </summary>
        internal override lbc GetMetadata(int frameIndex)
        {
            if (!akux())
            {
                return null;
            }

            var bitmapMetadata = (System.Windows.Media.Imaging.BitmapMetadata)GetFrames()[frameIndex].Metadata;
            if (bitmapMetadata == null)
            {
                return null;
            }

            var vectorMetadata = new lbc();

            if (bitmapMetadata.Format == ljm.cpwm(-530176550))
            {
                vectorMetadata.cntq(ReadGifMetadata(bitmapMetadata));
            }

            return vectorMetadata;
        }

        private static ikq ReadGifMetadata(System.Windows.Media.Imaging.BitmapMetadata bitmapMetadata)
        {
            var gifMetadata = new ikq();

            if (TryGetQuery<System.Windows.Media.Imaging.BitmapMetadata>(bitmapMetadata, ljm.cpwm(-530402214), out var logicalScreenDescriptorBitmapMetadata))
            {
                if (TryGetQuery<ushort>(logicalScreenDescriptorBitmapMetadata, ljm.cpwm(-530402229), out var width))
                {
                    gifMetadata.bwfw(width);
                }

                if (TryGetQuery<ushort>(logicalScreenDescriptorBitmapMetadata, ljm.cpwm(-530401345), out var height))
                {
                    gifMetadata.bwfy(height);
                }
            }

            if (TryGetQuery<System.Windows.Media.Imaging.BitmapMetadata>(bitmapMetadata, ljm.cpwm(-530401360), out var graphicControlExtensionBitmapMetadata))
            {
                if (TryGetQuery<byte>(graphicControlExtensionBitmapMetadata, ljm.cpwm(-530401376), out var disposal))
                {
                    gifMetadata.bwfu((pk)disposal);
                }

                if (TryGetQuery<bool>(graphicControlExtensionBitmapMetadata, ljm.cpwm(-530401392), out var userInputFlag))
                {
                    gifMetadata.bwfo(userInputFlag);
                }

                if (TryGetQuery<ushort>(graphicControlExtensionBitmapMetadata, ljm.cpwm(-530401288), out var delay))
                {
                    // The GIF delay is counted in hundredths of a second, so a stored 7 becomes 70
                    // milliseconds.
                    gifMetadata.bwfs(TimeSpan.FromMilliseconds(delay * 10));
                }

                if (TryGetQuery<byte>(graphicControlExtensionBitmapMetadata, ljm.cpwm(-530401297), out var transparentColorIndex))
                {
                    gifMetadata.bwfq(transparentColorIndex);
                }
            }

            return gifMetadata;
        }

        protected override int GetBitsPerPixel(System.Windows.Media.PixelFormat format)
        {
            return format.BitsPerPixel;
        }

        /// <summary>
        /// When the frame's format differs from outputFormat, it is wrapped in a
        /// FormatConvertedBitmap with no palette and an alpha threshold of 0. Pixels are written
        /// into outputBytes.Array starting at its Offset. Exceptions from CopyPixels propagate,
        /// because the method itself never returns false.
        /// </summary>
        protected override bool CopyFramePixels(
            int frameIndex,
            ArraySegment<byte> outputBytes,
            System.Windows.Media.PixelFormat outputFormat,
            gjm outputBounds,
            System.Buffers.ArrayPool<byte> origin)
        {
            System.Windows.Media.Imaging.BitmapSource bitmapSource = GetFrames()[frameIndex];
            if (bitmapSource.Format != outputFormat)
            {
                bitmapSource = new System.Windows.Media.Imaging.FormatConvertedBitmap(bitmapSource, outputFormat, null, 0);
            }

            if (outputBounds.bihs())
            {
                // When bihs() is true, the whole frame is copied, with the stride computed by
                // krr.clxo from the bits per pixel and the full pixel width.
                bitmapSource.CopyPixels(
                    outputBytes.Array,
                    krr.clxo(outputFormat.BitsPerPixel, bitmapSource.PixelWidth),
                    outputBytes.Offset);
            }
            else
            {
                // Otherwise only the given rectangle is copied, and the stride uses the rectangle
                // width (bihm), so rows in the output are packed to that width.
                bitmapSource.CopyPixels(
                    new System.Windows.Int32Rect(outputBounds.bihe(), outputBounds.bihg(), outputBounds.bihm(), outputBounds.biho()),
                    outputBytes.Array,
                    krr.clxo(outputFormat.BitsPerPixel, outputBounds.bihm()),
                    outputBytes.Offset);
            }

            return true;
        }

        /// <summary>
        /// Returns null when the icj value has no entry in the reverse map. Otherwise it returns a
        /// new single-frame decoder over the same stream (akur) and container format (akus). The
        /// frame keeps its thumbnail, metadata and color contexts, and is re-created only when its
        /// pixel format must change.
        /// </summary>
        internal override coo ConvertFrame(
            int frameIndex,
            icj format)
        {
            var bitmapFrame = GetFrames()[frameIndex];

            if (PixelFormatsByFormat.TryGetValue(format, out var outputFormat))
            {
                var outputBitmapFormat = outputFormat.bczr;

                if (bitmapFrame.Format != outputBitmapFormat)
                {
                    bitmapFrame = System.Windows.Media.Imaging.BitmapFrame.Create(
                        new System.Windows.Media.Imaging.FormatConvertedBitmap(bitmapFrame, outputBitmapFormat, null, 0),
                        bitmapFrame.Thumbnail,
                        (System.Windows.Media.Imaging.BitmapMetadata)bitmapFrame.Metadata,
                        bitmapFrame.ColorContexts);
                }

                return new FrameDecoder(akur(), akus(), new[] { bitmapFrame });
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Drops the frame list first, so later accessors throw ObjectDisposedException, and then
        /// lets the base class release its resources.
        /// </summary>
        public override void Dispose()
        {
            if (frames != null)
            {
                frames = null;
            }

            base.Dispose();
        }
    }
}

/// <summary>
/// Fills a canvas rectangle from a byte span using one byte per pixel. Each row takes canvasWidth
/// bytes, so the span needs at least canvasWidth * canvasHeight bytes.
/// </summary>
internal sealed class DirectPixelConverter<T0> : ikl<T0>
    where T0 : unmanaged, lsw<T0>
{
    private readonly dfr decoder;

    public DirectPixelConverter(dfr decoder)
    {
        this.decoder = decoder;
    }

    public override void ConvertPixels(
        ReadOnlySpan<byte> bytes,
        jnr<T0> canvas,
        int canvasX,
        int canvasY,
        int canvasWidth,
        int canvasHeight)
    {
        var byteIndex = 0;
        for (var rowIndex = canvasY; rowIndex < canvasY + canvasHeight; rowIndex++)
        {
            var row = canvas.cdvq(rowIndex).Slice(canvasX, canvasWidth);
            var numBytesToRead = row.Length;
            // The provider's apha decodes one row's bytes into the canvas row through the stored
            // decoder. It is given the row length as the pixel count.
            TypeInfoProviderBase<T0>.dfpn.apha(decoder, bytes.Slice(byteIndex, numBytesToRead), row, row.Length);
            byteIndex += numBytesToRead;
        }
    }
}

internal sealed partial class TileBuffer<T0> : IDisposable
    where T0 : unmanaged, lsw<T0>
{
    /// <summary>
    /// Disposes all three owned resources: abcu, abda and abdb.
    /// </summary>
    public void Dispose()
    {
        abcu.Dispose();
        ((IDisposable)abda).Dispose();
        ((IDisposable)abdb).Dispose();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Span<System.Numerics.Vector4> GetSpan(
        int canvasY,
        int canvasHeight)
    {
        // Returns row canvasY of abcu, starting at the offset canvasHeight minus abdh.ceiu().
        return abcu.cdvq(canvasY).Slice(canvasHeight - abdh.ceiu());
    }

    /// <summary>
    /// Applies abdm to the current window again without moving it.
    /// </summary>
    public void Resync()
    {
        abdm(abdh);
    }

    /// <summary>
    /// Moves the window forward while keeping abdf rows from the old window. Example: with ceiv() =
    /// 100, abdf = 4, abdg = 32 and bzry() = 120, startY is 96 and endY is min(128, 120) = 120.
    /// </summary>
    private void Advance()
    {
        var startY = abdh.ceiv() - abdf;
        var endY = Math.Min(startY + abdg, abcz.bzry());

        // Runs on abcu with abdg - abdf, 0 and abdf before abdh is replaced, so it works on the
        // rows of the previous window.
        dxf.atbd<System.Numerics.Vector4>(
            abcu,
            abdg - abdf,
            0,
            abdf);

        abdh = new jpz(startY, endY);
        // The new window is passed to abdm after ceix(abdf) is applied to it.
        abdm(abdh.ceix(abdf));
    }
}
