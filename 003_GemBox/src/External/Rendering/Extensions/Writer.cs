/*
 * Turns a paginated document supplied by a subclass into PDF, XPS, raster images or a print job.
 * Subclasses provide a PDF document and a Paginator, and the instance save and print methods each
 * call the matching factory method and pass the result to the output API. Image export renders a
 * page's Visual into a RenderTargetBitmap at the requested DPI (300 when NaN). It then scales the
 * bitmap to the requested pixel size, converting between pixels and 96-DPI device-independent
 * units. PDF export applies optional passwords and permissions, and generates a random owner
 * password when one is needed.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using System.Windows.Media.Imaging;
using ExternalPdf = External.Pdf;
using System.Printing;

namespace External.Rendering.Extensions
{
    /// <summary>
    /// Subclasses supply the PDF document and the paginator, and may override IsFullScreen and
    /// WriteXpsDocumentProperties to change full-screen mode and XPS metadata.
    /// </summary>
    internal abstract class Writer
    {
        /// <summary>
        /// Used whenever the caller passes NaN for dpiX or dpiY.
        /// </summary>
        const double c_defaultRenderDpi = 300;
        /// <summary>
        /// WPF page sizes are in 1/96-inch units, so every pixel/DIP conversion here divides or
        /// multiplies by this value.
        /// </summary>
        const double c_deviceIndependentDpi = 96;

        protected abstract ExternalPdf.PdfDocument CreatePdfDocument(ExternalPdf.DigitalSignatures.PdfDigitalSignatureSettings pdfDigitalSignatureSettings);
        /// <summary>
        /// forPrinting is true only from Print; every save path passes false.
        /// </summary>
        protected abstract Paginator CreatePaginator(bool forPrinting);

        protected Writer()
        {

        }

        /// <summary>
        /// With the default null passwords and PermitAll, SetPdfSecuritySettings returns early and
        /// no security settings are written.
        /// </summary>
        public void SaveToPdf(Stream stream, string userPassword = null, string ownerPassword = null, External.Pdf.Security.PdfUserAccessPermission permission = External.Pdf.Security.PdfUserAccessPermission.PermitAll, External.Pdf.DigitalSignatures.PdfDigitalSignatureSettings pdfDigitalSignatureSettings = null)
        {
            var document = this.CreatePdfDocument(pdfDigitalSignatureSettings);
            
            if (this.IsFullScreen)
                document.PageMode = External.Pdf.PdfPageMode.FullScreen;

            SetPdfSecuritySettings(document, userPassword, ownerPassword, permission);
            document.Save(stream, false);
        }

        public void SaveToXps(Stream stream)
        {
            // The XPS package is written into the caller's stream; package and document are closed
            // only after all pages are written by the inner call.
            using (Package package = Package.Open(stream, FileMode.OpenOrCreate))
            using (XpsDocument document = new XpsDocument(package))
            {
                // Core properties are filled before the pages are written; the base implementation
                // leaves them untouched.
                this.WriteXpsDocumentProperties(document.CoreDocumentProperties);
                XpsDocument.CreateXpsDocumentWriter(document).Write(this.CreatePaginator(false));
            }
        }

        public BitmapSource SaveToImage(int pageIndex, double outputWidth, double outputHeight, double dpiX, double dpiY)
        {
            // The page is disposed after rendering; a page index with no page makes GetImage
            // throw.
            using (var documentPage = this.CreatePaginator(false).GetPage(pageIndex))
                return GetImage(documentPage, outputWidth, outputHeight, dpiX, dpiY, pageIndex);
        }

        /// <summary>
        /// Used for the first requested page, where a missing page is an error; later frames in
        /// multi-frame export stop instead.
        /// </summary>
        static BitmapSource GetImage(DocumentPage documentPage, double outputWidth, double outputHeight, double dpiX, double dpiY, int pageIndex)
        {
            if (documentPage == DocumentPage.Missing)
                throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Document page at index {0} is not available.", pageIndex));

            return GetImageInternal(documentPage, outputWidth, outputHeight, dpiX, dpiY);
        }

        static BitmapSource GetImageInternal(DocumentPage documentPage, double outputWidth, double outputHeight, double dpiX, double dpiY)
        {
            bool isDpiSetX = false;
            bool isDpiSetY = false;

            // NaN means no DPI was requested; the flags record whether the caller chose one, which
            // decides below whether the raw bitmap can be returned.
            if (double.IsNaN(dpiX))
                dpiX = c_defaultRenderDpi;
            else
                isDpiSetX = true;

            if (double.IsNaN(dpiY))
                dpiY = c_defaultRenderDpi;
            else
                isDpiSetY = true;

            var pageSize = documentPage.Size;

            // Pixel size comes from the DIP page size, e.g. a 816 DIP wide page at 300 DPI gives
            // 300/96*816 = 2550 pixels.
            var renderBitmap = new RenderTargetBitmap(
                ToPixel(pageSize.Width, dpiX),
                ToPixel(pageSize.Height, dpiY),
                dpiX, dpiY, PixelFormats.Default);

            renderBitmap.Render(documentPage.Visual);

            var resultSize = GetImageSize(pageSize, outputWidth, outputHeight, dpiX, dpiY);

            // The raw bitmap is returned only when some DPI was given and no output size changes
            // the page size; with both DPIs NaN a ScaleTransform is wrapped even at scale 1.
            if ((isDpiSetX || isDpiSetY) && resultSize == pageSize)
                return renderBitmap;
            else
                return new TransformedBitmap(renderBitmap, new ScaleTransform(resultSize.Width / pageSize.Width, resultSize.Height / pageSize.Height));
        }

        /// <summary>
        /// Encodes pages pageIndex to pageIndex+frames-1; a missing first page throws, while a
        /// missing later page ends the loop.
        /// </summary>
        public void SaveToImage(int pageIndex, int frames, double outputWidth, double outputHeight, double dpiX, double dpiY, BitmapEncoder bitmapEncoder, Stream stream)
        {
            var paginator = this.CreatePaginator(false);

            bitmapEncoder.Frames.Add(BitmapFrame.Create(GetImage(paginator.GetPage(pageIndex), outputWidth, outputHeight, dpiX, dpiY, pageIndex)));

            // Single-frame codecs get only the first page whatever frames is.
            if (bitmapEncoder.CodecInfo.SupportsMultipleFrames)
                for (int i = 1; i < frames; i++)
                {
                    using (var documentPage = paginator.GetPage(pageIndex + i))
                    {
                        if (documentPage == DocumentPage.Missing)
                            break;

                        bitmapEncoder.Frames.Add(BitmapFrame.Create(GetImageInternal(documentPage, outputWidth, outputHeight, dpiX, dpiY)));
                    }
                }

            bitmapEncoder.Save(stream);
        }

        public void Print(string description, PrintTicket printTicket)
        {
            var paginator = this.CreatePaginator(true);
            DocumentPrinter.Print(paginator, description, printTicket);
        }

        /// <summary>
        /// Does nothing when no password and no restriction is requested; otherwise it needs an
        /// owner password different from the user password.
        /// </summary>
        public static void SetPdfSecuritySettings(ExternalPdf.PdfDocument document, string userPassword, string ownerPassword, ExternalPdf.Security.PdfUserAccessPermission permission)
        {
            if (string.IsNullOrEmpty(userPassword) && string.IsNullOrEmpty(ownerPassword) && permission == ExternalPdf.Security.PdfUserAccessPermission.PermitAll)
                return;

            // Equal non-null passwords are rejected rather than replaced; a null owner password
            // falls through to the generator below.
            if (ownerPassword == userPassword && ownerPassword != null)
                throw new InvalidOperationException("Owner password cannot be the same as user password.");

            // Repeats until the owner password is non-empty and differs from the user password, so
            // a random value matching the user password is drawn again.
            while (string.IsNullOrEmpty(ownerPassword) || ownerPassword == userPassword)
                ownerPassword = RandomString(8);

            var securitySettings = document.SecuritySettings;
            securitySettings.OwnerPassword = ownerPassword;
            securitySettings.UserPassword = userPassword;
            securitySettings.SecurityHandler.Permission = permission;
        }

        /// <summary>
        /// Each random byte becomes character 65 + byte % 25, e.g. byte 30 gives 70, 'F', so the
        /// result holds uppercase letters A through Y.
        /// </summary>
        static string RandomString(int length)
        {
            byte[] bytes = new byte[length];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);

            StringBuilder builder = new StringBuilder(length);

            for (int i = 0; i < length; i++)
                builder.Append((char)(65 + bytes[i] % 25));

            return builder.ToString();
        }

        /// <summary>
        /// Example: 816 DIP at 300 DPI gives Math.Round(3.125 * 816) = 2550 pixels.
        /// </summary>
        static int ToPixel(double size, double dpi)
        {
            return (int)Math.Round(dpi / c_deviceIndependentDpi * size);
        }

        /// <summary>
        /// Inverse of ToPixel without rounding: 1200 px at 300 DPI gives 384 DIP.
        /// </summary>
        static double ToDip(double size, double dpi)
        {
            return c_deviceIndependentDpi / dpi * size;
        }

        /// <summary>
        /// Output sizes are pixels at the given DPI and NaN means unset; negatives become 0, while
        /// NaN passes the clamps because comparisons with NaN are false. The result is in DIP.
        /// </summary>
        static Size GetImageSize(Size pageSize, double outputWidth, double outputHeight, double dpiX, double dpiY)
        {
            if (outputWidth < 0)
                outputWidth = 0;
            if (outputHeight < 0)
                outputHeight = 0;

            if (double.IsNaN(outputWidth) && double.IsNaN(outputHeight))
                return pageSize;

            // Only height given: width keeps the page aspect, e.g. 1200 px at 300 DPI is 384 DIP
            // high, and an 816x1056 page gives about 296.7 DIP wide.
            if (double.IsNaN(outputWidth))
            {
                var height = ToDip(outputHeight, dpiY);
                return new Size(height / pageSize.Height * pageSize.Width, height);
            }

            if (double.IsNaN(outputHeight))
            {
                var width = ToDip(outputWidth, dpiX);
                return new Size(width, width / pageSize.Width * pageSize.Height);
            }

            // Both given: each axis is scaled on its own, so the page aspect can change.
            return new Size(ToDip(outputWidth, dpiX), ToDip(outputHeight, dpiY));
        }

        /// <summary>
        /// When true, SaveToPdf opens the PDF in full-screen page mode.
        /// </summary>
        protected virtual bool IsFullScreen
        {
            get { return false; }
        }

        protected virtual void WriteXpsDocumentProperties(PackageProperties packageProperties)
        {

        }
    }
}
