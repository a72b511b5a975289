/// <summary>
/// Represents the categories of fields that should or should not be excluded from the
/// submission. Default value is <see cref="None"/>.
/// </summary>
internal enum PdfFlagState {

	/// <summary>
	/// No flags.
	/// </summary>
	None = 0,

	/// <summary>
	/// If 1, field names specified in Fields shall be interpreted as a list of
	/// fields to be excluded from the submission; if 0, field names specified in Fields
	/// shall be interpreted as a list of fields to be exclusively included in the submission.
	/// </summary>
	IncludeExclude = 1,

	/// <summary>
	/// If 1, field data shall be transmitted for fields that are included in the submission but
	/// have no value. If 0, field data shall not be transmitted for
	/// such fields.
	/// </summary>
	IncludeNoValueFields = 2,

	/// <summary>
	/// If 1, field data shall be transmitted by submitting the file in Forms Data Format
	/// (FDF).
	/// </summary>
	ExportFormat = 4,

	/// <summary>
	/// If 1, field data shall be submitted by a GET request;
	/// if 0, field data shall be submitted by a POST request.
	/// </summary>
	GetMethod = 8,

	/// <summary>
	/// If true, field coordinates shall be included when submitting the form.
	/// </summary>
	SubmitCoordinates = 16,

	/// <summary>
	/// If true, field data shall be submitted in XFDF (XML Forms Data Format).
	/// </summary>
	XFDF = 32,

	/// <summary>
	/// If true, the current incremental form state shall be included when submitting the
	/// form. If false, the contribution of the current incremental form state shall be
	/// excluded.
	/// </summary>
	IncludeAppendSaves = 64,

	/// <summary>
	/// If true, the annotations shall be included when submitting the form. If false,
	/// the annotations shall be excluded.
	/// </summary>
	IncludeAnnotations = 128,

	/// <summary>
	/// If true, the field data shall be submitted as a PDF document
	/// </summary>
	SubmitPDF = 256,

	/// <summary>
	/// If true, any submitted field values representing dates shall be converted to the
	/// standard date format.
	/// </summary>
	CanonicalFormat = 512,

	/// <summary>
	/// If true, annotations that are not user annotations shall be excluded when submitting
	/// the form. User annotations are identified by the T entry of the annotation dictionary.
	/// </summary>
	ExclNonUserAnnots = 1024,

	/// <summary>
	/// If true, the F key shall be excluded when submitting the form.
	/// </summary>
	ExclFKey = 2048,

	/// <summary>
	/// (FDF only) If true, the submitted form shall include the PDF file from which it is
	/// submitted as an embedded file.
	/// </summary>
	EmbedForm = 8192
}
