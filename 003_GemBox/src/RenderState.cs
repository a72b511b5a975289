/*
 * Carries the size, input stream and image list for a render, and releases their buffers on
 * Dispose. The setters swap references without disposing what they replace, so anything replaced
 * stays the caller's to release.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class RenderState : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int height;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ReadContext stream;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<ImagePart> images;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IMemoryOwner<uint> buffer;

    public int GetWidth()
    {
        return this.width;
    }

    public void SetWidth(int value)
    {
        this.width = value;
    }

    public int GetHeight()
    {
        return this.height;
    }

    public void SetHeight(int value)
    {
        this.height = value;
    }

    public ReadContext GetStream()
    {
        return this.stream;
    }

    public void SetStream(ReadContext value)
    {
        this.stream = value;
    }

    public List<ImagePart> GetImages()
    {
        return this.images;
    }

    public void SetImages(List<ImagePart> value)
    {
        this.images = value;
    }

    public IMemoryOwner<uint> GetBuffer()
    {
        return this.buffer;
    }

    public void Dispose()
    {
        // The buffer field is never assigned here. If it is still null, it is skipped and
        // the stream and images are still disposed.
        this.GetBuffer()?.Dispose();
        // Only the buffer held by the stream is disposed, not the stream itself; a null stream or
        // buffer is skipped.
        this.GetStream()?.GetBuffer()?.Dispose();
        if (this.GetImages() != null)
        {
            // Each image's data must be null or IDisposable, because any other object makes the
            // cast throw InvalidCastException.
            foreach (ImagePart image in this.GetImages())
            {
                ((IDisposable)image.GetData())?.Dispose();
            }
        }
    }
}
