/*
 * Decodes indexed byte segments to text by running each element through NameCodec and caching the
 * outcome per index in replacements. An entry holding Pending has not been computed yet. After the
 * first lookup it holds the single decoded character, MultiChar when the name encodes to several
 * characters, or Missing when it encodes to none. TryGetReplacement and TryDecode read and fill
 * the same cache, so whichever runs first settles the entry for both.
 */
using System.Diagnostics;
using System.Text;

internal sealed class SurrogatePairReader : CharacterDecoder
{
	/// <summary>
	/// Surrogate code units mark the cache states. ReplacementChar is what callers get when no
	/// single character is available.
	/// </summary>
	private const char Pending = '\uD800';
	private const char MultiChar = '\uDC00';
	private const char Missing = '\uDFFF';
	private const char ReplacementChar = '\uFFFD';

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly SourceKind kind;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ByteSegment[] elements;
	private readonly char[] replacements;

	public SurrogatePairReader(SourceKind kind, string name, ByteSegment[] elements, char[] replacements = null, char fill = '\uD800')
	{
		this.kind = kind;
		this.name = name;
		this.elements = elements;
		// A caller-supplied array becomes the cache directly and needs one entry per element.
		if (replacements != null)
		{
			this.replacements = replacements;
			return;
		}

		this.replacements = new char[this.elements.Length];
		for (int i = 0; i < this.replacements.Length; i++)
			this.replacements[i] = fill;
	}

	internal bool TryGetElement(int index, out ByteSegment element)
	{
		element = elements[index];
		// An element with null bytes counts as absent.
		return element.Bytes != null;
	}

	internal bool TryGetReplacement(int index, out char replacement, out ByteSegment element)
	{
		if (TryGetElement(index, out element))
		{
			replacement = replacements[index];
			if (replacement == Pending)
			{
				var builder = StringBuilderPool.Acquire(16);
				NameCodec.AppendEncodedName(element, false, builder);
				if (builder.Length == 1)
				{
					replacement = replacements[index] = builder[0];
				}
				else if (builder.Length > 1)
				{
					replacements[index] = MultiChar;
					replacement = ReplacementChar;
				}
				else
				{
					replacements[index] = Missing;
					replacement = ReplacementChar;
				}
				StringBuilderPool.Release(builder);
			}
			else if (replacement == MultiChar || replacement == Missing)
			{
				replacement = ReplacementChar;
			}
			// True only when a single character other than ReplacementChar was found.
			return replacement != ReplacementChar;
		}

		replacement = ReplacementChar;
		return false;
	}

	public override bool TryDecode(ByteSegment segment, int index, StringBuilder builder, out int length)
	{
		// This is a reference into the cache, so the assignments below update the stored entry.
		ref char replacement = ref replacements[index];
		if (replacement == Pending || replacement == MultiChar)
		{
			if (TryGetElement(index, out var element))
			{
				NameCodec.AppendEncodedName(element, false, builder);
				length = builder.Length;
				if (replacement == Pending)
				{
					if (length == 1)
						replacement = builder[0];
					else if (length > 1)
						replacement = MultiChar;
					else
						replacement = Missing;
				}
				return length > 0 && replacement != ReplacementChar;
			}

			// An absent element is cached as Missing, so later calls return at once.
			replacement = Missing;
			length = 0;
			return false;
		}

		if (replacement == Missing)
		{
			length = 0;
			return false;
		}

		builder.Append(replacement);
		length = 1;
		return replacement != ReplacementChar;
	}

	public override string ToString() => name;
}
