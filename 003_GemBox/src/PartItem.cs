/*
 * Disposable item that gives its current frame, a reopened PartItem, and a typed frame lookup
 * through TryGetFrame.
 */
using System;
using System.Runtime.CompilerServices;

internal interface PartItem : IDisposable
{
    FilterPipeline GetCurrentFrame();

    PartItem Reopen();

    bool TryGetFrame<TBitmapFrame>(out TBitmapFrame frame)
        where TBitmapFrame : DecodingFilterBase, new();
}
