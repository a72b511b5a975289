using System;

namespace GemBox.Imaging;

/// <summary>
/// Represents metadata of an image frame.
/// </summary>
public sealed partial class ImageFrameMetadata : ICloneable
{
    internal ImageFrameMetadata() { }

    /// <summary>
    /// Gets GIF-specific frame metadata.
    /// </summary>
    public GemBox.Imaging.Gif.GifFrameMetadata Gif => aear ??= GifServices.ggo().__n42d1d27d3af9360d59d726d9();

    /// <summary>
    /// Reads the field rather than the Gif property, so converting never creates empty GIF
    /// metadata.
    /// </summary>
    internal GifFrameState ToNative()
    {
        GifFrameState state = new();
        state.xlu(aear?.adya());
        return state;
    }

    internal static ImageFrameMetadata FromNative(GifFrameState state)
    {
        // A null state gives null, not empty metadata.
        if (state is not null) return new() { aear = GemBox.Imaging.Gif.GifFrameMetadata.adxv(state.xlu()) };
        return null;
    }

    /// <summary>
    /// Creates a new <see cref="ImageFrameMetadata"/> that is a copy of the current instance.
    /// </summary>
    /// <returns>The new <see cref="ImageFrameMetadata"/> that is a copy of this instance.</returns>
    public ImageFrameMetadata Clone()
    {
        // MemberwiseClone shares reference fields.
        ImageFrameMetadata copy = (ImageFrameMetadata)MemberwiseClone();
        // The GIF metadata is cloned so the copy does not share it; null stays null.
        copy.aear = aear?.Clone();
        return copy;
    }

    object ICloneable.Clone() => Clone();
}

/// <summary>
/// Represents image metadata.
/// </summary>
public sealed partial class ImageMetadata : ICloneable
{
    /// <summary>
    /// NaN means the resolution is not set.
    /// </summary>
    internal ImageMetadata() => (aeat, aeau) = (double.NaN, double.NaN);

    internal double GetHorizontalResolution() => aeat;
    internal void SetHorizontalResolution(double value) => aeat = value;
    internal double GetVerticalResolution() => aeau;
    internal void SetVerticalResolution(double value) => aeau = value;

    /// <summary>
    /// Gets GIF-specific image metadata.
    /// </summary>
    public GemBox.Imaging.Gif.GifMetadata Gif => aeav ??= GifServices.ggo().__nc36af8e8a221e30cbac26d57();

    internal ImageMetadataState ToNative()
    {
        ImageMetadataState state = new();
        state.lap(GetHorizontalResolution());
        state.laq(GetVerticalResolution());
        state.lar(aeav?.adyp());
        return state;
    }

    /// <summary>
    /// A null state gives null.
    /// </summary>
    internal static ImageMetadata FromNative(ImageMetadataState state)
    {
        if (state is not null)
        {
            ImageMetadata metadata = new();
            metadata.SetHorizontalResolution(state.lap());
            metadata.SetVerticalResolution(state.laq());
            metadata.aeav = GemBox.Imaging.Gif.GifMetadata.adyk(state.lar());
            return metadata;
        }
        return null;
    }

    /// <summary>
    /// Creates a new <see cref="ImageMetadata"/> that is a copy of the current instance.
    /// </summary>
    /// <returns>The new <see cref="ImageMetadata"/> that is a copy of this instance.</returns>
    public ImageMetadata Clone()
    {
        // MemberwiseClone shares reference fields.
        ImageMetadata copy = (ImageMetadata)MemberwiseClone();
        // Cloning the GIF metadata keeps the copies independent; null stays null.
        copy.aeav = aeav?.Clone();
        return copy;
    }

    object ICloneable.Clone() => Clone();
}
