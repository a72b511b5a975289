/*
 * Document metadata for output: creator, producer, language, a full-screen flag, built-in and
 * custom entries, and string and date lookups by key that also take custom keys.
 */
namespace GemBox.Pagination;

internal interface IDocumentPaginatorProperties
{
    string? Creator { get; }

    string? Producer { get; }

    string? Language { get; }

    bool IsFullScreen { get; }

    IEnumerable<KeyValuePair<string, string>> BuiltIn { get; }

    IEnumerable<KeyValuePair<string, object>> Custom { get; }

    string? GetStringProperty(string key, params string[] customKeys);

    DateTime? GetDateTimeProperty(string key, params string[] customKeys);
}
