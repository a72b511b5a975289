/*
 * Typed list of Utf8Sequence items backed by a PdfArray. The base collection converts between
 * array operands and elements through ToElement and ToNode. The static constructor hands a factory
 * to DataSource2.Register, and that factory wraps an existing PdfArray through Factory.Create.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ElementList5 : EntryCollectionBase<Utf8Sequence>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly RequirementWrapper DefaultInfo;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PdfArray items;

    static ElementList5()
    {
        ElementList5.DefaultInfo = new RequirementWrapper(PdfObjectType2.Name, 0, PdfRequirement.Required, null);
        DataSource2.Register(TypeFactory.Create<ElementList5>(ElementList5.Factory.Instance.Create));
    }
    private ElementList5(PdfArray array, RequirementWrapper info = null)
        : base(info ?? ElementList5.DefaultInfo)
    {
        this.items = array;
        // Points the array's Owner back at this list; wrapping the same array again overwrites it.
        this.items.Owner = this;
    }
    public ElementList5()
        : this(PdfArray.Create())
    {
    }
    /// <summary>
    /// Null gives null, and an ElementList5 comes back as the same instance. Any other list is
    /// copied element by element into a new array, so later edits to the source list are not
    /// reflected.
    /// </summary>
    public static ElementList5 FromList(IList<Utf8Sequence> list)
    {
        if (list == null)
        {
            return null;
        }
        ElementList5 existing = list as ElementList5;
        if (existing != null)
        {
            return existing;
        }
        PdfArray array = PdfArray.Create(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            array.Add(list[i]);
        }
        return new ElementList5(array, null);
    }
    internal override DataSource2 Source
    {
        get
        {
            return this.items;
        }
    }
    internal override PdfArray GetSource()
    {
        return this.items;
    }
    private protected override Utf8Sequence ToElement(Operand operand)
    {
        // A direct cast, with no conversion of other operand kinds.
        return (Utf8Sequence)operand;
    }
    private protected override Operand ToNode(Utf8Sequence element)
    {
        return element;
    }
    [Serializable]
    private sealed class Factory
    {
        public static readonly ElementList5.Factory Instance;
        static Factory()
        {
            ElementList5.Factory.Instance = new ElementList5.Factory();
        }
        public Factory()
        {
        }
        internal ElementList5 Create(PdfArray array)
        {
            return new ElementList5(array, null);
        }
    }
}
