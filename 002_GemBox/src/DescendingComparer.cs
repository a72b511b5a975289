/// <summary>
/// Sorts ecu values by aosy.xqp.avse, largest first, because y is compared with x.
/// </summary>
internal struct DescendingComparer : System.Collections.Generic.IComparer<ecu> {
    public readonly int Compare(ecu x, ecu y) {
        return y.aosy.xqp.avse.CompareTo(x.aosy.xqp.avse);
    }
}
