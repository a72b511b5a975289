/// <summary>
/// Blends one solid source color into destination pixels, weighting each pixel by its coverage
/// value times a global factor. Fully opaque destinations use 256-scale fixed-point math with
/// shifts. Fully transparent ones receive the source color with a scaled alpha. Every other alpha
/// is handed to the blend strategy. The array overload only wraps its arrays as spans and forwards
/// to the span overload.
/// </summary>
internal static class CoverageBlender {
    public static void Blend(
        System.Span<ArgbPixel> destination,
        System.ReadOnlySpan<float> source,
        float value,
        ArgbPixel source32BppPixel,
        BlendStrategy<ArgbPixel> pixelConverter)
    {
        // Only the overlapping length is processed; any destination pixels past the coverage data
        // stay untouched.
        int count = System.Math.Min(destination.Length, source.Length);

        var sourceRed = source32BppPixel.xbh;
        var sourceGreen = source32BppPixel.xbg;
        var sourceBlue = source32BppPixel.xbf;
        var sourceAlpha = source32BppPixel.xbi;

        // The alpha is scaled by 256 / 255 to match the precision scale.
        var extendedSourceAlpha = sourceAlpha * 1.0039216f * value;

        for (int j = 0; j < count; j++)
        {
            var currentPixel = destination[j];

            var currentPixelAlpha = currentPixel.xbi;

            var sourceValue = source[j];

            // Coverage is clamped to [0, 1]; the global value is not clamped.
            if (sourceValue < 0)
                sourceValue = 0;
            else if (sourceValue > 1)
                sourceValue = 1;

            // On an opaque destination the alpha stays 255 and only the color channels change. For
            // example, source alpha 255, value 1 and coverage 0.5 give a blending value of 128.
            // Red 200 over red 100 then gives (25600 + 12800 + 128) >> 8 = 150.
            if (currentPixelAlpha == 255)
            {
                // precision scale is 256 instead of 255 for faster shifts instead
                // of division
                const int precisionScale = 256;

                // Calculate blending value directly and scale it with precision
                var blendingValue
                    = (int)((sourceValue * extendedSourceAlpha)
                    + .5f);

                // The blending value is clamped because the global value can push it below 0 or
                // above 256.
                if (blendingValue < 0)
                    blendingValue = 0;
                else if (blendingValue > precisionScale)
                    blendingValue = precisionScale;

                var remainingValue = precisionScale - blendingValue;

                // Every channel is blended with the 256 precision scale, that way
                // blending can be calculated multiplying with blending value and
                // shifting right, which is faster operation than dividing by 255.
                currentPixel.xbh = (byte)((sourceRed * blendingValue
                    + currentPixel.xbh * remainingValue + 128) >> 8);
                currentPixel.xbg = (byte)((sourceGreen * blendingValue
                    + currentPixel.xbg * remainingValue + 128) >> 8);
                currentPixel.xbf = (byte)((sourceBlue * blendingValue
                    + currentPixel.xbf * remainingValue + 128) >> 8);
                destination[j] = currentPixel;
            }
            else if (currentPixelAlpha == 0)
            {
                // On a transparent destination the new alpha is coverage times source alpha times
                // value on the 255 scale; coverage 0.5 at alpha 255 gives 128.
                var argbValue
                    = (int)((sourceValue * sourceAlpha * value)
                    + .5f);

                if (argbValue < 0)
                    argbValue = 0;
                else if (argbValue > 255)
                    argbValue = 255;

                // A zero alpha writes the default pixel instead of the source color with alpha 0.
                destination[j] = argbValue != 0
                    ? new ArgbPixel((byte)sourceRed, (byte)sourceGreen, (byte)sourceBlue, (byte)argbValue)
                    : default;
            }
            else
            {
                // For a partly transparent destination, coverage and value are combined into one
                // weight for the strategy.
                destination[j] = pixelConverter.__n67818085b84982304ab9570f(currentPixel, source32BppPixel,
                    sourceValue * value);
            }
        }
    }

    public static void Blend(
        ArgbPixel[] destination,
        float[] source,
        float value,
        ArgbPixel source32BppPixel,
        BlendStrategy<ArgbPixel> pixelConverter)
    {
        // The arrays convert to spans as views, so the span overload writes straight into the
        // caller's array.
        System.Span<ArgbPixel> destinationSpan = destination;
        System.ReadOnlySpan<float> sourceSpan = source;
        Blend(destinationSpan, sourceSpan, value, source32BppPixel, pixelConverter);
    }
}
