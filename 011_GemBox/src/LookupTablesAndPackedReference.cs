/*
 * Builds a six-pair string lookup once at type initialization, and wraps a 32-bit value mixed from
 * a glyph id whose top byte is a category, next byte a subcategory and low 16 bits a glyph.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal static class LookupTables
{
	public static readonly SettingsBuilder Lookup;

	static LookupTables()
	{
		SettingsBuilder text = new SettingsBuilder();
		text.Add(StringTable.Get(-1060773580), StringTable.Get(-1060773193));
		text.Add(StringTable.Get(-1060770756), StringTable.Get(-1060773223));
		text.Add(StringTable.Get(-1060770811), StringTable.Get(-1060773125));
		text.Add(StringTable.Get(-1060773596), StringTable.Get(-1060773170));
		text.Add(StringTable.Get(-1060773604), StringTable.Get(-1060773166));
		text.Add(StringTable.Get(-1060773535), StringTable.Get(-1060773313));
		// Lookup is assigned only after all six pairs are added.
		Lookup = text.Build();
	}
}

internal readonly struct PackedReference
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint value;

	public PackedReference(GlyphId glyph)
	{
		value = BitMixer.Mix((uint)glyph.GetValue());
	}

	public ResourceCategory GetCategory()
	{
		return (ResourceCategory)(int)(value >> 24);
	}

	public BracketState GetSubcategory()
	{
		return (BracketState)(int)((value >> 16) & 0xFF);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool TryGetReference(out GlyphId glyph)
	{
		// A zero subcategory byte means there is no reference; for example, 0x0500ABCD has
		// subcategory 0 and returns false.
		if ((int)GetSubcategory() == 0)
		{
			glyph = default(GlyphId);
			return false;
		}
		glyph = new GlyphId(value & 0xFFFF);
		return true;
	}
}
