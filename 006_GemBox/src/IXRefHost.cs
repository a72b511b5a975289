/// <summary>
/// Exposes an index, an optional long position, a PdfArray, a PdfDocument and an Execute action.
/// </summary>
internal interface IXRefHost
{
	int GetIndex();

	long? GetPosition();

	PdfArray GetNodeList();

	PdfDocument GetCursor();

	void Execute();
}
