/// <summary>
/// Tries to match text at an index and reports that position's line-break class.
/// </summary>
internal interface ITokenMatcher
{
	bool TryMatch(string text, int index, out LineBreakClass2 lineBreakClass);
}
