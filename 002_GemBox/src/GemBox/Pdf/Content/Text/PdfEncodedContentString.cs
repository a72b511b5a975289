namespace GemBox.Pdf.Content.Text {

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Objects;
#nullable enable

/// <summary>
/// Represents a content encoded string that can have value of <see cref="PdfString"/> or <see cref="PdfArray"/>.
/// </summary>
/// <remarks>
/// <note type="important">
/// This type doesn't create a copy of underlying value and DOESN'T ensure underlying value won't change!
/// </note>
/// </remarks>
public struct PdfEncodedContentString : IEquatable<PdfEncodedContentString>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PdfBasicObject value;

	internal PdfEncodedContentString(PdfString str)
	{
		value = str;
	}

	/// <summary>
	/// A single-item array holding a string is stored as that bare string, so both forms of one
	/// string compare equal; any other array is made deep first.
	/// </summary>
	internal PdfEncodedContentString(PdfArray array)
	{
		if (array.Count == 1)
		{
			var item = array[0];
			if (item.ObjectType == PdfBasicObjectType.String)
				value = (PdfString) item;
			else
			{
				array.MakeDeep();
				value = array;
			}
		}
		else
		{
			array.MakeDeep();
			value = array;
		}
	}

	/// <summary>
	/// A default-constructed instance has a null value and reads as an empty string, so every
	/// member can treat it as a string kind.
	/// </summary>
	internal PdfBasicObject GetContent() => value ?? PdfString.Empty;

	/// <summary>
	/// Creates a <see cref="PdfEncodedContentString"/> instance of <see cref="PdfString"/> kind that represents <paramref name="value"/>.
	/// </summary>
	/// <param name="value">The value of the <see cref="PdfString"/> object.</param>
	/// <returns>A <see cref="PdfEncodedContentString"/> instance of <see cref="PdfString"/> kind that represents <paramref name="value"/>.</returns>
	/// <exception cref="ArgumentException"><paramref name="value"/> is empty.</exception>
	/// <remarks>
	/// <note type="important">
	/// This method doesn't create a copy of <paramref name="value"/>. It takes reference of value.
	/// Do not modify <paramref name="value"/> anywhere after using it as parameter of this method!
	/// It could cause <see cref="PdfEncodedContentString"/> being in invalid state, 
	/// and getting <see cref="InvalidOperationException"/> exception thrown when accessing it.
	/// </note>
	/// </remarks>
	public static PdfEncodedContentString Create(PdfString value)
	{
		Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898425893));

		if (value.Length == 0)
			throw new ArgumentException(ResourceStrings.ResolveString(1898141193), ResourceStrings.ResolveString(1898150218));

		return new PdfEncodedContentString(value);
	}

	/// <summary>
	/// Creates a <see cref="PdfEncodedContentString"/> instance of <see cref="PdfArray"/> kind that represents <paramref name="value"/>.
	/// </summary>
	/// <param name="value">The value of the <see cref="PdfArray"/> object.</param>
	/// <returns>A <see cref="PdfEncodedContentString"/> instance of <see cref="PdfArray"/> kind that represents <paramref name="value"/>.</returns>
	/// <exception cref="ArgumentException"><paramref name="value"/> is empty.</exception>
	/// <remarks>
	/// <note type="important">
	/// This method doesn't create a copy of <paramref name="value"/>. It takes reference of value.
	/// Do not modify <paramref name="value"/> anywhere after using it as parameter of this method!
	/// It could cause <see cref="PdfEncodedContentString"/> being in invalid state, 
	/// and getting <see cref="InvalidOperationException"/> exception thrown when accessing it.
	/// </note>
	/// </remarks>
	public static PdfEncodedContentString Create(PdfArray value)
	{
		Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898425893));

		if (value.Count == 0)
			throw new ArgumentException(ResourceStrings.ResolveString(1898141193), ResourceStrings.ResolveString(1898150269));

		return new PdfEncodedContentString(value);
	}

	/// <summary>
	/// True for an empty string or array, and for any kind other than string or array.
	/// </summary>
	internal bool IsEmpty()
	{
		var value = GetContent();
		switch (value.ObjectType)
		{
			case PdfBasicObjectType.String: return ((PdfString) value).Length == 0;
			case PdfBasicObjectType.Array: return ((PdfArray) value).Count == 0;
			default: return true;
		}
	}

	/// <summary>
	/// Adds only the numbers before the first string in an array; for [-50 -25 (A) 10] the result
	/// is -75. A string value yields 0.
	/// </summary>
	internal double SumLeadingNumbers()
	{
		double result = 0;
		if (value is PdfArray array)
		{
			for (int i = 0; i < array.Count; i++)
			{
				var item = array[i];
				if (item.ObjectType != PdfBasicObjectType.Number)
					break;

				result += ((PdfNumber) item).Value;
			}
		}

		return result;
	}

	/// <summary>
	/// Walks back from end while items are numbers and returns how many items from start up to the
	/// last non-number remain; for [(A) 5 (B) 3 4] with start 0 and end 4 the result is 3. Only
	/// valid when the value is an array.
	/// </summary>
	internal int CountTrailingNumbers(int end, int start)
	{
		var array = (PdfArray) value!;
		while (end >= start && array[end].ObjectType == PdfBasicObjectType.Number)
			end--;

		return end - start + 1;
	}

	/// <summary>
	/// Runs only when the array holds a zero adjustment: zeros are dropped, then strings that
	/// become neighbours are joined if they share the same form. For [(A) 0 (B) -20 (C)] the result
	/// is [(AB) -20 (C)].
	/// </summary>
	internal PdfEncodedContentString MergeAdjacentStrings()
	{
		if (GetContent() is not PdfArray array)
			return this;

		if (!array.Any(item => item.ObjectType == PdfBasicObjectType.Number && ((PdfNumber) item).Value == 0))
			return this;

		var newItems = new List<PdfBasicObject>();
		foreach (var item in array)
		{
			switch (item.ObjectType)
			{
				case PdfBasicObjectType.Number:
					{
						if (((PdfNumber) item).Value != 0)
							newItems.Add(item);

						break;
					}
				case PdfBasicObjectType.String:
					{
						var lastItem = newItems.LastOrDefault();
						// Strings of different forms stay separate, since joining their bytes
						// would lose which form to write.
						if (lastItem?.ObjectType != PdfBasicObjectType.String)
							newItems.Add(item);
						else
						{
							var lastString = (PdfString) lastItem;
							var currentString = (PdfString) item;
							if (lastString.Form == currentString.Form)
							{
								newItems[newItems.Count - 1] = PdfString.FromBytes(lastString.Form, lastString.Concat(currentString).ToArray());
							}
							else
							{
								newItems.Add(item);
							}
						}

						break;
					}
			}
		}

		return new PdfEncodedContentString(PdfArray.Create(newItems));
	}

	/// <summary>
	/// Requires an array value; a count of one expects a string at start and returns it as a string
	/// kind, so the item at start must not be a number.
	/// </summary>
	internal PdfEncodedContentString Slice(int start, int count)
	{
		var array = (PdfArray) GetContent();
		if (count == 1)
			return new PdfEncodedContentString((PdfString) array[start]);

		var slicedArray = PdfArray.Create(count);
		for (int i = 0; i < count; i++)
		{
			slicedArray.Add(array[start + i]);
		}

		return new PdfEncodedContentString(slicedArray);
	}

	/// <summary>
	/// Returns a string that represents <see cref="PdfEncodedContentString"/>.
	/// </summary>
	/// <returns>
	/// A string that represents <see cref="PdfEncodedContentString"/>.
	/// </returns>
	public override string ToString()
	{
		var value = GetContent();
		switch (value.ObjectType)
		{
			case PdfBasicObjectType.String:
				return value.DebuggerDisplayValue;

			case PdfBasicObjectType.Array:
				var array = (PdfArray) value;
				// The trailing separator is removed below only when at least one item was written,
				// so an empty array prints as "[]".
				var sb = StringBuilderPool.Acquire(16);
				sb.Append('[');
				for (int i = 0; i < array.Count; i++)
				{
					sb.Append(array[i].DebuggerDisplayValue).Append(' ');
				}

				if (array.Count > 0)
					sb.Length--;

				sb.Append(']');

				return StringBuilderPool.GetStringAndRelease(sb);

			default:
				return base.ToString()!;
		}
	}

	/// <summary>
	/// Returns true if <see cref="PdfEncodedContentString"/> instances are equal; otherwise, false.
	/// </summary>
	/// <param name="other">An object to compare to this instance.</param>
	/// <returns>
	/// <c>true</c> if this instance and <paramref name="other"/> represent the same value; otherwise, <c>false</c>.
	/// </returns>
	public bool Equals(PdfEncodedContentString other)
	{
		// An empty default instance and a created empty string compare equal, because both go
		// through GetContent.
		var value = GetContent();
		var otherValue = other.GetContent();

		if (value.ObjectType != otherValue.ObjectType)
			return false;

		switch (value.ObjectType)
		{
			case PdfBasicObjectType.String:
				return ((PdfString) value).Equals(otherValue);

			case PdfBasicObjectType.Array:
				var array = (PdfArray) value;
				var otherArray = (PdfArray) otherValue;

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

	/// <summary>
	/// Returns true if <see cref="PdfEncodedContentString"/> and specified objects are equal; otherwise, false.
	/// </summary>
	/// <param name="obj">An object to compare to this instance.</param>
	/// <returns>
	/// <c>true</c> if this instance and <paramref name="obj"/> represent the same type and value; otherwise, <c>false</c>.
	/// </returns>
	public override bool Equals(object? obj)
	{
		if (obj is PdfEncodedContentString other)
			return Equals(other);

		return false;
	}

	/// <summary>
	/// Returns hash code for specified <see cref="PdfEncodedContentString"/>.
	/// </summary>
	/// <returns>
	/// A hash code for this <see cref="PdfEncodedContentString"/> instance.
	/// </returns>
	public override int GetHashCode()
	{
		var value = GetContent();
		switch (value.ObjectType)
		{
			case PdfBasicObjectType.String:
				return value.GetHashCode();
			case PdfBasicObjectType.Array:
				var array = (PdfArray) value;
				// Combines item hashes in order so that arrays equal by Equals get equal hash
				// codes.
				var hashCode = default(HashCode);

				for (int i = 0; i < array.Count; i++)
				{
					hashCode.Add(array[i].GetHashCode());
				}

				return hashCode.ToHashCode();
			default:
				return base.GetHashCode();
		}
	}

	internal void Accept(ContentWriter visitor)
	{
		switch (GetContent().ObjectType)
		{
			case PdfBasicObjectType.String:
				visitor.WriteString(this);
				break;

			case PdfBasicObjectType.Array:
				visitor.WriteArray(this);
				break;
		}
	}

	/// <summary>
	/// Returns true when no font is set, leaving the matrix unchanged; otherwise the measured width
	/// advances along Y for vertical metrics and along X for horizontal ones.
	/// </summary>
	internal bool TransformMatrix(ref PdfMatrix matrix, TextState word)
	{
		var font = word.GetFont();
		if (font == null)
			return true;

		var width = WidthMeasurer.MeasureWidth(GetContent(), word);

		if (font.HasVerticalMetrics())
			matrix.TranslateY(width);
		else
			matrix.TranslateX(width);

		return false;
	}

	internal ContentStringEnumerator GetGlyphEnumerator(BaseLookup byteEncoding) =>
		new ContentStringEnumerator(GetContent(), byteEncoding);

	/// <summary>
	/// Returns true if the two <see cref="PdfEncodedContentString"/> instances are equal; otherwise, false.
	/// </summary>
	/// <param name="first">The first instance to compare.</param>
	/// <param name="second">The second instance to compare.</param>
	/// <returns><c>true</c> if both instances represent the same value; otherwise, <c>false</c>.</returns>
	public static bool operator ==(PdfEncodedContentString first, PdfEncodedContentString second) => first.Equals(second);

	/// <summary>
	/// Returns true if the two <see cref="PdfEncodedContentString"/> instances are not equal; otherwise, false.
	/// </summary>
	/// <param name="first">The first instance to compare.</param>
	/// <param name="second">The second instance to compare.</param>
	/// <returns><c>true</c> if the instances represent different values; otherwise, <c>false</c>.</returns>
	public static bool operator !=(PdfEncodedContentString first, PdfEncodedContentString second) => !(first == second);

	/// <summary>
	/// Walks the bytes glyph by glyph using the lookup to find each code length; array numbers
	/// between strings build up in the pending offset, which is cleared once the next glyph in the
	/// same string is read.
	/// </summary>
	internal struct ContentStringEnumerator : IEnumerator<ByteSegment>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PdfBasicObject source;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly BaseLookup lookup;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly bool isArray;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PdfArray? items;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfString currentString;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int itemIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int position;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int length;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double pendingOffset;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool glyphFound;

		internal ContentStringEnumerator(PdfBasicObject obj, BaseLookup byteEncoding)
		{
			isArray = false;
			items = null;
			itemIndex = 0;
			pendingOffset = 0;
			source = obj;
			lookup = byteEncoding;

			if (obj.ObjectType == PdfBasicObjectType.Array)
			{
				isArray = true;
				items = (PdfArray) obj;
				currentString = PdfString.Empty;
			}
			else
			{
				currentString = (PdfString) obj;
			}

			// Position -1 with length 1 makes the first MoveNextInString start at index 0.
			position = -1;
			length = 1;
			glyphFound = false;
		}

		public void Reset()
		{
			if (isArray)
			{
				currentString = PdfString.Empty;
				itemIndex = 0;
				pendingOffset = 0;
			}

			position = -1;
			length = 1;
			glyphFound = false;
		}

		public bool MoveNext()
		{
			// The current string is used up first; only an array value then goes on to its next
			// non-empty string.
			return MoveNextInString() || (isArray && MoveNextString());
		}

		bool MoveNextInString()
		{
			var index = position + length;
			if (index < currentString.Length)
			{
				position = index;
				// The length from the lookup sets the next start, so the step is one whole code,
				// not one byte.
				glyphFound = lookup.TryGetFirst(currentString.AsSegment().Slice(position), out length);
				pendingOffset = 0;
				return true;
			}

			return false;
		}

		bool MoveNextString()
		{
			var array = items!;

			// The offset is cleared before scanning, so it holds only the numbers between the
			// previous string and the next one.
			pendingOffset = 0;
			while (itemIndex < array.Count)
			{
				var item = array[itemIndex];
				itemIndex++;

				if (item.ObjectType == PdfBasicObjectType.String)
				{
					var str = (PdfString) item;
					// Empty strings are skipped but do not reset the offset already built up.
					if (str.Length > 0)
					{
						currentString = str;
						position = 0;
						glyphFound = lookup.TryGetFirst(currentString.AsSegment().Slice(position), out length);
						return true;
					}
				}
				else
				{
					pendingOffset += ((PdfNumber) item).Value;
				}
			}

			return false;
		}

		public double GetPendingOffset() => pendingOffset;

		public bool IsGlyphFound() => glyphFound;

		public ByteSegment Current => currentString.AsSegment().Slice(position, length);

		public int GetCharLength() => length;

		/// <summary>
		/// The byteEncoding argument is not used; the lookup given to the constructor decides the
		/// length.
		/// </summary>
		public bool TryGetGlyph(BaseLookup byteEncoding, out ByteSegment value, out int skipLength)
		{
			var result = lookup.TryGetFirst(currentString.AsSegment().Slice(position), out skipLength);
			value = currentString.AsSegment().Slice(position, skipLength);
			return result;
		}

		public bool TryGetWidth(out int charCode) => lookup.TryGetIndex(Current, out charCode);

		public bool TryGetCode(out int charCode) => lookup.TryGetCode(Current, out charCode);

		public void Dispose()
		{
		}

		object System.Collections.IEnumerator.Current => Current;
	}
}
}
