/*
 * Builds base settings whose second options use the cache size capped at 65536, or defaults when
 * the size is not positive.
 */
using System;

sealed class BoundedCache2 : ConfigBase
{
    internal BoundedCache2(int cellFormulaCacheSize) : base(new EncodingOptions(),
            cellFormulaCacheSize > 0 ? new EncodingOptions(Math.Min(cellFormulaCacheSize,
                    65536), 0.9) : new EncodingOptions(), true, true, false, true, false, null)
    {
    }
}
