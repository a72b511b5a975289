/*
 * Maps image keys to keys whose images fit within maxSize, downsizing raster images on first
 * request and caching the result per key. The subclass stores a converted stream under a new key
 * in EncodeReplacement. The stream override then opens whichever key the indexer chose through
 * OpenStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal abstract class ImageCache<T> : jbi
{
    private readonly KeyedItemCollection2<T> items;

    private readonly double maxSize;

    private Dictionary<T, T> replacements;

    public ImageCache(KeyedItemCollection2<T> items, double maxSize, ImageDimensions dimensions)
        : base(dimensions)
    {
        this.items = items;
        this.maxSize = maxSize;
    }

    [IndexerName("dedh")]
    public T this[ImageSource source]
    {
        get
        {
            T key = (T)source.DataKey;
            // A maxSize of zero switches the limit off, so every key maps to itself.
            if (maxSize == 0.0)
            {
                return key;
            }
            ImageCodec codec = source.__n59ced1bab6c71a52dfd04537();
            // Vector formats, unknown codecs and images already at or below maxSize are passed
            // through unchanged.
            if ((int)codec < 0 || codec == ImageCodec.Svg || codec == ImageCodec.Wmf || codec == ImageCodec.Emf || source.__ndd495fe1d2237bce0b8f6032() <= maxSize)
            {
                return key;
            }
            T value;
            if (replacements == null)
            {
                replacements = new Dictionary<T, T>();
            }
            else if (replacements.TryGetValue(key, out value))
            {
                return value;
            }
            ImageSource image = items[key];
            Stream stream = image.__nccf6b25b4385b0fe88954e46();
            Stream converted;
            try
            {
                ImageFormat format = ChartModel.aulr(stream, out var formatName);
                // Formats 0 and 9 to 11 are kept as they are. Subtracting 9 and casting to uint
                // turns 9 to 11 into 0 to 2, and every lower value wraps to a large number, so
                // format 5 is converted and format 10 is not.
                converted = (((int)format != 0 && (uint)((int)format - 9) > 2u) ? bypk.cuks(stream, image.__n8f46ca9a91c880aa6d72f76f(), image.__nc0b8d37c6f2aec5ff772d7c5(), maxSize) : stream);
            }
            catch (Exception)
            {
                // Any failure while reading or converting falls back to the original stream, which
                // maps the key to itself.
                converted = stream;
            }
            value = ((converted == stream) ? key : EncodeReplacement(key, converted, maxSize));
            // Unchanged keys are cached too, so a later request returns without reconverting.
            replacements.Add(key, value);
            return value;
        }
    }

    protected sealed override Stream __na73e11b11769481ea87fedfd(ImageSource source)
    {
        return OpenStream(this[source]);
    }

    protected abstract T EncodeReplacement(T key, Stream stream, double maxSize);

    protected abstract Stream OpenStream(T key);
}
