internal static class DefaultUris
{
	/// <summary>
	/// Resolves one fixed relative string against the assembly root name to get a shared base URI.
	/// </summary>
	public static readonly System.Uri BaseUri = new(new System.Uri(AssemblyResolver.GetRootName()), StringTable.bvwc(-1061019342));
}
