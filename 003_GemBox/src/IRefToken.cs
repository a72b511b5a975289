
internal interface IRefToken {
    string ResolveName(IFormulaResolver2 p0);
}
