/*
 * Immutable value holding three glyph ids as ushort, set once by the constructor and read back in
 * order through three getters.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct GlyphIdTriple {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort firstGlyph, secondGlyph, thirdGlyph;
	public GlyphIdTriple(ushort first, ushort second, ushort third) {
		firstGlyph = first;
		secondGlyph = second;
		thirdGlyph = third;
	}
	public ushort GetFirstGlyph() => this.firstGlyph;
	public ushort GetSecondGlyph() => this.secondGlyph;
	public ushort GetThirdGlyph() => this.thirdGlyph;
}
