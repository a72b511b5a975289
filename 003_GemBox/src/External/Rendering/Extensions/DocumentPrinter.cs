using System;
using System.Collections.Generic;
using System.Printing;
using System.Printing.Interop;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents.Serialization;
using System.Windows.Xps.Serialization;

namespace External.Rendering.Extensions
{
    /// <summary>
    /// Provides methods that are used to print the specified document to a print queue.
    /// </summary>
    internal static class DocumentPrinter
    {
        /// <summary>
        /// Splits a UNC queue name such as \\server\queue into server and queue; the lazy server
        /// group stops at the first backslash after the leading pair.
        /// </summary>
        private static readonly Regex regex_0 = new Regex("^\\\\\\\\(?<printServer>.*?)\\\\(?<printQueue>.*?)$", (RegexOptions.Compiled | RegexOptions.CultureInvariant));
        /// <summary>
        /// Maps the section's numeric paper type to a print schema media size; a paper type missing
        /// from this table makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<int, PageMediaSizeName> idictionary_0 = (new Dictionary<int, PageMediaSizeName>()
        {
            { 0, PageMediaSizeName.Unknown },
            { 1, PageMediaSizeName.NorthAmericaLetter },
            { 5, PageMediaSizeName.NorthAmericaLegal },
            { 7, PageMediaSizeName.NorthAmericaExecutive },
            { 8, PageMediaSizeName.ISOA3 },
            { 9, PageMediaSizeName.ISOA4 },
            { 11, PageMediaSizeName.ISOA5 },
            { 12, PageMediaSizeName.JISB4 },
            { 17, PageMediaSizeName.NorthAmerica11x17 },
            { 27, PageMediaSizeName.ISODLEnvelope},
            { 28, PageMediaSizeName.ISOC5Envelope },
            { 34, PageMediaSizeName.ISOB5Envelope },
            { 66, PageMediaSizeName.ISOA2 },
            { 70, PageMediaSizeName.ISOA6 }
        });

        /// <summary>
        /// Prints the contents of the specified <paramref name="documentBuilder"/> to the print queue.
        /// </summary>
        /// <param name="documentBuilder">
        /// Document builder around which the document paginator is created.
        /// </param>
        /// <param name="description">
        /// Name of the print queue; the default print queue is used when it is empty.
        /// </param>
        /// <param name="pageFrom">
        /// Page from which printing should be started.
        /// </param>
        /// <param name="pageTo">
        /// Last page which should be printed. The printing ends with this page.
        /// </param>
        public static void Print(DocumentBuilder documentBuilder, string description, int pageFrom, int pageTo, PrintTicket printTicket)
        {
            var paginator = new DocumentPaginator(documentBuilder, pageFrom, pageTo, false);
            Print(paginator, description, printTicket);
        }

        /// <summary>
        /// Prints the contents of the specified paginator to the print queue.
        /// </summary>
        /// <param name="paginator">Paginator around which the print job is created and which provides the page setup of each section.</param>
        /// <param name="description">Name of the print queue; the default print queue is used when it is empty.</param>
        public static void Print(Paginator paginator, string description, PrintTicket printTicket)
        {
            ActionOnPrintQueue(description, (printQueue, printTicketConverter) =>
            {
                // The merged job ticket is captured by the handler below, so document-level
                // tickets and every section ticket start from it.
                printTicket = MergeAndValidatePrintTicket(printQueue, printTicket);

                var writer = PrintQueue.CreateXpsDocumentWriter(printQueue);
                int pageIndex = -1;
                int lastSectionNumber = -1;
                PrintTicket lastSectionPrintTicket = null;

                // The writer raises this once per document level and once per page, in page order,
                // which is what lets pageIndex count pages.
                writer.WritingPrintTicketRequired += (sender, e) =>
                {
                    switch (e.CurrentPrintTicketLevel)
                    {
                        // Document level - always use the initially prepared print ticket for the entire document.
                        case PrintTicketLevel.FixedDocumentPrintTicket:
                        case PrintTicketLevel.FixedDocumentSequencePrintTicket:
                            e.CurrentPrintTicket = printTicket;
                            break;

                        // Page level - check the section number and use the page setup settings, if neccesary.
                        case PrintTicketLevel.FixedPagePrintTicket:
                            // Pre-increment turns the initial -1 into 0 for the first page, so
                            // pageIndex is zero-based.
                            int sectionNumber = paginator.GetSectionNumber(++pageIndex);
                            // A section ticket is built only when the section changes, so
                            // consecutive pages of one section reuse the same ticket instead of
                            // re-merging per page.
                            if (sectionNumber != lastSectionNumber)
                            {
                                lastSectionNumber = sectionNumber;
                                lastSectionPrintTicket = MergeAndValidateDevModeToPrintTicket(printQueue, printTicketConverter, printTicket, paginator.GetPageSetup(lastSectionNumber));
                            }
                            e.CurrentPrintTicket = lastSectionPrintTicket;
                            break;
                    }
                };

                writer.Write(paginator, printTicket);
            });
        }

        /// <summary>
        /// Performs the action on the specified print queue which is retrieved from the name of print queue.
        /// </summary>
        public static void ActionOnPrintQueue(string printQueueName, Action<PrintQueue, PrintTicketConverter> action)
        {
            string printServerName = null;
            string queueName = null;

            // Parse the UNC.
            if (!string.IsNullOrEmpty(printQueueName))
            {
                if (printQueueName.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
                {
                    var match = regex_0.Match(printQueueName);
                    if (match.Success)
                    {
                        printServerName = match.Groups["printServer"].Value;
                        queueName = match.Groups["printQueue"].Value;
                    }
                    else
                    {
                        // A name that starts with \\ but lacks a second backslash separating
                        // server and queue fails the pattern.
                        throw new InvalidOperationException("The literal starts with \\\\ but doesn't contain a valid print server number.");
                    }
                }
                else
                {
                    queueName = printQueueName;
                }
            }

            // No server name means the local server; this is also what makes the cast to
            // LocalPrintServer below valid when both names are empty.
            using (var printServer = string.IsNullOrEmpty(printServerName) ? new LocalPrintServer() : new PrintServer(printServerName))
            using (var printQueue = !string.IsNullOrEmpty(printServerName) || !string.IsNullOrEmpty(queueName) ? printServer.GetPrintQueue(queueName) : ((LocalPrintServer)printServer).DefaultPrintQueue)
            using (var printTicketConverter = new PrintTicketConverter(printQueue.FullName, printQueue.ClientPrintSchemaVersion))
            {
                // The queue, server and converter are disposed when the action returns, so the
                // action must not keep them for later use.
                action(printQueue, printTicketConverter);
            }
        }

        /// <summary>
        /// Merges and validates specified print ticket with the print queue print ticket.
        /// </summary>
        private static PrintTicket MergeAndValidatePrintTicket(PrintQueue printQueue, PrintTicket printTicket)
        {
            try
            {
                // Prefers the user's ticket over the queue default; if neither exists the caller's
                // ticket is returned unmerged.
                var userPrintTicket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;
                return userPrintTicket != null ? printQueue.MergeAndValidatePrintTicket(userPrintTicket, printTicket, PrintTicketScope.JobScope).ValidatedPrintTicket : printTicket;
            }
            catch
            {
                return printTicket;
            }
        }

        /// <summary>
        /// Merges and validates specified print ticket with the print queue print ticket and section's page setup.
        /// </summary>
        private static PrintTicket MergeAndValidateDevModeToPrintTicket(PrintQueue printQueue, PrintTicketConverter printTicketConverter, PrintTicket printTicket, External.Rendering.DocumentObjectModel.PageSetup pageSetup)
        {
            try
            {
                // An explicit section ticket wins; otherwise the stored DEVMODE bytes are
                // converted, which yields an empty ticket when they are absent or invalid.
                var documentPrintTicket = pageSetup.PrintTicket ?? ConvertDevModeToPrintTicket(printTicketConverter, pageSetup.DevMode);
                var result = printQueue.MergeAndValidatePrintTicket(printTicket, MergeAndValidatePrintTicket(documentPrintTicket, pageSetup), PrintTicketScope.JobScope);
                return result.ValidatedPrintTicket;
            }
            catch
            {
                return MergeAndValidatePrintTicket(printTicket.Clone(), pageSetup);
            }
        }

        /// <summary>
        /// Converts raw data about dev mode into print ticket and handles exceptions.
        /// </summary>
        private static PrintTicket ConvertDevModeToPrintTicket(PrintTicketConverter printTicketConverter, byte[] pageDevMode)
        {
            PrintTicket result = null;

            if (pageDevMode != null)
            {
                try
                {
                    result = printTicketConverter.ConvertDevModeToPrintTicket(pageDevMode);
                }
                catch { }
            }

            if (result == null)
            {
                result = new PrintTicket();
            }

            return result;
        }

        /// <summary>
        /// Merges the specified print ticket with page setup.
        /// </summary>
        private static PrintTicket MergeAndValidatePrintTicket(PrintTicket printTicket, External.Rendering.DocumentObjectModel.PageSetup pageSetup)
        {
            // This overload mutates and returns the ticket it is given; callers pass a fresh or
            // cloned ticket.
            printTicket.PageOrientation = pageSetup.LandscapeOrientation ? PageOrientation.Landscape : PageOrientation.Portrait;
            // Paper type 0 means a custom size; page width and height are scaled by 4/3, e.g. a
            // width of 612 becomes 816, keeping any existing media name.
            printTicket.PageMediaSize = pageSetup.PaperType == 0 ?
                (printTicket.PageMediaSize != null && printTicket.PageMediaSize.PageMediaSizeName != null ?
                    new PageMediaSize(printTicket.PageMediaSize.PageMediaSizeName.Value, 4d / 3 * (double)pageSetup.PageWidth, 4d / 3 * (double)pageSetup.PageHeight) :
                    new PageMediaSize(4d / 3 * (double)pageSetup.PageWidth, 4d / 3 * (double)pageSetup.PageHeight)) :
                new PageMediaSize(idictionary_0[pageSetup.PaperType]);
            // Draft quality sets a qualitative resolution, which an explicit horizontal resolution
            // below overwrites.
            if (pageSetup.DraftQuality)
            {
                printTicket.PhotoPrintingIntent = PhotoPrintingIntent.PhotoDraft;
                printTicket.PageResolution = new PageResolution(PageQualitativeResolution.Draft);
            }
            if (pageSetup.PrintBlackWhite)
            {
                printTicket.OutputColor = OutputColor.Grayscale;
            }
            // Values of 1 or less leave the resolution unchanged; a missing vertical value reuses
            // the horizontal one, e.g. 600 and 0 give 600x600.
            if (pageSetup.HorizontalPrintResolution > 1)
            {
                printTicket.PageResolution = new PageResolution(pageSetup.HorizontalPrintResolution, pageSetup.VerticalPrintResolution > 1 ? pageSetup.VerticalPrintResolution : pageSetup.HorizontalPrintResolution);
            }
            // DownThenOver leaves the direction as it is; any other order other than OverThenDown
            // maps to BottomRight.
            if (pageSetup.PageOrder != External.Rendering.DocumentObjectModel.PageOrder.DownThenOver)
            {
                printTicket.PagesPerSheetDirection = pageSetup.PageOrder == External.Rendering.DocumentObjectModel.PageOrder.OverThenDown ? PagesPerSheetDirection.RightBottom : PagesPerSheetDirection.BottomRight;
            }
            // Without a copy count the ticket keeps whatever count it already had.
            if (pageSetup.NumberOfCopies.HasValue)
            {
                printTicket.CopyCount = pageSetup.NumberOfCopies;
            }

            return printTicket;
        }
    }
}
