/// <summary>
/// Holds named doubles keyed by ordinal string. The constructor seeds "w" and "h" from its two
/// arguments after passing them through avx.vqz, then evaluates the static entries in array order.
/// Each entry's avx is evaluated against the table as filled so far, and the result is stored under
/// that entry's name. An entry can therefore refer to "w", "h" or any name stored before it.
/// </summary>
internal sealed class NamedValueTable
{
    private readonly double firstValue;
    private readonly double secondValue;

    /// <summary>
    /// Starts with room for 32 names and uses ordinal comparison, so names are case-sensitive.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, double> values =
        new System.Collections.Generic.Dictionary<string, double>(32, System.StringComparer.Ordinal);

    public NamedValueTable(double firstValue, double secondValue)
    {
        // Both fields and dictionary slots hold the avx.vqz result, not the raw argument. "w" and
        // "h" must be present before ApplyEntries, because entries reference them.
        this["w"] = this.firstValue = avx.vqz(firstValue);
        this["h"] = this.secondValue = avx.vqz(secondValue);
        // If two entries resolve to the same name, the later one overwrites the earlier, because
        // the indexer setter replaces existing keys.
        this.ApplyEntries(NamedValueTable.entries);
    }

    /// <summary>
    /// A mix of literal numbers, MultiplyDivide on "w" or "h", and the Max and Min of "w" and "h".
    /// Several later entries take the name of the MinimumValue entry as input, so they must stay
    /// after it in this array.
    /// </summary>
    private static readonly Tag[] entries =
    {
        new Tag(StringTable.bvwc(-1060898273), new avx(FunctionType.LiteralValue, 16200000, default, default)),
        new Tag(StringTable.bvwc(-1060898286), new avx(FunctionType.LiteralValue, 8100000, default, default)),
        new Tag(StringTable.bvwc(-1060898203), new avx(FunctionType.LiteralValue, 13500000, default, default)),
        new Tag(StringTable.bvwc(-1060898184), new avx(FunctionType.LiteralValue, 18900000, default, default)),
        new Tag(StringTable.bvwc(-1060729994), new avx(FunctionType.LiteralValue, "h", default, default)),
        new Tag(StringTable.bvwc(-1060898189), new avx(FunctionType.LiteralValue, 10800000, default, default)),
        new Tag(StringTable.bvwc(-1060898235), new avx(FunctionType.LiteralValue, 5400000, default, default)),
        new Tag(StringTable.bvwc(-1060898209), new avx(FunctionType.LiteralValue, 2700000, default, default)),
        new Tag(StringTable.bvwc(-1060898223), new avx(FunctionType.MultiplyDivide, "w", 1, 2)),
        new Tag(StringTable.bvwc(-1060897878), new avx(FunctionType.MultiplyDivide, "h", 1, 2)),
        new Tag(StringTable.bvwc(-1060897860), new avx(FunctionType.MultiplyDivide, "h", 1, 4)),
        new Tag(StringTable.bvwc(-1060897866), new avx(FunctionType.MultiplyDivide, "h", 1, 5)),
        new Tag(StringTable.bvwc(-1060897912), new avx(FunctionType.MultiplyDivide, "h", 1, 6)),
        new Tag(StringTable.bvwc(-1060897918), new avx(FunctionType.MultiplyDivide, "h", 1, 8)),
        new Tag(StringTable.bvwc(-1060729714), new avx(FunctionType.LiteralValue, 0, default, default)),
        new Tag(StringTable.bvwc(-1060897900), new avx(FunctionType.MaximumValue, "w", "h", default)),
        new Tag(StringTable.bvwc(-1060724552), new avx(FunctionType.LiteralValue, "w", default, default)),
        new Tag(StringTable.bvwc(-1060782082), new avx(FunctionType.MinimumValue, "w", "h", default)),
        new Tag(StringTable.bvwc(-1060897811), new avx(FunctionType.MultiplyDivide, StringTable.bvwc(-1060782082), 1, 2)),
        new Tag(StringTable.bvwc(-1060897824), new avx(FunctionType.MultiplyDivide, StringTable.bvwc(-1060782082), 1, 4)),
        new Tag(StringTable.bvwc(-1060897797), new avx(FunctionType.MultiplyDivide, StringTable.bvwc(-1060782082), 1, 6)),
        new Tag(StringTable.bvwc(-1060897842), new avx(FunctionType.MultiplyDivide, StringTable.bvwc(-1060782082), 1, 8)),
        new Tag(StringTable.bvwc(-1060729602), new avx(FunctionType.LiteralValue, 0, default, default)),
        new Tag(StringTable.bvwc(-1060897855), new avx(FunctionType.MultiplyDivide, "h", 1, 2)),
        new Tag(StringTable.bvwc(-1060897830), new avx(FunctionType.MultiplyDivide, "w", 1, 2)),
        new Tag(StringTable.bvwc(-1060898004), new avx(FunctionType.MultiplyDivide, "w", 1, 4)),
        new Tag(StringTable.bvwc(-1060898010), new avx(FunctionType.MultiplyDivide, "w", 1, 5)),
        new Tag(StringTable.bvwc(-1060897992), new avx(FunctionType.MultiplyDivide, "w", 1, 6)),
        new Tag(StringTable.bvwc(-1060897998), new avx(FunctionType.MultiplyDivide, "w", 1, 8)),
        new Tag(StringTable.bvwc(-1060898044), new avx(FunctionType.MultiplyDivide, "w", 1, 10)),
        new Tag(StringTable.bvwc(-1060898017), new avx(FunctionType.MultiplyDivide, "w", 1, 3)),
        new Tag(StringTable.bvwc(-1060898031), new avx(FunctionType.MultiplyDivide, "h", 1, 3)),
        new Tag(StringTable.bvwc(-1060897941), new avx(FunctionType.MultiplyDivide, "w", 1, 12)),
        new Tag(StringTable.bvwc(-1060897922), new avx(FunctionType.MultiplyDivide, "w", 1, 32)),
        new Tag(StringTable.bvwc(-1060897935), new avx(FunctionType.MultiplyDivide, StringTable.bvwc(-1060782082), 1, 16)),
        new Tag(StringTable.bvwc(-1060897979), new avx(FunctionType.MultiplyDivide, StringTable.bvwc(-1060782082), 1, 32))
    };

    /// <summary>
    /// Gets the first value.
    /// </summary>
    public double GetFirstValue()
    {
        // Comes from the readonly field, so it is unaffected if "w" is later overwritten through
        // the indexer.
        return this.firstValue;
    }

    /// <summary>
    /// Gets the second value.
    /// </summary>
    public double GetSecondValue()
    {
        // Likewise independent of any later write to "h" in the dictionary.
        return this.secondValue;
    }

    /// <summary>
    /// Applies the entries.
    /// </summary>
    /// <param name="entries">The entries.</param>
    public void ApplyEntries(Tag[] entries)
    {
        // Entries run one at a time, so each sees the results of all before it. Callers can apply
        // further entries after construction.
        for (int index = 0; index < entries.Length; index++)
            this.ApplyEntry(entries[index]);
    }

    /// <summary>
    /// Applies the entry.
    /// </summary>
    /// <param name="entry">The entry.</param>
    public void ApplyEntry(Tag entry)
        => this[entry.cajc()] = entry.cajd().vqw(this);

    /// <summary>
    /// Gets or sets the value with the given name.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Values")]
    public double this[string name]
    {
        // An unknown name throws KeyNotFoundException.
        get => this.values[name];
        // Adds the name if absent, otherwise replaces its value.
        set => this.values[name] = value;
    }
}
