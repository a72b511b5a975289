/*
 * Stores a column collection behind get and set accessors; style lookup returns null, and reset
 * and layout do nothing.
 */
namespace GemBox.Document
{
	internal sealed class ColumnSettings : SettingsBase<ColumnSettings>
	{
		private TextColumnCollection columns;

		/// <summary>
		/// A null argument is replaced with a new collection, so GetColumns returns non-null until
		/// SetColumns is given null.
		/// </summary>
		public ColumnSettings(TextColumnCollection columns) =>
			this.SetColumns(columns ?? new TextColumnCollection(1));

		public TextColumnCollection GetColumns() =>
			this.columns;

		public void SetColumns(TextColumnCollection value) =>
			this.columns = value;

		public override Style GetStyle(DocumentModel document)
		{
			return null;
		}

		public override void Reset()
		{
		}

		protected override void ApplyLayout(DocumentModel document, RenderContext context)
		{
		}
	}
}
