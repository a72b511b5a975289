using System;
using System.Diagnostics;

using PrintTicket = System.Printing.PrintTicket;

namespace GemBox.Pdf
{
	/// <summary>
	/// Contains printing options that define how a <see cref="PdfDocument"/> is printed.
	/// </summary>
	public sealed class PrintOptions
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PrintTicket printTicket;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrintOptions"/> class.
		/// </summary>
		public PrintOptions()
			: this(null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PrintOptions"/> class.
		/// </summary>
		/// <param name="xmlStream">The <see cref="System.IO.Stream"/> from which to read the XML used to create the print ticket, or <b>null</b>.</param>
		public PrintOptions(System.IO.Stream? xmlStream)
		{
			// Without a stream, a default ticket is created, so the ticket is never null.
			this.printTicket = xmlStream != null ? new PrintTicket(xmlStream) : new PrintTicket();
		}

		internal PrintTicket GetPrintTicket() => this.printTicket;

		/// <summary>
		/// Gets or sets the number of copies for print job.
		/// </summary>
		/// <value>The number of copies for print job, or <b>1</b> if the print ticket does not specify a number of copies.</value>
		/// <returns>The number of copies that a <see cref="PdfDocument"/> printing methods print.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The value specified for <see cref="CopyCount"/> is less than 1.</exception>
		public int CopyCount
		{
			// A ticket that leaves the copy count unset reads as 1.
			get => this.GetPrintTicket().CopyCount ?? 1;
			set
			{
				if (value < 1)
					throw new ArgumentOutOfRangeException(nameof(value), value, FormatHelpers.FormatItem(1));

				this.GetPrintTicket().CopyCount = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how the page is positioned for printing.
		/// </summary>
		/// <value>
		/// One of the <see cref="PrintPageOrientation"/> values indicating how the page is positioned for printing.
		/// </value>
		public PrintPageOrientation PageOrientation { get; set; }

		/// <summary>
		/// Gets or sets a value indicating the first page to print.
		/// </summary>
		/// <value>
		/// The first page to print.
		/// The default value is <b>0</b>.
		/// </value>
		/// <exception cref="ArgumentOutOfRangeException">The value is less than 0.</exception>
		public int FromPage
		{
			// Only FromPage is checked when ToPage is set. Raising FromPage later is not checked
			// against ToPage, so FromPage can end up greater than ToPage.
			get => this.fromPage;
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, "The value cannot be less than 0.");

				this.fromPage = value;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int fromPage;

		/// <summary>
		/// Gets or sets a value indicating the last page to print.
		/// </summary>
		/// <value>
		/// The last page to print.
		/// The default value is <see cref="Int32.MaxValue"/>.
		/// </value>
		/// <exception cref="ArgumentOutOfRangeException">The value is less then <see cref="FromPage"/>.</exception>
		public int ToPage
		{
			get => this.toPage;
			set
			{
				if (value < this.FromPage)
					throw new ArgumentOutOfRangeException(nameof(value), value, FormatHelpers.FormatItem(this.FromPage));

				this.toPage = value;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int toPage = Int32.MaxValue;

		/// <summary>
		/// Gets or sets the print document name.
		/// </summary>
		/// <value>
		/// The print document name.
		/// The default value is "GemBox document".
		/// </value>
		/// <returns>The print document name, or <b>"GemBox document"</b> (default) if not SET.</returns>
		public string DocumentName
		{
			// Null is stored as given and is read back as the default name.
			get => this.documentName ?? "GemBox document";
			set => this.documentName = value;
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string? documentName;

		/// <summary>
		/// Gets or sets the dpi of the rendering surface.
		/// </summary>
		/// <value>The dpi of the rendering surface.</value>
		/// <exception cref="ArgumentOutOfRangeException">The value is less than or equal to 0.</exception>
		/// <returns>The dpi of the rendering surface.</returns>
		public double Dpi
		{
			get => this.dpi;
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, FormatHelpers.FormatEntry(0));

				this.dpi = value;
			}
		}
		/// <summary>
		/// NaN marks "not set". Since NaN &lt;= 0 is false, the setter's check does not reject NaN,
		/// so assigning it also means "not set".
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double dpi = double.NaN;

		/// <summary>
		/// Converts from PDF's 72 units per inch to device pixels, with 300 dpi when unset; for
		/// example, the default gives 300 / 72 ≈ 4.17.
		/// </summary>
		internal double GetDpiScale() => (this.dpi > 0 ? this.dpi : 300) / 72.0;
	}
}
