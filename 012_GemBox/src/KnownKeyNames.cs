/// <summary>
/// Holds two fixed groups of names, two primary and three secondary, which are looked up from the
/// string resource table when the type initializes.
/// </summary>
internal static class KnownKeyNames
{
    public static readonly System.Collections.Generic.IEnumerable<string> PrimaryNames = new string[] { StringResources.GetString(1104320383), StringResources.GetString(1104320367) };
    public static readonly System.Collections.Generic.IEnumerable<string> SecondaryNames = new string[] { StringResources.GetString(1104319617), StringResources.GetString(1104319624), StringResources.GetString(1104319666) };
}
