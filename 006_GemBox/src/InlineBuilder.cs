/*
 * Collects a growing list of document inlines and offers a fluent API over it. Append adds another
 * builder's inlines, a single inline, or text created against the document passed to the
 * constructor. GetCharacterFormats reads the formatting of that list lazily, including the inlines
 * nested inside fields.
 */
#pragma warning disable
using System.Collections.Generic;
using GemBox.Document;

internal sealed partial class InlineBuilder
{
	
	private readonly List<Inline> inlines;

	
	public InlineBuilder(DocumentModel P_0)
	{
		inlines = new List<Inline>();
		document = P_0;
	}

	
	public TextStyle? Format
	{
		
		get
		{
			return format;
		}
		
		set
		{
			format = value;
		}
	}

	
	/// <summary>
	/// Returns the builder's own list, so changes a caller makes to it change the builder.
	/// </summary>
	public List<Inline> GetInlines()
	{
		return inlines;
	}

	
	public IEnumerable<CharacterFormat> GetCharacterFormats()
	{
		return EnumerateCharacterFormats(GetInlines());
	}

	
	/// <summary>
	/// Walks the inlines lazily and in order, yielding one format for each inline that is a format
	/// source. For a field it then recurses into the instruction elements and after that into the
	/// result elements.
	/// </summary>
	private static IEnumerable<CharacterFormat> EnumerateCharacterFormats(IEnumerable<Inline> P_0)
	{
		foreach (Inline inline in P_0)
		{
			if (inline is IFormatSource<TextStyle> source)
			{
				yield return new CharacterFormat(source);
			}
			if (inline.ElementType == ElementType.Field)
			{
				Field field = (Field)inline;
				foreach (CharacterFormat instructionFormat in EnumerateCharacterFormats(dje_z75WV94Z7VG572ACHW9SE5_ejd.GetInlines(field.InstructionElements)))
				{
					yield return instructionFormat;
				}
				foreach (CharacterFormat resultFormat in EnumerateCharacterFormats(dje_z75WV94Z7VG572ACHW9SE5_ejd.GetInlines(field.ResultElements)))
				{
					yield return resultFormat;
				}
			}
		}
	}

	
	public InlineBuilder Append(InlineBuilder P_0)
	{
		// The other builder's format is merged into this one before its inlines are added to the
		// end of this list.
		Format.MergeFrom(P_0.Format);
		GetInlines().AddRange(P_0.GetInlines());
		return this;
	}

	
	public InlineBuilder Append(Inline P_0)
	{
		DocumentExtensions6.AppendInline(GetInlines(), P_0);
		return this;
	}

	
	public InlineBuilder Append(string? P_0)
	{
		DocumentExtensions6.AppendText(GetInlines(), P_0, document);
		return this;
	}
}
#pragma warning restore
