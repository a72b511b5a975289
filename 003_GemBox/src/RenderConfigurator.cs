/// <summary>
/// Picks Primary when edq().gdn() is true, else Secondary, for new options, and Configure applies
/// the same choice to a bih passed to edt.
/// </summary>
internal sealed class RenderConfigurator : jc<sl, bih, ade> {
    public RenderConfigurator() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override blr CreateOptions() {
        blr options = new blr();
        options.qod(edq().gdn() ? bhr.Primary : bhr.Secondary);
        return options;
    }
    public override void Configure(amk area, ade settings) {
        bih result = new bih(edq());
        result.nmv().qod(edq().gdn() ? bhr.Primary : bhr.Secondary);
        // Passes area.kih() as both of atr's first two arguments, with default iw values for the
        // rest.
        result.nmv().qod((amk)new atr(area.kih(), area.kih(), default(iw), default(iw)));
        edt(result);
    }
    public override void Reset() {
    }
}
