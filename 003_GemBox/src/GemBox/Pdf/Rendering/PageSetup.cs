using GemBox.Pagination;

namespace GemBox.Pdf.Rendering;

/// <summary>
/// Represents page setup information for different kind of printing scenarios.
/// </summary>
internal sealed class PageSetup : IPageSetup
{
	#region IPageSetup properties
	
	/// <summary>
	/// Gets or sets the print ticket for the current page setup options.
	/// </summary>
	public object? PrintTicket { get; set; }
	
	/// <summary>
	/// Gets or sets the DEVMODE data structure for the page setup options.
	/// </summary>
	public byte[]? DevMode { get; set; }
	
	/// <summary>
	/// Specifies whether the content should be printed in a landscape orientation.
	/// </summary>
	public bool IsLandscapeOrientation { get; set; }
	
	/// <summary>
	/// Specifies the type of paper to be used when printing.
	/// </summary>
	public int PaperType { get; set; }
	
	/// <summary>
	/// Gets or sets the width of the page.
	/// </summary>
	public double PageWidth { get; set; }
	
	/// <summary>
	/// Gets or sets the height of the page.
	/// </summary>
	public double PageHeight { get; set; }
	
	/// <summary>
	/// Specifies whether the printed content will be with a "draft" quality.
	/// </summary>
	public bool IsDraftQuality { get; set; }
	
	/// <summary>
	/// Controls whether the printed content will be drawn in "black and white" mode.
	/// </summary>
	public bool IsBlackWhite { get; set; }
	
	/// <summary>
	/// The horizontal printer resolution in dots per inch (DPI) used to render the page contents.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This property coexists with <see cref="VerticalPrintResolution"/> property.
	/// </para>
	/// </remarks>
	public int HorizontalPrintResolution { get; set; }
	
	/// <summary>
	/// The vertical printer resolution in dots per inch (DPI) used to render the page contents.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This property coexists with <see cref="HorizontalPrintResolution"/> property.
	/// </para>
	/// </remarks>
	public int VerticalPrintResolution { get; set; }
	
	/// <summary>
	/// Specifies the order of pages used during printing.
	/// </summary>
	public int PageOrder { get; set; }
	
	/// <summary>
	/// Specifies how many copies of the content should be printed.
	/// </summary>
	public int? NumberOfCopies { get; set; }
	
	#endregion
	
	#region Constructors
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PageSetup"/> class.
	/// </summary>
	public PageSetup()
	{
	}
	#endregion
}
