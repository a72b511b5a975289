/*
 * Wraps a PDF operand that is either one string or an array of strings and numbers. Construction
 * unwraps an array holding a single string into the bare string, and makes other arrays read-only.
 * Equality, hashing and ToString handle both forms, and a null value reads as an empty string. The
 * nested enumerator walks the strings chunk by chunk, with chunk lengths chosen by an
 * IValueSelector, and sums the numbers it passes between strings.
 */
using System.Collections.Generic;
using System.Linq;

internal struct FormulaValue2 : System.IEquatable<FormulaValue2>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly Operand value;

	internal FormulaValue2(ByteSequence other) =>
		value = other;

	internal FormulaValue2(PdfArray other)
	{
		// Unwrapping makes a one-string array equal to the same bare string, since Equals first
		// compares object types.
		if (other.Count == 1 && other[0].GetObjectType() == PdfObjectType.String)
		{
			value = (ByteSequence)other[0];
			return;
		}

		// The caller's array is wrapped by reference, not copied, so it is marked read-only here.
		other.MakeReadOnly();
		value = other;
	}

	/// <summary>
	/// A default instance has a null value, which this turns into an empty string.
	/// </summary>
	internal Operand GetValue() => value ?? ByteSequence.Empty;

	/// <summary>
	/// Rejects null and zero-length strings; the internal constructors perform no such checks.
	/// </summary>
	public static FormulaValue2 Create(ByteSequence value)
	{
		_ = ArgumentValidator.NotNull(value, ResourceStrings.GetString(-1865273197));

		if (value.GetLength() == 0)
			throw new System.ArgumentException(ResourceStrings.GetString(-1864704977), ResourceStrings.GetString(-1864710432));

		return new FormulaValue2(value);
	}

	public static FormulaValue2 Create(PdfArray value)
	{
		_ = ArgumentValidator.NotNull(value, ResourceStrings.GetString(-1865273197));

		if (value.Count == 0)
			throw new System.ArgumentException(ResourceStrings.GetString(-1864704977), ResourceStrings.GetString(-1864710443));

		return new FormulaValue2(value);
	}

	/// <summary>
	/// Any object type other than a string or an array counts as empty.
	/// </summary>
	internal bool IsEmpty()
	{
		Operand value = this.GetValue();

		switch (value.GetObjectType())
		{
			case PdfObjectType.String:
				return ((ByteSequence)value).GetLength() == 0;
			case PdfObjectType.Array:
				return ((PdfArray)value).Count == 0;
			default:
				return true;
		}
	}

	/// <summary>
	/// Adds the numbers at the start of the array and stops at the first non-number, so [2, 3, "a",
	/// 4] gives 5. A string value gives 0.
	/// </summary>
	internal double SumNumbers()
	{
		double value = 0.0d;

		if (this.value?.GetObjectType() == PdfObjectType.Array)
		{
			PdfArray array = (PdfArray)this.value;
			for (int i = 0; i < array.Count; i++)
			{
				Operand item = array[i];
				if (item.GetObjectType() != PdfObjectType.Number)
					break;

				value += ((NumericObject)item).GetValue();
			}
		}

		return value;
	}

	/// <summary>
	/// Walks backwards from index while entries are numbers, never going below min. Example:
	/// numbers at 3 and 4 with index 4 and min 2 return 4 - 2 = 2 when entry 2 is a string. The
	/// value must be an array.
	/// </summary>
	internal int CountNumericRun(int index, int min)
	{
		var array = (PdfArray)this.value;
		int start = index;
		while (index >= min && array[index].GetObjectType() == PdfObjectType.Number)
			index--;
		return start - index;
	}

	/// <summary>
	/// Rebuilds only when the array holds a zero. It then drops the zeros and joins adjacent
	/// strings of the same format, so ["a", 0, "b"] becomes ["ab"]. Items that are neither strings
	/// nor numbers are dropped as well.
	/// </summary>
	internal FormulaValue2 Compact()
	{
		var value = this.GetValue();

		if (value.GetObjectType() != PdfObjectType.Array)
			return this;

		var array = (PdfArray)value;
		if (!System.Linq.Enumerable.Any<Operand>(array, item => item.GetObjectType() == PdfObjectType.Number && ((NumericObject)item).GetValue() == 0.0d))
			return this;

		var result = new List<Operand>();

		foreach (var item in array)
		{
			switch (item.GetObjectType())
			{
				case PdfObjectType.String:

					var lastItem = result.LastOrDefault();

					if (lastItem is null || lastItem.GetObjectType() != PdfObjectType.String)
					{
						result.Add(item);
					}
					else
					{
						var lastString = (ByteSequence)lastItem;
						var itemString = (ByteSequence)item;

						// Strings in different formats are not joined byte-wise; they stay as
						// separate items.
						if (lastString.GetFormat() == itemString.GetFormat())
							result[result.Count - 1] = ByteSequence.FromBytes(lastString.GetFormat(), lastString.Concat(itemString).ToArray());
						else
							result.Add(item);
					}

					break;

				case PdfObjectType.Number:

					if (((NumericObject)item).GetValue() != 0.0)
						result.Add(item);

					break;
			}
		}

		return new FormulaValue2(PdfArray.Create(result));
	}

	/// <summary>
	/// A length of 1 returns the bare string, so the item at index must then be a string. Longer
	/// slices copy item references into a new array.
	/// </summary>
	internal FormulaValue2 Slice(int index, int length)
	{
		var value = (PdfArray)this.GetValue();

		if (length == 1)
			return new FormulaValue2((ByteSequence)value[index]);

		var array = PdfArray.Create(length);
		for (int i = 0; i < length; i++)
			array.Add(value[index + i]);

		return new FormulaValue2(array);
	}

	public override string ToString()
	{
		var value = this.GetValue();

		switch (value.GetObjectType())
		{
			case PdfObjectType.String:
				return value.DebuggerDisplayValue;
			case PdfObjectType.Array:
				var array = (PdfArray)value;
				var sb = StringBuilderPool.Acquire(16);

				sb.Append('[');

				for (int i = 0; i < array.Count; i++)
					sb.Append(array[i].DebuggerDisplayValue).Append(' ');

				// Removes the trailing space, giving "[a b]"; an empty array prints "[]".
				if (array.Count > 0)
					sb.Length--;

				sb.Append(']');

				return StringBuilderPool.ToStringAndRelease(sb);
			default:
				return base.ToString();
		}
	}

	/// <summary>
	/// Strings compare by ByteSequence equality and arrays element by element. Any other type is
	/// never equal, even to itself.
	/// </summary>
	public bool Equals(FormulaValue2 other)
	{
		var value = this.GetValue();
		var otherValue = other.GetValue();

		if (value.GetObjectType() != otherValue.GetObjectType())
			return false;

		switch (value.GetObjectType())
		{
			case PdfObjectType.String:

				return ((ByteSequence)value).Equals(otherValue);

			case PdfObjectType.Array:

				var array = (PdfArray)value;
				var otherArray = (PdfArray)otherValue;

				if (array.Count != otherArray.Count)
					return false;

				for (int i = 0; i < array.Count; i++)
				{
					if (!array[i].Equals(otherArray[i]))
						return false;
				}

				return true;
			default:
				return false;
		}
	}

	public override bool Equals(object obj) => obj is FormulaValue2 pdfValue && this.Equals(pdfValue);

	/// <summary>
	/// Combines element hashes in order, which matches the element-wise comparison in Equals.
	/// </summary>
	public override int GetHashCode()
	{
		var value = this.GetValue();

		switch (value.GetObjectType())
		{
			case PdfObjectType.String:
				return value.GetHashCode();
			case PdfObjectType.Array:
				var array = (PdfArray)value;
				var hash = new HashCombiner();

				for (int i = 0; i < array.Count; i++)
					hash.Add(array[i].GetHashCode());

				return hash.ToHashCode();
			default:
				return base.GetHashCode();
		}
	}

	internal void Accept(ColorPainter results)
	{
		switch (this.GetValue().GetObjectType())
		{
			case PdfObjectType.String:
				results.VisitString(this);
				break;
			case PdfObjectType.Array:
				results.VisitArray(this);
				break;
		}
	}

	/// <summary>
	/// Returns true and leaves result unchanged when the context has no font. Otherwise it advances
	/// result by the computed width, using AdvanceStandard for standard fonts, and returns false.
	/// </summary>
	internal bool TryWriteNumber(ref Matrix result, EvaluationContext data)
	{
		var type = data.GetFont();
		if (type is null)
			return true;

		var value = TextWidthCalculator.GetWidth(this.GetValue(), data);

		if (type.IsStandardFont())
			result.AdvanceStandard(value);
		else
			result.Advance(value);

		return false;
	}

	internal FormulaValueEnumerator GetEnumerator(IValueSelector strings) => new FormulaValueEnumerator(this.GetValue(), strings);

	public static bool operator ==(FormulaValue2 left, FormulaValue2 right) => left.Equals(right);

	public static bool operator !=(FormulaValue2 left, FormulaValue2 right) => !(left == right);

	/// <summary>
	/// Current is the slice of currentString that starts at currentStringIndex and is
	/// currentChunkLength bytes long. The selector's Match sets that length.
	/// </summary>
	internal struct FormulaValueEnumerator : System.Collections.Generic.IEnumerator<ByteSlice>, System.Collections.IEnumerator, System.IDisposable
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly Operand innerValue;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly IValueSelector strings;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly bool isArray;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly PdfArray array;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		ByteSequence currentString;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int arrayIndex;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int currentStringIndex;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int currentChunkLength;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		double currentValue;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		bool currentIsNumeric;
		internal FormulaValueEnumerator(Operand input, IValueSelector strings)
		{
			isArray = false;
			array = null;
			arrayIndex = 0;
			currentValue = 0;

			this.innerValue = input;
			this.strings = strings;

			if (input.GetObjectType() == PdfObjectType.Array)
			{
				isArray = true;
				array = (PdfArray)input;
				currentString = ByteSequence.Empty;
			}
			else
			{
				currentString = (ByteSequence)input;
			}

			// Starting at -1 with a chunk length of 1 makes the first MoveNextString land on index
			// 0.
			currentStringIndex = -1;
			currentChunkLength = 1;
			currentIsNumeric = false;
		}

		public void Reset()
		{
			if (isArray)
			{
				currentString = ByteSequence.Empty;
				arrayIndex = 0;
				currentValue = 0;
			}

			currentStringIndex = -1;
			currentChunkLength = 1;
			currentIsNumeric = false;
		}

		/// <summary>
		/// Moves to the next chunk of the current string first. Only after that string is exhausted
		/// does an array advance to its next non-empty string.
		/// </summary>
		public bool MoveNext() => this.MoveNextString() || isArray && MoveNextArray();

		bool MoveNextString()
		{
			// For "abc" with 1-byte chunks, the indices visited are 0, 1 and 2; then 3 >= 3
			// returns false.
			var index = currentStringIndex + currentChunkLength;
			if (index >= currentString.GetLength())
				return false;

			currentStringIndex = index;
			currentIsNumeric = strings.Match(currentString.GetSegment().Slice(currentStringIndex), out currentChunkLength);
			currentValue = 0;

			return true;
		}

		bool MoveNextArray()
		{
			// Sums every number passed before the next non-empty string, and skips empty strings.
			// For ["ab", -120, 30, "cd"], moving onto "cd" yields a GetNumberSum of -90.
			// MoveNextString clears the sum again, so only the first chunk of a string reports it.
			currentValue = 0;
			while (arrayIndex < array.Count)
			{
				var item = array[arrayIndex];
				arrayIndex++;

				if (item.GetObjectType() == PdfObjectType.String)
				{
					var valueString = (ByteSequence)item;
					if (valueString.GetLength() > 0)
					{
						currentString = valueString;
						currentStringIndex = 0;
						currentIsNumeric = strings.Match(currentString.GetSegment().Slice(currentStringIndex), out currentChunkLength);
						return true;
					}
				}
				else
				{
					currentValue += ((NumericObject)item).GetValue();
				}
			}

			return false;
		}

		public double GetNumberSum()
		{
			return currentValue;
		}

		public bool HasMatch()
		{
			return currentIsNumeric;
		}

		public ByteSlice Current => currentString.GetSegment().Slice(currentStringIndex, currentChunkLength);

		public int GetStepLength()
		{
			return currentChunkLength;
		}

		public bool GetAt(IValueSelector strings, out ByteSlice item, out int length)
		{
			// Matches again at the current index without advancing the enumerator.
			var result = this.strings.Match(currentString.GetSegment().Slice(currentStringIndex), out length);
			item = currentString.GetSegment().Slice(currentStringIndex, length);

			return result;
		}

		public bool TryMatchCurrent(out int length) => strings.TryMatch(Current, out length);

		public bool TryMatchCurrentInverse(out int length) => strings.TryMatchInverse(Current, out length);

		public void Dispose() { }

		object System.Collections.IEnumerator.Current => Current;
	}
}
