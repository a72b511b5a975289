/// <summary>
/// Holds two file names, each read once from the string table.
/// </summary>
internal static class ChromeDefaults
{
	public static readonly string ExecutableFileName = StringTable.lt(-805875808);
	public static readonly string LauncherFileName = StringTable.lt(-805875740);
}
