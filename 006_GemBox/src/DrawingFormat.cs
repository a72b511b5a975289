/// <summary>
/// Selects the drawing markup to use: DrawingML, VML, or both at once.
/// </summary>
internal enum DrawingFormat
{
	DrawingML_VML,
	DrawingML,
	VML
}
