internal partial class ShapeModel : ahm {
    public ShapeModel() {
    }

    public apj Frame() {
        return rvo;
    }
    public void Frame(apj value) {
        rvo = value;
    }

    public dld Style() {
        return rvp;
    }
    public void Style(dld value) {
        rvp = value;
    }

    public bool IsLocked() {
        return rvq;
    }
    public void IsLocked(bool value) {
        rvq = value;
    }

    /// <summary>
    /// The factory is used when set, and a plain new item is created otherwise.
    /// </summary>
    public enx CreateItem() {
        if (rvn != null) return rvn();
        return new enx();
    }
    public void ItemFactory(System.Func<enx> value) {
        rvn = value;
    }

    public override dfo CreateRenderer() {
        return new ConditionalRenderer(this);
    }
}
