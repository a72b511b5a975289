/// <summary>
/// Moves the reader to absolute offset b, then reads one type value with anfz(). That value picks
/// one of three creators, which receive the reader, the offset and the options. Any other value
/// yields an EmptyAsset instead of an error.
/// </summary>
internal static class ImageFactory
{
	public static Asset ReadImage(BigEndianReader a, long b, ColorMapperOptions c)
	{
		a.anfo(b, System.IO.SeekOrigin.Begin);
		var type = a.anfz();

		return type switch
		{
			1 => RuleMatcher.Create(a, b, c),
			2 => RuleDispatcher.Create(a, b, c),
			3 => ThirdFormatReader.fte(a, b, c),
			_ => new EmptyAsset(),
		};
	}
}
