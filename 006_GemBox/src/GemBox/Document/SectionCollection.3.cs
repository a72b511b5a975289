namespace GemBox.Document
{
	/// <summary>
	/// Represents a collection of <see cref="Section"/> objects in <see cref="DocumentModel"/>.
	/// </summary>
	public sealed class SectionCollection : ElementCollection<Section>
	{
		/// <summary>
		/// Created only inside the library and bound to its owning document.
		/// </summary>
		internal SectionCollection(DocumentModel document)
			: base(document)
		{
		}
	}
}
