/// <summary>
/// Tells whether a PDF number is an integer or a real value.
/// </summary>
internal enum PdfNumberKind : int {
	IntNumber = 0,
	RealNumber = 1,
}
