using System;
using System.Diagnostics;

namespace GemBox.Pdf.Content;

/// <summary>
/// Represents options for extracting text from content of PDF document or a page.
/// </summary>
public sealed class PdfTextOptions
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string newLineChars;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfFontFace fontFace;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfTextOrder order;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfTextWhitespaces whitespaces;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfQuad? bounds;

	/// <summary>
	/// One shared default font face is used by all option instances that do not set their own.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfFontFace defaultFontFace = new PdfFontFace(ResourceStrings.ResolveString(1898330733));

	/// <summary>
	/// The shared defaults keep content order; the public constructor uses reading order and also
	/// inserts new lines.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfTextOptions defaultOptions = new PdfTextOptions(PdfTextOrder.Content, PdfTextWhitespaces.Space, Environment.NewLine, defaultFontFace, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfTextOptions newLineOptions = new PdfTextOptions(PdfTextOrder.Content, PdfTextWhitespaces.Space | PdfTextWhitespaces.NewLine, Environment.NewLine, defaultFontFace, null);

	/// <summary>
	/// Gets the default other options, which include setting the <see cref="Order"/> to <see cref="PdfTextOrder.Content"/> and <see cref="Whitespaces"/> to <see cref="PdfTextWhitespaces.Space"/>.
	/// </summary>
	public static PdfTextOptions Default => defaultOptions;

	internal static PdfTextOptions GetNewLineOptions()
	{
		return newLineOptions;
	}

	/// <summary>
	/// Gets or sets the order of text extracted from a page or PDF document.
	/// </summary>
	public PdfTextOrder Order
	{
		get
		{
			return order;
		}
		set
		{
			order = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating which whitespace characters to insert into extracted text.
	/// </summary>
	public PdfTextWhitespaces Whitespaces
	{
		get
		{
			return whitespaces;
		}
		set
		{
			whitespaces = value;
		}
	}

	/// <summary>
	/// Gets or sets new line characters used instead of newline in extracted text. The default is <see cref="Environment.NewLine"/>.
	/// </summary>
	public string NewLineChars
	{
		get
		{
			return newLineChars;
		}
		set
		{
			newLineChars = value ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898137421));
		}
	}

	/// <summary>
	/// Gets or sets the font face to use when processing the content compilation.
	/// </summary>
	public PdfFontFace FontFace
	{
		get
		{
			return fontFace;
		}
		set
		{
			fontFace = value ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898137408));
		}
	}

	/// <summary>
	/// Gets or sets the boundary region area where the text is to be extracted.
	/// </summary>
	public PdfQuad? Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	private PdfTextOptions(PdfTextOrder order, PdfTextWhitespaces whitespaces, string newLineChars, PdfFontFace fontFace, PdfQuad? bounds)
	{
		Order = order;
		Whitespaces = whitespaces;
		// Fields are assigned directly, bypassing the null checks of the public setters.
		this.newLineChars = newLineChars;
		this.fontFace = fontFace;
		Bounds = bounds;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfTextOptions"/> class.
	/// </summary>
	public PdfTextOptions()
		: this(PdfTextOrder.Reading, PdfTextWhitespaces.Space | PdfTextWhitespaces.NewLine, Environment.NewLine, defaultFontFace, null)
	{
	}
}
