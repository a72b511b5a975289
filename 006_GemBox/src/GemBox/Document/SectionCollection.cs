namespace GemBox.Document
{
	/// <summary>
	/// Represents a collection of <see cref="Section"/> elements.
	/// </summary>
	public sealed class SectionCollection : ElementCollection<Section>
	{
		/// <summary>
		/// Only the document is given; the base receives null as its second argument.
		/// </summary>
		internal SectionCollection(DocumentModel documentModel) : base(documentModel, null)
		{
		}
	}
}
