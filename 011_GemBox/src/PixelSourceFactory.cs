/*
 * Builds a pixel source for a canvas by returning a new fwz<TPixel>, constructed with -2 and
 * holding the canvas in bdnw.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed partial class PixelSourceFactory: hup
{
    public PixelSourceFactory()
    {
    }

    public IEnumerable<iyx<TPixel>> CreatePixelSource<TPixel>(Canvas3<TPixel> canvas) where TPixel: unmanaged, IPixel<TPixel>
    {
        return new fwz<TPixel>(-2)
        {
            bdnw = canvas,
        };
    }
}
