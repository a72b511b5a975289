/*
 * Bracket style for a tag, or None (0) for no brackets.
 */
namespace Contracts.Data
{
    public enum TagType
    {
        None,
        RoundBrackets,
        SquareBrackets,
        CurlyBraces
    }
}
