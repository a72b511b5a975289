/// <summary>
/// Builds a read-only OidMap once, in the static constructor, from two pairs of resolved resource
/// strings, and exposes the built map through Map.
/// </summary>
internal static class ComparerTableHolder {
            public static readonly OidMap Map;

            static ComparerTableHolder() {
                OidMap map = new OidMap();
                map.Add(ResourceStrings.ResolveString(1898331470), ResourceStrings.ResolveString(1898331505));
                map.Add(ResourceStrings.ResolveString(1898331492), ResourceStrings.ResolveString(1898331524));
                Map = map.Build();
            }
        }
