/*
 * Caches the joining type and bidi class of one code point, both taken from a single packed
 * property word: the low byte gives the joining type and bits 16–23 give the bidi class. A
 * NonJoining value becomes Transparent for nonspacing marks, enclosing marks and format
 * characters. A fixed list of code points is exempt and keeps NonJoining.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

internal readonly struct CharacterProperties
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly JoiningType joiningType;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly BidiClass bidiClass;

    public CharacterProperties(CodePoint rune)
    {
        UnicodeCategory category = CodePoint.aglj(rune);
        uint properties = BitOps2.ancg((uint)rune.agka());
        joiningType = ResolveJoiningType(rune, properties, category);
        bidiClass = (BidiClass)((int)(properties >> 16) & 255);
    }

    public JoiningType GetJoiningType()
    {
        return joiningType;
    }

    public BidiClass GetBidiClass()
    {
        return bidiClass;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static JoiningType ResolveJoiningType(CodePoint codePoint, uint properties, UnicodeCategory category)
    {
        JoiningType result = (JoiningType)((int)(properties & 255u));

        if (result == JoiningType.NonJoining)
        {
            switch (codePoint.agka())
            {
                // These listed code points return NonJoining before the category check can turn
                // them Transparent.
                case 0x200C:
                case 0x200D:
                case 0x202F:
                case 0x2066:
                case 0x2067:
                case 0x2068:
                case 0x2069:
                    return result;
            }

            switch (category)
            {
                // Only a NonJoining result reaches this switch; other joining types from the table
                // are kept as they are.
                case UnicodeCategory.NonSpacingMark:
                case UnicodeCategory.EnclosingMark:
                case UnicodeCategory.Format:
                    return JoiningType.Transparent;
            }
        }

        return result;
    }
}
