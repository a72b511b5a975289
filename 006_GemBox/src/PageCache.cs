internal sealed partial class PageCache : gyl, gki, dzr {
    public PageCache() {
        acfc = new bcb(this);
        acfd = new bwb(this);
    }
    public bcb GetPages() {
        return acfc;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bwb GetSecondaryStore() {
        return acfd;
    }
    public bool IsEnabled() {
        return acfe;
    }
    public void SetEnabled(bool enabled) {
        acfe = enabled;
    }
    public string GetName() {
        return acff;
    }
    public void SetName(string name) {
        acff = name;
    }
    public PageCache Parent {
        get {
            return acfg;
        }
        set {
            acfg = value;
        }
    }
    bcb gki.__n3d62e428389d084bfe0a638d() {
        return GetPages();
    }
    dbb dzr.__n6a607ecd2a997875b0b09e93() {
        return qd.kvu;
    }
}
