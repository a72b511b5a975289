namespace GemBox.Presentation
{
	/// <summary>
	/// Represents a document's properties.
	/// </summary>
	public sealed class DocumentProperties
	{
		/// <summary>
		/// Both dictionaries are created once and never replaced. BuiltIn and Custom always return
		/// these same instances, so callers edit them in place.
		/// </summary>
		private readonly BuiltInDocumentPropertiesDictionary builtIn = new BuiltInDocumentPropertiesDictionary();

		private readonly CustomDocumentPropertiesDictionary custom = new CustomDocumentPropertiesDictionary();

		internal DocumentProperties()
		{
		}


		/// <summary>
		/// Gets built-in document properties.
		/// </summary>
		public BuiltInDocumentPropertiesDictionary BuiltIn => builtIn;

		/// <summary>
		/// Gets custom document properties.
		/// </summary>
		public CustomDocumentPropertiesDictionary Custom => custom;
	}
}
