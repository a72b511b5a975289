/*
 * Disposable bitmap decoder that reports info, clones itself, and tries to produce a frame of a
 * requested type.
 */
using System;

internal interface IBitmapDecoder : IDisposable
{
    BitmapInfo GetInfo();
    IBitmapDecoder Clone();
    bool TryGetFrame<TBitmapFrame>(out TBitmapFrame frame) where TBitmapFrame : CachedImageSource, new();
}
