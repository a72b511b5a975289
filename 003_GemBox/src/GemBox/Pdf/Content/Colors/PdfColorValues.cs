/*
 * Represents a color as an immutable, read-only list of colorant values, optionally paired with a
 * pattern. Create picks a subclass by colorant count: counts of 1, 3 and 4 are stored in fields,
 * and any other count is stored in an array. A pattern on its own yields a pattern-only value,
 * while colorants plus a pattern yield a value that wraps the colorant value. Equality and hashing
 * compare the colorant count, the pattern and the colorants through PdfDoubleComparer, and
 * subclasses add faster paths for their own kind. Shared instances supply initial values and
 * per-thread scratch values.
 */
using System.Collections;
using System.Diagnostics;
using GemBox.Pdf.Content.Patterns;

namespace GemBox.Pdf.Content.Colors;

internal abstract class PdfColorValue : IEquatable<PdfColorValue>, IList<double>
{
	/// <summary>
	/// Null colorants with no pattern return null. Colorants [0.2, 0.5, 0.8] with a pattern return
	/// a PdfColorValueUncoloredTilingPattern that wraps a PdfColorValue3. Null colorants with a
	/// pattern return a PdfColorValuePattern.
	/// </summary>
	internal static PdfColorValue Create(IList<double> colorants, PdfPattern pattern = null,
		bool useColorantsArray = false)
	{
		var color = Create(colorants, useColorantsArray);
		if (pattern == null)
		{
			return color;
		}

		if (color != null)
		{
			return new PdfColorValueUncoloredTilingPattern(color, pattern);
		}

		return new PdfColorValuePattern(pattern);
	}

	private static PdfColorValue Create(IList<double> colorants, bool useColorantsArray)
	{
		if (colorants == null)
		{
			return null;
		}

		switch (colorants.Count)
		{
			case 1:
				return new PdfColorValue1(colorants[0]);
			case 3:
				return new PdfColorValue3(colorants[0], colorants[1], colorants[2]);
			case 4:
				return new PdfColorValue4(colorants[0], colorants[1], colorants[2], colorants[3]);
			default:
				// Counts 0, 2 and 5 or more land here. With useColorantsArray the list must really
				// be a double[] or the cast throws, and that same array is kept, so later writes
				// to it change this value. Otherwise ToArray takes a copy.
				return new PdfColorValueN(useColorantsArray
					? (double[]) colorants
					: colorants.ToArray());
		}
	}

	/// <summary>
	/// The base returns the same instance because it holds no pattern; only the pattern-bearing
	/// subclasses override this to swap in a cloned pattern.
	/// </summary>
	internal virtual PdfColorValue CloneIfNeeded(PdfDocument document) => this;

	internal virtual PdfColorValue Clone(PdfCloneContext context) => this;

	public abstract int ColorantCount { get; }

	public virtual PdfPattern Pattern => null;

	protected abstract double GetColorant(int colorantIndex);

	public double this[int colorantIndex] => GetColorant(colorantIndex);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal virtual bool IsInitial => false;

	/// <summary>
	/// Each colorant is followed by "; ". With a pattern, the pattern text follows that separator;
	/// without one, the trailing "; " is cut, so colorants 0.5 and 1 give "0.5; 1".
	/// </summary>
	public sealed override string ToString()
	{
		var sb = StringBuilderCache.Acquire();

		for (var i = 0; i < ColorantCount; i++)
		{
			sb.AppendFormat("{0}; ", this[i]);
		}

		if (Pattern != null)
		{
			sb.AppendFormat("Pattern = {0}", Pattern.ToString());
		}
		else if (sb.Length >= 2)
		{
			sb.Length -= 2;
		}

		return StringBuilderCache.ReleaseAndToString(sb);
	}

	public bool Equals(PdfColorValue other)
	{
		if (other == null)
		{
			return false;
		}

		// Reference check: the same instance is equal without comparing any colorants.
		if (this == other)
		{
			return true;
		}

		if (ColorantCount != other.ColorantCount)
		{
			return false;
		}

		// A value with a pattern never equals one without a pattern, nor one with a different
		// pattern, even when the colorants match.
		if (Pattern != other.Pattern)
		{
			return false;
		}

		return EqualColorants(other);
	}

	/// <summary>
	/// Only called after Equals has matched the colorant counts, so other[i] is in range for every
	/// i, and the subclass overrides rely on this.
	/// </summary>
	protected virtual bool EqualColorants(PdfColorValue other)
	{
		for (var i = 0; i < ColorantCount; i++)
		{
			if (!PdfDoubleComparer.Default.Equals(this[i], other[i]))
			{
				return false;
			}
		}

		return true;
	}

	public sealed override bool Equals(object obj) => obj is PdfColorValue color && Equals(color);

	public sealed override int GetHashCode()
	{
		var hashCode = new HashCode();
		AddHashCodes(ref hashCode);
		return hashCode.ToHashCode();
	}

	/// <summary>
	/// Uses the same PdfDoubleComparer as Equals, so values that compare equal also hash alike.
	/// </summary>
	public virtual void AddHashCodes(ref HashCode hashCode)
	{
		for (var i = 0; i < ColorantCount; i++)
		{
			hashCode.Add(PdfDoubleComparer.Default.GetHashCode(this[i]));
		}

		if (Pattern != null)
		{
			hashCode.Add(Pattern.GetHashCode());
		}
	}

	/// <summary>
	/// Returns the struct enumerator, so a foreach over the concrete type needs no heap enumerator.
	/// </summary>
	public Enumerator GetEnumerator() =>
		new Enumerator(this);

	IEnumerator<double> IEnumerable<double>.GetEnumerator() =>
		GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() =>
		GetEnumerator();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool ICollection<double>.IsReadOnly => true;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int ICollection<double>.Count => ColorantCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double IList<double>.this[int index] { get => this[index]; set => throw new NotSupportedException(); }

	/// <summary>
	/// Unlike Equals, this uses exact == on doubles, so values that PdfDoubleComparer treats as
	/// equal may not be found.
	/// </summary>
	int IList<double>.IndexOf(double item)
	{
		for (int i = 0, end = ColorantCount; i < end; i++)
		{
			if (this[i] == item)
			{
				return i;
			}
		}

		return -1;
	}

	bool ICollection<double>.Contains(double item)
	{
		for (int i = 0, end = ColorantCount; i < end; i++)
		{
			if (this[i] == item)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Writes ColorantCount values starting at arrayIndex; a target array that is too short throws
	/// partway through.
	/// </summary>
	void ICollection<double>.CopyTo(double[] array, int arrayIndex)
	{
		for (int i = 0, end = ColorantCount; i < end; i++)
		{
			array[arrayIndex + i] = this[i];
		}
	}

	void IList<double>.Insert(int index, double item) => throw new NotSupportedException();

	void ICollection<double>.Add(double item) => throw new NotSupportedException();

	void IList<double>.RemoveAt(int index) => throw new NotSupportedException();

	bool ICollection<double>.Remove(double item) => throw new NotSupportedException();

	void ICollection<double>.Clear() => throw new NotSupportedException();

	/// <summary>
	/// Index 0 means before the first colorant, and ColorantCount + 1 means past the last. In both
	/// states the typed Current is NaN.
	/// </summary>
	public struct Enumerator : IEnumerator<double>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfColorValue value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double current;

		internal Enumerator(PdfColorValue value)
		{
			this.value = value;
			index = 0;
			current = double.NaN;
		}

		public double Current => current;

		/// <summary>
		/// The non-generic Current throws in the before-start and past-end states, whereas the
		/// typed Current just returns NaN.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current =>
			index == 0 || index == value.ColorantCount + 1
				? throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element.")
				: Current;

		public bool MoveNext()
		{
			// The unsigned cast tests the index against the count with one comparison. Once the
			// enumerator is past the end, every further call keeps returning false.
			if ((uint) index < (uint) value.ColorantCount)
			{
				current = value[index];
				index++;
				return true;
			}

			return MoveNextRare();
		}

		private bool MoveNextRare()
		{
			index = value.ColorantCount + 1;
			current = double.NaN;
			return false;
		}

		void IEnumerator.Reset()
		{
			index = 0;
			current = double.NaN;
		}

		public void Dispose()
		{
		}
	}
}

internal sealed class PdfColorValue1 : PdfColorValue
{
	private readonly double colorant;

	internal PdfColorValue1(double colorant)
	{
		this.colorant = colorant;
	}

	public override int ColorantCount => 1;

	/// <summary>
	/// The index is ignored, so any index returns the single colorant.
	/// </summary>
	protected override double GetColorant(int colorantIndex) => colorant;

	/// <summary>
	/// Reads the field directly when other is also a PdfColorValue1; otherwise it goes through the
	/// indexer.
	/// </summary>
	protected override bool EqualColorants(PdfColorValue other) =>
		PdfDoubleComparer.Default.Equals(colorant, other is PdfColorValue1 other1 ? other1.colorant : other[0]);

	/// <summary>
	/// No pattern is hashed because this class never carries one.
	/// </summary>
	public override void AddHashCodes(ref HashCode hashCode)
	{
		hashCode.Add(PdfDoubleComparer.Default.GetHashCode(colorant));
	}
}

internal sealed class PdfColorValue3 : PdfColorValue
{
	private readonly double colorant1;
	private readonly double colorant2;
	private readonly double colorant3;

	internal PdfColorValue3(double colorant1, double colorant2, double colorant3)
	{
		this.colorant1 = colorant1;
		this.colorant2 = colorant2;
		this.colorant3 = colorant3;
	}

	public override int ColorantCount => 3;

	/// <summary>
	/// An index outside 0 to 2 returns NaN rather than throwing.
	/// </summary>
	protected override double GetColorant(int colorantIndex) =>
		colorantIndex switch
		{
			0 => colorant1,
			1 => colorant2,
			2 => colorant3,
			_ => double.NaN,
		};

	protected override bool EqualColorants(PdfColorValue other)
	{
		if (other is PdfColorValue3 other3)
		{
			return
				PdfDoubleComparer.Default.Equals(colorant1, other3.colorant1) &&
				PdfDoubleComparer.Default.Equals(colorant2, other3.colorant2) &&
				PdfDoubleComparer.Default.Equals(colorant3, other3.colorant3);
		}
		return
			PdfDoubleComparer.Default.Equals(colorant1, other[0]) &&
			PdfDoubleComparer.Default.Equals(colorant2, other[1]) &&
			PdfDoubleComparer.Default.Equals(colorant3, other[2]);
	}

	public override void AddHashCodes(ref HashCode hashCode)
	{
		hashCode.Add(PdfDoubleComparer.Default.GetHashCode(colorant1));
		hashCode.Add(PdfDoubleComparer.Default.GetHashCode(colorant2));
		hashCode.Add(PdfDoubleComparer.Default.GetHashCode(colorant3));
	}
}

internal sealed class PdfColorValue4 : PdfColorValue
{
	private readonly double colorant1;
	private readonly double colorant2;
	private readonly double colorant3;
	private readonly double colorant4;

	internal PdfColorValue4(double colorant1, double colorant2, double colorant3, double colorant4)
	{
		this.colorant1 = colorant1;
		this.colorant2 = colorant2;
		this.colorant3 = colorant3;
		this.colorant4 = colorant4;
	}

	public override int ColorantCount => 4;

	/// <summary>
	/// An index outside 0 to 3 returns NaN rather than throwing.
	/// </summary>
	protected override double GetColorant(int colorantIndex) =>
		colorantIndex switch
		{
			0 => colorant1,
			1 => colorant2,
			2 => colorant3,
			3 => colorant4,
			_ => double.NaN,
		};

	protected override bool EqualColorants(PdfColorValue other)
	{
		if (other is PdfColorValue4 other4)
		{
			return
				PdfDoubleComparer.Default.Equals(colorant1, other4.colorant1) &&
				PdfDoubleComparer.Default.Equals(colorant2, other4.colorant2) &&
				PdfDoubleComparer.Default.Equals(colorant3, other4.colorant3) &&
				PdfDoubleComparer.Default.Equals(colorant4, other4.colorant4);
		}
		return
			PdfDoubleComparer.Default.Equals(colorant1, other[0]) &&
			PdfDoubleComparer.Default.Equals(colorant2, other[1]) &&
			PdfDoubleComparer.Default.Equals(colorant3, other[2]) &&
			PdfDoubleComparer.Default.Equals(colorant4, other[3]);
	}

	public override void AddHashCodes(ref HashCode hashCode)
	{
		hashCode.Add(PdfDoubleComparer.Default.GetHashCode(colorant1));
		hashCode.Add(PdfDoubleComparer.Default.GetHashCode(colorant2));
		hashCode.Add(PdfDoubleComparer.Default.GetHashCode(colorant3));
		hashCode.Add(PdfDoubleComparer.Default.GetHashCode(colorant4));
	}
}

/// <summary>
/// Every colorant of an initial value shares one value. Colorants0 has no colorants, Colorants1,
/// Colorants3 and Colorants4 hold zeros, and Tints1 holds a single colorant of 1.
/// </summary>
internal sealed class PdfColorValueInitial : PdfColorValue
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfColorValueInitial Colorants0 = new PdfColorValueInitial();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfColorValueInitial Colorants1 = new PdfColorValueInitial(1);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfColorValueInitial Colorants3 = new PdfColorValueInitial(3);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfColorValueInitial Colorants4 = new PdfColorValueInitial(4);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfColorValueInitial Tints1 = new PdfColorValueInitial(1, 1);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int colorantCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double value;

	private PdfColorValueInitial()
	{
	}

	private PdfColorValueInitial(int colorantCount) : this(colorantCount, 0)
	{
	}

	internal PdfColorValueInitial(int colorantCount, double value)
	{
		this.colorantCount = colorantCount;
		this.value = value;
	}

	public override int ColorantCount => colorantCount;

	internal override bool IsInitial => true;

	protected override double GetColorant(int colorantIndex) => value;

	/// <summary>
	/// Two initial values compare only their shared value, because Equals has already matched the
	/// counts; for other kinds, every colorant must equal that value.
	/// </summary>
	protected override bool EqualColorants(PdfColorValue other)
	{
		if (other is PdfColorValueInitial otherInitial)
		{
			return value == otherInitial.value;
		}

		for (int i = 0; i < colorantCount; i++)
		{
			if (!PdfDoubleComparer.Default.Equals(value, other[i]))
			{
				return false;
			}
		}

		return true;
	}

	public override void AddHashCodes(ref HashCode hashCode)
	{
		// Adds one hash per colorant, so the hash reflects the count as well as the value.
		for (int i = 0; i < colorantCount; i++)
		{
			hashCode.Add(value.GetHashCode());
		}
	}
}

internal sealed class PdfColorValueN : PdfColorValue
{
	/// <summary>
	/// Per-thread caches with 32 slots indexed by colorant count. Input and output values are kept
	/// apart, so one of each with the same count can be in use at once.
	/// </summary>
	[ThreadStatic]
	private static PdfColorValueN[] inputValues;

	[ThreadStatic]
	private static PdfColorValueN[] outputValues;

	private readonly double[] colorants;

	internal PdfColorValueN(double[] colorants)
	{
		this.colorants = colorants;
	}

	public override int ColorantCount => colorants.Length;

	/// <summary>
	/// Exposes the backing array itself, so writing into it changes this value in place.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal double[] ColorantsUnsafe => colorants;

	protected override double GetColorant(int colorantIndex) => colorants[colorantIndex];

	private static PdfColorValueN GetInputOutputValue(ref PdfColorValueN[] values, int colorantCount)
	{
		if (values == null)
		{
			values = new PdfColorValueN[32];
		}

		// colorantCount must be below 32 or the lookup throws. The same thread and count always
		// get the same instance back, so each caller overwrites the previous caller's contents.
		var value = values[colorantCount];
		if (value == null)
		{
			values[colorantCount] = value = new PdfColorValueN(new double[colorantCount]);
		}

		return value;
	}

	internal static PdfColorValueN GetInputValue(int colorantCount) =>
		GetInputOutputValue(ref inputValues, colorantCount);

	internal static PdfColorValueN GetOutputValue(int colorantCount) =>
		GetInputOutputValue(ref outputValues, colorantCount);

	/// <summary>
	/// Copies as many colorants as this value holds, reading value[i] for each, so value should
	/// have at least that many.
	/// </summary>
	internal void CopyFrom(PdfColorValue value)
	{
		for (int i = 0; i < colorants.Length; i++)
		{
			colorants[i] = value[i];
		}
	}
}

internal sealed class PdfColorValuePattern : PdfColorValue
{
	private readonly PdfPattern pattern;

	internal PdfColorValuePattern(PdfPattern pattern)
	{
		this.pattern = pattern;
	}

	public override PdfPattern Pattern => pattern;

	public override int ColorantCount => 0;

	/// <summary>
	/// A pattern-only value has no colorants, so every index returns NaN.
	/// </summary>
	protected override double GetColorant(int colorantIndex) => double.NaN;

	/// <summary>
	/// Returns this same instance when the pattern's CloneIfNeeded gives back the same pattern.
	/// </summary>
	internal override PdfColorValue CloneIfNeeded(PdfDocument document)
	{
		var newPattern = pattern.CloneIfNeeded(document);
		return newPattern != pattern
			? new PdfColorValuePattern(newPattern)
			: this;
	}

	internal override PdfColorValue Clone(PdfCloneContext context) =>
		new PdfColorValuePattern(pattern.Clone(context));
}

internal sealed class PdfColorValueUncoloredTilingPattern : PdfColorValue
{
	private readonly PdfColorValue colorants;
	private readonly PdfPattern pattern;

	internal PdfColorValueUncoloredTilingPattern(PdfColorValue colorants, PdfPattern pattern)
	{
		this.colorants = colorants;
		this.pattern = pattern;
	}

	public override PdfPattern Pattern => pattern;

	public override int ColorantCount => colorants.ColorantCount;

	protected override double GetColorant(int colorantIndex) => colorants[colorantIndex];

	internal override PdfColorValue CloneIfNeeded(PdfDocument document)
	{
		var newPattern = pattern.CloneIfNeeded(document);
		return newPattern != pattern
			? new PdfColorValueUncoloredTilingPattern(colorants, newPattern)
			: this;
	}

	/// <summary>
	/// Only the pattern is cloned; the wrapped colorant value is shared with the clone.
	/// </summary>
	internal override PdfColorValue Clone(PdfCloneContext context) =>
		new PdfColorValueUncoloredTilingPattern(colorants, pattern.Clone(context));
}
