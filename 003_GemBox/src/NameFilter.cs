using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal sealed class NameFilter : UniqueItemSet
{
    private string pattern;
    private readonly List<string> includedNames = new List<string>();
    private readonly List<string> excludedNames = new List<string>();
    public NameFilter()
    {
    }
    public IEnumerable<string> GetIncludedNames()
    {
        return includedNames;
    }
    public IEnumerable<string> GetExcludedNames()
    {
        return excludedNames;
    }
    public string GetPattern()
    {
        return pattern;
    }
    public void SetPattern(string value)
    {
        pattern = value;
    }
    /// <summary>
    /// The filter counts as empty only when it has no included or excluded names, no pattern (null)
    /// and no items from the base set. An empty-string pattern makes it non-empty.
    /// </summary>
    public bool IsEmpty()
    {
        return includedNames.Count == 0 && excludedNames.Count == 0 && GetPattern() == null && !HasItems();
    }
    public void AddIncludedName(string name)
    {
        includedNames.Add(name);
    }
    public void AddExcludedName(string name)
    {
        excludedNames.Add(name);
    }
}
