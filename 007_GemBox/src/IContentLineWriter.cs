/// <summary>
/// The line writer CalendarWriter writes its content lines to (LineWrapWriter folds them).
/// </summary>
internal interface IContentLineWriter
{
	void WriteWrapped(string line);
}
