using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Save helpers for EncoderHost. Every overload ends in SaveFileWithEncoder,
/// SaveFileWithEncoderAsync, image.Save or image.SaveAsync. Where options is null, the encoder is
/// looked up in the registry of the image's own context, keyed by the format's GetInstance() value.
/// Which encoder runs therefore depends on what that context registered.
/// </summary>
internal static class ImageSaveExtensions {
    /// <param name="fileName">The file name.</param>
    public static void SaveFile(this EncoderHost image, string fileName) {
        // Null options select the encoder registered under DefaultFormat.
        SaveFileWithOptions(image, fileName, null);
    }

    /// <param name="fileName">The file name.</param>
    public static Task SaveFileAsync(this EncoderHost image, string fileName) {
        // default(CancellationToken) is CancellationToken.None, so this save cannot be cancelled.
        return SaveFileWithOptionsAsync(image, fileName, null, default(CancellationToken));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsyncDefault(this EncoderHost image, string fileName, CancellationToken cancellationToken) {
        // The caller's token is forwarded down to image.SaveAsync; options stay null, so the
        // registry default is used.
        return SaveFileWithOptionsAsync(image, fileName, null, cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    public static void SaveFileWithOptions(this EncoderHost image, string fileName, EncoderOptions options) {
        // Options passed in serve as the encoder itself; only null triggers the lookup. A lookup
        // that finds nothing hands null to SaveFileWithEncoder, whose encoder guard runs before
        // any file is created.
        SaveFileWithEncoder(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultFormat.GetInstance()));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileWithOptionsAsync(this EncoderHost image, string fileName, EncoderOptions options, CancellationToken cancellationToken) {
        // The registry lookup is an argument, so it runs synchronously when this method is called,
        // before the returned task exists.
        return SaveFileWithEncoderAsync(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultFormat.GetInstance()), cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    public static void SaveStream(this EncoderHost image, System.IO.Stream stream) {
        SaveStreamWithOptions(image, stream, null);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsync(this EncoderHost image, System.IO.Stream stream, CancellationToken cancellationToken) {
        return SaveStreamWithOptionsAsync(image, stream, null, cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    public static void SaveStreamWithOptions(this EncoderHost image, System.IO.Stream stream, EncoderOptions options) {
        // The stream is passed on as given. This overload checks neither null nor CanWrite and
        // never disposes the stream, so the caller keeps ownership of it.
        image.Save(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultFormat.GetInstance()));
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamWithOptionsAsync(this EncoderHost image, System.IO.Stream stream, EncoderOptions options, CancellationToken cancellationToken) {
        // The task from SaveAsync is returned without awaiting. Nothing here has to run after the
        // save, unlike the file variant, which must dispose its stream.
        return image.SaveAsync(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultFormat.GetInstance()), cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    public static void SaveFileAsJpeg(this EncoderHost image, string fileName) {
        // JPEG overloads take JpegEncoderOptions and fall back to the encoder registered under
        // DefaultProvider2. The same file, stream, sync and async shapes repeat for each format
        // below.
        SaveFileAsJpegWithOptions(image, fileName, null);
    }

    /// <param name="fileName">The file name.</param>
    public static Task SaveFileAsJpegAsync(this EncoderHost image, string fileName) {
        return SaveFileAsJpegWithOptionsAsync(image, fileName, null, default(CancellationToken));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsJpegDefaultAsync(this EncoderHost image, string fileName, CancellationToken cancellationToken) {
        // This overload takes a token but no options, so the registry default encoder is always
        // used.
        return SaveFileAsJpegWithOptionsAsync(image, fileName, null, cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    public static void SaveFileAsJpegWithOptions(this EncoderHost image, string fileName, JpegEncoderOptions options) {
        SaveFileWithEncoder(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultProvider2.GetInstance()));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsJpegWithOptionsAsync(this EncoderHost image, string fileName, JpegEncoderOptions options, CancellationToken cancellationToken) {
        return SaveFileWithEncoderAsync(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultProvider2.GetInstance()), cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    public static void SaveStreamAsJpeg(this EncoderHost image, System.IO.Stream stream) {
        SaveStreamAsJpegWithOptions(image, stream, null);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsJpegAsync(this EncoderHost image, System.IO.Stream stream, CancellationToken cancellationToken) {
        return SaveStreamAsJpegWithOptionsAsync(image, stream, null, cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    public static void SaveStreamAsJpegWithOptions(this EncoderHost image, System.IO.Stream stream, JpegEncoderOptions options) {
        image.Save(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultProvider2.GetInstance()));
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsJpegWithOptionsAsync(this EncoderHost image, System.IO.Stream stream, JpegEncoderOptions options, CancellationToken cancellationToken) {
        return image.SaveAsync(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultProvider2.GetInstance()), cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    public static void SaveFileAsPng(this EncoderHost image, string fileName) {
        // PNG overloads take ImageEncoder2 options and fall back to DefaultFunctionGroup.
        SaveFileAsPngWithOptions(image, fileName, null);
    }

    /// <param name="fileName">The file name.</param>
    public static Task SaveFileAsPngAsync(this EncoderHost image, string fileName) {
        return SaveFileAsPngWithOptionsAsync(image, fileName, null, default(CancellationToken));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsPngDefaultAsync(this EncoderHost image, string fileName, CancellationToken cancellationToken) {
        return SaveFileAsPngWithOptionsAsync(image, fileName, null, cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    public static void SaveFileAsPngWithOptions(this EncoderHost image, string fileName, ImageEncoder2 options) {
        SaveFileWithEncoder(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultFunctionGroup.GetInstance()));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsPngWithOptionsAsync(this EncoderHost image, string fileName, ImageEncoder2 options, CancellationToken cancellationToken) {
        return SaveFileWithEncoderAsync(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultFunctionGroup.GetInstance()), cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    public static void SaveStreamAsPng(this EncoderHost image, System.IO.Stream stream) {
        SaveStreamAsPngWithOptions(image, stream, null);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsPngAsync(this EncoderHost image, System.IO.Stream stream, CancellationToken cancellationToken) {
        return SaveStreamAsPngWithOptionsAsync(image, stream, null, cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    public static void SaveStreamAsPngWithOptions(this EncoderHost image, System.IO.Stream stream, ImageEncoder2 options) {
        image.Save(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultFunctionGroup.GetInstance()));
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsPngWithOptionsAsync(this EncoderHost image, System.IO.Stream stream, ImageEncoder2 options, CancellationToken cancellationToken) {
        return image.SaveAsync(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultFunctionGroup.GetInstance()), cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    public static void SaveFileAsBmp(this EncoderHost image, string fileName) {
        // BMP overloads take BmpEncoderOptions and fall back to BmpDefaults.
        SaveFileAsBmpWithOptions(image, fileName, null);
    }

    /// <param name="fileName">The file name.</param>
    public static Task SaveFileAsBmpAsync(this EncoderHost image, string fileName) {
        return SaveFileAsBmpWithOptionsAsync(image, fileName, null, default(CancellationToken));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsBmpDefaultAsync(this EncoderHost image, string fileName, CancellationToken cancellationToken) {
        return SaveFileAsBmpWithOptionsAsync(image, fileName, null, cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    public static void SaveFileAsBmpWithOptions(this EncoderHost image, string fileName, BmpEncoderOptions options) {
        SaveFileWithEncoder(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(BmpDefaults.GetInstance()));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsBmpWithOptionsAsync(this EncoderHost image, string fileName, BmpEncoderOptions options, CancellationToken cancellationToken) {
        return SaveFileWithEncoderAsync(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(BmpDefaults.GetInstance()), cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    public static void SaveStreamAsBmp(this EncoderHost image, System.IO.Stream stream) {
        SaveStreamAsBmpWithOptions(image, stream, null);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsBmpAsync(this EncoderHost image, System.IO.Stream stream, CancellationToken cancellationToken) {
        return SaveStreamAsBmpWithOptionsAsync(image, stream, null, cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    public static void SaveStreamAsBmpWithOptions(this EncoderHost image, System.IO.Stream stream, BmpEncoderOptions options) {
        image.Save(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(BmpDefaults.GetInstance()));
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsBmpWithOptionsAsync(this EncoderHost image, System.IO.Stream stream, BmpEncoderOptions options, CancellationToken cancellationToken) {
        return image.SaveAsync(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(BmpDefaults.GetInstance()), cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    public static void SaveFileAsGif(this EncoderHost image, string fileName) {
        // GIF overloads take ImageSaveOptions2 and fall back to GifDefaults.
        SaveFileAsGifWithOptions(image, fileName, null);
    }

    /// <param name="fileName">The file name.</param>
    public static Task SaveFileAsGifAsync(this EncoderHost image, string fileName) {
        return SaveFileAsGifWithOptionsAsync(image, fileName, null, default(CancellationToken));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsGifDefaultAsync(this EncoderHost image, string fileName, CancellationToken cancellationToken) {
        return SaveFileAsGifWithOptionsAsync(image, fileName, null, cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    public static void SaveFileAsGifWithOptions(this EncoderHost image, string fileName, ImageSaveOptions2 options) {
        SaveFileWithEncoder(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(GifDefaults.GetInstance()));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsGifWithOptionsAsync(this EncoderHost image, string fileName, ImageSaveOptions2 options, CancellationToken cancellationToken) {
        return SaveFileWithEncoderAsync(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(GifDefaults.GetInstance()), cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    public static void SaveStreamAsGif(this EncoderHost image, System.IO.Stream stream) {
        SaveStreamAsGifWithOptions(image, stream, null);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsGifAsync(this EncoderHost image, System.IO.Stream stream, CancellationToken cancellationToken) {
        return SaveStreamAsGifWithOptionsAsync(image, stream, null, cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    public static void SaveStreamAsGifWithOptions(this EncoderHost image, System.IO.Stream stream, ImageSaveOptions2 options) {
        image.Save(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(GifDefaults.GetInstance()));
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsGifWithOptionsAsync(this EncoderHost image, System.IO.Stream stream, ImageSaveOptions2 options, CancellationToken cancellationToken) {
        return image.SaveAsync(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(GifDefaults.GetInstance()), cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    public static void SaveFileAsTiff(this EncoderHost image, string fileName) {
        // TIFF overloads take TiffEncoderOptions and fall back to DefaultGroup.
        SaveFileAsTiffWithOptions(image, fileName, null);
    }

    /// <param name="fileName">The file name.</param>
    public static Task SaveFileAsTiffAsync(this EncoderHost image, string fileName) {
        return SaveFileAsTiffWithOptionsAsync(image, fileName, null, default(CancellationToken));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsTiffDefaultAsync(this EncoderHost image, string fileName, CancellationToken cancellationToken) {
        return SaveFileAsTiffWithOptionsAsync(image, fileName, null, cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    public static void SaveFileAsTiffWithOptions(this EncoderHost image, string fileName, TiffEncoderOptions options) {
        SaveFileWithEncoder(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultGroup.GetInstance()));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsTiffWithOptionsAsync(this EncoderHost image, string fileName, TiffEncoderOptions options, CancellationToken cancellationToken) {
        return SaveFileWithEncoderAsync(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultGroup.GetInstance()), cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    public static void SaveStreamAsTiff(this EncoderHost image, System.IO.Stream stream) {
        SaveStreamAsTiffWithOptions(image, stream, null);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsTiffAsync(this EncoderHost image, System.IO.Stream stream, CancellationToken cancellationToken) {
        return SaveStreamAsTiffWithOptionsAsync(image, stream, null, cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    public static void SaveStreamAsTiffWithOptions(this EncoderHost image, System.IO.Stream stream, TiffEncoderOptions options) {
        image.Save(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultGroup.GetInstance()));
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsTiffWithOptionsAsync(this EncoderHost image, System.IO.Stream stream, TiffEncoderOptions options, CancellationToken cancellationToken) {
        return image.SaveAsync(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(DefaultGroup.GetInstance()), cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    public static void SaveFileAsWebp(this EncoderHost image, string fileName) {
        // WebP overloads take ImageEncoder3 options and fall back to ServiceKeys.
        SaveFileAsWebpWithOptions(image, fileName, null);
    }

    /// <param name="fileName">The file name.</param>
    public static Task SaveFileAsWebpAsync(this EncoderHost image, string fileName) {
        return SaveFileAsWebpWithOptionsAsync(image, fileName, null, default(CancellationToken));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsWebpDefaultAsync(this EncoderHost image, string fileName, CancellationToken cancellationToken) {
        return SaveFileAsWebpWithOptionsAsync(image, fileName, null, cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    public static void SaveFileAsWebpWithOptions(this EncoderHost image, string fileName, ImageEncoder3 options) {
        SaveFileWithEncoder(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(ServiceKeys.GetInstance()));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsWebpWithOptionsAsync(this EncoderHost image, string fileName, ImageEncoder3 options, CancellationToken cancellationToken) {
        return SaveFileWithEncoderAsync(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(ServiceKeys.GetInstance()), cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    public static void SaveStreamAsWebp(this EncoderHost image, System.IO.Stream stream) {
        SaveStreamAsWebpWithOptions(image, stream, null);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsWebpAsync(this EncoderHost image, System.IO.Stream stream, CancellationToken cancellationToken) {
        return SaveStreamAsWebpWithOptionsAsync(image, stream, null, cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    public static void SaveStreamAsWebpWithOptions(this EncoderHost image, System.IO.Stream stream, ImageEncoder3 options) {
        image.Save(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(ServiceKeys.GetInstance()));
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsWebpWithOptionsAsync(this EncoderHost image, System.IO.Stream stream, ImageEncoder3 options, CancellationToken cancellationToken) {
        return image.SaveAsync(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(ServiceKeys.GetInstance()), cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    public static void SaveFileAsTga(this EncoderHost image, string fileName) {
        // TGA overloads take ImageSaveOptions and fall back to FormatProvider.
        SaveFileAsTgaWithOptions(image, fileName, null);
    }

    /// <param name="fileName">The file name.</param>
    public static Task SaveFileAsTgaAsync(this EncoderHost image, string fileName) {
        return SaveFileAsTgaWithOptionsAsync(image, fileName, null, default(CancellationToken));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsTgaDefaultAsync(this EncoderHost image, string fileName, CancellationToken cancellationToken) {
        return SaveFileAsTgaWithOptionsAsync(image, fileName, null, cancellationToken);
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    public static void SaveFileAsTgaWithOptions(this EncoderHost image, string fileName, ImageSaveOptions options) {
        SaveFileWithEncoder(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(FormatProvider.GetInstance()));
    }

    /// <param name="fileName">The file name.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveFileAsTgaWithOptionsAsync(this EncoderHost image, string fileName, ImageSaveOptions options, CancellationToken cancellationToken) {
        return SaveFileWithEncoderAsync(image, fileName, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(FormatProvider.GetInstance()), cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    public static void SaveStreamAsTga(this EncoderHost image, System.IO.Stream stream) {
        SaveStreamAsTgaWithOptions(image, stream, null);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsTgaAsync(this EncoderHost image, System.IO.Stream stream, CancellationToken cancellationToken) {
        return SaveStreamAsTgaWithOptionsAsync(image, stream, null, cancellationToken);
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    public static void SaveStreamAsTgaWithOptions(this EncoderHost image, System.IO.Stream stream, ImageSaveOptions options) {
        image.Save(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(FormatProvider.GetInstance()));
    }

    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="options">The options.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    public static Task SaveStreamAsTgaWithOptionsAsync(this EncoderHost image, System.IO.Stream stream, ImageSaveOptions options, CancellationToken cancellationToken) {
        return image.SaveAsync(stream, options ?? CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(FormatProvider.GetInstance()), cancellationToken);
    }

    /// <summary>
    /// Saves the document to the specified file.
    /// </summary>
    /// <param name="fileName">The file name.</param>
    /// <exception cref="ArgumentNullException" href="https://docs.microsoft.com/dotnet/api/System.ArgumentNullException"><paramref name="fileName" /> is <c>null</c>.</exception>
    /// <exception cref="NotSupportedException" href="https://docs.microsoft.com/dotnet/api/System.NotSupportedException">Document cannot be saved because no format that supports it was found.</exception>
    public static void SaveFileByExtension(this EncoderHost image, string fileName) {
        // The encoder is chosen from the file name's extension. Because GetWriterForExtension is
        // evaluated as an argument, a null file name reaches it before the null guard in
        // SaveFileWithEncoder.
        SaveFileWithEncoder(image, fileName, CodecExtensions.GetWriterForExtension(image, fileName));
    }

    /// <summary>
    /// Saves the document to the specified file.
    /// </summary>
    /// <param name="fileName">The file name.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    /// <exception cref="ArgumentNullException" href="https://docs.microsoft.com/dotnet/api/System.ArgumentNullException"><paramref name="fileName" /> is <c>null</c>.</exception>
    /// <exception cref="NotSupportedException" href="https://docs.microsoft.com/dotnet/api/System.NotSupportedException">Document cannot be saved because no format that supports it was found.</exception>
    public static Task SaveFileByExtensionAsync(this EncoderHost image, string fileName, CancellationToken cancellationToken) {
        // The extension lookup happens at the call, before the returned task exists, so its
        // exceptions are thrown directly.
        return SaveFileWithEncoderAsync(image, fileName, CodecExtensions.GetWriterForExtension(image, fileName), cancellationToken);
    }

    /// <summary>
    /// Saves the document to the specified file in the specified format.
    /// </summary>
    /// <param name="fileName">The file name.</param>
    /// <param name="encoder">The file format.</param>
    /// <exception cref="ArgumentNullException" href="https://docs.microsoft.com/dotnet/api/System.ArgumentNullException"><paramref name="fileName" /> is <c>null</c>.</exception>
    public static void SaveFileWithEncoder(this EncoderHost image, string fileName, Encoder encoder) {
        // Both arguments are checked before CreateFile, so a null name or encoder never opens a
        // file.
        Guard.NotNull(fileName, StringTable.GetLabel(-535606908));
        Guard.NotNull(encoder, StringTable.GetLabel(-535590382));
        // The using disposes the file stream both on success and when Save throws.
        using (System.IO.Stream stream = CodecExtensions.GetContext(image).GetFileSystem().CreateFile(fileName)) {
            image.Save(stream, encoder);
        }
    }

    /// <summary>
    /// Saves the document to the specified file in the specified format, using the specified save options.
    /// </summary>
    /// <param name="fileName">The file name.</param>
    /// <param name="encoder">The file format.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    /// <exception cref="ArgumentNullException" href="https://docs.microsoft.com/dotnet/api/System.ArgumentNullException"><paramref name="fileName" /> is <c>null</c>.</exception>
    public static async Task SaveFileWithEncoderAsync(this EncoderHost image, string fileName, Encoder encoder, CancellationToken cancellationToken) {
        // Because this method is async, these guard failures and any error from CreateFile are
        // reported through the returned task rather than thrown at the call.
        Guard.NotNull(fileName, StringTable.GetLabel(-535606908));
        Guard.NotNull(encoder, StringTable.GetLabel(-535590382));
        using (System.IO.Stream stream = CodecExtensions.GetContext(image).GetFileSystem().CreateFile(fileName)) {
#pragma warning disable CA2007
            // Awaited inside the using so the file stream is disposed only after SaveAsync
            // finishes; returning the task directly would close the file mid-save.
            // ConfigureAwait(false) lets the continuation, including the dispose, run without the
            // caller's synchronization context.
            await image.SaveAsync(stream, encoder, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
#pragma warning restore CA2007
        }
    }

    /// <summary>
    /// Saves the document to the specified System.IO.Stream in the specified format.
    /// </summary>
    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="format">The file format.</param>
    /// <exception cref="ArgumentNullException" href="https://docs.microsoft.com/dotnet/api/System.ArgumentNullException"><paramref name="stream" /> is <c>null</c>.</exception>
    /// <exception cref="NotSupportedException" href="https://docs.microsoft.com/dotnet/api/System.NotSupportedException"><paramref name="stream" /> does not support writing.</exception>
    /// <exception cref="NotSupportedException" href="https://docs.microsoft.com/dotnet/api/System.NotSupportedException">Document cannot be saved in the specified format.</exception>
    public static void SaveStreamWithConfig(this EncoderHost image, System.IO.Stream stream, IStringList format) {
        // Checks run in this order: stream null, format null, stream writable, then encoder
        // lookup. Nothing is written until all of them pass.
        Guard.NotNull(stream, StringTable.GetLabel(-535606754));
        Guard.NotNull(format, StringTable.GetLabel(-535590226));
        if (!stream.CanWrite) {
            throw new System.NotSupportedException(StringTable.GetLabel(-535580454));
        }
        // The lookup uses the format object itself; null means this context has no encoder
        // registered for it.
        Encoder save = CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(format);
        if (save == null) {
            // The message lists every registered encoder. Each entry passes its key's label, the
            // encoder's runtime type name and Environment.NewLine to a format string. With nothing
            // registered, the message holds only the header line.
            System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetLabel(-535580420)).AppendLine();
            foreach (var keyValue in CodecExtensions.GetContext(image).GetEncoderRegistry().Encoders) {
                builder.AppendFormat(StringTable.GetLabel(-535614245), keyValue.Key.GetLabel(), keyValue.Value.GetType().Name, System.Environment.NewLine);
            }
            throw new System.NotSupportedException(builder.ToString());
        }
        image.Save(stream, save);
    }

    /// <summary>
    /// Saves the document to the specified System.IO.Stream in the specified format, using the specified save options.
    /// </summary>
    /// <param name="stream">The stream into which the document will be saved.</param>
    /// <param name="format">The file format.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    /// <exception cref="ArgumentNullException" href="https://docs.microsoft.com/dotnet/api/System.ArgumentNullException"><paramref name="stream" /> is <c>null</c>.</exception>
    /// <exception cref="NotSupportedException" href="https://docs.microsoft.com/dotnet/api/System.NotSupportedException"><paramref name="stream" /> does not support writing.</exception>
    /// <exception cref="NotSupportedException" href="https://docs.microsoft.com/dotnet/api/System.NotSupportedException">Document cannot be saved in the specified format.</exception>
    public static Task SaveStreamWithConfigAsync(this EncoderHost image, System.IO.Stream stream, IStringList format, CancellationToken cancellationToken) {
        // This method is not async, so the guards, the CanWrite check and the missing-encoder
        // error throw at the call itself, before any task exists; only failures inside SaveAsync
        // come through the returned task.
        Guard.NotNull(stream, StringTable.GetLabel(-535606754));
        Guard.NotNull(format, StringTable.GetLabel(-535590226));
        if (!stream.CanWrite) {
            throw new System.NotSupportedException(StringTable.GetLabel(-535580454));
        }
        Encoder save = CodecExtensions.GetContext(image).GetEncoderRegistry().FindEncoder(format);
        if (save == null) {
            System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetLabel(-535580420)).AppendLine();
            foreach (var keyValue in CodecExtensions.GetContext(image).GetEncoderRegistry().Encoders) {
                builder.AppendFormat(StringTable.GetLabel(-535614245), keyValue.Key.GetLabel(), keyValue.Value.GetType().Name, System.Environment.NewLine);
            }
            throw new System.NotSupportedException(builder.ToString());
        }
        return image.SaveAsync(stream, save, cancellationToken);
    }

    /// <summary>
    /// Converts the document to a base-64 string in the specified format.
    /// </summary>
    public static string ToDataUri(this EncoderHost image, IStringList format) {
        // Checked here so a null format fails before the MemoryStream is allocated.
        Guard.NotNull(format, StringTable.GetLabel(-535590226));
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream()) {
            SaveStreamWithConfig(image, memoryStream, format);
            // A MemoryStream made with the parameterless constructor exposes its buffer, so
            // TryGetBuffer succeeds without copying the bytes. The array is usually longer than
            // the data written, which is why only Length bytes are encoded below.
            memoryStream.TryGetBuffer(out var buffer);
            // Only Length bytes from offset 0 are encoded: 10 written bytes in a 256-byte buffer
            // give a 16-character base-64 payload. The format's title sits between two fixed
            // labels ahead of the payload.
            return StringTable.GetLabel(-535580640) + format.GetTitle() + StringTable.GetLabel(-535580580) + System.Convert.ToBase64String(buffer.Array, 0, (int) memoryStream.Length);
        }
    }

    /// <summary>
    /// Returns a clone(copy) of the drawing.
    /// </summary>
    /// <param name="width">The new width of the image.</param>
    /// <param name="height">The new height of the image.</param>
    internal static EncoderHost ResizeImage(this EncoderHost image, int? width, int? height) {
        // A null width or height keeps that side of the processed frame: 100 by null on a 640 by
        // 480 frame gives 100 by 480, with no aspect-ratio scaling.
        ResizeProcessor processing = new ResizeProcessor(width, height);
        CodecExtensions.Register(image, processing);
        // GetResult returns whatever Process stored during Register; it stays null if Process
        // never ran.
        return processing.GetResult();
    }

    /// <summary>
    /// Returns a clone(copy) of the drawing with the specified mask.
    /// </summary>
    /// <param name="mask">The drawing mask.</param>
    internal static EncoderHost ApplyProcessor(this EncoderHost image, EncoderHost mask) {
        ProcessedImageHolder processing = new ProcessedImageHolder(image, mask);
        // The processor is registered on the mask, not on the source image.
        CodecExtensions.Register(mask, processing);
        return processing.GetResult();
    }

    /// <summary>
    /// Gets the pixel buffer of the image frame.
    /// </summary>
    internal static PixelBuffer2<TPixel> GetPixelBuffer<TPixel>(this ImageFrame<TPixel> frame) where TPixel : unmanaged, IPixel<TPixel> {
        return frame.PixelSource.Memory.Buffer;
    }

    private sealed class ProcessedImageHolder : Part {
        private readonly EncoderHost source;
        private readonly EncoderHost mask;
        private EncoderHost result;
        public ProcessedImageHolder(EncoderHost source, EncoderHost mask) {
            this.source = source;
            this.mask = mask;
        }
        public EncoderHost GetResult() => result;
        private void SetResult(EncoderHost value)=>result=value;
    }

    private sealed class ResizeProcessor : Part {
        private readonly int? width;
        private readonly int? height;
        private EncoderHost result;
        public ResizeProcessor(int? width = null, int? height = null) {
            this.width = width;
            this.height = height;
        }
        public EncoderHost GetResult() => result;
        private void SetResult(EncoderHost value)=>result=value;
        /// <summary>
        /// Each call replaces the stored result, so after several frames only the last one's result
        /// remains.
        /// </summary>
        public void Process<TPixel>(ImageFrame<TPixel> image) where TPixel : unmanaged, IPixel<TPixel> {
            SetResult(new ImageFrame<TPixel>(width ?? image.GetWidth(), height ?? image.GetHeight()));
        }
    }
}
