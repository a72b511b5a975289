/*
 * Stores a name, a category and an address as mutable strings. A Uri argument is turned into its
 * string at construction, and ToUri parses the stored string back into a Uri when asked.
 */
using System;

internal sealed class ResourceLocator {
    protected string name;
    protected string category;
    protected string url;

    public ResourceLocator(string name, string category, Uri url) {
        this.name     = name;
        this.category = category;
        this.url      = url.ToString();
    }

    public ResourceLocator(string name, string category, string url) {
        this.name     = name;
        this.category = category;
        this.url      = url;
    }

    public string GetName() {
        return this.name;
    }

    public void SetName(string value) {
        this.name = value;
    }

    public string GetCategory() {
        return this.category;
    }

    public void SetCategory(string value) {
        this.category = value;
    }

    public string GetUrl() {
        return this.url;
    }

    public void SetUrl(string value) {
        this.url = value;
    }

    /// <summary>
    /// Relative and absolute addresses both parse; a string Uri.TryCreate rejects gives null rather
    /// than throwing.
    /// </summary>
    public Uri? ToUri() {
        if (!Uri.TryCreate(this.GetUrl(), UriKind.RelativeOrAbsolute, out Uri? uri))
            return null;

        return uri;
    }
}
