/// <summary>
/// Gives counted, index-based access to a set of FontGlyphData entries.
/// </summary>
internal interface ISubtableLookup
{
	int GetCount();
	FontGlyphData GetEntry(int index);
}
