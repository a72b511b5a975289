internal abstract partial class TaggedElement : rj {
    private protected TaggedElement() {
        // A new bj options object is installed at construction, so an element has options before
        // any setter runs.
        SetOptions(new bj());
    }
    public object GetTag() {
        return lll;
    }
    public void SetTag(object a) {
        lll = a;
    }
    public bbn GetStore() {
        return llm;
    }
    public void SetStore(bbn a) {
        llm = a;
    }
    public etz GetPolicy() {
        return lln;
    }
    public void SetPolicy(etz a) {
        lln = a;
    }
    public bool GetIsEnabled() {
        return llo;
    }
    public void SetIsEnabled(bool a) {
        llo = a;
    }
    public bj GetOptions() {
        return llp;
    }
    public void SetOptions(bj a) {
        llp = a;
    }
    public LinkedDescriptor GetSource() {
        return llq;
    }
    public void SetSource(LinkedDescriptor a) {
        llq = a;
    }
    /// <summary>
    /// True once SetStore has been given a non-null value; tag, policy, options and source do not
    /// affect it.
    /// </summary>
    public bool HasStore() {
        return GetStore() != null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public sealed override bool IsPresent() {
        return HasStore();
    }
    /// <summary>
    /// Each sealed override hands this element back to the visitor or query, which then chooses its
    /// handling for tagged elements.
    /// </summary>
    public sealed override ccj.ccn Accept(ccj a) {
        return a.vcb(this);
    }
    public sealed override void AcceptWith(ccj a, LayoutContext b) {
        a.vcb(b, this);
    }
    public sealed override double ComputeWeight(ccj a) {
        return a.vce(this);
    }
    public sealed override bool MatchesQuery(bfe a) {
        return a.qje(this);
    }
}
