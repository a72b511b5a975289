/*
 * Splits, validates and resolves package part names, which are slash-rooted paths such as
 * "/ppt/slides/slide1.xml". Resolution and relative-path generation go through System.Uri by
 * anchoring every path to one fixed absolute BaseUri, so the standard relative-reference rules
 * apply, and only the path portion is handed back. The SplitPartName overloads break a name into
 * base, trailing number and extension, and GetRelsPartName derives the name of the relationships
 * part that belongs to a given part.
 */
using System.Linq;

internal static class PartUriHelper
{
    /// <summary>
    /// Fixed absolute anchor, because System.Uri cannot resolve or relate relative part names
    /// without one; the anchor is stripped again from results.
    /// </summary>
    private static readonly System.Uri BaseUri = new System.Uri(StringTable.GetString(-1060959099), System.UriKind.Absolute);

    /// <summary>
    /// A trailing number of 0, as in "slide0.xml", counts as absent because the check is number
    /// &gt; 0.
    /// </summary>
    public static void SplitPartName(string uri, out string baseRelationshipUri, out bool hasNumber, out string extension)
    {
        SplitPartName(uri, out baseRelationshipUri, out int number, out extension);
        hasNumber = number > 0;
    }

    /// <summary>
    /// Scans backwards from the extension dot over digits; "/ppt/slides/slide12.xml" gives base
    /// "/ppt/slides/slide", number 12 and extension ".xml", while "/a/b.xml" gives number 0.
    /// </summary>
    public static void SplitPartName(string uri, out string baseRelationshipUri, out int number, out string extension)
    {
        int pointIndex = uri.LastIndexOf('.');
        int extensionIndex = pointIndex < 0 ? uri.Length : pointIndex;

        // Stays 0 when every character before the extension is a digit, so the whole prefix
        // becomes the number and the base is empty.
        int lastNonDigitIndex = 0;
        for (int i = extensionIndex - 1; i >= 0; --i)
        {
            if (!char.IsDigit(uri[i]))
            {
                lastNonDigitIndex = i + 1;
                break;
            }
        }

        // An empty digit run yields 0 without calling int.Parse.
        number = extensionIndex > lastNonDigitIndex ?
            int.Parse(uri.Substring(lastNonDigitIndex, extensionIndex - lastNonDigitIndex)) : 0;
        baseRelationshipUri = uri.Substring(0, lastNonDigitIndex);
        // The extension keeps its leading dot, unlike GetExtension, which drops it.
        extension = pointIndex >= 0 ? uri.Substring(pointIndex) : string.Empty;
    }

    /// <summary>
    /// Returns the text after the last dot without the dot, e.g. "xml" for "/ppt/slide1.xml", or an
    /// empty string when there is no dot.
    /// </summary>
    public static string GetExtension(string uri)
    {
        int pointIndex = uri.LastIndexOf('.');
        return pointIndex >= 0 ? uri.Substring(pointIndex + 1) : string.Empty;
    }

    public static bool IsValidPartName(string uri)
    {
        if (string.IsNullOrEmpty(uri))
            return false;

        // Uri should start with '/'.
        if (!uri.StartsWith('/'))
            return false;

        // Uri shouldn't end with '/'.
        if (uri.EndsWith('/'))
            return false;

        // Uri shouldn't contain invalid segments.
        if (uri.Split('/').Skip(1).Any(segment =>

                // Shouldn't be empty, contain '\' or end with '.'.
                string.IsNullOrEmpty(segment) || segment.Contains('\\') || segment.EndsWith('.')))

            return false;

        // Reaching here means one leading slash, no trailing slash, and every segment non-empty,
        // free of backslashes and not ending in a dot; "/ppt//a.xml" fails on its empty segment.
        return true;
    }

    /// <summary>
    /// Inserts a fixed string after the last slash and appends another after the file name; with no
    /// slash, lastSlashIndex is -1, so the directory prefix is empty and the whole input is the
    /// file name, and a name ending in '/' contributes no file name.
    /// </summary>
    public static string GetRelsPartName(string uri)
    {
        int lastSlashIndex = uri.LastIndexOf('/');

        return uri.Substring(0, lastSlashIndex + 1) +
        StringTable.GetString(-1060958985) +
        (lastSlashIndex < uri.Length - 1 ? uri.Substring(lastSlashIndex + 1) : string.Empty) +
        StringTable.GetString(-1060855529);
    }

    // Helps in resolving source part Uri.
    // Ex: Arguments are "/ppt/slides/slide1.xml" and "chart.xml" the result is "/ppt/slides/chart.xml".
    public static string ResolvePartUri(string sourcePartUri, string targetRelationshipUri)
    {
        // Targets already rooted at '/' are complete part names and need no resolution.
        if (targetRelationshipUri.StartsWith('/'))
            return targetRelationshipUri;

        // For one specific source value the target is resolved straight against the anchor;
        // otherwise it is resolved against the source part, whose file name the target replaces.
        System.Uri resultUri = new System.Uri(BaseUri,
            !(sourcePartUri == StringTable.GetString(-1060707650)) ?
            new System.Uri(new System.Uri(BaseUri, new System.Uri(sourcePartUri, System.UriKind.Relative)), new System.Uri(targetRelationshipUri, System.UriKind.Relative))
            : new System.Uri(BaseUri, new System.Uri(targetRelationshipUri, System.UriKind.Relative)));

        // Drops the anchor's scheme and host, keeping only the path.
        return new System.Uri(resultUri.AbsolutePath, System.UriKind.Relative).ToString();
    }

    // Creates uri that can be used in a relation (in .rels part).
    // Assumes that both uri-s are valid.
    public static string GetRelativePart(string sourceUri, string targetUri)
    {
        // Both paths are anchored so MakeRelativeUri can compute a relative reference from source
        // to target.
        System.Uri sourceRelationshipUri = new System.Uri(BaseUri, new System.Uri(sourceUri, System.UriKind.Relative));
        System.Uri targetRelationshipUri = new System.Uri(BaseUri, new System.Uri(targetUri, System.UriKind.Relative));
        string relationshipUri = sourceRelationshipUri.MakeRelativeUri(targetRelationshipUri).ToString();

        // If returned relationship uri is empty it means that the uri-s are identical.
        if (string.IsNullOrEmpty(relationshipUri))
            return targetUri.Substring(targetUri.LastIndexOf('/') + 1);

        return relationshipUri;
    }
}
