/// <summary>
/// Represents a formula boolean constant, built either from a parsed token or through the shared
/// True and False instances. Its numeric form is 1 or 0, and its text form comes from one of two
/// string-table labels.
/// </summary>
internal sealed class BooleanOperand : FloatValue, Expression, IHasName {
    private bool isTrue;
    public BooleanOperand(External.NPOI.SS.Formula.PTG.Ptg ptg) { isTrue = ((BoolPtg)ptg).beqd(); }
    private BooleanOperand(bool value) { isTrue = value; }
    public static readonly BooleanOperand False = new BooleanOperand(false);
    public static readonly BooleanOperand True = new BooleanOperand(true);

    /// <summary>
    /// Returns one of the two shared instances, so no new object is allocated for each value.
    /// </summary>
    public static BooleanOperand FromBool(bool value) => value ? True : False;

    public bool GetValue() => isTrue;
    [System.Runtime.CompilerServices.SpecialName]
    public double ToDouble() => isTrue ? 1 : 0;
    [System.Runtime.CompilerServices.SpecialName]
    public string GetName() => isTrue ? StringTable.GetLabel(-535675958) : StringTable.GetLabel(-535726731);

    public override string ToString() {
        System.Text.StringBuilder sb;
        sb = new System.Text.StringBuilder(64);
        sb.Append(GetType().Name).Append(StringTable.GetLabel(-535622967));
        sb.Append(GetName());
        sb.Append(']');
        return sb.ToString();
    }
}
