/// <summary>
/// Bit flags for PDF form submission. No member has the value 4096; EmbedForm follows ExclFKey at
/// 8192.
/// </summary>
internal enum FormSubmitFlags
{
	None = 0,
	IncludeExclude = 1,
	IncludeNoValueFields = 2,
	ExportFormat = 4,
	GetMethod = 8,
	SubmitCoordinates = 16,
	XFDF = 32,
	IncludeAppendSaves = 64,
	IncludeAnnotations = 128,
	SubmitPDF = 256,
	CanonicalFormat = 512,
	ExclNonUserAnnots = 1024,
	ExclFKey = 2048,
	EmbedForm = 8192,
}
