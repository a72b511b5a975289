/// <summary>
/// Keeps an encoded image read fully from a stream at construction, two labels and a flag that
/// starts set, and decodes the bytes into a WPF bitmap on the first GetImageSource call, storing
/// the result in imageSource. Width and Height are not supported and always throw.
/// </summary>
internal sealed class CachedImage : MeasuredDisposable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] imageData;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string firstLabel;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string secondLabel;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool flagged;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<object> imageSource;

    public CachedImage(System.IO.Stream stream, string firstLabel, string secondLabel)
    {
        // The stream is consumed here, so everything later works only on the copied bytes.
        imageData = StreamExtensions3.ReadAllBytes(stream);
        this.firstLabel = firstLabel;
        this.secondLabel = secondLabel;
        SetFlagged(true);
    }

    public byte[] GetImageData()
    {
        return imageData;
    }

    public string GetFirstLabel()
    {
        return firstLabel;
    }

    public string GetSecondLabel()
    {
        return secondLabel;
    }

    public bool IsFlagged()
    {
        return flagged;
    }

    public void SetFlagged(bool value)
    {
        flagged = value;
    }

    public override double Width()
    {
        throw new System.NotSupportedException();
    }

    public override double Height()
    {
        throw new System.NotSupportedException();
    }

    public System.Windows.Media.ImageSource GetImageSource()
    {
        if (imageSource.ixw())
        {
            return (System.Windows.Media.Imaging.BitmapSource)imageSource.ixx();
        }

        // Decoding happens only when the cache holds no value; a decoding failure comes back from
        // CreateBitmap as null.
        System.Windows.Media.Imaging.BitmapSource source = CreateBitmap(GetImageData());
        imageSource = source;
        return source;
    }

    private static System.Windows.Media.Imaging.BitmapSource CreateBitmap(byte[] data)
    {
        try
        {
            System.Windows.Media.Imaging.BitmapSource bitmap;
            System.IO.MemoryStream stream = new System.IO.MemoryStream(data);

            try
            {
                // BitmapCacheOption.OnLoad reads all pixels during creation, which is why the
                // memory stream can be disposed right after; IgnoreImageCache forces a fresh
                // decode.
                bitmap = new System.Windows.Media.Imaging.CachedBitmap(System.Windows.Media.Imaging.BitmapFrame.Create(stream), System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat | System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreImageCache, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
            }
            finally
            {
                stream.Dispose();
            }

            // Freezing makes the bitmap immutable so that threads other than the creating one can
            // use it.
            bitmap.Freeze();
            return bitmap;
        }
        catch
        {
            // Any exception during decoding, such as unreadable or unsupported image data, yields
            // null instead of propagating.
            return null;
        }
    }
}
