/*
 * Adapts the untyped IList members to the typed PdfArray members. The indexer setter, Insert and
 * Add cast the object to PdfBasicObject, while Remove, IndexOf and Contains treat any other object
 * as absent and return nothing, -1 or false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Objects
{
	partial class PdfArray : IList<PdfBasicObject>, IList
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IList.IsFixedSize => IsReadOnly;

		object? IList.this[int index]
		{
			get => this[index];
			set => this[index] = (PdfBasicObject)value!;
		}

		IEnumerator<PdfBasicObject> IEnumerable<PdfBasicObject>.GetEnumerator() => GetEnumerator();

		void IList.Insert(int index, object? value) => Insert(index, (PdfBasicObject)value!);

		int IList.Add(object? value)
		{
			Add((PdfBasicObject)value!);

			// Add appends at the end, so the new item's index is Count - 1.
			return this.Count - 1;
		}

		void IList.Remove(object? value)
		{
			if (value is PdfBasicObject item)
			{
				Remove(item);
			}
		}

		int IList.IndexOf(object? value)
		{
			if (!(value is PdfBasicObject item))
			{
				return -1;
			}

			return IndexOf(item);
		}

		bool IList.Contains(object? value)
		{
			if (!(value is PdfBasicObject item))
			{
				return false;
			}

			return Contains(item);
		}
	}
}
