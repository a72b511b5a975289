/// <summary>
/// The line writer CalendarWriter writes its content lines to (LineWrapWriter folds them); km is the
/// name the files use for it.
/// </summary>
internal interface km
{
	void WriteWrapped(string line);
}
