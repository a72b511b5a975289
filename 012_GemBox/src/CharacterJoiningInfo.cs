/*
 * Derives a character's Arabic joining type and shaping class once, at construction. It works from
 * a packed value returned by ServiceLocator.ToDhhCode and from the code point's Unicode category,
 * then exposes both read-only.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

internal readonly struct CharacterJoiningInfo
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ArabicJoiningType __type;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ShapingClass __group;

	// Constructor

	public CharacterJoiningInfo(CodePointSource codePoint)
	{
		var category = CodePointSource.GetUnicodeCategory(codePoint);
		var mark = ServiceLocator.ToDhhCode((uint) codePoint.GetValue());
		__type = __ComputeJoiningType(codePoint, mark, category);
		// Bits 16–23 of the packed value hold the shaping class and the low byte holds the joining
		// type; for example 0x00050003 yields class 5 and type 3.
		__group = (ShapingClass) ((mark >> 16) & 0xFF);
	}

	// Methods

	public ArabicJoiningType GetJoiningType() => __type;

	public ShapingClass GetShapingClass() => __group;

	// Helper Methods

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static ArabicJoiningType __ComputeJoiningType(CodePointSource codePoint, uint mark, UnicodeCategory category)
	{
		var type = (ArabicJoiningType) (mark & 0xFF);

		// Only a NonJoining type can change here. The listed code points stay NonJoining, and
		// other nonspacing marks, enclosing marks and format characters become Transparent.
		if (type == ArabicJoiningType.NonJoining)
		{
			var value = codePoint.GetValue();

			if ((value >= 0x200C && value <= 0x200D) || value == 0x202F || (value >= 0x2066 && value <= 0x2069))
			{
				return type;
			}

			if (category is UnicodeCategory.NonSpacingMark or UnicodeCategory.EnclosingMark
			    or UnicodeCategory.Format)
			{
				type = ArabicJoiningType.Transparent;
			}
		}

		return type;
	}
}
