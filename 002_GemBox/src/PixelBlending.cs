using System;

/// <summary>
/// Blends a tint color into image pixels.
/// </summary>
internal static class PixelBlending {
    
    /// <summary>Blends the specified color into the specified pixels, weighted by the specified values.</summary>
    /// <param name="pixels">Destination image pixels.</param>
    /// <param name="values">Per-pixel weights, clamped to the [0, 1] range.</param>
    /// <param name="coefficientScale">Scale applied to every weight.</param>
    /// <param name="color">Tint color.</param>
    /// <param name="colorShift">Blender used for partially transparent pixels.</param>
    public static void BlendPixels(Span<Pixel> pixels, ReadOnlySpan<float> values, float coefficientScale, Pixel color, IPixelBlender<Pixel> colorShift) {
        // Only the overlap of the two spans is processed; any extra pixels keep their values.
        int v_length = Math.Min(pixels.Length, values.Length);
        int tintA = color.biar, tintB = color.biaq, tintC = color.biap, tintAlpha = color.bias;
        // The 256/255 factor lets full weight reach 256. With tint alpha 255, value 1 and scale 1,
        // the coefficient is 256 and the channel is replaced exactly.
        float scale = tintAlpha * (256f / 255f) * coefficientScale;
        for (int i = 0; i < v_length; i++) {
            Pixel pixel = pixels[i];
            byte pixelAlpha = pixel.bias;
            float value = values[i];
            if (value < 0f) value = 0f; else if (value > 1f) value = 1f;
            if (pixelAlpha == 255) { // Pixel is opaque.
                int coefficient = (int)((value * scale) + 0.5f);
                // Clamped because coefficientScale can push the product outside 0..256.
                if (coefficient < 0) coefficient = 0; else if (coefficient > 256) coefficient = 256;
                int ii = 256 - coefficient;
                // Adding 128 rounds to nearest before the divide by 256.
                pixel.biar = (byte)(((tintA * coefficient) + (pixel.biar * ii) + 128) >> 8);
                pixel.biaq = (byte)(((tintB * coefficient) + (pixel.biaq * ii) + 128) >> 8);
                pixel.biap = (byte)(((tintC * coefficient) + (pixel.biap * ii) + 128) >> 8);
                pixels[i] = pixel;
            } else if (pixelAlpha == 0) { // Pixel is transparent.
                // A transparent pixel takes the tint, with alpha equal to the weight out of 255.
                // Weight 0 leaves the pixel all zero.
                int coefficient = (int)((value * tintAlpha * coefficientScale) + 0.5f);
                if (coefficient < 0) coefficient = 0; else if (coefficient > 255) coefficient = 255;
                pixels[i] = (coefficient == 0) ? default : new Pixel((byte)tintA, (byte)tintB, (byte)tintC, (byte)coefficient);
            } else pixels[i] = colorShift.__na05369e888d9ef7754470498(pixel, color, value * coefficientScale);
        }
    }

    ///<inheritdoc cref="BlendPixels(Span{Pixel}, ReadOnlySpan{float}, float, Pixel, IPixelBlender{Pixel})"/>
    public static void BlendPixels(Pixel[] pixels, float[] values, float coefficientScale, Pixel color, IPixelBlender<Pixel> colorShift) => BlendPixels(pixels.AsSpan(), values.AsSpan(), coefficientScale, color, colorShift);
}
