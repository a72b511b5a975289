internal static partial class StringTable
{
	/// <summary>
	/// Both entries are fetched from string resources once, during type initialization.
	/// </summary>
	public static readonly string FirstEntry = StringResources.GetString(1104389435);

	public static readonly string SecondEntry = StringResources.GetString(1104389494);
}
