namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the built-in document property.
	/// </summary>
	public enum BuiltInDocumentProperties
	{
		/// <summary>
		/// The document's Title.
		/// </summary>
		Title,

		/// <summary>
		/// The document's Author.
		/// </summary>
		Author,

		/// <summary>
		/// The document's Subject.
		/// </summary>
		Subject,

		/// <summary>
		/// The document's Comments.
		/// </summary>
		Comments,

		/// <summary>
		/// The document's Category.
		/// </summary>
		Category,

		/// <summary>
		/// The document's Status.
		/// </summary>
		Status,

		/// <summary>
		/// The document's Keywords.
		/// </summary>
		Keywords,

		/// <summary>
		/// The document's LastSavedBy.
		/// </summary>
		LastSavedBy,

		/// <summary>
		/// The document's Manager.
		/// </summary>
		Manager,

		/// <summary>
		/// The document's Company.
		/// </summary>
		Company,

		/// <summary>
		/// The document's HyperlinkBase.
		/// </summary>
		HyperlinkBase,

		/// <summary>
		/// The document's Application.
		/// </summary>
		Application,

		/// <summary>
		/// The document's DateContentCreated.
		/// </summary>
		DateContentCreated,

		/// <summary>
		/// The document's LastSaved date.
		/// </summary>
		DateLastSaved,

		/// <summary>
		/// The document's LastPrinted date.
		/// </summary>
		DateLastPrinted
	}
}
