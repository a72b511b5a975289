internal sealed class RequestBuilder : bgz<tx, axh, jn> {
    public RequestBuilder() {
    }
    public override awg CreateDescriptor() {
        awg descriptor = new awg();
        descriptor.nbc(ptm().hcu() ? awe.Enabled : awe.Disabled);
        return descriptor;
    }
    public override void Populate(ace source, jn state) {
        axh item = new axh(ptm());
        item.guo().nbc(ptm().hcu() ? awe.Enabled : awe.Disabled);
        item.guo().nbc(new kd(source.ezr(), source.ezr(), le.None, le.None));
        ptp(item);
    }
    public override void Reset() {
    }
}
