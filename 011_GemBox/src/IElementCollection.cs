/// <summary>
/// Represents an indexed collection of page elements.
/// </summary>
internal interface IElementCollection
{
	int GetCount();
	
	ResourceCollection GetResources();

	/// <summary>
	/// The indexer is get-only, so items are changed through InsertAt, ReplaceAt or SetContent.
	/// </summary>
	PageItem this[int index] { get; }
	
	void InsertAt(int index, PageElement element);

	void ReplaceAt(int index, ElementContent content);
	
	void SetContent(int index, ElementContent content);
}
