/*
 * Exposes one static name sequence, which XmlNameTableExtensions.AsNames builds from this type and
 * eight encoding-related member names.
 */
using System.Collections.Generic;

internal static class ResourceNames3
{
    public static readonly IEnumerable<string> Names = XmlNameTableExtensions.AsNames(typeof(ResourceNames3), ["GetString", "PreRegisterEncodingProvider", 
        "GetEncoding", "get_CodePage", "GetBytes", "get_EncodingName", "GetDecoder", "set_Fallback"]);
}
