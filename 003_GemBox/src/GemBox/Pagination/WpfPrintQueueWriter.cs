/*
 * Sends a paginated document to a Windows print queue through an XPS document writer, with print
 * tickets built from the queue's own defaults, the caller's ticket and each page's setup. The
 * outer writer supplies the paginator and creates the nested writer, which uses the output path as
 * the printer name. The nested writer's constructor resolves that name to a print server, queue
 * and ticket converter, which it holds until Dispose. Write then fills the document-level ticket
 * once, and builds a new page-level ticket only when the page setup changes from one page to the
 * next.
 */
using System;
using System.Diagnostics;
using System.Printing;
using System.Printing.Interop;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using System.Windows.Documents.Serialization;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;

namespace GemBox.Pagination
{
	/// <summary>
	/// Keeps the caller's print ticket and paginator name and hands them to the paginator and the
	/// writer it creates, so every print job starts from the same user ticket.
	/// </summary>
	internal sealed class WpfPrintQueueWriter : WpfWriter
	{
		#region Private fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PrintTicket printTicket;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly string documentPaginatorName;

		#endregion

		#region Constructors

		public WpfPrintQueueWriter(PrintTicket printTicket, object rendererContext, string documentPaginatorName) : base(rendererContext)
		{
			// Both arguments are required; null throws at construction rather than later, when
			// printing starts.
			this.printTicket = printTicket ?? throw new ArgumentNullException(nameof(printTicket));
			this.documentPaginatorName = documentPaginatorName ?? throw new ArgumentNullException(nameof(documentPaginatorName));
		}

		#endregion

		#region Protected methods

		protected override IDocumentPaginator CreateDocumentPaginator(IDocumentPaginator sourceDocumentPaginator)
			=> new DocumentPaginator(sourceDocumentPaginator, rendererContext, documentPaginatorName);

		/// <summary>
		/// The stream argument is not used here: the path is passed on as the printer name, so a
		/// null or empty path selects the local default printer.
		/// </summary>
		protected override DocumentPaginatorWriter CreateDocumentPaginatorWriter(string path, System.IO.Stream stream)
			=> new PrintQueueDocumentPaginatorWriter(this.printTicket, path);

		#endregion

		#region Internal methods

		/// <summary>
		/// Opens the queue only for the length of the callback. The using blocks release the
		/// converter, then the queue, then the server, even when the action throws.
		/// </summary>
		public static void ActionOnPrintQueue(string printerName, Action<PrintQueue, PrintTicketConverter> action)
		{
			PrintQueueDocumentPaginatorWriter.GetPrintServerQueueAndTicketConverter(printerName,
				out PrintServer printServer, out PrintQueue printQueue, out PrintTicketConverter printTicketConverter);

			using (printServer)
			using (printQueue)
			using (printTicketConverter)
				action.Invoke(printQueue, printTicketConverter);
		}

		#endregion

		#region Nested types

		/// <summary>
		/// Owns the print server, queue and ticket converter opened in its constructor; Dispose
		/// releases all three, so one instance serves a single print target.
		/// </summary>
		private sealed class PrintQueueDocumentPaginatorWriter : DocumentPaginatorWriter
		{
			#region Static fields

			/// <summary>
			/// The greedy machine group ends at the last backslash, so "\\srv\prn" gives machine
			/// "\\srv" and queue "prn", and "\\srv\a\b" gives machine "\\srv\a" and queue "b";
			/// "\\srv" alone has no second separator and does not match.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly Regex printerNameReqex = new Regex(@"(?<machine>\\\\.*)\\(?<queue>.*)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

			/// <summary>
			/// Do not change order of items. It is determinated by Word.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly PageMediaSizeName[] paperTypes = new PageMediaSizeName[]
			{
				PageMediaSizeName.Unknown,
				PageMediaSizeName.NorthAmericaLetter,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.NorthAmericaLegal,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.NorthAmericaExecutive,
				PageMediaSizeName.ISOA3,
				PageMediaSizeName.ISOA4,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.ISOA5,
				PageMediaSizeName.JISB4,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.NorthAmerica11x17,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.ISODLEnvelope,
				PageMediaSizeName.ISOC5Envelope,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.ISOB5Envelope,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.ISOA2,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.Unknown,
				PageMediaSizeName.ISOA6
			};

			#endregion

			#region Private fields

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PrintTicket printTicket;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PrintServer printServer;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PrintQueue printQueue;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PrintTicketConverter printTicketConverter;

			#endregion

			#region Constructors

			internal PrintQueueDocumentPaginatorWriter(PrintTicket printTicket, string printerName)
			{
				this.printTicket = printTicket;
				// All three out values are assigned here and used by Write and Dispose; a printer
				// name that cannot be resolved makes the constructor throw.
				GetPrintServerQueueAndTicketConverter(printerName, out this.printServer, out this.printQueue, out this.printTicketConverter);
			}

			#endregion

			#region Public methods

			public override void Write(IDocumentPaginator documentPaginator)
			{
				// Overrides default printer job description.
				this.printQueue.CurrentJobSettings.Description = documentPaginator.ToString();

				// The document-level ticket is computed once and used as the base for every page
				// ticket.
				var validatedPrintTicket = GetValidatedPrintTicket(this.printQueue, this.printTicket);
				var pageSetup = default(IPageSetup);
				// Starts at -1 so that the pre-increment in the handler gives the first page index
				// 0.
				var currentPage = -1;
				var currentPrintTicket = default(PrintTicket);

				// Based on MSDN sample: http://connect.microsoft.com/VisualStudio/feedback/details/222162/print-discounts-custom-page-settings-for-some-printers.

				var xpsDocumentWriter = PrintQueue.CreateXpsDocumentWriter(this.printQueue);
				// The handler runs on every ticket request the XPS writer raises while Write below
				// is running, so these captured locals carry state from one page to the next.
				xpsDocumentWriter.WritingPrintTicketRequired += delegate(object sender, WritingPrintTicketRequiredEventArgs e)
				{
					switch (e.CurrentPrintTicketLevel)
					{
						// As per documentation, for these levels, "CurrentPrintTicket" is ignored, so just set the user print ticket within this event handler.
						case PrintTicketLevel.FixedDocumentSequencePrintTicket:
						case PrintTicketLevel.FixedDocumentPrintTicket:
							e.CurrentPrintTicket = validatedPrintTicket;
							break;

						// As per documentation, "CurrentPrintTicket" is honored for this level, so page setup can be updated via provided DocumentPaginator.
						case PrintTicketLevel.FixedPagePrintTicket:
							// The previous setup is passed in so the paginator can return it
							// unchanged when a page keeps the same layout.
							var newPageSetup = documentPaginator.GetPageSetup(++currentPage, pageSetup);

							// Based on http://connect.microsoft.com/VisualStudio/feedback/ViewFeedback.aspx?FeedbackID=216145.
							if (!Equals(newPageSetup, pageSetup))
							{
								pageSetup = newPageSetup;
								// The per-page merge and validation runs only when the setup
								// changes; pages with equal setups reuse the ticket from the last
								// change.
								currentPrintTicket = GetValidatedPrintTicket(this.printQueue, validatedPrintTicket, pageSetup, this.printTicketConverter);
							}
							e.CurrentPrintTicket = currentPrintTicket;
							break;
					}
				};
				// The paginator must be a WPF DocumentPaginator, or this cast throws.
				xpsDocumentWriter.Write((DocumentPaginator)documentPaginator, validatedPrintTicket);
			}

			public override void Dispose()
			{
				this.printServer.Dispose();
				this.printQueue.Dispose();
				this.printTicketConverter.Dispose();
			}

			#endregion

			#region Other methods

			/// <summary>
			/// Provides the base <see cref="PrintTicket"/> settings (e.g. collating, duplex, color) to be merged with the ones set by user and by the <see cref="DocumentPaginator"/>.
			/// </summary>
			private static PrintTicket GetValidatedPrintTicket(PrintQueue printQueue, PrintTicket deltaPrintTicket)
			{
				try
				{
					// The queue's user ticket wins over its default ticket. When both are null, or
					// when the merge throws, the caller's ticket is used unvalidated.
					return (printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket) is PrintTicket basePrintTicket
						? printQueue.MergeAndValidatePrintTicket(basePrintTicket, deltaPrintTicket, PrintTicketScope.JobScope).ValidatedPrintTicket
						: deltaPrintTicket;
				}
				catch
				{
					return deltaPrintTicket;
				}
			}

			/// <summary>
			/// Provides the <see cref="PrintTicket"/> settings per page (e.g. paper type, margins) to be merged with the base one set by user.
			/// </summary>
			private static PrintTicket GetValidatedPrintTicket(PrintQueue printQueue, PrintTicket basePrintTicket, IPageSetup pageSetup, PrintTicketConverter printTicketConverter)
			{
				try
				{
					// The page ticket comes from one of three sources, in this order: the setup's
					// own ticket, its DevMode bytes, or no delta at all, in which case the page
					// settings go straight onto a copy of the base.
					var deltaPrintTicket = (PrintTicket)pageSetup.PrintTicket;

					if (deltaPrintTicket != null)
						deltaPrintTicket = deltaPrintTicket.Clone();
					else if (pageSetup.DevMode is byte[] devMode)
						try { deltaPrintTicket = printTicketConverter.ConvertDevModeToPrintTicket(devMode); }
						catch { return basePrintTicket.Clone(); }
					else
					{
						basePrintTicket = basePrintTicket.Clone();
						MergePageSetup(basePrintTicket, pageSetup);
						return basePrintTicket;
					}

					MergePageSetup(deltaPrintTicket, pageSetup);
					return printQueue.MergeAndValidatePrintTicket(basePrintTicket, deltaPrintTicket, PrintTicketScope.JobScope).ValidatedPrintTicket;
				}
				catch
				{
					// Any other failure, including a failed merge or validation, falls back to
					// applying the page settings to a copy of the base without queue validation.
					basePrintTicket = basePrintTicket.Clone();
					MergePageSetup(basePrintTicket, pageSetup);
					return basePrintTicket;
				}
			}

			private static void MergePageSetup(PrintTicket printTicket, IPageSetup pageSetup)
			{
				printTicket.PageOrientation = pageSetup.IsLandscapeOrientation
					? System.Printing.PageOrientation.Landscape
					: System.Printing.PageOrientation.Portrait;

				var paperType = pageSetup.PaperType;
				// Indexes outside the table map to Unknown; for example, 9 gives ISOA4 and 5 gives
				// NorthAmericaLegal.
				var paperSize = paperType >= 0 && paperType < paperTypes.Length
					? paperTypes[paperType]
					: PageMediaSizeName.Unknown;
				// Unknown sizes use the page width and height after PtToDip. An existing named
				// size keeps its name with the new dimensions; otherwise the size gets no name.
				printTicket.PageMediaSize = paperSize == PageMediaSizeName.Unknown
					? (printTicket.PageMediaSize is PageMediaSize oldPageMediaSize && oldPageMediaSize.PageMediaSizeName.HasValue)
						? new PageMediaSize(oldPageMediaSize.PageMediaSizeName.Value, PtToDip(pageSetup.PageWidth), PtToDip(pageSetup.PageHeight))
						: new PageMediaSize(PtToDip(pageSetup.PageWidth), PtToDip(pageSetup.PageHeight))
					: new PageMediaSize(paperSize);

				if (pageSetup.IsDraftQuality)
				{
					// The PhotoPrintingIntent setting can be used to override OutputQuality setting.
					printTicket.PhotoPrintingIntent = PhotoPrintingIntent.PhotoDraft;
					// A resolution set by the block below replaces this draft resolution.
					printTicket.PageResolution = new PageResolution(PageQualitativeResolution.Draft);
				}

				if (pageSetup.IsBlackWhite)
					printTicket.OutputColor = OutputColor.Grayscale;

				// A vertical value of 1 or less falls back to the horizontal one; for example, 600
				// by 0 becomes 600 by 600.
				if (pageSetup.HorizontalPrintResolution > 1)
					printTicket.PageResolution = new PageResolution(pageSetup.HorizontalPrintResolution,
						pageSetup.VerticalPrintResolution > 1 ? pageSetup.VerticalPrintResolution : pageSetup.HorizontalPrintResolution);

				if (pageSetup.PageOrder != 0)
				{
					// Page order 2 maps to RightBottom; any other non-zero value maps to
					// BottomRight.
					var pageOrder = pageSetup.PageOrder == 2
						? PagesPerSheetDirection.RightBottom : PagesPerSheetDirection.BottomRight;

					printTicket.PagesPerSheetDirection = pageOrder;
				}

				if (pageSetup.NumberOfCopies.HasValue)
					printTicket.CopyCount = pageSetup.NumberOfCopies;
			}

			internal static void GetPrintServerQueueAndTicketConverter(string printerName, out PrintServer printServer, out PrintQueue printQueue, out PrintTicketConverter printTicketConverter)
			{
				GemBox.Drawing.WpfDispatcherHandler.Handle();

				GetPrintServerPathAndQueueName(printerName, out string printServerPath, out string printQueueName);
				
				// An empty server path means the local print server, which is why the cast below
				// cannot fail in the default-queue case.
				printServer = string.IsNullOrEmpty(printServerPath) ? (PrintServer) new LocalPrintServer() : new PrintServer(printServerPath);
				// A bare queue name with no server path is looked up on the local server, and
				// GetPrintQueue throws if no such queue exists.
				printQueue = string.IsNullOrEmpty(printServerPath) && string.IsNullOrEmpty(printQueueName)
					? ((LocalPrintServer) printServer).DefaultPrintQueue
					: printServer.GetPrintQueue(printQueueName);
				// The converter is bound to this queue's full name and schema version, so it
				// converts DevMode data for this printer only.
				printTicketConverter = new PrintTicketConverter(printQueue.FullName, printQueue.ClientPrintSchemaVersion);
			}

			private static void GetPrintServerPathAndQueueName(string printerName, out string printServerPath, out string printQueueName)
			{
				// Null or empty input leaves both outputs null, which selects the local default
				// queue.
				printServerPath = null;
				printQueueName = null;

				if (!string.IsNullOrEmpty(printerName))
				{
					// Remote server and share path printer.
					if (printerName.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
					{
						var match = printerNameReqex.Match(printerName);
						if (match.Success)
						{
							printServerPath = match.Groups["machine"].Value;
							printQueueName = match.Groups["queue"].Value;
						}
						else
						{
							// A name starting with two backslashes but lacking a queue part cannot
							// be resolved, so it is rejected here instead of being treated as a
							// local queue name.
							throw new InvalidOperationException("Can't find the specified (or default) printer.");
						}
					}
					// Printer in local print server, printer name is specified.
					else
					{
						printQueueName = printerName;
					}
				}
			}

			#endregion
		}

		#endregion
	}
}
