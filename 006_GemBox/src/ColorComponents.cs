/*
 * Represents a read-only list of color component values that subclasses supply through
 * ComponentCount and GetComponent. Conversion to arrays, text, equality, hashing, enumeration and
 * the IList view are all built on those two members. The static Create overloads pick a concrete
 * type from the number of values: one, three, four, or any other count as a general buffer. When
 * pattern info is given, the color is wrapped together with it, or a bare pattern reference is
 * returned when no values are given. Every IList member that would change the list throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

internal abstract class ColorComponents : IEquatable<ColorComponents>, IStructuralEquatable, IList<double>
{
    #region Abstract methods

	public abstract int ComponentCount();


	protected abstract double GetComponent(int index);

    #endregion


    #region Static methods

	/// <summary>
	/// With non-null info the result always carries the pattern; with null info it is just the
	/// plain color, which is null when values is null.
	/// </summary>
	internal static ColorComponents Create(IList<double> values, PdfObjectBase2 info, bool asInternal)
	{
		var color = Create(values, asInternal);

		return info != null ? color != null ? new PatternColorComponents(color, info) : (ColorComponents) new PatternReference(info) : color;
	}


	private static ColorComponents Create(IList<double> values, bool asInternal)
	{
		// A null list gives a null Count, which matches no int case and so falls to default and
		// returns null. The int c case catches every other count, including 0 and 2. When
		// asInternal is true, the cast needs values to really be a double[]; otherwise ToArray
		// makes a new array.
		switch (values?.Count)
		{
			case 1:  return new UnitNumber(values[0]);
			case 3:  return new RgbComponents(values[0], values[1], values[2]);
			case 4:  return new CmykComponents(values[0], values[1], values[2], values[3]);
			case int c: return new TransformBuffer(asInternal ? (double[]) values : values.ToArray());
			default: return null;
		}
	}


	internal static ColorComponents Create(Span<double> fillColor, PdfObjectBase2 info)
	{
		// Unlike the list overload, an empty span with info gives a bare PatternReference. An
		// empty span without info gives an empty TransformBuffer through the default case below.
		return info != null ? fillColor.Length != 0 ? new PatternColorComponents(Create(fillColor), info) : (ColorComponents) new PatternReference(info) : Create(fillColor);
	}


	private static ColorComponents Create(Span<double> fillColor)
	{
		switch (fillColor.Length)
		{
			case 1:  return new UnitNumber(fillColor[0]);
			case 3:  return new RgbComponents(fillColor[0], fillColor[1], fillColor[2]);
			case 4:  return new CmykComponents(fillColor[0], fillColor[1], fillColor[2], fillColor[3]);
			default: return new TransformBuffer(fillColor.ToArray());
		}
	}


	/// <summary>
	/// Null or empty arrays give null. A DoubleVector already stored in the array's Tag is reused;
	/// otherwise one is built from the array. No pattern is attached, and asInternal is false, so
	/// counts other than 1, 3 and 4 go through ToArray.
	/// </summary>
	internal static ColorComponents CreateFromArray(PdfArray array)
	{
		if (array == null || array.Count == 0)
			return null;

		return Create((IList<double>) (array.Tag as DoubleVector ?? new DoubleVector(array, (RequirementWrapper) null)), null, false);
	}

    #endregion


    #region Instance properties and indexers

	/// <summary>
	/// The base class has no pattern; subclasses that carry one override this. Equals, hashing and
	/// ToString all consult it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public virtual PdfObjectBase2 Pattern
	{
		get
		{
			return null;
		}
	}


	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public virtual LineFormat Metadata
	{
		get
		{
			return null;
		}
	}


	internal virtual bool IsNamed()
	{
		return false;
	}


	/// <summary>
	/// Delegates straight to GetComponent, so any range checking is up to the subclass.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double this[int index]
	{
		get
		{
			return GetComponent(index);
		}
	}


	internal virtual ColorComponents ResolveResources(PdfDocument2 stream)
	{
		return this;
	}


	internal virtual ColorComponents ResolveDocument(CloneOptions2 matrix)
	{
		return this;
	}

    #endregion


    #region Instance methods

	/// <summary>
	/// Emits one NumericObject per component, in index order, into an array presized to the count.
	/// </summary>
	internal PdfArray ToPdfArray()
	{
		var length = ComponentCount();

		var values = PdfArray.Create(length);

		for (var i = 0; i < length; i++)
			values.Add(NumericObject.Create(GetComponent(i)));

		return values;
	}


	internal double[] ToDoubleArray()
	{
		var length = ComponentCount();

		var values = new double[length];

		for (var i = 0; i < length; i++)
			values[i] = GetComponent(i);

		return values;
	}


	/// <summary>
	/// The caller must supply a span with room for at least ComponentCount values; a shorter span
	/// throws IndexOutOfRangeException partway through the copy.
	/// </summary>
	internal void CopyComponentsTo(Span<double> values)
	{
		var length = ComponentCount();

		for (var i = 0; i < length; i++)
			values[i] = this[i];
	}


	public sealed override string ToString()
	{
		// The builder comes from a pool and is handed back by ToStringAndRelease at the end, so it
		// must not be touched after that call.
		var text = StringBuilderPool.Acquire(16);

		for (var i = 0; i < ComponentCount(); i++)
			text.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864696786), this[i]);

		// The component format is expected to end in a two-character separator. Without a pattern,
		// that trailing separator is cut off. With zero components and no pattern, nothing is
		// cut off.
		if (Pattern != null)
			text.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864696384), Pattern.ToString());
		else if (ComponentCount() != 0)
			text.Length -= 2;

		return StringBuilderPool.ToStringAndRelease(text);
	}


	/// <summary>
	/// Checks run cheapest first: null, same instance, count, pattern, then values. Patterns match
	/// only when they are the same object. Metadata is not compared.
	/// </summary>
	public bool Equals(ColorComponents other)
	{
		if (other == null)
			return false;

		if (ReferenceEquals(this, other))
			return true;

		if (ComponentCount() != other.ComponentCount())
			return false;

		if (!ReferenceEquals(Pattern, other.Pattern))
			return false;

		return ValuesEqual(other);
	}


	/// <summary>
	/// Callers must check counts first, because only this color's count bounds the loop. Each pair
	/// of values is compared with the StopMarker.Sentinel comparer rather than ==.
	/// </summary>
	protected internal virtual bool ValuesEqual(ColorComponents other)
	{
		for (var i = 0; i < ComponentCount(); i++)
		{
			if (!StopMarker.Sentinel.Equals(this[i], other[i]))
				return false;
		}

		return true;
	}


	public sealed override bool Equals(object obj)
	{
		return obj is ColorComponents other && Equals(other);
	}


	public sealed override int GetHashCode()
	{
		var h = default(HashCombiner);
		AddToHash(ref h);

		return h.ToHashCode();
	}


	/// <summary>
	/// Hashes each component with the same comparer that ValuesEqual uses, so colors whose values
	/// compare equal hash alike; the pattern adds its own hash when present.
	/// </summary>
	public virtual void AddToHash(ref HashCombiner h)
	{
		for (var i = 0; i < ComponentCount(); i++)
			h.Add(StopMarker.Sentinel.GetHashCode(this[i]));

		if (Pattern != null)
			h.Add(Pattern.GetHashCode());
	}


	/// <summary>
	/// The comparer argument is ignored. Against another ColorComponents, only the count and the
	/// values are compared, not the pattern. Against any other IList&lt;double&gt;, a match needs
	/// this color to have no pattern and no metadata. For example, a three-component color equals a
	/// three-element double[] holding the same values in the same order.
	/// </summary>
	bool IStructuralEquatable.Equals(object obj, IEqualityComparer comparer)
	{
		if (obj is ColorComponents other)
			return ComponentCount() == other.ComponentCount() && ValuesEqual(other);

		if (obj is IList<double> list && Pattern == null && Metadata == null && list.Count == ComponentCount())
		{
			for (var i = 0; i < ComponentCount(); i++)
			{
				if (!StopMarker.Sentinel.Equals(this[i], list[i]))
					return false;
			}

			return true;
		}

		return false;
	}


	int IStructuralEquatable.GetHashCode(IEqualityComparer comparer)
	{
		return GetHashCode();
	}


	public ComponentEnumerator GetComponentEnumerator()
	{
		return new ComponentEnumerator(this);
	}


	IEnumerator<double> IEnumerable<double>.GetEnumerator()
	{
		return GetComponentEnumerator();
	}


	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetComponentEnumerator();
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
			return ComponentCount();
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


	/// <summary>
	/// Uses == rather than the Sentinel comparer, so a NaN item is never found and this returns -1.
	/// </summary>
	int IList<double>.IndexOf(double item)
	{
		var length = ComponentCount();

		for (var i = 0; i < length; i++)
		{
			if (this[i] == item)
				return i;
		}

		return -1;
	}


	bool ICollection<double>.Contains(double item)
	{
		var length = ComponentCount();

		for (var i = 0; i < length; i++)
		{
			if (this[i] == item)
				return true;
		}

		return false;
	}


	/// <summary>
	/// Copies into the array starting at index; throws if index is outside the array or the
	/// remaining room is too small.
	/// </summary>
	void ICollection<double>.CopyTo(double[] array, int index)
	{
		CopyComponentsTo(new Span<double>(array).Slice(index));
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

	#endregion


    #region Nested types

	/// <summary>
	/// Tracks position in index: 0 means before the first MoveNext, and ComponentCount + 1 means
	/// finished. current holds NaN outside those bounds.
	/// </summary>
	public struct ComponentEnumerator : IEnumerator<double>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ColorComponents components;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double current;


	#region Instance constructors

		internal ComponentEnumerator(ColorComponents color)
		{
			components = color;

			index = default;
			current = double.NaN;
		}

	#endregion


    #region Instance properties and indexers

		public double Current
		{
			get
			{
				return current;
			}
		}

	#endregion


    #region Instance methods

		public bool MoveNext()
		{
			// The unsigned comparison also rejects negative values. Once index has been set to
			// count + 1, further calls keep returning false. The count is read again on every
			// call.
			if ((uint) index < (uint) components.ComponentCount())
			{
				current = components[index++];
				return true;
			}

			return EndEnumeration();
		}


		private bool EndEnumeration()
		{
			// Moves index past the end, so both MoveNext and the non-generic Current treat the
			// enumerator as finished.
			index = 1 + components.ComponentCount();
			current = double.NaN;

			return false;
		}


		public void Dispose()
		{
		}

	#endregion


    #region Explicit implementations

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current
		{
			get
			{
				// Throws before the first MoveNext and after the end, whereas the generic Current
				// returns NaN in those states.
				if (index == 0 || index == 1 + components.ComponentCount())
					throw new InvalidOperationException(ResourceStrings.GetString(-1865088131));

				return Current;
			}
		}


		void IEnumerator.Reset()
		{
			index = default;
			current = double.NaN;
		}

	#endregion
	}

	#endregion
}
