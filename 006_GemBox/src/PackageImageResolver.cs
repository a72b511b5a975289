/*
 * Serves resources referenced from mail content out of a mail package's parts, falling back to a
 * wrapped resolver. OpenResource takes candidate spellings of the reference from
 * GetValueAndTryFixReference and looks for a part that is not read-only and matches each candidate
 * in turn. The first match's content comes back as a new MemoryStream. Relative references become
 * candidates resolved against base URLs from the current part, the package, the wrapped resolver
 * and a fixed fallback, in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class PackageImageResolver : IResourceLoader2
{
    /// <summary>
    /// Supplies the base URI and handles every reference that no package part matches.
    /// </summary>
    private readonly IResourceLoader2 hasAnchorCheckResolver;

    public PackageImageResolver(MailPackage options, MailPart emlBlockReader, IResourceLoader2 hasAnchorCheckResolver)
    {
        this.options = options;
        this.emlBlockReader = emlBlockReader;
        this.hasAnchorCheckResolver = hasAnchorCheckResolver;
    }

    public Uri GetBaseUri()
    {
        return this.hasAnchorCheckResolver.GetBaseUri();
    }

    public MemoryStream OpenResource(string uri, ResourceKind kind)
    {
        MailPart emlPart = null;
        foreach (var reference in GetValueAndTryFixReference(uri))
        {
            // For a prefixed reference, the Content-ID value with its angle brackets trimmed is
            // compared to the reference minus its first four characters.
            if (reference.StartsWith(ResourceStrings.GetString(-1865348452), StringComparison.Ordinal))
                emlPart = (MailPart)options.Find(p => !p.IsReadOnly() && p.Parts.Contains(MailHeaderField.ContentId) ? p.Parts[MailHeaderField.ContentId].GetValue()?.Trim('<', '>') == reference.Substring(4) : false);
            // Also runs when the Content-ID search fails, comparing the whole candidate to a named
            // header's value.
            if (emlPart == null)
                emlPart = (MailPart)options.Find(p => !p.IsReadOnly() ? p.Parts.FirstOrDefault(h => h.Name == ResourceStrings.GetString(-1865348871))?.GetValue() == reference : false);

            if (emlPart != null)
                return new MemoryStream(emlPart.GetContent());
        }

        return hasAnchorCheckResolver.OpenResource(uri, kind);
    }

    private System.Collections.Generic.IEnumerable<string> GetValueAndTryFixReference(string reference)
    {
        if (reference.StartsWith(ResourceStrings.GetString(-1865348452), StringComparison.Ordinal))
        {
            yield return reference;
        }
        else if (Uri.TryCreate(reference, UriKind.Absolute, out _))
        {
            yield return reference;
        }
        else if (Uri.TryCreate(reference, UriKind.Relative, out var relativeUri))
        {
            if (GetBaseUrl(emlBlockReader) is { } partBaseUrl)
                if (Uri.TryCreate(partBaseUrl, relativeUri, out Uri fixedUri))
                    yield return fixedUri.ToString();

            if (GetBaseUrl(options) is { } packageBaseUrl)
                if (Uri.TryCreate(packageBaseUrl, relativeUri, out Uri fixedUri))
                    yield return fixedUri.ToString();

            if (this.GetBaseUri() is { } baseUrl)
                if (Uri.TryCreate(baseUrl, relativeUri, out Uri fixedUri))
                    yield return fixedUri.ToString();

            if (Uri.TryCreate(new Uri(ResourceStrings.GetString(-1865348910)), relativeUri, out Uri fixedUri2))
                yield return fixedUri2.ToString();
        }
    }

    /// <summary>
    /// Returns null unless the container's first header with that name holds an absolute URI.
    /// </summary>
    private static Uri GetBaseUrl(PartContainer container)
    {
        AddressHeader header = container.Parts.FirstOrDefault(h => h.Name == ResourceStrings.GetString(-1865348871));
        if (header == null)
            return null;

        if (Uri.TryCreate(header.GetValue(), UriKind.Absolute, out Uri fullBaseUrl))
            return fullBaseUrl;

        return null;
    }
}
