/*
 * XmlNameTable that first looks a string up in a default table and only then in its own storage.
 * Strings already in the default table come back as that table's instance, so reference
 * comparisons agree across tables. The default is either the caller's table or a shared static
 * table preloaded with seven resource strings. Factories build a table and load groups of strings.
 * The frozen variant stops growing once that loading finishes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

internal class PreloadedNameTable : NameTable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly XmlNameTable defaultNameTable;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XmlNameTable sharedNameTable = NameTableExtensions.AddRange(new NameTable(), new string[] { StringResources.GetString(1104238755), StringResources.GetString(1104273520), StringResources.GetString(1104281488), StringResources.GetString(1104273508), StringResources.GetString(1104347111), StringResources.GetString(1104303168), StringResources.GetString(1104238805) });

    protected PreloadedNameTable(XmlNameTable defaultNameTable)
    {
        // A null default falls back to the shared preloaded table, so lookups never need a null
        // check.
        this.defaultNameTable = defaultNameTable ?? sharedNameTable;
    }

    public static PreloadedNameTable Create(PreloadedNameTable defaultNameTable, IEnumerable<IEnumerable<string>> strings)
    {
        var nameTable = new PreloadedNameTable(defaultNameTable);
        nameTable.AddAllStrings(strings);
        return nameTable;
    }

    public static PreloadedNameTable Create(PreloadedNameTable defaultNameTable, IEnumerable<string>[] strings)
    {
        // Without the cast, this call would bind to this same array overload and recurse.
        return Create(defaultNameTable, (IEnumerable<IEnumerable<string>>)strings);
    }

    public static PreloadedNameTable Create(IEnumerable<IEnumerable<string>> strings)
    {
        return Create(defaultNameTable: null, strings);
    }

    public static PreloadedNameTable Create(IEnumerable<string>[] strings)
    {
        return Create((PreloadedNameTable)null, strings);
    }

    public static PreloadedNameTable CreateFrozen(PreloadedNameTable defaultNameTable, IEnumerable<IEnumerable<string>> strings)
    {
        // Loading goes through the override, which sets the frozen flag only after the initial
        // strings are in.
        var nameTable = new FrozenNameTable(defaultNameTable);
        nameTable.AddAllStrings(strings);
        return nameTable;
    }

    public static PreloadedNameTable CreateFrozen(PreloadedNameTable defaultNameTable, IEnumerable<string>[] strings)
    {
        return CreateFrozen(defaultNameTable, (IEnumerable<IEnumerable<string>>)strings);
    }

    public static PreloadedNameTable CreateFrozen(IEnumerable<IEnumerable<string>> strings)
    {
        return CreateFrozen(defaultNameTable: null, strings);
    }

    public static PreloadedNameTable CreateFrozen(IEnumerable<string>[] strings)
    {
        return CreateFrozen((PreloadedNameTable)null, strings);
    }

    /// <summary>
    /// A null outer sequence adds nothing. Each inner group is added to this table, not to the
    /// default.
    /// </summary>
    protected virtual void AddAllStrings(IEnumerable<IEnumerable<string>> strings)
    {
        if (strings != null)
            foreach (var array in strings)
                NameTableExtensions.AddRange(this, array);
    }

    public override string Add(char[] array, int offset, int count)
    {
        // A hit in the default table wins, so the string is not duplicated locally.
        return defaultNameTable.Get(array, offset, count) ?? base.Add(array, offset, count);
    }

    public override string Add(string array)
    {
        return defaultNameTable.Get(array) ?? base.Add(array);
    }

    public override string Get(char[] array, int offset, int count)
    {
        return defaultNameTable.Get(array, offset, count) ?? base.Get(array, offset, count);
    }

    public override string Get(string array)
    {
        return defaultNameTable.Get(array) ?? base.Get(array);
    }

    private sealed class FrozenNameTable : PreloadedNameTable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isFrozen;

        public FrozenNameTable(XmlNameTable defaultNameTable) : base(defaultNameTable)
        {
        }

        protected override void AddAllStrings(IEnumerable<IEnumerable<string>> strings)
        {
            base.AddAllStrings(strings);
            isFrozen = true;
        }

        /// <summary>
        /// Once frozen, known strings return their stored instance. Unknown ones come back as a
        /// fresh string that is neither stored nor atomized, so the table stays fixed.
        /// </summary>
        public override string Add(char[] array, int offset, int count)
        {
            if (isFrozen)
            {
                string text = Get(array, offset, count);
                if (text != null)
                {
                    return text;
                }

                return new string(array, offset, count);
            }

            return base.Add(array, offset, count);
        }

        public override string Add(string array)
        {
            if (isFrozen)
            {
                string text = Get(array);
                if (text != null)
                {
                    return text;
                }

                return array;
            }

            return base.Add(array);
        }
    }
}
