/*
 * Prints a paginated document to a Windows print queue through XpsDocumentWriter.
 * XpsPrintJobSource holds the caller's PrintTicket, orientation and document name; Transform wraps
 * the paginator in a PaginatorAdapter and the page-writer factory opens a PrintQueueSession on the
 * named printer. The session merges the caller's ticket with the queue's own, then answers the
 * writer's ticket requests: document levels get the merged ticket, and each page gets a ticket
 * built from its page setup, rebuilt only when that setup changes. Server, queue and ticket
 * converter are opened together and disposed together.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Printing.Interop;
using System.Text.RegularExpressions;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;

internal sealed class XpsPrintJobSource : FixedDocumentWriter
{
    readonly PrintTicket printTicket;
    readonly string documentName;
    readonly PageOrientation pageOrientation;

    /// <summary>
    /// A null ticket or document name throws at once; PageOrientation.Unknown lets each page's
    /// setup choose portrait or landscape.
    /// </summary>
    public XpsPrintJobSource(PrintTicket printTicket, PageOrientation pageOrientation, object options, string documentName) : base(options)
    {
        this.printTicket = printTicket ?? throw new ArgumentNullException(StringTable.bvwc(-1060958669));
        this.pageOrientation = pageOrientation;
        this.documentName = documentName ?? throw new ArgumentNullException(StringTable.bvwc(-1060958714));
    }

    /// <summary>
    /// The inverse of paperSizeToMediaSizeName: each value is the index where that name sits in the
    /// array, e.g. ISOA4 maps to 9 and paperSizeToMediaSizeName[9] is ISOA4, so the two tables must
    /// change together.
    /// </summary>
    internal static readonly Dictionary<PageMediaSizeName, int> MediaSizeMap = new()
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

    protected override Document2 Transform(Document2 documentPaginator)
    {
        // aywe comes from the base class and documentName labels the adapted paginator.
        return new FixedDocumentWriter.PaginatorAdapter(documentPaginator, aywe, documentName);
    }

    protected override FixedDocumentWriter.PageWriter __nb45abce78eec7cc90503641a(string printerName, System.IO.Stream optionsStream)
    {
        // Each call opens a new session, and with it a print server, queue and ticket converter
        // that only its Dispose releases.
        return new PrintQueueSession(printTicket, printerName, pageOrientation);
    }

    /// <summary>
    /// Opens the same three objects as a session, runs the callback, and disposes converter, queue
    /// and server in that order even when the callback throws.
    /// </summary>
    public static void ExecuteWithPrintQueue(string printerName, Action<PrintQueue, PrintTicketConverter> printQueueAndTicketConverter)
    {
        PrintQueueSession.OpenPrintQueue(printerName, out var printServer, out var printQueue, out var printTicketConverter);
        using (printServer)
        using (printQueue)
        using (printTicketConverter)
            printQueueAndTicketConverter.Invoke(printQueue, printTicketConverter);
    }

    sealed class PrintQueueSession : FixedDocumentWriter.PageWriter
    {
        /// <summary>
        /// Compiled once for all sessions; ParsePrinterName reads its two named groups to split
        /// server and queue.
        /// </summary>
        static readonly Regex printerNamePattern = new(StringTable.bvwc(-1060958587), RegexOptions.Compiled | RegexOptions.CultureInvariant);

        readonly PrintTicket newPrintTicketValue;
        readonly PrintServer printServer;
        readonly PrintQueue printQueue;
        readonly PrintTicketConverter printTicketConverter;
        readonly PageOrientation pageOrientation;

        internal PrintQueueSession(PrintTicket newPrintTicketValue, string printerName, PageOrientation pageOrientation)
        {
            this.newPrintTicketValue = newPrintTicketValue;
            this.pageOrientation = pageOrientation;
            // The queue is opened in the constructor, so a bad printer name fails when the session
            // is created rather than when writing starts.
            OpenPrintQueue(printerName, out printServer, out printQueue, out printTicketConverter);
        }

        /// <summary>
        /// Indexed by the page setup's paper-size number; Unknown marks numbers with no named size,
        /// for which ApplyPageSetup falls back to explicit dimensions.
        /// </summary>
        static readonly PageMediaSizeName[] paperSizeToMediaSizeName = new[]
        {
            PageMediaSizeName.Unknown, PageMediaSizeName.NorthAmericaLetter, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown,
            PageMediaSizeName.NorthAmericaLegal, PageMediaSizeName.Unknown, PageMediaSizeName.NorthAmericaExecutive, PageMediaSizeName.ISOA3, PageMediaSizeName.ISOA4,
            PageMediaSizeName.Unknown, PageMediaSizeName.ISOA5, PageMediaSizeName.JISB4, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown,
            PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.NorthAmerica11x17, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown,
            PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown,
            PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.ISODLEnvelope, PageMediaSizeName.ISOC5Envelope, PageMediaSizeName.Unknown,
            PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.ISOB5Envelope,
            PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown,
            PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown,
            PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown,
            PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown,
            PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown,
            PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown,
            PageMediaSizeName.Unknown, PageMediaSizeName.ISOA2, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown, PageMediaSizeName.Unknown,
            PageMediaSizeName.ISOA6
        };

        public override void __n4566adbcecd4dc6d93a4fb75(Document2 documentPaginator)
        {
            // The job description shown by the queue is the paginator's ToString.
            printQueue.CurrentJobSettings.Description = documentPaginator.ToString();

            // Merged once per document and shared by the document-level and page-level tickets.
            var mergedPrintTicket = MergeWithQueueTicket(printQueue, newPrintTicketValue);
            // Starts at -1 because the handler pre-increments, so the first page asks for index 0.
            int paginatorIndex = -1;
            // Both persist across handler calls: the last page setup seen and the ticket built for
            // it.
            ewj pageSetupState = null;
            PrintTicket printTicket = null;

            var documentWriter = PrintQueue.CreateXpsDocumentWriter(printQueue);
            documentWriter.WritingPrintTicketRequired += (_, e) =>
            {
                switch (e.CurrentPrintTicketLevel)
                {
                    case PrintTicketLevel.FixedDocumentSequencePrintTicket:
                    case PrintTicketLevel.FixedDocumentPrintTicket:
                        e.CurrentPrintTicket = mergedPrintTicket;
                        break;
                    case PrintTicketLevel.FixedPagePrintTicket:
                        // The paginator gets the previous setup and returns the setup for this
                        // page.
                        var newPageSetupState = documentPaginator.__nbbd14443ac7704c387b90f6a(++paginatorIndex, pageSetupState);
                        // Pages whose setup equals the previous one reuse its ticket, so pages 0
                        // to 2 sharing one setup build a single ticket; if the first page reports
                        // null, Equals(null, null) holds and that page gets the initial null
                        // ticket.
                        if (!object.Equals(newPageSetupState, pageSetupState))
                        {
                            pageSetupState = newPageSetupState;
                            printTicket = CreatePagePrintTicket(printQueue, mergedPrintTicket, pageSetupState, pageOrientation, printTicketConverter);
                        }
                        e.CurrentPrintTicket = printTicket;
                        break;
                }
            };
            // The cast needs the paginator produced by Transform; the handler runs while Write
            // walks the document.
            documentWriter.Write((FixedDocumentWriter.PaginatorAdapter)documentPaginator, mergedPrintTicket);
        }

        public override void Dispose()
        {
            printServer.Dispose();
            printQueue.Dispose();
            printTicketConverter.Dispose();
        }

        /// <summary>
        /// Null or empty names leave both parts null for the default queue; a name with the server
        /// prefix, matched case-insensitively, must match the pattern or an
        /// InvalidOperationException is thrown; any other name is taken whole as a local queue
        /// name.
        /// </summary>
        static void ParsePrinterName(string printerName, out string serverName, out string queueName)
        {
            serverName = null;
            queueName = null;

            if (!string.IsNullOrEmpty(printerName))
                if (printerName.StartsWith(StringTable.bvwc(-1060889126), StringComparison.OrdinalIgnoreCase))
                {
                    var match = printerNamePattern.Match(printerName);
                    if (match.Success)
                    {
                        serverName = match.Groups[StringTable.bvwc(-1060958468)].Value;
                        queueName = match.Groups[StringTable.bvwc(-1060958478)].Value;
                    }
                    else
                        throw new InvalidOperationException(StringTable.bvwc(-1060958522));
                }
                else
                    queueName = printerName;
        }

        internal static void OpenPrintQueue(string printerName, out PrintServer printServer, out PrintQueue printQueue, out PrintTicketConverter printTicketConverter)
        {
            // Runs PoolLimiter.Instance.Trim before any print objects are created.
            PoolLimiter.Instance.Trim(true, true);
            ParsePrinterName(printerName, out var serverName, out var queueName);

            // An empty server name always yields a LocalPrintServer, which is what lets the next
            // line cast to it.
            printServer = !string.IsNullOrEmpty(serverName) ? new PrintServer(serverName) : new LocalPrintServer();
            // The default queue is used only when both server and queue names are empty; a queue
            // name alone is looked up on the local server.
            printQueue = string.IsNullOrEmpty(serverName) && string.IsNullOrEmpty(queueName) ? ((LocalPrintServer)printServer).DefaultPrintQueue : printServer.GetPrintQueue(queueName);
            // The converter is tied to this queue's full name and schema version and later turns
            // page-setup bytes into tickets.
            printTicketConverter = new(printQueue.FullName, printQueue.ClientPrintSchemaVersion);
        }

        static PrintTicket MergeWithQueueTicket(PrintQueue printQueue, PrintTicket newPrintTicket)
        {
            try
            {
                // The user's ticket wins over the queue default.
                var currentPrintTicket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;
                // Merged at job scope with the caller's ticket; with no queue ticket, or on any
                // exception, the caller's ticket is used unchanged.
                return currentPrintTicket != null ? printQueue.MergeAndValidatePrintTicket(currentPrintTicket, newPrintTicket, PrintTicketScope.JobScope).ValidatedPrintTicket : newPrintTicket;
            }
            catch { return newPrintTicket; }
        }

        /// <summary>
        /// Picks the page ticket from one of three sources in order: a ticket stored on the page
        /// setup, page-setup bytes converted by the converter, or the document ticket itself. The
        /// first two get the page setup applied and are merged over the document ticket; a failed
        /// conversion returns a plain copy of the document ticket, and any other failure returns a
        /// copy with the page setup applied.
        /// </summary>
        static PrintTicket CreatePagePrintTicket(PrintQueue printQueue, PrintTicket fixedDocumentPrintTicket, ewj pageSetup, PageOrientation pageOrientation, PrintTicketConverter printTicketConverter)
        {
            try
            {
                var printTicket = (PrintTicket)pageSetup.__n7ceced61dc937b7882b8c084();
                // ApplyPageSetup changes the ticket, so a stored ticket is cloned first to leave
                // the page setup's own copy untouched.
                if (printTicket != null)
                    printTicket = printTicket.Clone();
                else
                {
                    var devModeAsBytes = pageSetup.__n81c8571da82ed44dba4b5134();
                    if (devModeAsBytes != null)
                    {
                        try
                        {
                            printTicket = printTicketConverter.ConvertDevModeToPrintTicket(devModeAsBytes);
                        }
                        catch { return fixedDocumentPrintTicket.Clone(); }
                    }
                    else
                    {
                        // Cloned because the same merged ticket is also returned for the document
                        // levels and reused by later pages.
                        fixedDocumentPrintTicket = fixedDocumentPrintTicket.Clone();
                        ApplyPageSetup(fixedDocumentPrintTicket, pageSetup, pageOrientation);
                        return fixedDocumentPrintTicket;
                    }
                }

                ApplyPageSetup(printTicket, pageSetup, pageOrientation);
                return printQueue.MergeAndValidatePrintTicket(fixedDocumentPrintTicket, printTicket, PrintTicketScope.JobScope).ValidatedPrintTicket;
            }
            catch
            {
                // Fallback to basic propeties if something goes wrong.
                fixedDocumentPrintTicket = fixedDocumentPrintTicket.Clone();
                ApplyPageSetup(fixedDocumentPrintTicket, pageSetup, pageOrientation);
                return fixedDocumentPrintTicket;
            }
        }

        static void ApplyPageSetup(PrintTicket printTicket, ewj pageSetup, PageOrientation pageOrientation)
        {
            // Only an Unknown orientation is replaced, using the setup's flag to choose landscape
            // or portrait; a caller's explicit orientation applies to every page.
            if (pageOrientation == PageOrientation.Unknown)
                pageOrientation = pageSetup.__n09ae434d312a7b06f82b8c30() ? PageOrientation.Landscape : PageOrientation.Portrait;
            printTicket.PageOrientation = pageOrientation;

            var mediaSizeNameIndex = pageSetup.__nadef487d1d22611c8a31e2d2();
            // Numbers outside the table, including negatives, count as Unknown.
            var pageMediaSizeName = mediaSizeNameIndex >= 0 && mediaSizeNameIndex < paperSizeToMediaSizeName.Length ? paperSizeToMediaSizeName[mediaSizeNameIndex] : PageMediaSizeName.Unknown;
            if (pageMediaSizeName != default)
            {
                printTicket.PageMediaSize = new PageMediaSize(pageMediaSizeName);
            }
            else
            {
                // Landscape swaps the two setup dimensions, so values 210 and 297 become width 297
                // and height 210; ReverseLandscape counts as landscape too.
                var isLandscape = pageOrientation is PageOrientation.Landscape or PageOrientation.ReverseLandscape;

                double paperWidth;
                double paperHeight;
                if (!isLandscape)
                {
                    paperWidth = pageSetup.__ndcad046caac62b09fb8ce943();
                    paperHeight = pageSetup.__na90e4d3465c78bbf1e120bbb();
                }
                else
                {
                    paperWidth = pageSetup.__na90e4d3465c78bbf1e120bbb();
                    paperHeight = pageSetup.__ndcad046caac62b09fb8ce943();
                }

                var pageWidth = FixedDocumentWriter.ToPoints(paperWidth);
                var pageHeight = FixedDocumentWriter.ToPoints(paperHeight);

                // A size name already on the ticket is kept with the new width and height;
                // otherwise the size has dimensions only.
                printTicket.PageMediaSize = printTicket.PageMediaSize != null && printTicket.PageMediaSize.PageMediaSizeName.HasValue ?
                    new PageMediaSize(printTicket.PageMediaSize.PageMediaSizeName.Value, pageWidth, pageHeight) :
                    new PageMediaSize(pageWidth, pageHeight);
            }

            // Draft mode sets a draft resolution, which a setup resolution above 1 then replaces.
            if (pageSetup.__nee98d8668515fdef848de508())
            {
                printTicket.PhotoPrintingIntent = PhotoPrintingIntent.PhotoDraft;
                printTicket.PageResolution = new PageResolution(PageQualitativeResolution.Draft);
            }
            if (pageSetup.__naa696aed0e7195bc5af2edf3())
                printTicket.OutputColor = OutputColor.Grayscale;

            // Y resolution falls back to X when it is 1 or less, e.g. 600 and 0 give 600 by 600.
            if (pageSetup.__nc613960b4e18f1beaf54459e() > 1)
                printTicket.PageResolution = new PageResolution(pageSetup.__nc613960b4e18f1beaf54459e(), pageSetup.__n080b526af5104886f9376e0b() > 1 ? pageSetup.__n080b526af5104886f9376e0b() : pageSetup.__nc613960b4e18f1beaf54459e());
            // Value 2 selects RightBottom and any other non-default value BottomRight.
            if (pageSetup.__n084ab7006340421299e7c0e7() != default)
                printTicket.PagesPerSheetDirection = pageSetup.__n084ab7006340421299e7c0e7() == 2 ? PagesPerSheetDirection.RightBottom : PagesPerSheetDirection.BottomRight;

            // Copy count is changed only when the setup supplies one.
            if (pageSetup.__nb810fdde03139c309d048cce() != null)
                printTicket.CopyCount = pageSetup.__nb810fdde03139c309d048cce();
        }
    }
}
