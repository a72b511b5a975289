/// <summary>
/// Holds a lookup's type id, flags, version and array of rules, and turns subtable type numbers
/// into rule readers. CreateRule reads one subtable at an offset. Types 1 to 8 go to their own
/// readers, and type 9 passes a delegate to CreateRule itself so the factory can read the subtable
/// it points to with the same dispatch. Any other type yields an EmptyRule. AnyRuleMatches tries
/// the rules in array order and stops at the first one that reports a match.
/// </summary>
internal sealed class RuleSet
{
    private readonly ushort typeId;

    private readonly LookupFlags payload;

    private readonly ushort version;

    private readonly ShadingFillBase[] rules;

    private RuleSet(ushort typeId, LookupFlags payload, ushort version, ShadingFillBase[] rules)
    {
        this.typeId = typeId;
        this.payload = payload;
        this.version = version;
        this.rules = rules;
    }

    public ushort GetTypeId()
    {
        return typeId;
    }

    public LookupFlags GetPayload()
    {
        return payload;
    }

    public ushort GetVersion()
    {
        return version;
    }

    public ShadingFillBase[] GetRules()
    {
        return rules;
    }

    private static ShadingFillBase CreateRule(ushort type, LookupFlags flags, ByteReader reader, long offset)
    {
        ShadingFillBase rule;

        switch (type)
        {
            case 1:
            {
                rule = RangeRule.ReadSubtable(reader, offset, flags);

                break;
            }

            case 2:
            {
                rule = SubtableReader.ReadSubtable(reader, offset, flags);

                break;
            }

            case 3:
            {
                rule = NameRule.ReadSubtable(reader, offset, flags);

                break;
            }

            case 4:
            {
                rule = ArrayRule.ReadSubtable(reader, offset, flags);

                break;
            }

            case 5:
            {
                rule = ConstantRule.ReadSubtable(reader, offset, flags);

                break;
            }

            case 6:
            {
                rule = ErrorRule.ReadSubtable(reader, offset, flags);

                break;
            }

            case 7:
            {
                rule = LookupReader.ReadSubtable(reader, offset, flags);

                break;
            }

            case 8:
            {
                rule = ExpressionRule.ReadSubtable(reader, offset, flags);

                break;
            }

            case 9:
            {
                ByteReader extensionReader = reader;

                long extensionOffset = offset;

                LookupFlags extensionFlags = flags;

                // The delegate is created on the first type-9 subtable and reused afterward
                // through DelegateCache.
                System.Func<ushort, LookupFlags, ByteReader, long, ShadingFillBase> factory = RuleSet.DelegateCache.CreateRuleDelegate;

                if (factory == null)
                {
                    factory = new System.Func<ushort, LookupFlags, ByteReader, long, ShadingFillBase>(CreateRule);

                    RuleSet.DelegateCache.CreateRuleDelegate = factory;
                }

                // The reader, offset and flags are forwarded unchanged to the nested read.
                rule = RuleFactory.ReadSubtable(extensionReader, extensionOffset, extensionFlags, factory);

                break;
            }

            default:
            {
                // Unknown types produce an empty rule rather than an exception.
                rule = new EmptyRule();

                break;
            }
        }

        return rule;
    }

    public bool AnyRuleMatches(SheetDataBase sheet, CellRef cell, ItemCollection5 items, FourCharTag tag, int start, int end)
    {
        // Rules after the first success are not called, and an empty rule array gives false.
        foreach (ShadingFillBase rule in GetRules())
        {
            if (rule.FillPixels(sheet, cell, items, tag, start, end))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Static holder for the CreateRule delegate, filled on the first type-9 subtable.
    /// </summary>
    private static class DelegateCache
    {
        public static System.Func<ushort, LookupFlags, ByteReader, long, ShadingFillBase> CreateRuleDelegate;
    }
}
