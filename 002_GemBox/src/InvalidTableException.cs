/// <summary>
/// Font format error whose message puts the given code point between two fixed text pieces.
/// </summary>
sealed class InvalidTableException : FontFormatException
{
	public InvalidTableException(CodePoint codePoint) : base(ResourceStrings.ResolveString(1898420854) + codePoint.aglm() + ResourceStrings.ResolveString(1898420869))
	{
	}
}
