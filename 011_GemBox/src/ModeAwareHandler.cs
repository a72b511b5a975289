/// <summary>
/// Picks ViewMode.Primary when this.lxw().fmz() is true and Secondary otherwise, both for the
/// returned ModeParameters and for the Canvas that BuildLayout sets up and passes on.
/// </summary>
internal sealed class ModeAwareHandler : Converter<Source, Canvas, Host> {
    public ModeAwareHandler() : base() {}
    public override ModeParameters __n703c56881319603499bbdea8()
    {
        ModeParameters macro = new ModeParameters();
        macro.hcy(this.lxw().fmz() ? ViewMode.Primary : ViewMode.Secondary);
        return macro;
    }

    public override void BuildLayout(IRegion a, Host b)
    {
        Canvas newGroup = new Canvas(this.lxw());
        newGroup.fhu().hcy(this.lxw().fmz() ? ViewMode.Primary : ViewMode.Secondary);
        // The Region takes the same value from a for its first two arguments and zero for its last
        // two.
        newGroup.fhu().hcy(new Region(a.__n948135a64f721d842763c6e3(), a.__n948135a64f721d842763c6e3(), (Coordinate)0, (Coordinate)0));

        // The canvas goes to lxz only after both settings are applied.
        this.lxz(newGroup);
    }

    public override void __nc64bdffe7992558410823230()
    {
    }
}
