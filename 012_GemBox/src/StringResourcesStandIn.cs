// Stand-in for the string decoder in src/StringResources.cs (left out of the build): its encrypted string resource is not part of this source.
internal static class StringResources
{
    internal static string GetString(int id) => throw HiddenStrings.Missing(id);
}
