/*
 * A read-only list of doubles built on two abstract members, GetCount and GetValue, which every
 * indexer, copy, enumeration and comparison goes through. The factories choose fixed-size classes
 * for one, three or four values and an array-backed class for any other count. When a number
 * format is supplied, they wrap the result in a bound view. Equality and hashing cover the values
 * and NumberFormat together. All IList mutators throw NotSupportedException.
 */
using GemBox.Spreadsheet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

internal abstract class DoubleVector : IEquatable<DoubleVector>, IStructuralEquatable, IList<double>, ICollection<double>, IEnumerable<double>, IEnumerable
{
	/// <summary>
	/// A struct enumerator that reads through the indexer. Outside a valid position, Current is
	/// NaN.
	/// </summary>
	public struct Enumerator2 : IEnumerator<double>, IDisposable, IEnumerator
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DoubleVector vector;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double current;

		internal Enumerator2(DoubleVector vector)
		{
			this.vector = vector;
			index = 0;
			current = double.NaN;
		}

		public double Current
		{
			get
			{
				return current;
			}
		}

		public bool MoveNext()
		{
			// The unsigned comparison also sends a negative index to the end branch.
			if ((uint)index < (uint)vector.GetCount())
			{
				current = vector[index];
				index++;
				return true;
			}
			return EndEnumeration();
		}

		private bool EndEnumeration()
		{
			// Parking index at count + 1 lets IEnumerator.Current tell "finished" apart from "on
			// the last element", where index equals count.
			index = vector.GetCount() + 1;
			current = double.NaN;
			return false;
		}

		public void Dispose()
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current
		{
			get
			{
				// Throws before the first MoveNext and after MoveNext has returned false; the
				// generic Current returns NaN in those states instead.
				if (index == 0 || index == vector.GetCount() + 1)
				{
					throw new InvalidOperationException(StringTable.GetLabel(-535458463));
				}
				return Current;
			}
		}

		void IEnumerator.Reset()
		{
			index = 0;
			current = double.NaN;
		}
	}

	public abstract int GetCount();

	protected abstract double GetValue(int index);

	internal static DoubleVector Create(IList<double> values, KeyValue numberFormat, bool reuseArray)
	{
		DoubleVector vector = CreateCore(values, reuseArray);
		if (numberFormat == null)
		{
			return vector;
		}
		if (vector != null)
		{
			return new BoundView(vector, numberFormat);
		}
		return new EmptyBoundView(numberFormat);
	}

	/// <summary>
	/// A null list gives null. Counts of 1, 3 and 4 get dedicated classes; 0, 2 and 5 or more are
	/// copied into a CachedDoubleArray.
	/// </summary>
	private static DoubleVector CreateCore(IList<double> values, bool reuseArray)
	{
		if (values != null)
		{
			switch (values.Count)
			{
			case 1:
				return new GraySpaceValue(values[0]);
			case 3:
				return new Vector3Value2(values[0], values[1], values[2]);
			case 4:
				return new QuadrupleValue(values[0], values[1], values[2], values[3]);
			default:
				// With reuseArray the list must really be a double[], or the cast throws
				// InvalidCastException; the array is then used without copying.
				return new CachedDoubleArray(reuseArray ? ((double[])(object)values) : System.Linq.Enumerable.ToArray<double>((IEnumerable<double>)values));
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the IList overload, an empty span with no format yields an empty CachedDoubleArray
	/// rather than null.
	/// </summary>
	internal static DoubleVector CreateFromSpan(Span<double> values, KeyValue numberFormat)
	{
		if (numberFormat != null)
		{
			if (values.Length != 0)
			{
				return new BoundView(CreateCore(values), numberFormat);
			}
			return new EmptyBoundView(numberFormat);
		}
		return CreateCore(values);
	}

	private static DoubleVector CreateCore(Span<double> values)
	{
		switch (values.Length)
		{
		case 1:
			return new GraySpaceValue(values[0]);
		case 3:
			return new Vector3Value2(values[0], values[1], values[2]);
		case 4:
			return new QuadrupleValue(values[0], values[1], values[2], values[3]);
		default:
			return new CachedDoubleArray(values.ToArray());
		}
	}

	internal static DoubleVector CreateFromCollection(PdfArray2 collection)
	{
		if (collection == null || collection.Count == 0)
		{
			return null;
		}
		// Reuses a list already stored in the collection's Tag when there is one, so the
		// collection is not wrapped a second time.
		return Create((IList<double>)((object)collection.Tag as ListKinds ?? new ListKinds(collection, (ClassDescriptor)null)), (KeyValue)null, reuseArray: false);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public virtual KeyValue NumberFormat
	{
		get
		{
			return null;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public virtual DefaultBlendSource Context
	{
		get
		{
			return null;
		}
	}

	internal virtual bool IsLazy()
	{
		return false;
	}

	[IndexerName("ValueAt")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double this[int index]
	{
		get
		{
			return GetValue(index);
		}
	}

	internal virtual DoubleVector Bind(BindingContext context)
	{
		return this;
	}

	internal virtual DoubleVector Transform(CloneMapper mapper)
	{
		return this;
	}

	internal PdfArray2 ToValueList()
	{
		int num = GetCount();
		PdfArray2 list = PdfArray2.Create(num);
		for (int i = 0; i < num; i++)
		{
			list.Add(NumericLiteral.Create(GetValue(i)));
		}
		return list;
	}

	internal double[] ToArray()
	{
		int num = GetCount();
		double[] array = new double[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = GetValue(i);
		}
		return array;
	}

	internal void CopyTo(Span<double> destination)
	{
		int num = GetCount();
		for (int i = 0; i < num; i++)
		{
			// destination must have at least GetCount() slots, or the span indexer throws
			// IndexOutOfRangeException.
			destination[i] = this[i];
		}
	}

	public sealed override string ToString()
	{
		StringBuilder stringBuilder = StringBuilderPool.Acquire(16);
		for (int i = 0; i < GetCount(); i++)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535455136), this[i]);
		}
		if (NumberFormat != null)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535455154), NumberFormat.ToString());
		}
		else if (stringBuilder.Length >= 2)
		{
			stringBuilder.Length -= 2;
		}
		return StringBuilderPool.ToStringAndRelease(stringBuilder);
	}

	public bool Equals(DoubleVector other)
	{
		if (other == null)
		{
			return false;
		}
		if (this == other)
		{
			return true;
		}
		if (GetCount() != other.GetCount())
		{
			return false;
		}
		// Formats are compared with the != operator, so two vectors with equal values but
		// different formats are not equal.
		if (NumberFormat != other.NumberFormat)
		{
			return false;
		}
		return ValuesEqual(other);
	}

	protected internal virtual bool ValuesEqual(DoubleVector other)
	{
		for (int i = 0; i < GetCount(); i++)
		{
			if (!Comparers.Double.Equals(this[i], other[i]))
			{
				return false;
			}
		}
		return true;
	}

	public sealed override bool Equals(object obj)
	{
		DoubleVector vector = obj as DoubleVector;
		return vector != null && Equals(vector);
	}

	public sealed override int GetHashCode()
	{
		HashBuilder hash = default(HashBuilder);
		CombineHash(ref hash);
		return hash.ToHashCode();
	}

	/// <summary>
	/// Hashes each value with the same comparer that ValuesEqual uses, plus the format, so vectors
	/// that compare equal hash alike.
	/// </summary>
	public virtual void CombineHash(ref HashBuilder hash)
	{
		for (int i = 0; i < GetCount(); i++)
		{
			hash.Add(Comparers.Double.GetHashCode(this[i]));
		}
		if (NumberFormat != null)
		{
			hash.Add(NumberFormat.GetHashCode());
		}
	}

	/// <summary>
	/// The comparer is ignored. Against another DoubleVector, only the values count, not
	/// NumberFormat. A plain IList matches only when this vector has no format and no Context.
	/// </summary>
	bool IStructuralEquatable.Equals(object other, IEqualityComparer comparer)
	{
		DoubleVector vector = other as DoubleVector;
		if (vector != null)
		{
			return GetCount() == vector.GetCount() && ValuesEqual(vector);
		}
		IList<double> list = other as IList<double>;
		if (list != null && NumberFormat == null && Context == null && list.Count == GetCount())
		{
			for (int i = 0; i < GetCount(); i++)
			{
				if (!Comparers.Double.Equals(this[i], list[i]))
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	int IStructuralEquatable.GetHashCode(IEqualityComparer comparer)
	{
		return GetHashCode();
	}

	public Enumerator2 GetEnumerator()
	{
		return new Enumerator2(this);
	}

	IEnumerator<double> IEnumerable<double>.GetEnumerator()
	{
		return GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	bool ICollection<double>.IsReadOnly
	{
		get
		{
			return true;
		}
	}

	int ICollection<double>.Count
	{
		get
		{
			return GetCount();
		}
	}

	double IList<double>.this[int index]
	{
		get
		{
			return this[index];
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	int IList<double>.IndexOf(double item)
	{
		for (int i = 0; i < GetCount(); i++)
		{
			// This uses ==, so NaN is never found here even though ValuesEqual may treat NaN
			// values differently.
			if (this[i] == item)
			{
				return i;
			}
		}
		return -1;
	}

	bool ICollection<double>.Contains(double item)
	{
		for (int i = 0; i < GetCount(); i++)
		{
			if (this[i] == item)
			{
				return true;
			}
		}
		return false;
	}

	void ICollection<double>.CopyTo(double[] array, int arrayIndex)
	{
		CopyTo(((Span<double>)array).Slice(arrayIndex));
	}

	void IList<double>.Insert(int index, double item)
	{
		throw new NotSupportedException();
	}

	void ICollection<double>.Add(double item)
	{
		throw new NotSupportedException();
	}

	void IList<double>.RemoveAt(int index)
	{
		throw new NotSupportedException();
	}

	bool ICollection<double>.Remove(double item)
	{
		throw new NotSupportedException();
	}

	void ICollection<double>.Clear()
	{
		throw new NotSupportedException();
	}
}
