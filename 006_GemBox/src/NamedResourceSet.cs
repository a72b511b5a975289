/*
 * Describes one document part. It keeps the part path given at construction and returns it from
 * GetPartPath, while the kind, type and category names come from the resource string table. Its
 * public lists of layers, slot descriptors and indexed entries start empty.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class NamedResourceSet : KeyedBase
{
    protected static int SlotOneId;
    protected static int SlotTwoId;
    protected static int SlotThreeId;
    protected static int SlotFourId;
    protected static int SlotFiveId;
    protected static int SlotSixId;
    protected static int SlotSevenId;
    protected static int SlotEightId;
    private string partPath;
    protected SpacingInfo parentContext;
    public List<NamedLayer> entries = new List<NamedLayer>();
    public List<SlotDescriptor> fields = new List<SlotDescriptor>();
    public List<IndexedEntry2> annotations = new List<IndexedEntry2>();
    /// <summary>
    /// The base receives 0 as its second argument; the part path is stored only here.
    /// </summary>
    public NamedResourceSet(PackageNode _document, string _partPath)
        : base(_document, 0)
    {
        this.partPath = _partPath;
    }
    [SpecialName]
    public override string GetPartPath()
    {
        return this.partPath;
    }
    [SpecialName]
    public override string GetKindName()
    {
        return ResourceStrings.GetString(-1865393295);
    }
    [SpecialName]
    public override string GetTypeName()
    {
        return ResourceStrings.GetString(-1865393240);
    }
    [SpecialName]
    public override string GetCategoryName()
    {
        return ResourceStrings.GetString(-1865393275);
    }
}
