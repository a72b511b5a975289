/*
 * Disposable decoder; TryDecode returns its output as an array plus an offset and length, and the
 * input data may be null.
 */
using System;

internal interface IImageDecoder : IDisposable
{
    bool TryDecode(epo compression, LayoutArgs prediction, byte[]? data, int offset, int length, fdw alphaChannel, bool alpha, out byte[] output, out int outputOffset, out int outputLength);
    bool CanDecode(fdw alphaChannel);
}
