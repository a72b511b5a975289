/// <summary>
/// Two label strings, fetched once from ResourceStrings when the class initializes.
/// </summary>
internal static class LabelStrings
{
	public static readonly string FirstLabel;

	public static readonly string SecondLabel;

	static LabelStrings()
	{
		FirstLabel = ResourceStrings.GetString(-1865300295);
		SecondLabel = ResourceStrings.GetString(-1865300235);
	}
}
