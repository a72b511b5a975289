internal sealed partial class OwnedItemCollection3 : bcn<Element2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper requirement = new RequirementWrapper(PdfObjectType2.Dictionary, 440, PdfRequirement.Annotations, default);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IResourcePair resourcePair;

    internal OwnedItemCollection3(IResourcePair resourcePair, ListAdapterBase adapter)
        : base(adapter, requirement)
    {
        this.resourcePair = resourcePair;
    }

    internal PdfFormField Parent()
    {
        return this.resourcePair.GetPrimaryResource();
    }

    /// <summary>
    /// Returns the secondary resource when it is set. Otherwise it climbs to the primary field's
    /// own collection via afvg() and asks that collection, repeating level by level, and yields
    /// null once a level has neither a field nor a collection.
    /// </summary>
    internal FdfDocument ResolveContainer()
    {
        var container = this.resourcePair.GetSecondaryResource();
        if (container == null)
        {
            var field = this.resourcePair.GetPrimaryResource();
            if (field is null)
                return null;

            var collection = field.afvg();
            if (collection is null)
                return null;

            container = collection.ResolveContainer();
        }

        return container;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Element2 this[string name]
    {
        // Linear scan that returns the first item whose name matches by ordinal string equality,
        // or null when none does.
        get
        {
            using (var enumerator = bltl())
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    if (item.__n26c62a2fb866cda9d5f98c52() == name)
                        return item;
                }

            return null;
        }
    }

    private protected override Element2 ItemFromKey(Operand key)
    {
        return key is PdfDictionary dictionary ? cekt(dictionary) : null;
    }

    private protected override Operand KeyOf(Element2 item)
    {
        return item.__n40a31f4507e2f97af99c23f0();
    }

    private protected override bool Contains(Element2 item)
    {
        // A null item, or one owned by a different collection, is never reported as contained,
        // even if the base holds it.
        var owner = item?.__n41c86b8d2173732cbc61027f() as OwnedItemCollection3;
        return ReferenceEquals(owner, this) && base.Contains(item);
    }

    private protected override int IndexOf(Element2 item)
    {
        var owner = item?.__n41c86b8d2173732cbc61027f() as OwnedItemCollection3;
        // With a parent field, items owned elsewhere get -1 without consulting the base; without a
        // parent field, the base index is used as is.
        return Parent() is not null && !ReferenceEquals(owner, this) ? -1 : base.IndexOf(item);
    }

    private protected override bool Owns(Element2 item)
    {
        var owner = item?.__n41c86b8d2173732cbc61027f() as OwnedItemCollection3;
        // Ownership by this instance counts only when there is a parent field; in every case the
        // base check can still say yes.
        return (Parent() is not null && ReferenceEquals(owner, this)) || base.Owns(item);
    }

    private protected override void InsertItem(int index, Element2 item, bool replace)
    {
        ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865392708));

        // Only validation happens here: a null item, or one already attached to any collection,
        // throws. An item must therefore be removed before it is inserted elsewhere.
        if (item.__n41c86b8d2173732cbc61027f() is not null)
            throw new System.InvalidOperationException(ErrorMessages2.cemq(ResourceStrings.GetString(-1864715622), ResourceStrings.GetString(-1864715532)));
    }

    private protected override void AttachItem(Element2 item)
    {
        item.__nc8ac48f55b444b2227761c89(this);
    }

    private protected override void RemoveItem(Element2 item)
    {
        // When the item's flag is set, it is treated as a FormFieldBase and InheritAll runs while
        // it is still attached, before its owner is cleared.
        if (item.__n92fa0ccc47332321ce7d2718())
            ((FormFieldBase)(object)item).InheritAll();

        item.__nc8ac48f55b444b2227761c89(null);
    }

    private protected override void ClearItems()
    {
        // Clearing removes the primary field from its own collection when there is one; otherwise,
        // a set secondary container has its provider method called with null.
        if (this.resourcePair.GetPrimaryResource() != null)
            this.resourcePair.GetPrimaryResource().afvg()?.Remove(this.resourcePair.GetPrimaryResource());
        else if (this.resourcePair.GetSecondaryResource() != null)
            this.resourcePair.GetSecondaryResource().Provider.__ncfc887d5b09a506f35bcc209(null);
    }
}
