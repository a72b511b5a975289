using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GemBox.Pdf.Content;

#nullable disable annotations

namespace GemBox.Pdf.Html
{
    /// <summary>
    /// Enables conversion options.
    /// </summary>
    public class ConversionOptions
    {
        private ChromeMode? chromeMode;

        /// <summary>
        /// Represents the character encoding used in HTML or CSS when reading from a stream.
        /// </summary>
        /// <value>The default value is <see cref="P:System.Text.Encoding.UTF8" />.</value>
        public Encoding Encoding { get; set; } = Encoding.UTF8;

        /// <summary>
        /// Gets or sets the base address for resolving relative URIs when converting HTML. For example, the base address URI can be https://mycompany.com/styles/.
        /// </summary>
        /// <value>The default value is <see langword="null" />.</value>
        public string BaseAddress { get; set; }

        /// <summary>
        /// Specifies the CSS media type used for conversion of HTML.
        /// </summary>
        /// <value>The default value is <see cref="F:GemBox.Pdf.Html.CssMediaType.Screen" />.</value>
        public CssMediaType CssMediaType { get; set; }

        /// <summary>
        /// Gets or sets the size of the page when converting HTML.
        /// </summary>
        /// <value>The default value is 595 x 842 (A4).</value>
        public PdfSize PageSize { get; set; } = new PdfSize(595, 842);

        /// <summary>
        /// Gets or sets the page orientation when converting HTML.
        /// </summary>
        /// <value>The default value is <see cref="F:GemBox.Pdf.Html.PrintPageOrientation.Portrait" />.</value>
        public PrintPageOrientation PageOrientation { get; set; } = PrintPageOrientation.Portrait;

        /// <summary>
        /// Gets or sets the page margins when converting HTML.
        /// </summary>
        /// <value>The default values of the left, top, right and bottom margins are 36.</value>
        public PdfPadding PageMargins { get; set; } = new PdfPadding(36, 36, 36, 36);

        /// <summary>
        /// Gets or sets a value indicating whether to disable the <see href="https://chromium.googlesource.com/chromium/src/+/refs/heads/main/sandbox/linux/">Chrome sandbox</see>.
        /// </summary>
        /// <value>The default value is <see langword="false" />.</value>
        /// <remarks>This option is useful when running inside a Linux container that doesn't support the Chrome sandbox.</remarks>
        public bool DisableChromeSandbox { get; set; }

        /// <summary>
        /// Gets or sets the fully-qualified pathname (absolute file path) of the directory containing the Google Chrome browser.
        /// </summary>
        /// <value>The default value is <see langword="null" />.</value>
        public string ChromeDirectoryPath { get; set; }

        /// <summary>
        /// Occurs when a web page or its referenced resource such as a stylesheet or an image is being loaded for writing the output PDF.
        /// </summary>
        public event EventHandler<ResourceLoadingEventArgs> ResourceLoading;

        /// <summary>
        /// Returns a new instance of the <see cref="T:GemBox.Pdf.Html.ConversionOptions" /> class to use as a default options.
        /// </summary>
        internal static ConversionOptions Default => new ConversionOptions();

        /// <summary>
        /// Lets the converter skip per-resource interception when no handler is attached.
        /// </summary>
        internal bool HasResourceLoadingHandlers()
        {
            return ResourceLoading != null;
        }

        internal void RaiseResourceLoading(ResourceLoadingEventArgs eventArgs)
        {
            // Handlers run on whatever thread raises the event and may change the event arguments'
            // Uri, Data or Cancel before loading continues.
            ResourceLoading?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Null means no mode has been chosen on these options.
        /// </summary>
        internal ChromeMode? GetChromeMode()
        {
            return chromeMode;
        }

        internal void SetChromeMode(ChromeMode? value)
        {
            chromeMode = value;
        }
    }

    /// <summary>
    /// Provides methods for converting HTML to PDF using Google Chrome browser.
    /// </summary>
    public static class HtmlConverter
    {
        /// <summary>
        /// Gets or sets the <see cref="T:System.IO.TextWriter" /> where diagnostic information about the conversion is written.
        /// </summary>
        public static TextWriter LogOutput { get; set; }

        /// <summary>
        /// Asynchronously converts to PDF a web page located at the specified URL using default <see cref="T:GemBox.Pdf.Html.ConversionOptions" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertUrlToPdfAsync(string url)
        {
            return ConvertUrlToPdfAsync(url, CancellationToken.None);
        }

        /// <summary>
        /// Asynchronously converts to PDF a web page located at the specified URL using specified <see cref="T:GemBox.Pdf.Html.ConversionOptions" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertUrlToPdfAsync(string url, ConversionOptions conversionOptions)
        {
            return ConvertUrlToPdfAsync(url, conversionOptions, CancellationToken.None);
        }

        /// <summary>
        /// Asynchronously converts to PDF a web page located at the specified URL with default <see cref="T:GemBox.Pdf.Html.ConversionOptions" />, using specified <see cref="T:System.Threading.CancellationToken" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertUrlToPdfAsync(string url, CancellationToken cancellationToken)
        {
            return ConvertUrlToPdfAsync(url, new ConversionOptions(), cancellationToken);
        }

        /// <summary>
        /// Asynchronously converts to PDF a web page located at the specified URL using specified <see cref="T:GemBox.Pdf.Html.ConversionOptions" />, using specified <see cref="T:System.Threading.CancellationToken" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertUrlToPdfAsync(string url, ConversionOptions conversionOptions, CancellationToken cancellationToken)
        {
            // Only absolute URIs are accepted, so a relative address such as "page.html" fails
            // here rather than being resolved against the working directory or BaseAddress.
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
                throw new InvalidOperationException($"{StringTable.lt(-805872420)}{StringTable.lt(-805872600)}{StringTable.lt(-805872590)}{url}{StringTable.lt(-805872627)}");
            // File URIs are rejected so that local pages go through ConvertFileToPdfAsync, which
            // checks the path before conversion.
            if (uri.IsFile)
                throw new InvalidOperationException($"{StringTable.lt(-805872420)}{StringTable.lt(-805872600)}{StringTable.lt(-805872590)}{url}{StringTable.lt(-805872544)}{StringTable.lt(-805872520)}{StringTable.lt(-805872548)}");
            return ConvertSourceAsync(new UrlSource(url), conversionOptions, cancellationToken);
        }

        /// <summary>
        /// Asynchronously converts to PDF a web page located at the specified file <paramref name="path" /> using default <see cref="T:GemBox.Pdf.Html.ConversionOptions" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertFileToPdfAsync(string path)
        {
            return ConvertFileToPdfAsync(path, CancellationToken.None);
        }

        /// <summary>
        /// Asynchronously converts to PDF a web page located at the specified file <paramref name="path" /> using specified <see cref="T:GemBox.Pdf.Html.ConversionOptions" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertFileToPdfAsync(string path, ConversionOptions conversionOptions)
        {
            return ConvertFileToPdfAsync(path, conversionOptions, CancellationToken.None);
        }

        /// <summary>
        /// Asynchronously converts to PDF a web page located at the specified file <paramref name="path" /> with default <see cref="T:GemBox.Pdf.Html.ConversionOptions" />, using specified <see cref="T:System.Threading.CancellationToken" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertFileToPdfAsync(string path, CancellationToken cancellationToken)
        {
            return ConvertFileToPdfAsync(path, new ConversionOptions(), cancellationToken);
        }

        /// <summary>
        /// Asynchronously converts to PDF a web page located at the specified file <paramref name="path" /> using specified <see cref="T:GemBox.Pdf.Html.ConversionOptions" />, using specified <see cref="T:System.Threading.CancellationToken" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertFileToPdfAsync(string path, ConversionOptions conversionOptions, CancellationToken cancellationToken)
        {
            // The path is made absolute before the existence check, so a relative path resolves
            // against the current working directory and the exception reports the full path.
            var absolutePath = Path.GetFullPath(path);
            if (!File.Exists(absolutePath))
                throw new FileNotFoundException(StringTable.lt(-805872725) + absolutePath + StringTable.lt(-805872712));
            // The absolute file path, not a file URI, is passed on as the location of the
            // UrlSource.
            return ConvertSourceAsync(new UrlSource(absolutePath), conversionOptions, cancellationToken);
        }

        /// <summary>
        /// Asynchronously converts to PDF a string with specified HTML content using default <see cref="T:GemBox.Pdf.Html.ConversionOptions" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertHtmlToPdfAsync(string html)
        {
            return ConvertHtmlToPdfAsync(html, CancellationToken.None);
        }

        /// <summary>
        /// Asynchronously converts to PDF a string with specified HTML content using specified <see cref="T:GemBox.Pdf.Html.ConversionOptions" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertHtmlToPdfAsync(string html, ConversionOptions conversionOptions)
        {
            return ConvertHtmlToPdfAsync(html, conversionOptions, CancellationToken.None);
        }

        /// <summary>
        /// Asynchronously converts to PDF a string with specified HTML content using default <see cref="T:GemBox.Pdf.Html.ConversionOptions" />, using specified <see cref="T:System.Threading.CancellationToken" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertHtmlToPdfAsync(string html, CancellationToken cancellationToken)
        {
            return ConvertHtmlToPdfAsync(html, new ConversionOptions(), cancellationToken);
        }

        /// <summary>
        /// Asynchronously converts to PDF a string with specified HTML content using specified <see cref="T:GemBox.Pdf.Html.ConversionOptions" />, using specified <see cref="T:System.Threading.CancellationToken" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertHtmlToPdfAsync(string html, ConversionOptions conversionOptions, CancellationToken cancellationToken)
        {
            // Text that parses as an absolute URI is refused rather than rendered as literal
            // markup, so a URL passed by mistake fails loudly instead of yielding a PDF of the
            // address text.
            if (Uri.TryCreate(html, UriKind.Absolute, out var result))
            {
                // File URIs get their own message, separate from other absolute URIs.
                if (result.IsFile)
                    throw new InvalidOperationException($"{StringTable.lt(-805872420)}{StringTable.lt(-805872757)}{StringTable.lt(-805872590)}{html}{StringTable.lt(-805872544)}{StringTable.lt(-805872520)}{StringTable.lt(-805872548)}");
                throw new InvalidOperationException($"{StringTable.lt(-805872420)}{StringTable.lt(-805872757)}{StringTable.lt(-805872590)}{html}{StringTable.lt(-805872738)}{StringTable.lt(-805872651)}{StringTable.lt(-805872548)}");
            }
            return ConvertSourceAsync(new HtmlStringSource(html), conversionOptions, cancellationToken);
        }

        /// <summary>
        /// Asynchronously converts to PDF a stream, containing HTML content using default <see cref="T:GemBox.Pdf.Html.ConversionOptions" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertToPdfAsync(Stream stream)
        {
            return ConvertToPdfAsync(stream, CancellationToken.None);
        }

        /// <summary>
        /// Asynchronously converts to PDF a stream, containing HTML content using specified <see cref="T:GemBox.Pdf.Html.ConversionOptions" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertToPdfAsync(Stream stream, ConversionOptions conversionOptions)
        {
            return ConvertToPdfAsync(stream, conversionOptions, CancellationToken.None);
        }

        /// <summary>
        /// Asynchronously converts to PDF a stream, containing HTML content using default <see cref="T:GemBox.Pdf.Html.ConversionOptions" />, using specified <see cref="T:System.Threading.CancellationToken" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertToPdfAsync(Stream stream, CancellationToken cancellationToken)
        {
            return ConvertToPdfAsync(stream, new ConversionOptions(), cancellationToken);
        }

        /// <summary>
        /// Asynchronously converts to PDF a stream, containing HTML content using specified <see cref="T:GemBox.Pdf.Html.ConversionOptions" />, using specified <see cref="T:System.Threading.CancellationToken" />.
        /// </summary>
        /// <returns>A task that represents the asynchronous conversion operation.</returns>
        public static Task<PdfDocument> ConvertToPdfAsync(Stream stream, ConversionOptions conversionOptions, CancellationToken cancellationToken)
        {
            // Disposing the reader also disposes the caller's stream, and the whole stream is read
            // into memory before conversion starts.
            using (var streamReader = new StreamReader(stream, conversionOptions.Encoding))
                return ConvertHtmlToPdfAsync(streamReader.ReadToEnd(), conversionOptions, cancellationToken);
        }

        /// <summary>
        /// Ensures that the required dependencies are prepared.
        /// </summary>
        /// <returns>A task that represents the asynchronous install operation.</returns>
        public static Task EnsureDependenciesAsync()
        {
            return EnsureDependenciesAsync(CancellationToken.None);
        }

        /// <summary>
        /// Ensures that the required dependencies are prepared.
        /// </summary>
        /// <returns>A task that represents the asynchronous install operation.</returns>
        public static async Task EnsureDependenciesAsync(CancellationToken cancellationToken)
        {
            // Dependencies are prepared only on Unix-like platforms; elsewhere this completes
            // without doing anything.
            if (ChromeSetup.IsUnixPlatform())
            {
                // Setup logging goes to the static LogOutput value as read at this moment.
                var setup = new ChromeSetup(new Logger(LogOutput));
                await setup.PrepareAsync(cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The work is wrapped in a local async function, so any exception from creating the
        /// converter or from loading the result surfaces through the returned task instead of being
        /// thrown synchronously.
        /// </summary>
        internal static Task<PdfDocument> ConvertSourceAsync(ContentSource source, ConversionOptions conversionOptions, CancellationToken cancellationToken)
        {
            return Convert();

            async Task<PdfDocument> Convert()
            {
                // The converter is disposed only after its output has been loaded into a
                // PdfDocument, so whatever it returns stays valid while PdfDocument.Load reads it.
                using (var converter = new ChromeHtmlConverter(conversionOptions, LogOutput))
                    return PdfDocument.Load(await converter.ConvertAsync(source, cancellationToken).ConfigureAwait(false));
            }
        }
    }
}
