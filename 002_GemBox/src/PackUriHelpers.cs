/*
 * Builds, parses and checks URIs in a scheme named by a resource string, where such a URI points
 * at a part inside a zip archive. The scheme is registered with UriParser before DefaultBaseUri is
 * created, so later Uri constructors accept it. An archive path is escaped and its '/' characters
 * turned into ',' so the whole path sits in the URI authority; GetPackageString and DecodePartName
 * reverse this, and GetPartString reads the part path. Other helpers resolve relative locations
 * against a base URI, check candidate part names and move file URI strings out of a ref argument.
 */
using System;
using System.Buffers;
using System.IO.Packaging;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal static class PackUriHelpers
{
    static readonly Uri DefaultBaseUri = CreateDefaultBaseUri();
    static readonly char[] InvalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
    /// <summary>
    /// '%' comes first so it is escaped before the others: escaping '@' first would give "%40",
    /// which the '%' pass would then turn into "%2540".
    /// </summary>
    static readonly char[] PackUriExceptionChars = new[] { '%', '@', ',', '?' };

    internal static void RegisterPackUriScheme()
    {
        // If registration throws InvalidOperationException and the scheme is known by then, the
        // exception is swallowed; otherwise it propagates.
        try
        {
            // Forces the static constructor of PackUriHelper to run now, so anything it registers
            // is already in place when the check below runs.
            RuntimeHelpers.RunClassConstructor(typeof(PackUriHelper).TypeHandle);

            if (!UriParser.IsKnownScheme(ResourceStrings.ResolveString(1898286919)))
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), ResourceStrings.ResolveString(1898286919), -1);
        }
        catch (InvalidOperationException) when (UriParser.IsKnownScheme(ResourceStrings.ResolveString(1898286919)))
        {
            // Swallow the exception, because somebody else already registered the scheme.
        }
    }

    static Uri CreateDefaultBaseUri()
    {
        RegisterPackUriScheme();
        return new Uri(ResourceStrings.ResolveString(1898286970));
    }

    internal static bool IsPackUri(this Uri uri) => IsPackUriWithParts(uri, out bool isFile, out _);

    /// <summary>
    /// Assigning isFile short-circuits the expression: a file URI gives its local path and the
    /// scheme branch never runs. Otherwise isFile is false and zipArchivePath comes from the scheme
    /// branch, where it may hold the part path even when the match fails.
    /// </summary>
    internal static bool IsPackUriWithParts(this Uri uri, out bool isFile, out string zipArchivePath) =>
        (isFile = uri.TryGetLocalPath(out zipArchivePath)) || uri.TryGetPackFilePath(out zipArchivePath);

    static bool TryGetLocalPath(this Uri uri, out string localPath)
    {
        // Relative URIs are excluded first because Uri.IsFile throws on them.
        if (uri.IsAbsoluteUri && uri.IsFile)
        {
            localPath = uri.LocalPath;
            return true;
        }

        localPath = null;
        return false;
    }

    /// <summary>
    /// The out value named scheme holds the decoded authority, and that value is compared, ignoring
    /// case, with the resource string.
    /// </summary>
    static bool TryGetPackFilePath(this Uri uri, out string zipArchivePath) =>
        uri.TryParsePackUri(out var scheme, out zipArchivePath) && String.Compare(scheme, ResourceStrings.ResolveString(1898287000), StringComparison.OrdinalIgnoreCase) == 0;

    internal static bool TryParsePackUri(this Uri uri, out string scheme, out string zipArchivePath)
    {
        // The authority is decoded into scheme and the path into zipArchivePath, which is null for
        // a root path; both are null for a relative URI or one in another scheme.
        if (uri.IsAbsoluteUri && uri.Scheme == ResourceStrings.ResolveString(1898286919))
        {
            scheme = uri.GetPackageString();
            zipArchivePath = uri.GetPartString();
            return true;
        }

        scheme = null;
        zipArchivePath = null;
        return false;
    }

    internal static Uri CreateRelativeUri(String relativeFilePath) => new Uri(ResolveUriString(DefaultBaseUri, relativeFilePath, null));

    /// <summary>
    /// The archive path becomes the authority of a new base URI, and ResolveUriString then adds the
    /// directory and the local path.
    /// </summary>
    internal static Uri CreateUriFromParts(String zipArchivePath, String relativeDirectoryPath, String localPath) =>
        new Uri(ResolveUriString(CreatePackUriFromPath(zipArchivePath), relativeDirectoryPath, localPath));

    internal static String ResolveUriString(Uri baseUri, String relativeDirectoryPath, String localPath)
    {
        // Passing the directory through a relative Uri escapes it before it is resolved against
        // the base.
        if (relativeDirectoryPath != null)
            relativeDirectoryPath = new Uri(relativeDirectoryPath, UriKind.Relative).GetComponents(UriComponents.SerializationInfoString, UriFormat.UriEscaped);

        // Combine the path components.
        if (relativeDirectoryPath != null)  baseUri = new Uri(baseUri, relativeDirectoryPath);
        if (localPath != null)              baseUri = new Uri(baseUri.GetComponents(UriComponents.AbsoluteUri, UriFormat.UriEscaped) + localPath);

        return baseUri.GetComponents(UriComponents.AbsoluteUri, UriFormat.UriEscaped);
    }

    internal static Uri CreatePackUriFromPath(String zipArchivePath)
    {
        // Escaping the path and swapping '/' for ',' keeps the whole archive path in the authority
        // after the scheme delimiter.
        zipArchivePath = EncodePartName(zipArchivePath, isFragmentEscaped: false);

        zipArchivePath = ResourceStrings.ResolveString(1898286919) + Uri.SchemeDelimiter + zipArchivePath;

        return new Uri(zipArchivePath);
    }

    internal static string EncodePartName(string zipArchivePath, bool isFragmentEscaped)
    {
        // Only the first '#' counts, and only past index 0; a leading '#' stays in the text.
        var index = zipArchivePath.IndexOf('#');

        if (index > 0)
        {
            // With fragment escaping, "a.zip#x" becomes "a.zip%23x", and the '%' pass below then
            // makes it "a.zip%2523x"; without fragment escaping the result is "a.zip".
            if (isFragmentEscaped)
            {
                zipArchivePath = zipArchivePath.Substring(0, index) +
                    Uri.HexEscape('#') + (index + 1 < zipArchivePath.Length ? zipArchivePath.Substring(index + 1) : String.Empty);
            }
            else
            {
                zipArchivePath = zipArchivePath.Substring(0, index);
            }
        }

        zipArchivePath = EscapeExceptionChars(zipArchivePath);

        // replace all the '/' with a ',' to get around the unsupported '/'
        zipArchivePath = zipArchivePath.Replace('/', ',');

        return zipArchivePath;
    }

    static String GetPackageString(this Uri uri) =>
        DecodePartName(uri.GetComponents(UriComponents.HostAndPort, UriFormat.UriEscaped), false);

    internal static String DecodePartName(String zipArchivePath, bool preserveFragmentEscaping)
    {
        // Commas become '/' before unescaping, so an escaped comma "%2C" survives as a literal
        // comma instead of turning into a slash.
        zipArchivePath = zipArchivePath.Replace(',', '/');
        zipArchivePath = Uri.UnescapeDataString(zipArchivePath);

        if (preserveFragmentEscaping)
        {
            var internalFragmentIndex = zipArchivePath.IndexOf(ResourceStrings.ResolveString(1898286982), StringComparison.Ordinal);

            // At the first match, HexUnescape decodes one escape sequence, or takes one character
            // if no valid escape starts there, and moves the index past it; the remaining text is
            // kept unchanged.
            if (internalFragmentIndex >= 0)
            {
                zipArchivePath = zipArchivePath.Substring(0, internalFragmentIndex)
                    + Uri.HexUnescape(zipArchivePath, ref internalFragmentIndex) 
                    + (internalFragmentIndex < zipArchivePath.Length ? zipArchivePath.Substring(internalFragmentIndex) : String.Empty);
            }
        }

        return zipArchivePath;
    }

    static String GetPartString(this Uri uri)
    {
        // The path is safely unescaped, parsed again as a relative URI and escaped again, which
        // normalises its escaping.
        var relativePartUri = new Uri(uri.GetComponents(UriComponents.Path | UriComponents.KeepDelimiter, UriFormat.SafeUnescaped), UriKind.Relative);
        var componentString = relativePartUri.GetComponents(UriComponents.SerializationInfoString, UriFormat.UriEscaped);

        // An empty path or "/" means the URI names no part, and this is reported as null.
        if (IsRootPath(componentString))
            return null;

        return componentString;
    }

    static bool IsRootPath(String str) => str.Length == 0 || ((str.Length == 1) && str[0] == '/');
    
    internal static bool IsFileUri(this Uri uri)
    {
        return uri.IsFile;
    }

    internal static bool IsValidPartUri(String fileName)
    {
        // Null, empty and fragment-only names are accepted; otherwise only the text before the
        // first '#' is checked.
        if (String.IsNullOrEmpty(fileName) || fileName[0] == '#')
            return true;

        var endOfFilename = fileName.IndexOf('#');

        if (endOfFilename < 0)
            endOfFilename = fileName.Length;

        if (fileName.IndexOfAny(InvalidFileNameChars, 0, endOfFilename) >= 0)
            return false;

        var percent = fileName.IndexOf('%', 0, endOfFilename);

        while (percent >= 0)
        {
            // HexUnescape moves percent past a valid escape, or by one when '%' is not followed by
            // two hex digits, so the loop always advances. An escaped invalid character such as
            // "%2F" fails just as a literal '/' does.
            if (Array.IndexOf(InvalidFileNameChars, Uri.HexUnescape(fileName, ref percent)) >= 0)
                return false;

            percent = fileName.IndexOf('%', percent, endOfFilename - percent);
        }

        // Names made only of dots, optionally followed by whitespace, are rejected: ".." and ". "
        // fail while ".a" passes.
        if (fileName[0] == '.')
        {
            var loc = 1;

            while (loc < endOfFilename && fileName[loc] == '.')
                loc++;

            while (loc < endOfFilename && Char.IsWhiteSpace(fileName[loc]))
                loc++;

            if (loc == endOfFilename)
                return false;
        }

        return true;
    }

    internal static Uri ResolveRelativeUri(this Uri baseUri, ref string locationInBaseUri)
    {
        if (baseUri != null && !baseUri.IsAbsoluteUri)
            throw new ArgumentException(ResourceStrings.ResolveString(1898287032), ResourceStrings.ResolveString(1898287068));

        // An absolute location takes precedence over the base. It must be a file URI, and the ref
        // argument is rewritten to its safe-unescaped absolute form.
        if (!String.IsNullOrEmpty(locationInBaseUri) && Uri.TryCreate(locationInBaseUri, UriKind.Absolute, out Uri source))
        {
            if (!source.IsFileUri())
                throw new ArgumentException(ResourceStrings.ResolveString(1898287063), ResourceStrings.ResolveString(1898286093));

            locationInBaseUri = source.GetComponents(UriComponents.AbsoluteUri, UriFormat.SafeUnescaped);
            return source;
        }
        else
        {
            if (baseUri == null)
                throw new ArgumentException(ExceptionMessages.kxh(ResourceStrings.ResolveString(1898286080), ResourceStrings.ResolveString(1898286134)), ResourceStrings.ResolveString(1898286117));

            // Without an absolute location a base is required. An empty location is replaced by a
            // resource string, a valid part name gets that string as a prefix, and an invalid name
            // is resolved as given.
            if (String.IsNullOrEmpty(locationInBaseUri))
            {
                locationInBaseUri = ResourceStrings.ResolveString(1898286168);
            }
            else if (IsValidPartUri(locationInBaseUri))
            {
                locationInBaseUri = ResourceStrings.ResolveString(1898286168) + locationInBaseUri;
            }

            source = new Uri(baseUri, locationInBaseUri);
        }

        return source;
    }

    /// <summary>
    /// For a file URI the string is returned and the ref argument is cleared, so the caller no
    /// longer holds the URI. A non-file URI stays in place and a resource string is returned; null
    /// gives null.
    /// </summary>
    internal static String TakeUriString(ref Uri destinationUri)
    {
        if (destinationUri != null)
        {
            if (destinationUri.IsFileUri())
            {
                var destination = destinationUri.GetComponents(UriComponents.AbsoluteUri, UriFormat.SafeUnescaped);

                destinationUri = null;

                return destination;
            }
            else
            {
                return ResourceStrings.ResolveString(1898286168);
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the extension of the unescaped path, e.g. ".xml" for "/a/b.xml", and an empty string
    /// when the path has none.
    /// </summary>
    internal static String GetPartExtension(this Uri source) => System.IO.Path.GetExtension(source.GetComponents(UriComponents.Path, UriFormat.Unescaped));

    internal static Uri GetRelationshipPartUri(this Uri sourceUri) => new Uri(sourceUri, ResourceStrings.ResolveString(1898442050));

    internal static bool EndsWithDirectorySeparator(String destinationFile)
    {
        // The string must not be empty, because an empty one would index -1 and throw.
        var endChar = destinationFile[destinationFile.Length - 1];

        return endChar == System.IO.Path.DirectorySeparatorChar || endChar == System.IO.Path.AltDirectorySeparatorChar;
    }

    /// <summary>
    /// The scheme prefix is added after the first two replacements but before the last, so only the
    /// last replacement also rewrites the prefix and its separator.
    /// </summary>
    internal static String CombineWithPrefix(String value, String scheme)
    {
        value = value.Replace(ResourceStrings.ResolveString(1898344636), ResourceStrings.ResolveString(1898286161));
        value = value.Replace(ResourceStrings.ResolveString(1898374950), ResourceStrings.ResolveString(1898286982));

        if (!String.IsNullOrEmpty(scheme))
            value = scheme + ResourceStrings.ResolveString(1898374950) + value;

        return value.Replace(ResourceStrings.ResolveString(1898437281), ResourceStrings.ResolveString(1898286155));
    }

    static string EscapeExceptionChars(string path)
    {
        string str;
        foreach (var exceptionChar in PackUriExceptionChars)
        {
            str = exceptionChar.ToString();
            if (path.Contains(str))
                path = path.Replace(str, Uri.HexEscape(exceptionChar));
        }

        return path;
    }
}
