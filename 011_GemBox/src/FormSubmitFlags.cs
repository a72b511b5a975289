/// <summary>
/// Specifies the submit form options.
/// </summary>
internal enum FormSubmitFlags
{		
	/// <summary>
	/// A flag value of 0 causes the entire document to be submitted, using whatever submission method is selected.
	/// </summary>
	None = 0,
	
	/// <summary>
	/// Flag indicating how to interpret the Fields entry of the triger action ( Table 226 ).
	/// </summary>
	IncludeExclude = 1,
	
	/// <summary>
	/// Flag controling the inclusion of fields having no value. 
	/// </summary>
	IncludeNoValueFields = 2,

	/// <summary>
	/// Flag determinate whether the document is to be submitted as FDF or HTML.
	/// </summary>
	ExportFormat = 4,
	
	/// <summary>
	/// Flag controling the get method (as an alternative mean to the submit)
	/// </summary>
	GetMethod = 8,

	/// <summary>
	/// Flag determinate whether the x,y coordinate of the submit signal have to be included with the submitted data.
	/// </summary>
	SubmitCoordinates = 16,

	/// <summary>
	/// Flag designating that the document be submitted in XFDF format.
	/// </summary>
	XFDF = 32,

    /// <summary>
    /// Flag requesting that document incremental updates since the last submit be included.
    /// </summary>
    IncludeAppendSaves = 64,

	/// <summary>
	/// Flag for including field annotations in the data.
	/// </summary>
	IncludeAnnotations = 128,

	/// <summary>
	/// Flag specifies whether document is to be submitted in PDF format.
	/// </summary>
	SubmitPDF = 256,

	/// <summary>
	/// Flag specifies whether document is to be submitted using the canonical format.
	/// </summary>
	CanonicalFormat = 512,

	/// <summary>
	/// Each flag is a single bit, continuing from CanonicalFormat at bit 9: 0x400 is bit 10 and
	/// 0x800 is bit 11. Test each one with its own mask when several are combined.
	/// </summary>
	ExclNonUserAnnots	= 0x400,

	ExclFKey			= 0x800,

	/// <summary>
	/// Bit 12, 0x1000, has no member, and EmbedForm is bit 13, so its mask is 0x2000.
	/// </summary>
	EmbedForm			= 0x2000,
}
