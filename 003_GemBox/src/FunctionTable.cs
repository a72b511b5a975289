/*
 * Registry of calculation functions for one culture. Register stores each evaluator with its
 * argument range, flag, index set and description, and GetSortedNames returns the registered names
 * in the culture's order. The sorted list is built lazily and dropped on every Register, so later
 * registrations appear on the next call. Subclasses supply ResolveFunction to map a name to an
 * Argument.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

internal abstract class FunctionTable
{
    public static readonly CultureInfo DefaultCulture = CultureInfo.InvariantCulture;
    /// <summary>
    /// Keys are ordinal and case-insensitive, so names differing only in case collide and the
    /// second Add throws ArgumentException.
    /// </summary>
    protected readonly Dictionary<string, ArrayFormulaInfo> registrations = new Dictionary<string, ArrayFormulaInfo>(StringComparer.OrdinalIgnoreCase);
    private ReadOnlyCollection<string> sortedNames;
    private CultureInfo culture;

    protected FunctionTable(CultureInfo culture)
    {
        this.SetCulture(culture ?? throw new ArgumentNullException(StringTable.GetLabel(-535786069)));
    }

    public abstract Argument ResolveFunction(string name, DataConverterBase converter);
    public CultureInfo GetCulture()
    {
        return this.culture;
    }

    /// <summary>
    /// Does not clear sortedNames, so an already-built list keeps the earlier culture's order until
    /// the next Register.
    /// </summary>
    public void SetCulture(CultureInfo culture)
    {
        this.culture = culture;
    }

    public string GetListSeparator()
    {
        return this.GetCulture().TextInfo.ListSeparator;
    }

    public ReadOnlyCollection<string> GetSortedNames()
    {
        if (this.sortedNames == null)
        {
            string[] array = new string[this.registrations.Count];
            this.registrations.Keys.CopyTo(array, 0);
            // Names are sorted with the current culture, ignoring case, which can order them
            // differently from the ordinal key comparison.
            Array.Sort<string>(array, StringComparer.Create(this.GetCulture(), true));
            this.sortedNames = new ReadOnlyCollection<string>(array);
        }
        return this.sortedNames;
    }

    public void Register(string name, int argumentCount, ResultFormatter evaluator, IndexRangeSet indexes, string description)
    {
        this.Register(name, argumentCount, argumentCount, evaluator, false, indexes, description);
    }

    public void Register(string name, int minArguments, int maxArguments, ResultFormatter evaluator, IndexRangeSet indexes, string description)
    {
        this.Register(name, minArguments, maxArguments, evaluator, false, indexes, description);
    }

    public void Register(string name, int minArguments, int maxArguments, ResultFormatter evaluator, bool flag, IndexRangeSet indexes, string description)
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentException(StringTable.GetLabel(-535786074), StringTable.GetLabel(-535785986));
        }
        // The cache is cleared before Add, so it is dropped even when Add throws on a duplicate
        // name.
        this.sortedNames = null;
        this.registrations.Add(name, new ArrayFormulaInfo(name, minArguments, maxArguments, evaluator, flag, indexes, description));
    }
}
