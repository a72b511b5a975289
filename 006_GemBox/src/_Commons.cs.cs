/// <summary>
/// Base for a culture-aware registry of named entries, each a CaptureSpec with argument bounds, a
/// delegate, flags and text, which a subclass evaluates by name. Names are matched ignoring case,
/// so two names differing only in case collide. A sorted view of the names is built on first
/// request using the current culture, cached, and discarded whenever an entry is added.
/// </summary>
internal abstract class LocalizedKeyRegistry
{
    public abstract DataValue Evaluate(string name, EvaluationContext2 context);

    protected readonly global::System.Collections.Generic.Dictionary<string, CaptureSpec> entries = new global::System.Collections.Generic.Dictionary<string, global::CaptureSpec>(global::System.StringComparer.OrdinalIgnoreCase);
    public static readonly global::System.Globalization.CultureInfo DefaultCulture = global::System.Globalization.CultureInfo.InvariantCulture;

    private global::System.Collections.ObjectModel.ReadOnlyCollection<string> sortedKeys;

    private global::System.Globalization.CultureInfo currentCulture;

    /// <exception cref="global::System.ArgumentNullException"></exception>
    protected LocalizedKeyRegistry(global::System.Globalization.CultureInfo culture)
    {
        // The culture is required because GetSortedKeys and GetListSeparator read it without a
        // check.
        if (culture == null)
            throw new global::System.ArgumentNullException($"culture");

        SetCulture(culture);
    }

    public global::System.Globalization.CultureInfo GetCulture() => currentCulture;

    public void SetCulture(global::System.Globalization.CultureInfo culture) => currentCulture = culture;

    /// <summary>
    /// List separator based on current culture.
    /// </summary>
    public string GetListSeparator() => GetCulture().TextInfo.ListSeparator;

    /// <summary>
    /// Gets sorted collection of registered keys.
    /// </summary>
    public global::System.Collections.ObjectModel.ReadOnlyCollection<string> GetSortedKeys()
    {
        if (sortedKeys is null)
        {
            var items = new string[entries.Count];
            entries.Keys.CopyTo(items, 0);
            // Sorting ignores case and follows the culture's rules; a later culture change leaves
            // the cached order as it is until the next AddEntry.
            global::System.Array.Sort(items, global::System.StringComparer.Create(GetCulture(), true));

            sortedKeys = new global::System.Collections.ObjectModel.ReadOnlyCollection<string>(items);
        }

        return sortedKeys;
    }

    /// <exception cref="global::System.ArgumentException"></exception>
    public void AddEntry(string name, int minCount, CustomFunction function, FunctionFlags flags, string text) =>
        AddEntry(name, minCount, minCount, function, false, flags, text);

    /// <exception cref="global::System.ArgumentException"></exception>
    public void AddEntry(string name, int minCount, int maxCount, CustomFunction function, FunctionFlags flags, string text) =>
        AddEntry(name, minCount, maxCount, function, false, flags, text);

    /// <exception cref="global::System.ArgumentException"></exception>
    public void AddEntry(string name, int minCount, int maxCount, CustomFunction function, bool flag, FunctionFlags flags, string text)
    {
        // A null or empty name is rejected; the shorter overloads pass the flag as false, and the
        // five-argument form uses minCount as both bounds.
        if (string.IsNullOrEmpty(name))
            throw new global::System.ArgumentException("The field key cannot be empty string.", "name");

        // The cache is cleared before the add, so the next GetSortedKeys includes the new name.
        sortedKeys = null;
        // Dictionary.Add throws ArgumentException for a name already present under any casing, so
        // entries cannot be replaced this way.
        entries.Add(name, new global::CaptureSpec(name, minCount, maxCount, function, flag, flags, text));
    }
}
