/// <summary>
/// Builds list numbering and its levels, giving both the text direction picked by vlx().sut(): true
/// selects RightToLeft, false LeftToRight.
/// </summary>
internal sealed class ListItemBuilder : bpg<baz, alu, dyp> {
    public ListItemBuilder() {
    }

    public override tu CreateNumbering() {
        tu numbering = new tu();
        numbering.lmh(vlx().sut() ? fcd.RightToLeft : fcd.LeftToRight);
        return numbering;
    }

    public override void AddLevel(asq source, dyp data) {
        alu item = new alu(vlx());
        item.acne().lmh(vlx().sut() ? fcd.RightToLeft : fcd.LeftToRight);
        // The fgf takes the same source value in its first two slots and zero in its last two.
        item.acne().lmh((asq)new fgf(source.__na12681a76f85f81e78b11e0c(), source.__na12681a76f85f81e78b11e0c(), 0d, 0d));
        vma(item);
    }

    public override void __nd9ef5f4f33fd239b1aef3f3e(wc target) {
    }
}
