/*
 * Walks every pixel of an image and overwrites any pixel whose packed form has a zero bclg channel
 * with one fixed packed value from IValue.bmrn; the fixer keeps no per-image state and is reached
 * through a shared static instance.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ColorFixHost : els, IDisposable {

    private sealed class PlaceholderHolder<TPixel> where TPixel : unmanaged, IPixel<TPixel> {}

    [Serializable]
    private sealed class ZeroChannelFixer<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
        public static readonly ZeroChannelFixer<TPixel> Instance = new();

        internal void ReplaceTransparent(dee<TPixel> image) {

            Int32 x, y;
            var current = default(CompressedValue);
            var replacement = (CompressedValue)IValue.bmrn;

            for (y = 0; y < image.alri(); y++) {

                var row = image.alrj(y);

                for (x = 0; x < image.alrh(); x++) {

                    // The reused current value is refilled from each pixel before the test, so the
                    // check sees only this pixel's channels.
                    row[x].__ne3fdca2e5caa29d1e777c682(ref current);

                    if (current is { bclg: 0 })
                        row[x].__nf38d1d18f081961f6dbb7bc4(replacement);
                }
            }
        }
    }
}
