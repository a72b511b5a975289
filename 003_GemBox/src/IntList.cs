/*
 * Feeds integers to a HashBuilder and converts implicitly to the int that its ToHashCode returns.
 * The IEnumerable interfaces let collection-initializer syntax call Add, but enumerating throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal struct IntList : IEnumerable<int>, IEnumerable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private HashBuilder builder;

	public void Add(int value)
	{
		builder.Add(value);
	}

	public void Add(int? value)
	{
		// A null value is added as 0, so null and 0 contribute alike.
		builder.Add(value.GetValueOrDefault());
	}

	public static implicit operator int(IntList list)
	{
		return list.builder.ToHashCode();
	}

	IEnumerator<int> IEnumerable<int>.GetEnumerator()
	{
		throw new NotSupportedException(StringTable.GetLabel(-535376869));
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		throw new NotSupportedException(StringTable.GetLabel(-535376869));
	}
}
