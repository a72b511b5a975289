/*
 * Builds, once during type initialization, a sequence from eight strings looked up in
 * ResourceStrings, handing them with this type to XmlNameTableExtensions.ToNameList; AllKeys keeps
 * the result.
 */
using System.Collections.Generic;

internal static class ResourceKeys
{
    public static readonly IEnumerable<string> AllKeys = XmlNameTableExtensions.ToNameList(typeof(ResourceKeys), new string[]
    {
        ResourceStrings.GetString(-1865388603),
        ResourceStrings.GetString(-1865086694),
        ResourceStrings.GetString(-1865388591),
        ResourceStrings.GetString(-1865181186),
        ResourceStrings.GetString(-1865388960),
        ResourceStrings.GetString(-1865389054),
        ResourceStrings.GetString(-1865388975),
        ResourceStrings.GetString(-1865388942),
    });
}
