using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a filter for displaying cells based on the cell icon.
	/// </summary>
	internal sealed class IconFilter : Filter
	{
		#region Constructors

		internal IconFilter() { }

		#endregion

		#region Properties

		/// <summary>
		/// Gets the type of the <see cref="Filter"/>.
		/// </summary>
		public override FilterType FilterType
		{
			get { return FilterType.Icon; }
		}

		/// <summary>
		/// Gets or sets the icon that is associated with the filter.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public SpreadsheetIcon Icon
		{
			get;
			set;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="IconFilter"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="String"/> that represents the current <see cref="IconFilter"/>.
		/// </returns>
		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", this.FilterType);
		}

		/// <summary>
		/// Every content matches, whatever the icon, so this filter hides no rows.
		/// </summary>
		internal override bool IsMatch(IFilterableContent content)
		{
			return true;
		}

		/// <summary>
		/// Copies only the icon; the destination column is not used.
		/// </summary>
		internal override Filter Clone(FilterColumn destinationColumn)
		{
			var destinationFilter = new IconFilter();
			destinationFilter.Icon = this.Icon;
			return destinationFilter;
		}

		#endregion
	}
}
