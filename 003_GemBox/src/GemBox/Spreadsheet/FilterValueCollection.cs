/*
 * Holds the values of a values filter and accepts only null, strings and DateTimeGroup instances.
 * The Collection<object> insert and set hooks send every Add, Insert and indexer write through one
 * check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a collection of values of a values filter.
	/// </summary>
	internal sealed class FilterValueCollection : Collection<object>
	{
		#region Static methods

		private static void VerifyItem(object item)
		{
			if (item != null && !(item is string) && !(item is DateTimeGroup))
				throw new NotSupportedException("Values filter supports only null, string and DateTimeGroup values.");
		}

		#endregion

		#region Methods

		protected override void InsertItem(int index, object item)
		{
			VerifyItem(item);
			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, object item)
		{
			VerifyItem(item);
			base.SetItem(index, item);
		}

		/// <summary>
		/// A null sequence does nothing. Items go through Add one at a time, so an unsupported item
		/// throws after the earlier items are already stored.
		/// </summary>
		public void AddRange(IEnumerable<object> items)
		{
			if (items == null)
				return;

			foreach (var item in items)
				this.Add(item);
		}

		#endregion
	}
}
