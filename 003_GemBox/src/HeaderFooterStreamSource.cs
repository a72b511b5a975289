/*
 * Walks every worksheet of a workbook and lazily yields its images, then hands them as a keyed
 * collection to the ImageCache base. For each sheet, the order is: the image from cscf() if it is
 * non-null, then the header and footer images, then the crsn() result of each picture. Header and
 * footer images come in nested order: the default page, then the first page, then the even page.
 * Within each page the header comes before the footer, and within each of those the sections run
 * left, centre, right. Streams pass through the two overrides unchanged.
 */
using System.Collections.Generic;
using System.IO;
using GemBox.Spreadsheet;

internal sealed class HeaderFooterStreamSource : ImageCache<Stream> {
    /// <summary>
    /// Passes a null pipeline, so the chained constructor substitutes ImageDimensions.cukf.
    /// </summary>
    public HeaderFooterStreamSource(ExcelFile excel, double toDocument) : this(new KeyedItemCollection2<Stream>(CollectWorkbookImages(excel)), toDocument, null) { }
    public HeaderFooterStreamSource(KeyedItemCollection2<Stream> getter, double toDocument, ImageDimensions pipeline = null) : base(getter, toDocument, pipeline ?? ImageDimensions.cukf) { }
    private static IEnumerable<ImageSource> CollectWorkbookImages(ExcelFile excel) {
        foreach (ExcelWorksheet worksheet in excel.Worksheets) {
            ImageSource background = worksheet.cscf();
            if (background != null)
                yield return background;
            // The && short-circuit means HeadersFooters is read only when HasHeadersFooters is
            // true.
            if (worksheet.HasHeadersFooters && worksheet.HeadersFooters.ctjp())
                foreach (ImageSource image in CollectSheetHeaderFooterImages(worksheet.HeadersFooters))
                    yield return image;
            // The crsn() results of pictures are yielded without the null check applied to the
            // other images.
            foreach (ExcelPicture picture in worksheet.Pictures)
                yield return picture.crsn();
        }
    }
    private static IEnumerable<ImageSource> CollectSheetHeaderFooterImages(SheetHeaderFooter sheetHeaderFooter) {
        // Each page variant is visited only when its own flag and its cspb() are both true.
        if (sheetHeaderFooter.ctjn() && sheetHeaderFooter.DefaultPage.cspb())
            foreach (ImageSource image in CollectPageImages(sheetHeaderFooter.DefaultPage))
                yield return image;
        if (sheetHeaderFooter.HasFirstPage && sheetHeaderFooter.FirstPage.cspb())
            foreach (ImageSource image in CollectPageImages(sheetHeaderFooter.FirstPage))
                yield return image;
        if (sheetHeaderFooter.HasEvenPage && sheetHeaderFooter.EvenPage.cspb())
            foreach (ImageSource image in CollectPageImages(sheetHeaderFooter.EvenPage))
                yield return image;
    }
    private static IEnumerable<ImageSource> CollectPageImages(HeaderFooterPage page) {
        if (page.csoy() && page.Header.csoq())
            foreach (ImageSource image in CollectSectionImages(page.Header))
                yield return image;
        if (page.csoz() && page.Footer.csoq())
            foreach (ImageSource image in CollectSectionImages(page.Footer))
                yield return image;
    }
    private static IEnumerable<ImageSource> CollectSectionImages(HeaderFooter headerFooter) {
        // A section whose derv is null is skipped even when its flag holds.
        if (headerFooter.csom()) {
            ImageSource image = headerFooter.LeftSection.derv;
            if (image != null)
                yield return image;
        }
        if (headerFooter.cson()) {
            ImageSource image = headerFooter.CenterSection.derv;
            if (image != null)
                yield return image;
        }
        if (headerFooter.csoo()) {
            ImageSource image = headerFooter.RightSection.derv;
            if (image != null)
                yield return image;
        }
    }
    /// <summary>
    /// Ignores the original stream and scale and returns the replacement as it is.
    /// </summary>
    protected override Stream EncodeReplacement(Stream original, Stream replacement, double scale) {
        return replacement;
    }
    /// <summary>
    /// Returns the cached stream itself rather than opening a new one.
    /// </summary>
    protected override Stream OpenStream(Stream stream) {
        return stream;
    }
}
