/*
 * Evaluates a conversion described by a PdfArray2 whose elements 1, 2 and 3 hold a name, a
 * sub-expression and a range. TryEvaluate copies the single input component into a cached
 * one-element array. It then runs the range's calculator to fill an array sized for the
 * sub-expression's arity, and lets the sub-expression produce the three outputs. GetLabel builds a
 * label from the name, and the write methods forward items to the canvas.
 */
using System;
using System.Diagnostics;

internal sealed class UnionOperator : ColorSpaceConverter {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfArray2 source;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ClassDescriptor nameDescriptor = new ClassDescriptor(ObjectType.Name, 165, PdfRequirement.Required, default(PdfRequirement?));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ClassDescriptor subExpressionDescriptor = new ClassDescriptor(ObjectType.OutParams, 165, PdfRequirement.Required, default(PdfRequirement?));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ClassDescriptor rangeDescriptor = new ClassDescriptor(ObjectType.Source, 165, PdfRequirement.Required, default(PdfRequirement?));

    /// <summary>
    /// Initializes a new instance of the <see cref="UnionOperator"/> class.
    /// </summary>
    /// <param name="a">The source array.</param>
    internal UnionOperator(PdfArray2 a) {
        source = a;
        // The array's Parent is set to point back here, which links the source to this converter.
        source.Parent = this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ExpressionKind GetPtgClass() {
        return ExpressionKind.Separation;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetArity() {
        return 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetMaxArity() {
        // Example: a sub-expression with a max arity of 4 gives 4, while one with 0 gives this
        // operator's own arity of 1.
        return Math.Max(GetArity(), GetSubExpression().GetMaxArity());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override DoubleVector GetValueType() {
        return RepeatedValue.UnitValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override Value2 GetContainer() {
        return source;
    }

    internal override ObjectCollectionBase Source {
        get {
            return source;
        }
    }

    private PdfName GetName() {
        return (PdfName)(object)source.bxjv(1, nameDescriptor);
    }

    internal ColorSpaceConverter GetSubExpression() {
        return RangeHelper.chzd(source.bxjv(2, subExpressionDescriptor));
    }

    internal RangeInfo GetRange() {
        return RangeInfo.axqk(source.bxjv(3, rangeDescriptor));
    }

    internal override bool TryEvaluate(DoubleVector a, out double b, out double c, out double d) {
        bool result;
        try {
            var calculator = GetRange().axqs();
            var values = CachedDoubleArray.ForLength(1);
            values.CopyFrom(a);
            var provider = GetSubExpression();
            // The output array's length matches the number of inputs the sub-expression takes.
            var parameters = CachedDoubleArray.ForLengthAlt(provider.GetArity());
            // A true return from the calculator is treated as failure: all three outputs become
            // NaN, and false is returned without calling the sub-expression.
            if (calculator.__ne1cef8b8ccd40ee94670a865(values.GetValues(), parameters.GetValues(), out var exception)) {
                b = double.NaN;
                c = double.NaN;
                d = double.NaN;
                result = false;
            } else {
                result = provider.TryEvaluate(parameters, out b, out c, out d);
            }
        } catch {
            // Any exception from reading the array elements, the calculator or the sub-expression
            // ends the same way as a calculator failure.
            b = double.NaN;
            c = double.NaN;
            d = double.NaN;
            result = false;
        }

        return result;
    }

    internal override string GetLabel(int index) {
        // The index argument is not used, so every index gives the same label.
        return StringTable.GetLabel(-535454232) + GetName();
    }

    private protected override void WriteValues(IVectorCanvas targetNode, DoubleVector items) {
        targetNode.InsertValues(items, null);
    }

    private protected override void WriteArray(IVectorCanvas targetNode, DoubleVector items) {
        targetNode.AddValues(items, null);
    }
}
