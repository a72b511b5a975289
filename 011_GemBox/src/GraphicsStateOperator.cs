/*
 * Stands for one graphics-state operator with fixed category, group and code values; writing casts
 * the first operand to can and passes its adds() value to SetOpacity, and parsing defers to
 * akr.sww, expecting a number.
 */
using System.Runtime.CompilerServices;

internal sealed class GraphicsStateOperator : IRenderContext
{
    public GraphicsStateOperator()
    {
    }

    [SpecialName]
    public PdfOperator GetCategory()
    {
        return PdfOperator.i;
    }

    [SpecialName]
    public bla GetGroup()
    {
        return bla.GeneralGraphicsState;
    }

    [SpecialName]
    public int GetCode()
    {
        return 136;
    }

    public void WriteOperands(dnf operands, IGraphicsContext context)
    {
        context.SetOpacity(((can)operands[0]).adds());
    }


    public iaq ParseOperand(dnf operands)
    {
        return akr.sww(this, operands, PdfObjectType.Number);
    }
}
