namespace GemBox.Document
{
	/// <summary>
	/// Represents a collection of <see cref="Section"/> elements.
	/// </summary>
	public sealed class SectionCollection : ElementCollection<Section>
	{
		/// <summary>
		/// Internal, so only the library creates section collections, each tied to one document.
		/// </summary>
		internal SectionCollection(DocumentModel document) : base(document)
		{
		}
	}
}
