using System;
using System.Collections.Generic;

namespace GemBox.Drawing.Text
{
	/// <summary>
	/// The debugger view for a typeface collection, which displays debugging information.
	/// </summary>
	/// <typeparam name="TFontFamily">The type of the font family.</typeparam>
	/// <typeparam name="TTypeface">The type of the typeface.</typeparam>
	internal sealed class TypefaceCollectionDebugView<TFontFamily, TTypeface>
	{
		private readonly ICollection<TTypeface> collection;

		/// <summary>
		/// Only the typeface type is used here; TFontFamily is not referenced in this class.
		/// </summary>
		public TypefaceCollectionDebugView(ICollection<TTypeface> collection)
		{
			// The null check runs at construction, so the debugger view fails immediately rather
			// than later when Items is first expanded.
			this.collection = collection ?? throw new ArgumentNullException(StringTable.GetLabel(-535388172));
		}

		/// <summary>
		/// Gets all the typefaces in a typeface collection.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.RootHidden)]
		public TTypeface[] Items
		{
			get
			{
				// Each read takes a new snapshot sized to the current Count; CopyTo throws if the
				// collection grows between these two calls.
				var items = new TTypeface[this.collection.Count];
				this.collection.CopyTo(items, 0);
				return items;
			}
		}
	}
}
