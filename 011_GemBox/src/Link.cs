internal sealed partial class Link : RecordBase<Link> {
    public Link() : base(jqd) {
    }

    /// <summary>
    /// Only jqd goes to the base; jqe is used solely as written content.
    /// </summary>
    static Link() {
        jqd = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392988431), 40);
        jqe = new FieldDescriptors<uint>.Descriptor(StringTable.ajmi(-392751556), 0u);
    }

    /// <summary>
    /// The content is just jqe's lkr() value; no other data is written.
    /// </summary>
    protected override void WriteContent(DataWriter writer) {
        writer.Write(jqe.lkr());
    }
}
