/// <summary>
/// An ArrayBase variant that passes every incoming index through luy.MapChannel and forwards the
/// result to the same-named method of BaseMapping. Callers therefore address entries through the
/// remapped order. The pair methods pass their first argument unchanged and map only the second.
/// Create returns the new instance typed as its ArrayStorage base.
/// </summary>
internal sealed class OperandIndexRemapper : ArrayBase {
    protected internal OperandIndexRemapper(ArrayStorage storage, PngReaderJp2 reader) : base(storage, reader) {
    }
    public static ArrayStorage Create(ArrayStorage storage, PngReaderJp2 reader) {
        return new OperandIndexRemapper(storage, reader);
    }
    public override PixelFormat4 ShiftOperandLeft(PixelFormat4 format, int index) {
        return BaseMapping.ShiftOperandLeft(format, luy.MapChannel(index));
    }
    public override PixelFormat4 ShiftOperandRight(PixelFormat4 format, int index) {
        return BaseMapping.ShiftOperandRight(format, luy.MapChannel(index));
    }
    public override int RemapIndexA(int index) {
        return BaseMapping.RemapIndexA(luy.MapChannel(index));
    }
    public override int RemapIndexB(int index) {
        return BaseMapping.RemapIndexB(luy.MapChannel(index));
    }
    public override int RemapIndexC(int index) {
        return BaseMapping.RemapIndexC(luy.MapChannel(index));
    }
    public override int RemapIndexD(int index) {
        return BaseMapping.RemapIndexD(luy.MapChannel(index));
    }
    public override int RemapIndexE(int index) {
        return BaseMapping.RemapIndexE(luy.MapChannel(index));
    }
    public override int __n4227faad3c394c5665eba34c(int index) {
        return BaseMapping.__n4227faad3c394c5665eba34c(luy.MapChannel(index));
    }
    public override int RemapIndexG(int index) {
        return BaseMapping.RemapIndexG(luy.MapChannel(index));
    }
    public override int __na8194ac9cd3c1fbceeababe3(int index) {
        return BaseMapping.__na8194ac9cd3c1fbceeababe3(luy.MapChannel(index));
    }
    public override int RemapIndexPairA(int first, int index) {
        return BaseMapping.RemapIndexPairA(first, luy.MapChannel(index));
    }
    public override int RemapIndexPairB(int first, int index) {
        return BaseMapping.RemapIndexPairB(first, luy.MapChannel(index));
    }
    public override string ToString() {
        // The text starts with luz. Then, for each index from 0 to luz - 1, it adds ArrayBase.luk
        // and an entry showing the index and MapChannel of that index, closed by ']'. With luz 2,
        // the entries show MapChannel(0) and MapChannel(1).
        System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898384739)).Append(luz);
        for (int index = 0; index < luz; index++) {
            builder.Append(ArrayBase.luk).Append(ResourceStrings.ResolveString(1898384822)).Append(index).Append(ResourceStrings.ResolveString(1898384801)).Append(luy.MapChannel(index)).Append(']');
        }
        return builder.Append(']').ToString();
    }
}
