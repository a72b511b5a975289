
internal interface IFunctionNode : FormulaNode
{
    FormulaNode Apply(FormulaNode[] arguments, int count, short functionIndex);

    int GetArgumentCount();
}
