/*
 * Holds signature details: names, flags and two dictionaries of string and object values. Through
 * ISignatureDetails the dictionaries are exposed directly as entry sequences. The lookup methods
 * check the string dictionary by a primary key first, then the object dictionary by fallback names
 * in order. They return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class SessionValues : ISignatureDetails
{
    private string identifier;
    private string section;
    private string key;
    private string prefix;

    private bool isEnabled;
    private bool isHidden;

    private readonly Dictionary<string, string> stringValues = new Dictionary<string, string>();
    private readonly Dictionary<string, object> objectValues = new Dictionary<string, object>();

    public SessionValues() { }

    public string Identifier
    {
        get => identifier;
        set => identifier = value;
    }

    public string Section() => section;

    public void SetSection(string a) => section = a;

    public string Key() => key;

    public void SetKey(string a) => key = a;

    public string Prefix() => prefix;

    public void SetPrefix(string a) => prefix = a;

    public bool IsEnabled() => isEnabled;

    public void SetEnabled(bool a) => isEnabled = a;

    public bool IsHidden() => isHidden;

    public void SetHidden(bool a) => isHidden = a;

    public Dictionary<string, string> GetStringValues() => stringValues;

    public Dictionary<string, object> GetObjectValues() => objectValues;

    /// <summary>
    /// A string match wins even if it is empty. Otherwise the first fallback name found is
    /// converted with invariant culture, and a null key or null fallback array skips that step.
    /// </summary>
    public string GetString(string a, params string[] b)
    {
        if (a != null)
            if (GetStringValues().TryGetValue(a, out string value))
                return value;

        if (b != null)
            foreach (string name in b)
                if (GetObjectValues().TryGetValue(name, out object obj))
                    return Convert.ToString(obj, CultureInfo.InvariantCulture);

        return null;
    }

    /// <summary>
    /// A stored string that fails invariant parsing falls through to the fallbacks. A string
    /// without a zone is taken as UTC. Object values are used only if they already hold a DateTime,
    /// and other types are skipped.
    /// </summary>
    public DateTime? GetDate(string a, params string[] b)
    {
        if (a != null)
            if (GetStringValues().TryGetValue(a, out string value))
                if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var parsed))
                    return parsed;

        if (b != null)
            foreach (string name in b)
                if (GetObjectValues().TryGetValue(name, out object obj))
                    if (obj is DateTime date)
                        return date;

        return null;
    }

    IEnumerable<KeyValuePair<string, string>> ISignatureDetails.GetStringEntries() => GetStringValues();

    IEnumerable<KeyValuePair<string, object>> ISignatureDetails.GetObjectEntries() => GetObjectValues();
}
