using System;
using System.Collections.Generic;
using System.IO;
using GemBox.DrawingML;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

/// <summary>
/// Select and Apply act on the collection's items through a delegate. Callers should check IsEmpty
/// before relying on a selected value.
/// </summary>
internal interface IItemCollection<T> : IEditable<T> where T : FormatDataOwner
{
	IEnumerable<T> GetItems();
	bool IsEmpty();
	IItemVisitor<T> GetVisitor();
	void Apply(T item);
	TValue Select<TValue>(Func<T, TValue> selector);
	void Apply<TValue>(Action<T, TValue> action, TValue value);
}
