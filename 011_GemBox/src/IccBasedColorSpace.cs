/*
 * Represents an ICC-based color space backed by a two-item PDF array whose second item is the
 * profile stream. Instances come from an existing array or from Create. Create builds the array
 * around a new Flate-filtered stream holding either caller bytes or a built-in profile shared
 * through a static cache. Color conversion tries the stream's alternate color space first and then
 * a device space chosen by component count. ReadDecodedBytes returns the profile bytes, raw when
 * possible, and IsUsable checks that SkiaSharp can parse them.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
internal sealed class IccBasedColorSpace : ColorSpace
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly PdfArray arrayObject;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Color3 components;
    /// <summary>
    /// Links the array back to this instance through its cfcv member, so the array and its color
    /// space refer to each other.
    /// </summary>
    internal IccBasedColorSpace(PdfArray source)
    {
        arrayObject = source;
        arrayObject.cfcv = this;
    }
    public override ColorSpaceKind GetValue() => ColorSpaceKind.ICCBased;
    /// <summary>
    /// Lazily builds the initial color, where each component is ColorSpace.Clamp of 0 against its
    /// default range. When every result is 0, a shared ColorDefaults instance is used instead of a
    /// new object. A component count other than 1, 3 or 4 leaves the cache null, so null is
    /// returned and the switch reruns on each call.
    /// </summary>
    internal override Color3 GetComponents()
    {
        if (components == null)
        {
            DecodeRange[] ranges = GetDefaultRanges();
            switch (GetComponentCount())
            {
                case 1:
                    double first = ColorSpace.Clamp(0, ranges[0]);
                    components = first != 0 ? new GrayColor(first) : ColorDefaults.ammk;
                    break;
                case 3:
                    first = ColorSpace.Clamp(0, ranges[0]);
                    double second = ColorSpace.Clamp(0, ranges[1]);
                    double third = ColorSpace.Clamp(0, ranges[2]);
                    components = first != 0 || second != 0 || third != 0 ? new RgbColor3(first, second, third) : ColorDefaults.amml;
                    break;
                case 4:
                    first = ColorSpace.Clamp(0, ranges[0]);
                    second = ColorSpace.Clamp(0, ranges[1]);
                    third = ColorSpace.Clamp(0, ranges[2]);
                    double fourth = ColorSpace.Clamp(0, ranges[3]);
                    components = first != 0 || second != 0 || third != 0 || fourth != 0 ? new CmykColor(first, second, third, fourth) : ColorDefaults.ammm;
                    break;
            }
        }
        return components;
    }
    internal override PdfValue GetColorSpaceName() => arrayObject;
    internal override ObjectSource Source => arrayObject;
    /// <summary>
    /// Reads array item 1, checked against streamEntry, and returns that stream's dictionary, where
    /// the component count and alternate entries are kept.
    /// </summary>
    private PdfDictionary GetStreamDictionary() => ((PdfStream)arrayObject.bbye(1, streamEntry)).GetDictionary();
    internal ColorSpace GetIccColorSpace()
    {
        PdfValue alternate = GetStreamDictionary().biky(alternateName);
        return alternate != null ? ColorSpaceRegistry.Resolve(alternate) : null;
    }
    internal ColorSpace GetFallbackColorSpace()
    {
        // Picks the device space with the same number of components. Other counts give null, and
        // if the alternate also fails, TryGetRgb then reports failure.
        switch (GetComponentCount())
        {
            case 1: return GrayColorSpace.Instance;
            case 3: return DeviceRgbColorSpace.Instance;
            case 4: return DeviceCmykColorSpace.Instance;
            default: return null;
        }
    }
    internal static IccBasedColorSpace Create(int componentCount, byte[] data, bool encoded) => Create(CreateStream(componentCount, data, encoded));
    internal static IccBasedColorSpace CreateDefault() => Create(CreateDefaultStream());
    /// <summary>
    /// The array holds the ICCBased kind code followed by the stream's parent object, matching the
    /// index 1 that GetStreamDictionary reads back.
    /// </summary>
    private static IccBasedColorSpace Create(PdfStream stream)
    {
        var items = PdfArray.bbxq(2);
        items.Add(EnumMapper.ToInvCode(ColorSpaceKind.ICCBased));
        items.Add(stream.GetParentObject());
        return new IccBasedColorSpace(items);
    }
    private static PdfStream CreateStream(int componentCount, byte[] data, bool encoded)
    {
        var stream = PdfStream.CreateAndRegister();
        stream.GetPrimaryAccessor().akfu(FilterName.FlateDecode);
        stream.GetDictionary().Add(componentCountName.GetName(), PdfInteger.bqgf(componentCount));
        // With encoded true the bytes are written as already compressed data. Otherwise they are
        // written decoded and the decoded-length entry is removed afterwards.
        if (encoded)
        {
            using (var output = stream.OpenStream(StreamAccess.Write, DecodeMode.Encoded, ImageLoadOptions.Default))
                output.Write(data, 0, data.Length);
        }
        else
        {
            using (var output = stream.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default))
                output.Write(data, 0, data.Length);
            stream.GetDictionary().Remove(PdfStream.DecodedLengthKey.GetName());
        }
        return stream;
    }
    private static PdfStream CreateDefaultStream()
    {
        var stream = PdfStream.CreateAndRegister();
        // The first call writes the built-in profile from alj.svc() and stores the resulting
        // payload in the static cache. Once the cache is set, calls attach that cached payload and
        // its length to a fresh stream without rewriting the bytes.
        if (defaultProfile == null)
        {
            stream.GetPrimaryAccessor().akfu(FilterName.FlateDecode);
            using (var output = stream.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default))
            {
                byte[] profile = alj.svc();
                output.Write(profile, 0, profile.Length);
            }
            Interlocked.Exchange(ref defaultProfile, (ParseResult2)stream.PayloadData.aavy);
            stream.SetDecodedLength(null);
        }
        else
        {
            var filter = EnumMapper.ToInvCode(FilterName.FlateDecode);
            stream.SetFilterParms(filter);
            stream.PayloadData = new StreamData(filter, null) { aavy = defaultProfile };
            stream.SetLength(defaultProfile.GetSegment().bejy());
        }
        // The built-in profile is declared with four components on both paths.
        stream.GetDictionary().Add(componentCountName.GetName(), PdfInteger.bqgf(4));
        return stream;
    }
    /// <summary>
    /// When preferEncoded is set and the primary filter is FlateDecode with afqu() equal to 1, the
    /// raw compressed bytes are returned with isEncoded true. Every other case returns decoded
    /// bytes with isEncoded false, and the pair can be passed back to Create(componentCount, data,
    /// encoded).
    /// </summary>
    internal byte[] ReadDecodedBytes(bool preferEncoded, out bool isEncoded)
    {
        var stream = GetStreamDictionary().bikd();
        if (preferEncoded)
        {
            StreamFilter filter = stream.GetPrimaryAccessor().akfw(out int decodedLength);
            if (filter != null && filter.FilterType == FilterName.FlateDecode && ((FlateFilter)filter).afqu() == 1)
            {
                // The decoded length is set only for this read and reset in finally, so it is
                // cleared even when reading throws.
                stream.DecodedLength = decodedLength;
                try
                {
                    isEncoded = true;
                    using (var input = stream.OpenStream(StreamAccess.Read, DecodeMode.Encoded, ImageLoadOptions.Default))
                        return StreamHelper.rur(input);
                }
                finally
                {
                    stream.DecodedLength = null;
                }
            }
        }
        isEncoded = false;
        using (var input = stream.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))
            return StreamHelper.rur(input);
    }
    internal override bool TryGetRgb(Color3 color, out double red, out double green, out double blue)
    {
        ColorSpace colorSpace;
        // The alternate space is tried first and the count-based fallback second; when neither
        // applies, all three outputs are NaN.
        if ((colorSpace = GetIccColorSpace()) != null && colorSpace.TryGetRgb(color, out red, out green, out blue))
            return true;
        if ((colorSpace = GetFallbackColorSpace()) != null)
            return colorSpace.TryGetRgb(color, out red, out green, out blue);
        red = green = blue = double.NaN;
        return false;
    }
    /// <summary>
    /// Component names are one-based, so index 0 gives N1 and index 3 gives N4.
    /// </summary>
    internal override string GetComponentName(int index) => "N" + (index + 1).ToString();
    private protected override void WriteFillValues(IGraphicsContext context, Color3 color) => context.SetPositions((IList<double>)color, null);
    private protected override void __ndde7287cc1959b733f29217a(IGraphicsContext context, Color3 color) => context.SetDashPattern((IList<double>)color, null);
    internal bool IsUsable() => FeatureFlagB.bktf() && CanCreateProfile();
    /// <summary>
    /// Reads the decoded profile bytes and asks SkiaSharp to parse them; any exception, including a
    /// read failure, counts as not usable.
    /// </summary>
    private bool CanCreateProfile()
    {
        try
        {
            using (var input = GetStreamDictionary().cfsb.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))
            {
                var profile = StreamHelper.rur(input);
                return SKColorSpaceIccProfile.Create(profile) != null;
            }
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// Cached payload of the built-in profile, shared by every instance and filled by
    /// CreateDefaultStream when it finds the cache empty.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private static ParseResult2 defaultProfile;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private static readonly TypedEntry streamEntry = new TypedEntry(PdfObjectType.Stream, 157, ReferenceFlags.Required, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private static readonly VersionedName componentCountName = new VersionedName("LV9lYWdiZ2FLSWVoX0NJa2VoY0ZJZ2FnZ2FAQCFAZmo=", PdfObjectType.Number, 157, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private static readonly VersionedName alternateName = new VersionedName("LV9lYWdiZ2FLSWVoX0NJa2VoY0ZJZ2FnZ2FAQCFAJSNoIiIqZ2ZAaA==", (PdfObjectType)40, 158, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private static readonly VersionedName rangeName = new VersionedName("LV9lYWdiZ2FLSWVoX0NJa2VoY0ZJZ2FnZ2FAQCFAZ3NoZ2Y=", PdfObjectType.Array, 158, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
}
