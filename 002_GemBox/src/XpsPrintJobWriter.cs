/*
 * Prints a paginated document to a Windows print queue through WPF's XPS document writer.
 * XpsPrintJobWriter stores the caller's print ticket, forced orientation and settings string.
 * CreateJobWriter builds an XpsPrintJob, which opens the server, queue and ticket converter named
 * by printerName as soon as it is constructed. WriteDocument merges the caller's ticket with the
 * queue's user or default ticket. It then answers each ticket request from the writer:
 * document-level requests get the merged ticket, and page-level requests get a ticket that is
 * rebuilt only when the page style changes. UsePrintQueue opens the same three objects for a
 * callback and disposes them afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Printing;
using System.Printing.Interop;
using System.Text.RegularExpressions;
using System.Windows.Documents.Serialization;
using System.Windows.Xps.Serialization;

#pragma warning disable 1591

internal sealed class XpsPrintJobWriter : ImageSourceBase2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PrintTicket printTicket;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string settings;
    /// <summary>
    /// Orientation forced on every page ticket; PageOrientation.Unknown lets each page template's
    /// IsLandscape decide instead.
    /// </summary>
    private readonly PageOrientation printTicketPageOrientation;

    public XpsPrintJobWriter(PrintTicket printTicket, PageOrientation printTicketPageOrientation, object progress, string settings)
        : base(progress)
    {
        this.printTicket = printTicket ?? throw new ArgumentNullException(nameof(printTicket));
        this.printTicketPageOrientation = printTicketPageOrientation;
        this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
    }

    /// <summary>
    /// WriteDocument later casts its document argument to PrintPaginator, the type created here.
    /// </summary>
    protected override IDocumentModel CreatePaginator(IDocumentModel source)
    {
        return new ImageSourceBase2.PrintPaginator(source, a4Size, settings);
    }

    /// <summary>
    /// The XpsPrintJob constructor opens the printer, so a malformed or unknown printerName fails
    /// here rather than in WriteDocument.
    /// </summary>
    protected override ImageSourceBase2.ImageWriterBase CreateJobWriter(string printerName, Stream outputStream)
    {
        return new XpsPrintJob(printTicket, printerName, printTicketPageOrientation);
    }

    /// <summary>
    /// Each value is the index at which sizeCodes holds the same size name, for example ISOA4 maps
    /// to 9 and sizeCodes[9] is ISOA4. The two tables are inverses for these thirteen sizes and
    /// must be changed together.
    /// </summary>
    internal static readonly Dictionary<PageMediaSizeName, int> sizeNames = new Dictionary<PageMediaSizeName, int>
    {
        { PageMediaSizeName.NorthAmericaLetter, 1 },
        { PageMediaSizeName.NorthAmericaLegal, 5 },
        { PageMediaSizeName.NorthAmericaExecutive, 7 },
        { PageMediaSizeName.ISOA3, 8 },
        { PageMediaSizeName.ISOA4, 9 },
        { PageMediaSizeName.ISOA5, 11 },
        { PageMediaSizeName.JISB4, 12 },
        { PageMediaSizeName.NorthAmerica11x17, 17 },
        { PageMediaSizeName.ISODLEnvelope, 27 },
        { PageMediaSizeName.ISOC5Envelope, 28 },
        { PageMediaSizeName.ISOB5Envelope, 34 },
        { PageMediaSizeName.ISOA2, 66 },
        { PageMediaSizeName.ISOA6, 70 }
    };

    /// <summary>
    /// Uses the same settings grammar as the job writer. The using blocks dispose the server, queue
    /// and converter even if action throws.
    /// </summary>
    public static void UsePrintQueue(string settings, Action<PrintQueue, PrintTicketConverter> action)
    {
        XpsPrintJob.OpenPrinter(settings, out var printServer, out var printQueue, out var printTicketConverter);
        using (printServer)
        using (printQueue)
        using (printTicketConverter)
        {
            action(printQueue, printTicketConverter);
        }
    }

    /// <summary>
    /// Owns the server, queue and converter opened in its constructor and releases them in Dispose.
    /// </summary>
    private sealed class XpsPrintJob : ImageSourceBase2.ImageWriterBase
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PrintTicket printTicket;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PrintServer printServer;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PrintQueue printQueue;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PrintTicketConverter printTicketConverter;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PageOrientation printTicketPageOrientation;

        internal XpsPrintJob(PrintTicket printTicket, string printerName, PageOrientation printTicketPageOrientation)
        {
            this.printTicket = printTicket;
            this.printTicketPageOrientation = printTicketPageOrientation;
            OpenPrinter(printerName, out this.printServer, out this.printQueue, out this.printTicketConverter);
        }

        /// <summary>
        /// Matches a network queue written as //server/queue or \\server\queue; the server part
        /// cannot contain a slash or backslash, so everything after the first one is the queue name.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly Regex printQueueRegex = new Regex(@"^[\\/]{2}(?<qserver>[^\\/]+)[\\/](?<qname>.+)$", RegexOptions.CultureInvariant | RegexOptions.Compiled);

        /// <summary>
        /// Indexed by a page template's SizeName code. A default entry marks a code with no named
        /// media size, and ApplyPageInfoToPrintTicket then sets explicit dimensions instead; for
        /// example, code 9 gives ISOA4 and code 10 gives default.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PageMediaSizeName[] sizeCodes = new PageMediaSizeName[]
        {
            default,
            PageMediaSizeName.NorthAmericaLetter,
            default,
            default,
            default,
            PageMediaSizeName.NorthAmericaLegal,
            default,
            PageMediaSizeName.NorthAmericaExecutive,
            PageMediaSizeName.ISOA3,
            PageMediaSizeName.ISOA4,
            default,
            PageMediaSizeName.ISOA5,
            PageMediaSizeName.JISB4,
            default,
            default,
            default,
            default,
            PageMediaSizeName.NorthAmerica11x17,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            PageMediaSizeName.ISODLEnvelope,
            PageMediaSizeName.ISOC5Envelope,
            default,
            default,
            default,
            default,
            default,
            PageMediaSizeName.ISOB5Envelope,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            default,
            PageMediaSizeName.ISOA2,
            default,
            default,
            default,
            PageMediaSizeName.ISOA6,
        };

        public override void WriteDocument(IDocumentModel document)
        {
            // The document's ToString becomes the job description shown for the queued job.
            printQueue.CurrentJobSettings.Description = document.ToString();
            var baseTicket = MergeSpecifiedAndUserAndDefaultPrintTickets(printQueue, printTicket);
            // pageIndex starts at -1 because the handler pre-increments it, so the first page
            // request asks for style 0. currentLevel and currentTicket cache the last page style
            // and its ticket across handler calls.
            var pageIndex = -1;
            ImageMetadataBase currentLevel = null;
            PrintTicket currentTicket = null;

            var writer = PrintQueue.CreateXpsDocumentWriter(printQueue);
            // The handler is attached before Write so that every ticket request raised while
            // writing is answered by the local function below.
            writer.WritingPrintTicketRequired += OnWritingPrintTicketRequired;
            writer.Write((ImageSourceBase2.PrintPaginator)document, baseTicket);

            void OnWritingPrintTicketRequired(object sender, WritingPrintTicketRequiredEventArgs e)
            {
                // Levels not listed here fall through the switch and leave e.CurrentPrintTicket
                // unchanged.
                switch (e.CurrentPrintTicketLevel)
                {
                    case PrintTicketLevel.FixedDocumentPrintTicket:
                    case PrintTicketLevel.FixedDocumentSequencePrintTicket:
                        e.CurrentPrintTicket = baseTicket;
                        return;

                    case PrintTicketLevel.FixedPagePrintTicket:
                        // ApplyPageStyle receives the previous style. A new ticket is built only
                        // when object.Equals reports a different style, so pages with styles A, A,
                        // B build tickets for pages 0 and 2 and reuse page 0's ticket for page 1.
                        var pageStyle = document.ApplyPageStyle(++pageIndex, currentLevel);
                        if (!object.Equals(pageStyle, currentLevel))
                        {
                            currentLevel = pageStyle;
                            currentTicket = CombinePrintTickets(printQueue, baseTicket, currentLevel, printTicketPageOrientation, printTicketConverter);
                        }

                        e.CurrentPrintTicket = currentTicket;
                        return;
                }
            }
        }

        /// <summary>
        /// Releases the three objects that OpenPrinter opened in the constructor.
        /// </summary>
        public override void Dispose()
        {
            printServer.Dispose();
            printQueue.Dispose();
            printTicketConverter.Dispose();
        }

        /// <summary>
        /// Empty settings leave both names null, which selects the local default queue. A value
        /// starting with a double backslash or double slash must be a full server and queue path or an exception is
        /// thrown; anything else is a local queue name.
        /// </summary>
        private static void ParseSettings(string settings, out string printerName, out string printQueueName)
        {
            printerName = null;
            printQueueName = null;

            if (!String.IsNullOrEmpty(settings))
            {
                // Both backslash and forward-slash forms are accepted here and by the regex.
                if (settings.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase) || settings.StartsWith("//", StringComparison.Ordinal))
                {
                    var match = printQueueRegex.Match(settings);
                    if (match.Success)
                    {
                        // The server is rebuilt with a leading double backslash whichever slash
                        // form was given, so //srv/q1 gives printerName \\srv and queue q1.
                        printerName = @"\\" + match.Groups["qserver"].Value;
                        printQueueName = match.Groups["qname"].Value;
                    }
                    else
                    {
                        // A value such as \\srv with no queue part fails the regex and ends here.
                        throw new InvalidOperationException("Invalid printer settings.");
                    }
                }
                else
                {
                    // Any other text, including one with a single leading slash, is passed
                    // unchanged as a local queue name.
                    printQueueName = settings;
                }
            }
        }

        internal static void OpenPrinter(string settings, out PrintServer printServer, out PrintQueue printQueue, out PrintTicketConverter printTicketConverter)
        {
            GraphicsSecurity.PrintPolicy.Assert(true, true);

            ParseSettings(settings, out var printServerName, out var printQueueName);

            // Without a server name a LocalPrintServer is created, and the default-queue branch
            // below depends on that for its cast.
            printServer = !String.IsNullOrEmpty(printServerName) ? new PrintServer(printServerName) : new LocalPrintServer();

            // The default queue is used only when both names are empty; a bare local queue name
            // goes through GetPrintQueue on the local server.
            printQueue = String.IsNullOrEmpty(printServerName) && String.IsNullOrEmpty(printQueueName)
                ? ((LocalPrintServer)printServer).DefaultPrintQueue
                : printServer.GetPrintQueue(printQueueName);

            // The converter is bound to this queue's full name and schema version, so DEVMODE
            // conversion in CombinePrintTickets matches the same printer.
            printTicketConverter = new PrintTicketConverter(printQueue.FullName, printQueue.ClientPrintSchemaVersion);
        }

        /// <summary>
        /// The queue's user ticket takes precedence over its default ticket, and the caller's
        /// ticket is merged on top as the delta at job scope. If there is no queue ticket or any
        /// step throws, the caller's ticket instance itself is returned.
        /// </summary>
        private static PrintTicket MergeSpecifiedAndUserAndDefaultPrintTickets(PrintQueue printQueue, PrintTicket printTicket)
        {
            try
            {
                var printTicket2 = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;

                return printTicket2 == null ? printTicket : printQueue.MergeAndValidatePrintTicket(printTicket2, printTicket, PrintTicketScope.JobScope).ValidatedPrintTicket;
            }
            catch
            {
                return printTicket;
            }
        }

        /// <summary>
        /// Chooses the page's ticket in this order: PrintableSettings cast to PrintTicket and
        /// cloned, then PrintableByteArray converted from DEVMODE, then a clone of the base ticket.
        /// Page info is applied in every case. Only the first two sources are merged as a delta
        /// over the base ticket.
        /// </summary>
        private static PrintTicket CombinePrintTickets(PrintQueue printQueue, PrintTicket printTicket, ImageMetadataBase pageTemplate, PageOrientation pageOrientation, PrintTicketConverter printTicketConverter)
        {
            try
            {
                var devMode = (PrintTicket)pageTemplate.PrintableSettings;
                PrintTicket combinedPrintTicket;

                if (devMode != null)
                {
                    combinedPrintTicket = devMode.Clone();
                }
                else
                {
                    var devModeBytes = pageTemplate.PrintableByteArray;
                    if (devModeBytes != null)
                    {
                        try
                        {
                            combinedPrintTicket = printTicketConverter.ConvertDevModeToPrintTicket(devModeBytes);
                        }
                        catch
                        {
                            // A DEVMODE that cannot be converted yields a plain copy of the base
                            // ticket, without page info applied.
                            return printTicket.Clone();
                        }
                    }
                    else
                    {
                        // The base ticket is cloned before page info is applied because the same
                        // instance is still handed out for document-level requests and other
                        // pages.
                        printTicket = printTicket.Clone();
                        ApplyPageInfoToPrintTicket(printTicket, pageTemplate, pageOrientation);
                        return printTicket;
                    }
                }

                ApplyPageInfoToPrintTicket(combinedPrintTicket, pageTemplate, pageOrientation);
                return printQueue.MergeAndValidatePrintTicket(printTicket, combinedPrintTicket, PrintTicketScope.JobScope).ValidatedPrintTicket;
            }
            catch
            {
                // Any failure, including the cast or the merge, falls back to a copy of the base
                // ticket with page info applied.
                printTicket = printTicket.Clone();
                ApplyPageInfoToPrintTicket(printTicket, pageTemplate, pageOrientation);
                return printTicket;
            }
        }

        private static void ApplyPageInfoToPrintTicket(PrintTicket printTicket, ImageMetadataBase pageTemplate, PageOrientation pageOrientation)
        {
            if (pageOrientation == PageOrientation.Unknown)
                pageOrientation = pageTemplate.IsLandscape ? PageOrientation.Landscape : PageOrientation.Portrait;

            printTicket.PageOrientation = pageOrientation;

            // Casting to uint makes a negative code compare as a huge value, so this single check
            // sends both negative and too-large codes to default.
            var sizeName = (uint)pageTemplate.SizeName < sizeCodes.Length ? sizeCodes[(int)pageTemplate.SizeName] : default;

            if (sizeName != default)
            {
                printTicket.PageMediaSize = new PageMediaSize(sizeName);
            }
            else
            {
                double width, height;

                // For landscape the template's sides are swapped: a template with width 842 and
                // height 595 printed Landscape gives a media width of 595 and a height of 842.
                if (pageOrientation is PageOrientation.Landscape or PageOrientation.ReverseLandscape)
                {
                    width = pageTemplate.Height;
                    height = pageTemplate.Width;
                }
                else
                {
                    width = pageTemplate.Width;
                    height = pageTemplate.Height;
                }

                width = ImageSourceBase2.RoundPointsToWpfLayoutUnit(width);
                height = ImageSourceBase2.RoundPointsToWpfLayoutUnit(height);

                // Any media name already on the ticket is kept alongside the explicit dimensions;
                // otherwise an unnamed custom size is created.
                printTicket.PageMediaSize = printTicket.PageMediaSize?.PageMediaSizeName is { } requiredSizeName
                    ? new PageMediaSize(requiredSizeName, width, height)
                    : new PageMediaSize(width, height);
            }

            if (pageTemplate.IsDraft)
            {
                printTicket.PhotoPrintingIntent = PhotoPrintingIntent.PhotographicsStandard;
                printTicket.PageResolution = new PageResolution(PageQualitativeResolution.Draft);
            }

            if (pageTemplate.IsGrayscale)
            {
                printTicket.OutputColor = OutputColor.Grayscale;
            }

            // A horizontal DPI of 0 or 1 counts as unset. A vertical value of 1 or less reuses the
            // horizontal one, so 300 and 0 give 300×300, and this overrides any Draft resolution
            // set above.
            if (pageTemplate.HorizontalDpi > 1)
            {
                printTicket.PageResolution = new PageResolution(pageTemplate.HorizontalDpi, pageTemplate.VerticalDpi > 1 ? pageTemplate.VerticalDpi : pageTemplate.HorizontalDpi);
            }

            if (pageTemplate.PagesPerSheet != 0)
            {
                // Two pages per sheet use RightBottom and any other nonzero count uses
                // BottomRight; a count of 0 leaves the ticket's direction as it was.
                printTicket.PagesPerSheetDirection = pageTemplate.PagesPerSheet == 2 ? PagesPerSheetDirection.RightBottom : PagesPerSheetDirection.BottomRight;
            }

            // A null CopyCount keeps whatever copy count the ticket already had.
            if (pageTemplate.CopyCount != null)
            {
                printTicket.CopyCount = pageTemplate.CopyCount;
            }
        }
    }
}
