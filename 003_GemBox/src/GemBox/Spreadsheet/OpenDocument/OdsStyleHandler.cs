/*
 * Keeps one cell format and gives it to the base style handler through its own format-holder
 * interface. A null format means unformatted: reads fall back to the collection's empty format,
 * and the holder reports the format as inherited. Freeze replaces the format with the instance the
 * collection's cache returns and sets the frozen flag.
 */
namespace GemBox.Spreadsheet.OpenDocument
{
	using GemBox.Spreadsheet.Styles;

	internal sealed class OdsStyleHandler : AbstractStyleHandler, IFormatHolder<CellFormatData>
	{
		private readonly CellStyleCollection styles;
		private CellFormatData cellFormat;
		private bool isFrozen;

		public void Freeze()
		{
			this.cellFormat = this.styles.Cache.Cache(this.cellFormat);
			this.isFrozen = true;
		}

		/// <summary>
		/// for named style.
		/// </summary>
		public OdsStyleHandler(CellFormatData cellFormat)
		{
			// The owning collection comes from the format's style, so that style and its parent
			// must already be set.
			this.styles = cellFormat.Style.Parent;
			this.cellFormat = cellFormat;
		}

		/// <summary>
		/// for non-named style.
		/// </summary>
		public OdsStyleHandler(CellStyleCollection styles)
		{
			// The format stays null, so CellFormat returns the empty format until a value is
			// assigned.
			this.styles = styles;
		}

		protected override CellStyleCollection Styles
		{
			get { return this.styles; }
		}

		protected override IFormatHolder<CellFormatData> CellFormatHolder
		{
			get { return this; }
		}

		public CellFormatData CellFormat
		{
			get { return this.cellFormat ?? this.styles.EmptyFormat; }
			private set { this.cellFormat = value; }
		}

		public bool IsFormatted
		{
			get { return this.cellFormat != null; }
		}

		CellFormatData IFormatHolder<CellFormatData>.Item
		{
			get { return this.CellFormat; }
			set { this.CellFormat = value; }
		}

		bool IFormatHolder<CellFormatData>.IsInherited
		{
			get { return !this.IsFormatted; }
		}
	}
}
