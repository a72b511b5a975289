/*
 * Parses a token stream into a shared operand list and builds a GlyphRangeTable from it.
 * ReadObject loops until input ends. It pushes booleans and null as operands and routes numbers
 * and delimited objects through ReadOperand. Any other keyword goes to
 * __n2083e53fd01366ed438f100f. At the end of input it calls GetOptions().awhk() and then the
 * abstract CreateResult. String pairs gathered by AddStringPair come back sorted from
 * GetSortedPairs. CandidateStringEnumerator walks the byte strings between two bounds using the
 * shared buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GemBox.Collections;
using GemBox.Pdf.Objects;

internal abstract partial class PdfObjectReaderBase : PdfParserBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly List<PdfBasicObject> operands;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly BufferWriter buffer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly IndirectObjectTable objectTable;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	List<KeyValuePair<PdfString, PdfString>> stringPairs;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int level;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	GlyphRangeTable currentObject;

	protected abstract bool HasMoreObjects();
	protected abstract GlyphRangeTable CreateResult();

	protected GlyphRangeTable GetCurrentObject()
	{
		return currentObject;
	}

	void SetCurrentObject(GlyphRangeTable value)
	{
		currentObject = value;
	}

	protected PdfDictionary GetCurrentDictionary()
	{
		return zpt;
	}

	void SetCurrentDictionary(PdfDictionary value)
	{
		zpt = value;
	}

	protected int GetOperandCount()
	{
		return operands.Count;
	}

	protected virtual void CreateStringPairs()
	{
		stringPairs = new List<KeyValuePair<PdfString, PdfString>>();
	}

	public GlyphRangeTable ReadObject()
	{
		while (true)
		{
			SkipWhitespaceAndComments();
			var next = Peek();

			// Keywords starting with f, n or t are read whole. Only an exact match with the
			// resolved keyword pushes an operand; any other word is handled like any other
			// keyword.
			switch (next)
			{
				case -1:
					GetOptions().awhk();
					return CreateResult();

				case 'f':
				{
					var keyword = ReadRegularText();

					if (keyword == ResourceStrings.ResolveString(1898379109))
						operands.Add(PdfBoolean.False);
					else
						__n2083e53fd01366ed438f100f(keyword);
				}
					break;

				case 'n':
				{
					var keyword = ReadRegularText();

					if (keyword == ResourceStrings.ResolveString(1898330677))
						operands.Add(PdfBasicObject.Null);
					else
						__n2083e53fd01366ed438f100f(keyword);
				}
					break;

				case 't':
				{
					var keyword = ReadRegularText();

					if (keyword == ResourceStrings.ResolveString(1898379135))
						operands.Add(PdfBoolean.True);
					else
						__n2083e53fd01366ed438f100f(keyword);
				}
					break;

				default:
					// Non-regular characters and number characters start an operand; everything
					// else is read as a keyword.
					if (TextCharacters.IsNotRegularChar(next) || TextCharacters.IsNumberChar(next))
						ReadOperand();
					else
						__n2083e53fd01366ed438f100f(ReadRegularText());
					break;
			}
		}
	}

	void ReadOperand()
	{
		SkipWhitespaceAndComments();

		switch (Peek())
		{
			case '+':
			case '-':
			case '.':
			case '0':
			case '1':
			case '2':
			case '3':
			case '4':
			case '5':
			case '6':
			case '7':
			case '8':
			case '9':
				var number = ReadNumber(out var hasFraction, out var hasSign);

				// A signed or fractional number cannot be the object number of an indirect
				// reference, so it is pushed at once. An unsigned integer might be one.
				if (hasFraction || hasSign)
					operands.Add(number);
				else
					ReadNumbersOrReference(number);
				break;

			default:
				operands.Add(ReadObject(false));
				break;
		}
	}

	/// <summary>
	/// Holds back each unsigned integer until the next token shows whether it starts a reference.
	/// For "12 0 R" this pushes the object resolved from (12, 0), or Null if there is none. For "1
	/// 2 3" it pushes 1, 2 and 3 in order, each in turn becoming the pending number.
	/// </summary>
	void ReadNumbersOrReference(PdfNumber number)
	{
		while (true)
		{
			SkipWhitespaceAndComments();

			switch (Peek())
			{
				case '+':
				case '-':
				case '.':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					break;

				default:
					operands.Add(number);
					return;
			}

			var next = ReadNumber(out var hasFraction, out var hasSign);

			// A signed or fractional second number ends the run: both numbers are pushed and
			// neither is part of a reference.
			if (hasFraction || hasSign)
			{
				operands.Add(number);
				operands.Add(next);
				return;
			}

			SkipWhitespaceAndComments();

			if (Peek() == 'R')
			{
				ExpectKeyword(ResourceStrings.ResolveString(1898421578), 29);
				operands.Add(ResolveIndirectObject(new PdfIndirectObjectIdentifier(((PdfInteger) number).Value, ((PdfInteger) next).Value)) ?? PdfBasicObject.Null);
				return;
			}

			// No R follows, so the first number is final and the second becomes the candidate
			// object number.
			operands.Add(number);
			number = next;
		}
	}

	protected OperandList GetOperands(int count)
	{
		return new OperandList(operands, count);
	}

	protected CandidateStringEnumerator GetStringRange(PdfString start, PdfString end)
	{
		return new CandidateStringEnumerator(buffer, start, end);
	}

	protected virtual ByteBounds[] GetSortedPairs()
	{
		// Returns null rather than an empty array when no pairs were added.
		if (stringPairs != null && stringPairs.Count > 0)
		{
			var bounds = stringPairs
				.Select(pair => new ByteBounds(pair.Key.__n004fb3ac266f947c471777a5(), pair.Value.__n004fb3ac266f947c471777a5()))
				.ToArray();

			Array.Sort(bounds, PdfPairComparer.iry);
			return bounds;
		}

		return null;
	}

	void AddStringPair(PdfString key, PdfString value)
	{
		// The list is created on first use through the virtual CreateStringPairs, so a subclass
		// can supply its own list.
		if (stringPairs == null)
			CreateStringPairs();

		stringPairs.Add(new KeyValuePair<PdfString, PdfString>(key, value));
	}

	sealed protected override PdfIndirectObject ResolveIndirectObject(PdfIndirectObjectIdentifier identifier)
	{
		// With no table, this returns null, and ReadNumbersOrReference pushes PdfBasicObject.Null
		// instead.
		return objectTable?[identifier];
	}

	sealed protected override PdfStream __n3c1c30ca40fbec88148c0a69(PdfDictionary dictionary)
	{
		throw new NotSupportedException();
	}

	sealed protected override PdfDictionaryEntry __n0fc14abfd01204e93d2dea3a(PdfDictionary dictionary)
	{
		var entry = base.__n0fc14abfd01204e93d2dea3a(dictionary);
		SkipWhitespaceAndComments();

		// After an entry, a following word that starts with d must be the resolved keyword, which
		// is then consumed.
		if (Peek() == 'd')
			ExpectKeyword(ResourceStrings.ResolveString(1898137019), 326);

		return entry;
	}

	/// <summary>
	/// A view over the tail of the shared operand list. With five operands and a count of 2,
	/// startIndex is 3, so indexes 0 and 1 map to items 3 and 4. The count is recomputed from the
	/// list each time, so operands added later join the view. The Replace methods cut the list back
	/// to startIndex before appending.
	/// </summary>
	[DefaultMember("Item")]
	[DebuggerTypeProxy(typeof(EnumerableDebugView<PdfBasicObject>))]
	protected struct OperandList : IEnumerable<PdfBasicObject>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly List<PdfBasicObject> items;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int startIndex;

		internal OperandList(List<PdfBasicObject> items, int count)
		{
			this.items = items;
			startIndex = this.items.Count - count;
		}

		public int GetCount()
		{
			return items.Count - startIndex;
		}

		public PdfBasicObject GetOperand(int index)
		{
			return items[startIndex + index];
		}

		public T GetOperandAs<T>(int index)
			where T : PdfBasicObject
		{
			return (T) GetOperand(index);
		}

		public void ReplaceOperands()
		{
			items.RemoveRange(startIndex, GetCount());
		}

		public void ReplaceOperands(PdfBasicObject operand)
		{
			items.RemoveRange(startIndex, GetCount());
			items.Add(operand);
		}

		public void ReplaceOperands(PdfBasicObject[] replacement)
		{
			items.RemoveRange(startIndex, GetCount());
			items.AddRange(replacement);
		}

		public IEnumerator<PdfBasicObject> GetEnumerator()
		{
			var count = GetCount();

			for (var index = 0; index < count; ++index)
				yield return GetOperand(index);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

#pragma warning disable CA1815 // Override equals and operator equals on value types
	/// <summary>
	/// Enumerates byte strings like an odometer, position by position. With start &lt;00 FE&gt; and
	/// end &lt;01 FF&gt; it yields &lt;00 FE&gt;, &lt;00 FF&gt;, &lt;01 FE&gt; and &lt;01 FF&gt;,
	/// then stops. With a null end, the upper bound at each position comes from MaxBytes, which is
	/// 255.
	/// </summary>
	[SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
	protected struct CandidateStringEnumerator : IEnumerator<PdfString>
#pragma warning restore CA1815 // Override equals and operator equals on value types
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly BufferWriter writer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly ByteSegment lowerBound;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly ByteSegment upperBound;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PdfString first;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfString current;

		public CandidateStringEnumerator(BufferWriter writer, PdfString start, PdfString end)
		{
			this.writer = writer;
			lowerBound = start.__n004fb3ac266f947c471777a5();
			upperBound = end != null ? end.__n004fb3ac266f947c471777a5() : new ByteSegment(0, lowerBound.jgb(), MaxBytes);
			first = start;
			current = null;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly byte[] MaxBytes = { 255, 255, 255, 255 };

		public PdfString Current => current;

		public bool MoveNext()
		{
			// The first call yields start itself, and Reset returns to this state.
			if (current == null)
			{
				current = first;
				return true;
			}

			var segment = current.__n004fb3ac266f947c471777a5();
			var length = segment.jgb();

			// Each step writes a fresh copy of the current bytes into the writer, so strings
			// already yielded keep their bytes.
			writer.EnsureCapacity(length);

			for (var index = segment.jfx; index < segment.jfy; ++index)
				writer.AppendByte(segment.jfz[index]);

			var span = writer.TakeSegment();

			segment = span.ToSegment();

			// The scan starts from the last byte. The first position below its upper bound is
			// incremented, and every position after it has already been reset to the lower bound's
			// byte.
			for (var position = length - 1; position >= 0; --position)
			{
				if (segment[position] < upperBound[position])
				{
					++segment.jfz[segment.jfx + position];
					current = PdfString.bowi(current.Form, span);
					return true;
				}

				segment.jfz[segment.jfx + position] = lowerBound[position];

				// Every position is at its upper bound, so the range is exhausted. The copied span
				// goes back to the writer through ResetToSegment, and current stays on the last
				// string.
				if (position == 0)
				{
					writer.ResetToSegment(span);
					return false;
				}
			}

			current = PdfString.bowi(current.Form, span);
			return true;
		}

		public void Reset()
		{
			current = null;
		}

		public void Dispose()
		{
		}

		object IEnumerator.Current => Current;
	}
}
