internal sealed partial class RecordSet : CompositeBase<RecordSet> {
    public RecordSet() {
    }

    /// <summary>
    /// These two descriptors are written after the three parts in WriteFields and are not otherwise
    /// used here.
    /// </summary>
    static RecordSet() {
        lbs = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392751757), 16);
        lbt = new FieldDescriptors<uint>.Descriptor(StringTable.ajmi(-392751556), 0u);
    }

    public Manifest GetHeader() {
        return lbu;
    }

    public void SetHeader(Manifest value) {
        lbu = value;
    }

    public BodyData GetBody() {
        return lbv;
    }

    public void SetBody(BodyData value) {
        lbv = value;
    }

    public ListRecord GetFooter() {
        return lbw;
    }

    public void SetFooter(ListRecord value) {
        lbw = value;
    }

    /// <summary>
    /// Fills the header, body and footer with their own defaults; a plain new RecordSet leaves them
    /// null, and WriteFields would then fail on the first call.
    /// </summary>
    public static RecordSet CreateDefault() {
        RecordSet recordSet = new RecordSet();
        recordSet.SetHeader(Manifest.CreateDefault());
        recordSet.SetBody(BodyData.agwr());
        recordSet.SetFooter(ListRecord.Create());
        return recordSet;
    }

    /// <summary>
    /// The write order is header, body, footer, then the lbs and lbt values, and any reader must
    /// follow this same order.
    /// </summary>
    public override void WriteFields(DataWriter writer) {
        GetHeader().WriteContent(writer);
        GetBody().__n2f87fd87be448cc280b11a45(writer);
        GetFooter().__n2f87fd87be448cc280b11a45(writer);
        writer.Write(lbs.lkr());
        writer.Write(lbt.lkr());
    }
}
