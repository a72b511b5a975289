/*
 * Holds one content operation's operands as an array of basic PDF objects. It exposes them by raw
 * index and as a read-only list of doubles read from PdfNumber values. The static helpers build
 * operand arrays from colorants, optionally ending with a name. Take makes a view over the same
 * array with a shorter Count, which Clone and ToArray respect. Every mutating list member and both
 * enumerators throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

[DebuggerTypeProxy(typeof(PdfBasicContentOperandListDebugView))]
[DebuggerDisplay("Count = {" + nameof(Count) + "}")]
internal class PdfBasicContentOperandList : IList<double>
{
	/// <summary>
	/// Shared instance over an empty array; being read-only, Clone returns it unchanged.
	/// </summary>
	public static readonly PdfBasicContentOperandList Empty = new(Empty<PdfBasicObject>.Array);

	/// <summary>
	/// Shared with any segment made by Take, which may report fewer items than the array holds; the
	/// array is stored as given.
	/// </summary>
	private protected readonly PdfBasicObject[] items;

	internal static PdfBasicContentOperandList Create(PdfBasicObject[] items)
	{
		// Null and zero-length arrays both map to Empty, so Create allocates no list for them.
		return (items == null) || (items.Length == 0) ? Empty : new PdfBasicContentOperandList(items);
	}

	internal static PdfBasicObject[] CreateArrayFromColorants(IList<double> c)
	{
		if (c == null || c.Count == 0)
		{
			return Empty<PdfBasicObject>.Array;
		}

		var operands = new PdfBasicObject[c.Count];
		for (var i = 0; i < operands.Length; ++i)
		{
			operands[i] = PdfNumber.Create(c[i]);
		}

		return operands;
	}

	internal static PdfBasicObject[] CreateArrayFromColorantsAndName(IList<double> c, PdfName name)
	{
		var cLength = c?.Count ?? 0;
		var hasColorants = 0 < cLength;
		var hasName = name != null;

		if (hasColorants || hasName)
		{
			// One slot per colorant plus one for the name; three colorants and a name give four
			// operands, numbers at 0 to 2 and the name at 3, while a name alone gives one.
			var operands = new PdfBasicObject[cLength + (hasName ? 1 : 0)];

			if (hasColorants)
			{
				for (var i = 0; i < cLength; ++i)
				{
					operands[i] = PdfNumber.Create(c![i]);
				}
			}

			if (hasName)
			{
				operands[operands.Length - 1] = name!;
			}

			return operands;
		}

		return Empty<PdfBasicObject>.Array;
	}

	private protected PdfBasicContentOperandList(PdfBasicObject[] items)
	{
		this.items = items;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected virtual bool IsReadOnly => true;

	public virtual int Count => items.Length;

	public PdfBasicObject this[int index] => items[index];

	public PdfBasicContentOperandList Clone()
	{
		// Read-only lists, including Empty and read-only segments, are returned as they are; only
		// a segment built with isReadOnly false is copied, and then only its first Count items.
		if (IsReadOnly)
		{
			return this;
		}
		else
		{
			return Count <= 0 ? Empty : new PdfBasicContentOperandList(ToArray());
		}
	}

	internal PdfBasicObject[] ToArray()
	{
		var count = this.Count;

		var array = new PdfBasicObject[count];

		for (var i = 0; i < count; ++i)
		{
			array[i] = items[i];
		}

		return array;
	}

	internal PdfBasicContentOperandList Take(int count)
	{
		// The segment keeps the full array and this list's read-only flag; count is not checked
		// against the array length.
		return new PdfBasicContentOperandArraySegment(this.items, this.IsReadOnly, count);
	}

	#region IList (IList<double>) Safe Members

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool ICollection<double>.IsReadOnly => this.IsReadOnly;

	double IList<double>.this[int index]
	{
		get
		{
			// Throws InvalidCastException when the operand is not a PdfNumber, such as a trailing
			// name.
			return ((PdfNumber)this[index]).Value;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	void ICollection<double>.CopyTo(double[] array, int arrayIndex)
	{
		for (int i = 0, n = this.Count; i < n; ++i)
		{
			array[arrayIndex + i] = ((PdfNumber)this[i]).Value;
		}
	}

	#endregion

	#region Implementation of IList (IList<double>) Not Supported Members

	void IList<double>.Insert(int index, double item) => throw new NotSupportedException();

	void ICollection<double>.Add(double item) => throw new NotSupportedException();

	void IList<double>.RemoveAt(int index) => throw new NotSupportedException();

	bool ICollection<double>.Remove(double item) => throw new NotSupportedException();

	void ICollection<double>.Clear() => throw new NotSupportedException();

	int IList<double>.IndexOf(double item) => throw new NotSupportedException();

	bool ICollection<double>.Contains(double item) => throw new NotSupportedException();

	/// <summary>
	/// Enumeration throws, so callers must loop by index up to Count.
	/// </summary>
	IEnumerator<double> IEnumerable<double>.GetEnumerator() => throw new NotSupportedException();

	IEnumerator IEnumerable.GetEnumerator() => throw new NotSupportedException();

	#endregion

	private sealed class PdfBasicContentOperandArraySegment : PdfBasicContentOperandList
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool isReadOnly;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int count;

		public PdfBasicContentOperandArraySegment(PdfBasicObject[] items, bool isReadOnly, int count)
			: base(items)
		{
			this.isReadOnly = isReadOnly;
			this.count = count;
		}

		private protected override bool IsReadOnly => isReadOnly;

		public override int Count => count;
	}
}
