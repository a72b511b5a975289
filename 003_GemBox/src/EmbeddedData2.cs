/// <summary>
/// Loads one ResourcePackage from an embedded manifest resource when the type initializes.
/// </summary>
internal static class EmbeddedData2
{
	public static readonly ResourcePackage Data = ResourcePackage.Load(typeof(EmbeddedData2).Assembly.GetManifestResourceStream(StringTable.GetLabel(-535544271)));
}
