/*
 * Works out, once per glyph, a joining type and a shaping class from a packed property word looked
 * up by code point. A fallback treats marks and format characters as transparent.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

internal readonly struct ScriptJoiningInfo
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly JoiningType joiningType;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ShapingClass shapingClass;

	public ScriptJoiningInfo(FontMetrics2 symbol) {
		var category = FontMetrics2.qyy(symbol);
		var properties = dtp.asqn((uint)symbol.qxp());
		joiningType = ResolveJoiningType(symbol, properties, category);
		// Bits 16 to 23 of the property word hold the shaping class. Bits 0 to 7 hold the joining
		// type that ResolveJoiningType reads.
		shapingClass = (ShapingClass)((int)(properties >> 16) & 0xFF);
	}

	public JoiningType GetJoiningType() => joiningType;

	public ShapingClass GetShapingClass() => shapingClass;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	static JoiningType ResolveJoiningType(FontMetrics2 symbol, uint properties, UnicodeCategory category)
	{
		var result = (JoiningType)(properties & 0xFF);
		if (result == JoiningType.NonJoining) {
			var codePoint = symbol.qxp();
			// These code points keep NonJoining even when their category is Format, which would
			// otherwise make them Transparent.
			if (codePoint == 0x200C || codePoint == 0x200D || codePoint == 0x202F || (codePoint >= 0x2066 && codePoint <= 0x2069))
				return result;

			// Only a NonJoining result is reconsidered. Non-spacing marks, enclosing marks and
			// format characters become Transparent, and every other category stays NonJoining.
			switch (category) {
				case UnicodeCategory.NonSpacingMark:
				case UnicodeCategory.EnclosingMark:
				case UnicodeCategory.Format:
					result = JoiningType.Transparent;
					break;
			}
		}
		return result;
	}
}
