/*
 * Holds print settings around a System.Printing PrintTicket. The copy count lives on the ticket,
 * while the page range and document name are kept in fields on this object. The page range
 * defaults to 0 through int.MaxValue, and each setter rejects values below its lower bound.
 */
namespace GemBox.Pdf;

using Drawing;
using System;
using System.Diagnostics;
using System.IO;
using System.Printing;

internal sealed class PrintOptions
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal const string DefaultDocumentName = "PDF";

	// PrintTicket.
	//////////////////////////////////////////

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PrintTicket PrintTicket { get; }

	// FromPage.
	//////////////////////////////////////////

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int fromPage;

	// ToPage.
	//////////////////////////////////////////

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int toPage = int.MaxValue;

	// DocumentName.
	//////////////////////////////////////////

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string? documentName;

	// Constructors.
	//////////////////////////////////////////

	public PrintOptions()
		: this(null)
	{
	}

	/// <summary>
	/// Without a stream the ticket starts with defaults; otherwise the ticket is built from the XML
	/// in the stream.
	/// </summary>
	public PrintOptions(Stream? xmlStream)
	{
		this.PrintTicket = xmlStream is null ? new() : new(xmlStream);
	}

	// CopyCount Property.
	//////////////////////////////////////////

	public int CopyCount
	{
		// A ticket with no copy count reads as 1.
		get => this.PrintTicket.CopyCount ?? 1;
		set
		{
			// Values below 1 are rejected, so 0 throws.
			if (value < 1) throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentLessThan(1));

			this.PrintTicket.CopyCount = value;
		}
	}

	// FromPage Property.
	//////////////////////////////////////////

	public int FromPage
	{
		get => this.fromPage;
		set
		{
			if (value < 0) throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");

			this.fromPage = value;
		}
	}

	// ToPage Property.
	//////////////////////////////////////////

	public int ToPage
	{
		get => this.toPage;
		set
		{
			// Checked only against the current FromPage; for example, with FromPage 3, setting
			// ToPage to 2 throws.
			if (value < this.FromPage) throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentLessThan(this.FromPage));

			this.toPage = value;
		}
	}

	// DocumentName Property.
	//////////////////////////////////////////

	public string DocumentName
	{
		// Null falls back to "PDF", so assigning null restores the default name.
		get => this.documentName ?? DefaultDocumentName;
		set => this.documentName = value;
	}
}
