/// <summary>
/// Presents an ordered list of StyleOverrides as a read-only style source layered over a parent
/// source. Lookups take the first matching entry in list order and fall back to the parent when
/// none matches. Protection, border, font and border-provider lookups are built once in the
/// constructor over the same list and the parent's matching lookups, while the remaining members
/// forward straight to the parent. Both SetValue overloads and Add throw NotSupportedException.
/// </summary>
internal sealed class ItemCollection4 : IStyleSource, IHolder<StyleOverrides>, IAnnotationHolder
{
    private readonly System.Collections.Generic.List<StyleOverrides> items;

    private readonly IStyleSource parent;

    private readonly IHolder<IntOrStringValue> apdItems;

    private readonly IHolder<CharacterFormat> lieItems;

    private readonly IBorderProvider borderProvider;

    private readonly IHolder<ProtectionFormat> hcsItems;

    public ItemCollection4(System.Collections.Generic.List<StyleOverrides> items, IStyleSource parent)
    {
        this.items = items;
        this.parent = parent;
        // parent is dereferenced here, so a null parent makes the constructor throw
        // NullReferenceException; the list is stored by reference, not copied.
        hcsItems = new ChainedLookup<ProtectionFormat>(items, style => style.GetProtection(), GetParent().HcsItems());
        lieItems = new ChainedLookup<CharacterFormat>(items, style => style.GetBorder(), GetParent().LieItems());
        apdItems = new ChainedLookup<IntOrStringValue>(items, style => style.GetFont(), GetParent().ApdItems());
        borderProvider = new bkx(items, GetParent().__nbef96b23a5ffbf2c129645ab());
    }

    public System.Collections.Generic.List<StyleOverrides> GetItems()
    {
        return items;
    }

    public IStyleSource GetParent()
    {
        return parent;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool __nedf172dad52a98d60e914024()
    {
        return GetParent().__nedf172dad52a98d60e914024();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SpreadsheetColorScheme GetAppearance()
    {
        return GetParent().GetAppearance();
    }

    public StyleOverrides GetValue()
    {
        using (System.Collections.Generic.List<StyleOverrides>.Enumerator enumerator = GetItems().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                StyleOverrides current = enumerator.Current;
                // Null entries are skipped, so for a list [null, a, b] the result is a; an empty
                // or all-null list defers to the parent.
                if (current != null)
                {
                    return current;
                }
            }
        }
        return ((IHolder<StyleOverrides>)GetParent()).GetValue();
    }

    public void SetValue(StyleOverrides value)
    {
        throw new System.NotSupportedException(StringTable.GetLabel(-535163125));
    }

    public TValue GetConverted<TValue>(System.Converter<StyleOverrides, TValue> converter)
    {
        using (System.Collections.Generic.List<StyleOverrides>.Enumerator enumerator = GetItems().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                StyleOverrides current = enumerator.Current;
                // The converter runs twice for the winning entry, once to test and once to return,
                // so its cost and any side effects occur twice. When TValue is a non-nullable
                // value type the null test is always true, and the first non-null entry wins even
                // if its converted value is a default.
                if (current != null && converter(current) != null)
                {
                    return converter(current);
                }
            }
        }
        return ((IHolder<StyleOverrides>)GetParent()).GetConverted(converter);
    }

    public void SetValue(System.Action<StyleOverrides> action)
    {
        throw new System.NotSupportedException(StringTable.GetLabel(-535163125));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool __nfee9fada4c1cba5be75e115d()
    {
        return GetParent().__nfee9fada4c1cba5be75e115d();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsReadOnly()
    {
        return GetParent().IsReadOnly();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IHolder<IntOrStringValue> ApdItems()
    {
        return apdItems;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IHolder<CellAlignment> EdrItems()
    {
        // Alignment has no layer of its own here and comes wholly from the parent, unlike the
        // font, border and protection lookups.
        return GetParent().EdrItems();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IHolder<CharacterFormat> LieItems()
    {
        return lieItems;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IBorderProvider __nbef96b23a5ffbf2c129645ab()
    {
        return borderProvider;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IHolder<ProtectionFormat> HcsItems()
    {
        return hcsItems;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IHolder<NullableBoolPair> __nc326dcfcee733c2a1b73dbbe()
    {
        return GetParent().__nc326dcfcee733c2a1b73dbbe();
    }

    public void Add(StyleOverrides value, CellPartFlags flags)
    {
        throw new System.NotSupportedException(StringTable.GetLabel(-535163125));
    }
}
