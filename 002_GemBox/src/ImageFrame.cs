/*
 * Generic image of T0 pixels backed by a PixelStorage of frames. The constructors either allocate
 * frames of a given size (blank or filled), build them over existing memory, or adopt a sequence
 * of source frames. The indexer checks disposal and bounds before reaching a pixel by reference.
 * ProcessPixels locks the root-frame memory of every image involved for the duration of the
 * callback. Clone and CloneAs copy each frame and deep-clone the palette into a new image, and
 * Dispose releases the frame storage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Represents a two-dimensional rectangular image.
/// </summary>
internal sealed class ImageFrame<T0> : ImageCore where T0 : unmanaged, IPixel<T0>
{
    /// <summary>
    /// Set in every constructor and disposed in Dispose(true). Public access goes through Pixels,
    /// which throws once the image is disposed.
    /// </summary>
    private PixelStorage<T0> frames;

    /// <summary>
    /// Without a fill pixel, the storage is filled with default(T0) through the table-taking
    /// constructor.
    /// </summary>
    public ImageFrame(ImageCache cache, int width, int height) : this(cache, width, height, new HuffmanTableSet())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageFrame{T0}" />.
    /// </summary>
    /// <param name="cache">The cache.</param>
    /// <param name="width">The width.</param>
    /// <param name="height">The height.</param>
    /// <param name="pixel">The pixel.</param>
    public ImageFrame(ImageCache cache, int width, int height, T0 pixel) : this(cache, width, height, pixel, new HuffmanTableSet())
    {
    }

    /// <summary>
    /// Uses ImageCache.GetDefault() when no cache is given.
    /// </summary>
    public ImageFrame(int width, int height, T0 pixel) : this(ImageCache.GetDefault(), width, height, pixel, new HuffmanTableSet())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageFrame{T0}" />.
    /// </summary>
    /// <param name="width">The width.</param>
    /// <param name="height">The height.</param>
    public ImageFrame(int width, int height) : this(ImageCache.GetDefault(), width, height)
    {
    }

    /// <summary>
    /// The base class receives the pixel type from RawDataSource.GetPixelType&lt;T0&gt;() along
    /// with the size and tables.
    /// </summary>
    internal ImageFrame(ImageCache cache, int width, int height, HuffmanTableSet tables) : base(cache, RawDataSource.GetPixelType<T0>(), tables, width, height)
    {
        frames = new PixelStorage<T0>(this, width, height, default(T0));
    }

    internal ImageFrame(ImageCache cache, ImageBuffer<T0> buffer, HuffmanTableSet tables) : this(cache, buffer.Memory, buffer.GetWidth(), buffer.GetHeight(), tables)
    {
    }

    /// <summary>
    /// Builds the storage from the supplied memory instead of a fill value.
    /// </summary>
    internal ImageFrame(ImageCache cache, PixelMemory<T0> memory, int width, int height, HuffmanTableSet tables) : base(cache, RawDataSource.GetPixelType<T0>(), tables, width, height)
    {
        frames = new PixelStorage<T0>(this, width, height, memory);
    }

    internal ImageFrame(ImageCache cache, int width, int height, T0 pixel, HuffmanTableSet tables) : base(cache, RawDataSource.GetPixelType<T0>(), tables, width, height)
    {
        frames = new PixelStorage<T0>(this, width, height, pixel);
    }

    /// <summary>
    /// The base arguments are evaluated before the body runs, so GetColorSpace validates
    /// sourceFrames before PixelStorage sees them.
    /// </summary>
    internal ImageFrame(ImageCache cache, HuffmanTableSet tables, IEnumerable<ImageSource4<T0>> sourceFrames) : base(cache, RawDataSource.GetPixelType<T0>(), tables, GetColorSpace(sourceFrames))
    {
        frames = new PixelStorage<T0>(this, sourceFrames);
    }

    /// <summary>
    /// Exposes the same storage to base-class code through Pixels, so base access also gets the
    /// disposal check.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected override FrameCollection Storage
    {
        get
        {
            return Pixels;
        }
    }

    /// <summary>
    /// Gets the collection of image frames.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    /// <value>The collection of image frames.</value>
    public PixelStorage<T0> Pixels
    {
        get
        {
            ThrowIfDisposed();
            return frames;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PixelBuffer3<T0> PixelBuffer
    {
        get
        {
            return frames.PixelBuffer;
        }
    }

    /// <summary>
    /// Gets or sets the pixel located at (x,y) location.
    /// </summary>
    /// <param name="x">The x-coordinate.</param>
    /// <param name="y">The y-coordinate.</param>
    [IndexerName("Pixel")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 this[int x, int y]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            ThrowIfDisposed();
            CheckBounds(x, y);
            // T0 is an unmanaged value type, so the getter returns a copy of the pixel, while the
            // setter writes through the reference into the buffer.
            return PixelBuffer.Buffer.GetPixelRef(x, y);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set
        {
            ThrowIfDisposed();
            CheckBounds(x, y);
            PixelBuffer.Buffer.GetPixelRef(x, y) = value;
        }
    }

    /// <summary>
    /// Manipulates the pixels of the image using the contained <see cref="PixelBufferView{T}" />.
    /// </summary>
    /// <param name="processPixelsHandler">The callback of the pixel accessor.</param>
    public void ProcessPixels(PixelHandler<T0> processPixelsHandler)
    {
        // A null handler throws before any memory is locked.
        Guard2.RequireNotNull<PixelHandler<T0>>(processPixelsHandler, ResourceStrings.ResolveString(1898413862));
        ImageBuffer<T0> item = Pixels.RootFrame.Buffer;
        // The unlock sits in finally, so the memory is released even when the handler throws.
        item.Memory.Lock();
        try
        {
            PixelBufferView<T0> view = new PixelBufferView<T0>(item);
            processPixelsHandler(view);
        }
        finally
        {
            item.Memory.Unlock();
        }
    }

    /// <summary>
    /// Manipulates the pixels of the current image using another image and the contained <see cref="TwoImagesHandler{T1, T2}" />.
    /// </summary>
    /// <param name="image2">The second image.</param>
    /// <param name="processPixelsOnImagesHandler">The callback of the pixel accessor.</param>
    public void ProcessPixels<TPixelType2>(ImageFrame<TPixelType2> image2, TwoImagesHandler<T0, TPixelType2> processPixelsOnImagesHandler) where TPixelType2 : unmanaged, IPixel<TPixelType2>
    {
        Guard2.RequireNotNull<ImageFrame<TPixelType2>>(image2, ResourceStrings.ResolveString(1898414072));
        Guard2.RequireNotNull<TwoImagesHandler<T0, TPixelType2>>(processPixelsOnImagesHandler, ResourceStrings.ResolveString(1898413862));
        ImageBuffer<T0> item = Pixels.RootFrame.Buffer; ImageBuffer<TPixelType2> item2 = image2.Pixels.RootFrame.Buffer;
        // Locks in the order this, image2, and unlocks in reverse, matching the three-image
        // overload.
        item.Memory.Lock();
        item2.Memory.Lock();
        try
        {
            PixelBufferView<T0> firstView = new PixelBufferView<T0>(item);
            PixelBufferView<TPixelType2> secondView = new PixelBufferView<TPixelType2>(item2);
            processPixelsOnImagesHandler(firstView, secondView);
        }
        finally
        {
            item2.Memory.Unlock();
            item.Memory.Unlock();
        }
    }

    /// <summary>
    /// Manipulates the pixels of the current image using the other two images and the contained <see cref="ThreeImagesHandler{T1, T2, T3}" />.
    /// </summary>
    /// <param name="image2">The second image.</param>
    /// <param name="image3">The third image.</param>
    /// <param name="processPixelsOnImagesHandler">The callback of the pixel accessor.</param>
    public void ProcessPixels<TPixelType2, TPixelType3>(ImageFrame<TPixelType2> image2, ImageFrame<TPixelType3> image3, ThreeImagesHandler<T0, TPixelType2, TPixelType3> processPixelsOnImagesHandler) where TPixelType2 : unmanaged, IPixel<TPixelType2> where TPixelType3 : unmanaged, IPixel<TPixelType3>
    {
        Guard2.RequireNotNull<ImageFrame<TPixelType2>>(image2, ResourceStrings.ResolveString(1898414072));
        Guard2.RequireNotNull<ImageFrame<TPixelType3>>(image3, ResourceStrings.ResolveString(1898414061));
        Guard2.RequireNotNull<ThreeImagesHandler<T0, TPixelType2, TPixelType3>>(processPixelsOnImagesHandler, ResourceStrings.ResolveString(1898413862));
        ImageBuffer<T0> item = Pixels.RootFrame.Buffer; ImageBuffer<TPixelType2> item2 = image2.Pixels.RootFrame.Buffer; ImageBuffer<TPixelType3> item3 = image3.Pixels.RootFrame.Buffer;
        // Locks this, image2, image3 in order, and the finally block releases them in reverse.
        item.Memory.Lock();
        item2.Memory.Lock();
        item3.Memory.Lock();
        try
        {
            PixelBufferView<T0> firstView = new PixelBufferView<T0>(item);
            PixelBufferView<TPixelType2> secondView = new PixelBufferView<TPixelType2>(item2);
            PixelBufferView<TPixelType3> thirdView = new PixelBufferView<TPixelType3>(item3);
            processPixelsOnImagesHandler(firstView, secondView, thirdView);
        }
        finally
        {
            item3.Memory.Unlock();
            item2.Memory.Unlock();
            item.Memory.Unlock();
        }
    }

    public ImageFrame<T0> Clone()
    {
        // Uses the cache that ConfigurationHelper resolves for this image.
        return Clone(ConfigurationHelper.GetCache(this));
    }

    public ImageFrame<T0> Clone(ImageCache cache)
    {
        ThrowIfDisposed();
        // One clone per stored frame: an image with three frames yields a three-element array,
        // each frame cloned into the given cache.
        ImageSource4<T0>[] array = new ImageSource4<T0>[frames.Count()];
        for (int num = 0; num < array.Length; num++)
        {
            array[num] = frames[num].Clone(cache);
        }

        return new ImageFrame<T0>(cache, GetPalette().DeepClone(), array);
    }

    public override ImageFrame<TPixelType2> CloneAs<TPixelType2>(ImageCache cache)
    {
        ThrowIfDisposed();
        ImageSource4<TPixelType2>[] array = new ImageSource4<TPixelType2>[frames.Count()];
        for (int num = 0; num < array.Length; num++)
        {
            // Each frame is converted to TPixelType2 while being copied, and the palette is
            // deep-cloned just as in Clone.
            array[num] = frames[num].CloneAs<TPixelType2>(cache);
        }

        return new ImageFrame<TPixelType2>(cache, GetPalette().DeepClone(), array);
    }

    protected override void Dispose(bool disposing)
    {
        // Frame storage is released only on the disposing path; when disposing is false this
        // method frees nothing.
        if (disposing)
        {
            frames.Dispose();
        }
    }

    public override string ToString()
    {
        // Joins the pixel type name with the column count and row count.
        return ResourceStrings.ResolveString(1898414050) + typeof(T0).Name + ResourceStrings.ResolveString(1898413079) + GetColumnCount() + ResourceStrings.ResolveString(1898420862) + GetRowCount();
    }

    internal override void Accept(Handler handler)
    {
        ThrowIfDisposed();
        handler.Handle<T0>(this);
    }

    internal override Task AcceptAsync(AsyncHandler handler, CancellationToken cancellationToken)
    {
        ThrowIfDisposed();
        return handler.HandleAsync<T0>(this, cancellationToken);
    }

    internal void CopyPixelsFrom(ImageFrame<T0> source)
    {
        Guard2.RequireNotNull<ImageFrame<T0>>(source, ResourceStrings.ResolveString(1898413995));
        ThrowIfDisposed();
        PixelStorage<T0> sourcePixels = source.Pixels;
        // Iterates over this image's frame count and reads the source at the same index, so the
        // source needs at least as many frames.
        for (int num = 0; num < frames.Count(); num++)
        {
            frames[num].CopyPixelsFrom(sourcePixels[num]);
        }

        // After the pixels, the target is also taken from the source.
        SetTarget(TargetFactory.Create(source));
    }

    private static ColorSpace3 GetColorSpace(IEnumerable<ImageSource4<T0>> sourceFrames)
    {
        Guard2.RequireNotNull<IEnumerable<ImageSource4<T0>>>(sourceFrames, ResourceStrings.ResolveString(1898413761));
        // Only the first frame is consulted for the color space. An empty sequence throws
        // ArgumentException, and a null sequence fails the guard.
        ImageSource4<T0> val = sourceFrames.FirstOrDefault();
        if (val == null)
        {
            throw new ArgumentException(ResourceStrings.ResolveString(1898413814), ResourceStrings.ResolveString(1898413065));
        }

        return val.GetColorSpace();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void CheckBounds(int x, int y)
    {
        // The unsigned cast also rejects negatives: x = -1 becomes 4294967295, which is never
        // below the column count.
        if ((uint)x >= (uint)GetColumnCount())
        {
            ThrowOutOfRange(ResourceStrings.ResolveString(1898420862));
        }

        if ((uint)y >= (uint)GetRowCount())
        {
            ThrowOutOfRange(ResourceStrings.ResolveString(1898417577));
        }
    }

    /// <summary>
    /// Kept out of line so that the inlined bounds check stays small and the throw happens only on
    /// failure.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowOutOfRange(string paramName)
    {
        throw new ArgumentOutOfRangeException(paramName);
    }
}
