// Hidden-string class: the string resource these members name is not part of this source, so each one throws.
internal static class SR
{
	private static string Missing(string name) => throw new System.NotSupportedException("String SR." + name + ": the string resource is not part of this source.");

	public static string InvalidEncodedWord => Missing(nameof(InvalidEncodedWord));

	public static string UnknownTransferEncoding => Missing(nameof(UnknownTransferEncoding));

	public static string InvalidEncodedWordChar => Missing(nameof(InvalidEncodedWordChar));

	public static string InvalidHeaderLine1Char => Missing(nameof(InvalidHeaderLine1Char));

	public static string TokenEmpty => Missing(nameof(TokenEmpty));

	public static string InvalidTokenCharacter => Missing(nameof(InvalidTokenCharacter));

	public static string InvalidTokenCharacter2 => Missing(nameof(InvalidTokenCharacter2));
}
