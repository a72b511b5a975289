internal static class KeyNames {
    public static readonly System.Collections.Generic.IEnumerable<string> Names = XmlNameTableExtensions.GetNames(typeof(KeyNames), new string[]{ResourceStrings.ResolveString(1898155831),
            ResourceStrings.ResolveString(1898155837), ResourceStrings.ResolveString(1898343040)});
}
