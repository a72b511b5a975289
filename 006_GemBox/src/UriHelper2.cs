using System;
using System.IO;

/// <summary>
/// Turns link targets and file paths into URIs of a custom scheme and back. A link target is stored
/// in the host part with '/' replaced by ',', and an optional file path is stored in the URI path.
/// </summary>
internal static class UriHelper2
{
    /// <summary>
    /// Ensures that the custom URI scheme is registered.
    /// </summary>
    internal static void RegisterScheme()
    {
        // Registration can race with another thread registering the same scheme. The catch below
        // swallows that case and rethrows only if the scheme is still unknown afterwards.
        try
        {
            if (!UriParser.IsKnownScheme(ResourceStrings.GetString(-1865337769)))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), ResourceStrings.GetString(-1865337769), -1);
            }
        }
        catch (InvalidOperationException)
        {
            // Re-throw only if the scheme is still unknown.
            if (!UriParser.IsKnownScheme(ResourceStrings.GetString(-1865337769)))
                throw;
        }
    }

    /// <summary>
    /// This field is declared before the two arrays, and static initializers run in declaration
    /// order, so GetRootUri must not use invalidFileNameChars or fragmentSpecialChars.
    /// </summary>
    private static readonly Uri RootUri = GetRootUri();
    private static readonly char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
    private static readonly char[] fragmentSpecialChars = new[] { '%', '@', ',', '?' };

    private static Uri GetRootUri()
    {
        // The custom scheme has to be registered before the Uri constructor parses the root URI
        // string, which may use that scheme.
        RegisterScheme();

        return new Uri(ResourceStrings.GetString(-1864920939));
    }

    /// <summary>
    /// Checks if the URI is an absolute file URI and gets its local path.
    /// </summary>
    internal static bool TryGetPath(this Uri uri) => uri.TryGetPath(out _, out _);

    /// <summary>
    /// Checks if the URI is an absolute file URI and gets its local path. The URI may also
    /// be formatted as link URI pointing to a file with a fragment part.
    /// </summary>
    internal static bool TryGetPath(this Uri uri, out bool isFile, out string filePath)
    {
        // isFile is true only when the URI is a plain file URI. When the link form matches
        // instead, isFile stays false and filePath comes from the link's path.
        return (isFile = TryGetLocalFilePath(uri, out filePath)) || TryGetLinkFilePath(uri, out filePath);
    }

    /// <summary>
    /// Checks if the URI is an absolute URI with "file" scheme and gets its local path.
    /// </summary>
    static bool TryGetLocalFilePath(this Uri uri, out string filePath)
    {
        if (uri.IsAbsoluteUri && uri.IsFile)
        {
            filePath = uri.LocalPath;
            return true;
        }

        filePath = null;
        return false;
    }

    /// <summary>
    /// Checks if the URI is formatted as link URI pointing to a file (but the file doesn't have to exist).
    /// </summary>
    private static bool TryGetLinkFilePath(this Uri uri, out string filePath)
    {
        // Both conditions are required: the URI has the link scheme, and its link target equals
        // the resource string, compared case-insensitively.
        return uri.TryGetSchemeAndPath(out var fromRootUri, out filePath) && string.Compare(fromRootUri, ResourceStrings.GetString(-1864920841), StringComparison.OrdinalIgnoreCase) == 0;
    }

    /// <summary>
    /// Gets the link URI target from the URI and the optional file path from the link.
    /// </summary>
    internal static bool TryGetSchemeAndPath(this Uri uri, out string targetFromRootUri, out string filePath)
    {
        if (uri.IsAbsoluteUri && uri.Scheme == ResourceStrings.GetString(-1865337769))
        {
            targetFromRootUri = uri.GetLinkTarget();
            filePath = uri.GetLinkFilePath();
            return true;
        }

        targetFromRootUri = null;
        filePath = null;
        return false;
    }

    /// <summary>
    /// Creates an instance of <see cref="Uri"/> from the specified string which can be absolute or relative to the root URI.
    /// </summary>
    internal static Uri CreateUri(string uriString)
    {
        return new Uri(BuildUri(RootUri, uriString, null));
    }

    /// <summary>
    /// Creates a URI from the specified link target with an optional relative path string and the optional fragment string.
    /// </summary>
    internal static Uri BuildUri(string uriString, string relativeUriString, string fragment)
    {
        return new Uri(BuildUri(BuildUri(uriString), relativeUriString, fragment));
    }

    internal static string BuildUri(Uri uri, string relativeUriString, string fragment)
    {
        // Round-tripping through a relative Uri escapes the string the same way the base URI is
        // escaped before the two are combined.
        if (relativeUriString != null)
        {
            relativeUriString = new Uri(relativeUriString, UriKind.Relative)
                .GetComponents(UriComponents.SerializationInfoString, UriFormat.UriEscaped);
        }

        if (relativeUriString != null)
        {
            uri = new Uri(uri, relativeUriString);
        }
        if (fragment != null)
        {
            // The fragment is appended as raw text, so the caller supplies any leading '#' and any
            // escaping it needs.
            uri = new Uri(uri.GetComponents(UriComponents.AbsoluteUri, UriFormat.UriEscaped) + fragment);
        }

        return uri.GetComponents(UriComponents.AbsoluteUri, UriFormat.UriEscaped);
    }

    /// <summary>
    /// Creates a link URI with the specified target string.
    /// </summary>
    internal static Uri BuildUri(string uriString)
    {
        uriString = NormalizePath(uriString, false);
        uriString = ResourceStrings.GetString(-1865337769) + Uri.SchemeDelimiter + uriString;

        return new Uri(uriString);
    }

    internal static string NormalizePath(string uriString, bool preserveFragmentDelimiter)
    {
        // The check is "> 0", so a '#' at index 0 is kept and reaches the escape step as-is, while
        // a '#' at any later index is handled below.
        var fragmentDelimiterIndex = uriString.IndexOf('#');
        if (fragmentDelimiterIndex > 0)
        {
            // With preserveFragmentDelimiter set, '#' is hex-escaped (for example "a#b" becomes
            // "a%23b") so that UnescapePath can restore it. Otherwise everything from '#' onward
            // is dropped.
            if (preserveFragmentDelimiter)
                uriString = uriString.Substring(0, fragmentDelimiterIndex) + Uri.HexEscape('#') + (fragmentDelimiterIndex + 1 < uriString.Length ? uriString.Substring(fragmentDelimiterIndex + 1) : string.Empty);
            else
                uriString = uriString.Substring(0, fragmentDelimiterIndex);
        }

        // Escaping must come before the '/' to ',' replacement. Otherwise a literal ',' in the
        // input would become indistinguishable from a converted slash.
        uriString = EscapeSpecialChars(uriString);
        uriString = uriString.Replace('/', ',');

        return uriString;
    }

    /// <summary>
    /// Gets the target string from the host part of the link URI by replacing commas with slashes and unescaping it.
    /// </summary>
    static string GetLinkTarget(this Uri uri)
    {
        return UnescapePath(uri.GetComponents(UriComponents.HostAndPort, UriFormat.UriEscaped), false);
    }

    internal static string UnescapePath(string uriString, bool preserveFragmentDelimiter)
    {
        // This reverses NormalizePath in the opposite order: commas become slashes first, then the
        // string is unescaped. After this step, escaped commas and percent signs are literal
        // again.
        uriString = uriString.Replace(',', '/');

        uriString = Uri.UnescapeDataString(uriString);

        if (preserveFragmentDelimiter)
        {
            // Unescape the preserved fragment delimiter.
            var fragmentDelimiterIndex = uriString.IndexOf(ResourceStrings.GetString(-1864920863), StringComparison.Ordinal);
            if (fragmentDelimiterIndex >= 0)
            {
                // HexUnescape advances fragmentDelimiterIndex past the escape sequence, so the
                // tail is taken from the updated index.
                uriString = uriString.Substring(0, fragmentDelimiterIndex) + Uri.HexUnescape(uriString, ref fragmentDelimiterIndex).ToString()
                        + (fragmentDelimiterIndex < uriString.Length ? uriString.Substring(fragmentDelimiterIndex) : string.Empty);
            }
        }

        return uriString;
    }

    /// <summary>
    /// Gets the file path from the path part of the URI.
    /// </summary>
    static string GetLinkFilePath(this Uri uri)
    {
        // The path is kept with its leading delimiter. A bare "/" or an empty path means the link
        // carries no file, and the method returns null in that case.
        var filePathUri = new Uri(uri.GetComponents(UriComponents.KeepDelimiter | UriComponents.Path, UriFormat.SafeUnescaped), UriKind.Relative);
        var filePathString = filePathUri.GetComponents(UriComponents.SerializationInfoString, UriFormat.UriEscaped);
        // Return null if empty or "/" filePathString.
        if (IsEmptyOrRoot(filePathString))
            return null;

        return filePathString;
    }

    private static bool IsEmptyOrRoot(string path)
    {
        return (path.Length == 0) || ((path.Length == 1) && (path[0] == '/'));
    }

    /// <summary>
    /// Gets a value indicating whether the URI is an absolute file URI.
    /// </summary>
    internal static bool IsFileUri(this Uri uri)
    {
        return uri.IsFile;
    }

    /// <summary>
    /// Checks if the specified file name can be part of a URI.
    /// </summary>
    internal static bool IsValidRelativePath(string path)
    {
        // Null, empty and fragment-only strings are accepted without further checks.
        if ((string.IsNullOrEmpty(path)) || (path[0] == '#'))
            return true;

        var endIndex = path.IndexOf('#');
        if (endIndex < 0)
            endIndex = path.Length;
        // Only the part before '#' is checked for characters that are invalid in file names.
        if (path.IndexOfAny(invalidFileNameChars, 0, endIndex) >= 0)
            return false;

        // Handle escaped unsafe characters since relative URI is UriEscaped.
        var unsafeIndex = path.IndexOf('%', 0, endIndex);
        while (unsafeIndex >= 0)
        {
            // HexUnescape moves unsafeIndex past the decoded character, or past one '%' if it is
            // not a valid escape, so the loop always advances.
            var unsafec = Uri.HexUnescape(path, ref unsafeIndex);
            if (Array.IndexOf(invalidFileNameChars, unsafec) >= 0)
                return false;

            unsafeIndex = path.IndexOf('%', unsafeIndex, endIndex - unsafeIndex);
        }

        // Names made only of dots, optionally followed by whitespace, are rejected. For example
        // "..", ". " and "..." return false, while ".a" is accepted.
        if (path[0] == '.')
        {
            var index = 1;
            while ((index < endIndex) && (path[index] == '.'))
                index++;

            while ((index < endIndex) && char.IsWhiteSpace(path[index])) // Allow any number of spaces before the end.
                index++;

            if (index == endIndex)
                return false; // Names of dots only might be confused with the current and parent directory indicators ("." and "..").
        }

        return true;
    }

    internal static Uri ResolveUri(this Uri uriBase, ref string uriString)
    {
        // A base URI, when given, must be absolute so it can be used to resolve relative strings.
        if (uriBase != null && !uriBase.IsAbsoluteUri)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1864920873), ResourceStrings.GetString(-1864920885));
        }

        Uri uri;
        if (!string.IsNullOrEmpty(uriString) && Uri.TryCreate(uriString, UriKind.Absolute, out uri))
        {
            // Only absolute file URIs are supported.
            if (!uri.IsFileUri())
            {
                throw new ArgumentException(ResourceStrings.GetString(-1864919248), ResourceStrings.GetString(-1864919174));
            }

            // uriString is rewritten to the absolute form on return, because the caller receives
            // it by reference.
            uriString = uri.GetComponents(UriComponents.AbsoluteUri, UriFormat.SafeUnescaped);
        }
        else
        {
            if (uriBase == null)
            {
                throw new ArgumentException(ErrorMessages.Format(ResourceStrings.GetString(-1864919185), ResourceStrings.GetString(-1864919215)), ResourceStrings.GetString(-1864919230));
            }

            // An empty string, or a path that passes IsValidRelativePath, gets the resource prefix
            // before it is resolved against the base. Other strings are resolved as they are.
            if (string.IsNullOrEmpty(uriString))
            {
                uriString = ResourceStrings.GetString(-1864919113);
            }
            else if (IsValidRelativePath(uriString))
            {
                uriString = ResourceStrings.GetString(-1864919113) + uriString;
            }

            uri = new Uri(uriBase, uriString);
        }

        return uri;
    }

    /// <summary>
    /// When the URI is a file URI, the ref argument is cleared after its absolute string is taken.
    /// Non-file URIs are left in place and yield the resource string.
    /// </summary>
    internal static string TakeAbsoluteString(ref Uri uriForTool)
    {
        if (uriForTool != null)
        {
            if (uriForTool.IsFileUri())
            {
                var absoluteUriString = uriForTool.GetComponents(UriComponents.AbsoluteUri, UriFormat.SafeUnescaped);
                uriForTool = null;

                return absoluteUriString;
            }

            return ResourceStrings.GetString(-1864919113);
        }

        return null;
    }

    /// <summary>
    /// Gets the file extension from the specified Uri path.
    /// </summary>
    internal static string GetUriExtension(this Uri uri)
    {
        return Path.GetExtension(uri.GetComponents(UriComponents.Path, UriFormat.Unescaped));
    }

    /// <summary>
    /// Creates a new Uri which points to its (current) containing directory.
    /// </summary>
    internal static Uri GetParent(this Uri uri)
    {
        return new Uri(uri, ResourceStrings.GetString(-1865223385));
    }

    internal static bool EndsWithSeparator(string uriString)
    {
        // This throws on an empty string, so callers must pass a non-empty string.
        var lastChar = uriString[uriString.Length - 1];

        return (lastChar == Path.DirectorySeparatorChar) || (lastChar == Path.AltDirectorySeparatorChar);
    }

    internal static string NormalizeUriPath(string loadPath, string directoryLoadPath)
    {
        var uriString = loadPath.Replace(ResourceStrings.GetString(-1865220733), ResourceStrings.GetString(-1864919106)).Replace(ResourceStrings.GetString(-1865220759), ResourceStrings.GetString(-1864920863));

        if (!string.IsNullOrEmpty(directoryLoadPath))
        {
            uriString = directoryLoadPath + ResourceStrings.GetString(-1865220759) + uriString;
        }

        return uriString.Replace(ResourceStrings.GetString(-1865220891), ResourceStrings.GetString(-1864919132));
    }

    /// <summary>
    /// Escapes characters which cause problems with Uri parsing or look like command/authority prefix (pretend to be absolute).
    /// </summary>
    private static string EscapeSpecialChars(string uriString)
    {
        // Each special character is replaced with its %XX escape. '%' comes first in the array, so
        // the escapes inserted for later characters are not escaped a second time.
        foreach (var specialChar in fragmentSpecialChars)
        {
            var specialString = specialChar.ToString();
            if (uriString.Contains(specialString))
            {
                uriString = uriString.Replace(specialString, Uri.HexEscape(specialChar));
            }
        }

        return uriString;
    }
}
