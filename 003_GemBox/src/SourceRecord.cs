/// <summary>
/// A collection of ItemBase items stored in a PdfArray2. At type load it registers a factory that
/// builds one from an array. Items are turned into values with ToValue.
/// </summary>
internal sealed class SourceRecord : CollectionBase<ItemBase>
{
    private static readonly ClassDescriptor descriptor;
    private readonly PdfArray2 array;

    static SourceRecord()
    {
        // One descriptor is shared by every instance.
        descriptor = new ClassDescriptor(ObjectType.Dictionary, 476, PdfRequirement.Required, default(PdfRequirement?));
        ObjectCollectionBase.RegisterHelper(ControlFactories.Create<SourceRecord>(array => new SourceRecord(array)));
    }

    private SourceRecord(PdfArray2 array)
        : base(descriptor)
    {
        this.array = array;
        // Links the wrapped array back to this record as its parent.
        this.array.Parent = this;
    }

    internal override ObjectCollectionBase Source => array;

    internal override PdfArray2 Store()
    {
        return array;
    }

    private protected override Value2 ToAtom(ItemBase x) =>
        x.ToValue();
}
