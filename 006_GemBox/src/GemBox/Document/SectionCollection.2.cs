namespace GemBox.Document
{
	/// <summary>
	/// Represents collection of <see cref="Section"/> instances that belong to a same <see cref="DocumentModel"/>.
	/// </summary>
	/// <seealso cref="Section"/>
	public sealed class SectionCollection : ElementCollection<Section>
	{
		#region Constructors
		/// <summary>
		/// Bound to its document, with null as the second base argument.
		/// </summary>
		internal SectionCollection(DocumentModel document) : base(document, null)
		{ }
		#endregion
	}
}
