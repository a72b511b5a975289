/*
 * Wraps a PdfArray whose first three entries are numbers and whose optional fourth entry holds
 * weights; Values.cyty links the array back to this wrapper. Create starts the array as 0, 0, 1
 * with no fourth entry. Each setter writes a single position, paired with a RequirementWrapper.
 */
using System;
using System.Diagnostics;

internal sealed partial class ValueSet : CidSystemInfoBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PdfArray Values;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper numberRequirement;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper weightsRequirement;

    static ValueSet()
    {
        numberRequirement = new RequirementWrapper(PdfObjectType2.Number, 392, PdfRequirement.Required, null);
        weightsRequirement = new RequirementWrapper(PdfObjectType2.NumberOrArray, 392, PdfRequirement.Optional, null);
        // Registers through DataSource2.bnmd a factory that wraps a given PdfArray in a new
        // ValueSet.
        DataSource2.bnmd(TypeFactory.axrj<ValueSet>(new Func<PdfArray, ValueSet>(values => new ValueSet(values))));
    }

    private ValueSet(PdfArray values)
    {
        Values = values;
        Values.cyty = this;
    }

    internal static ValueSet Create()
    {
        PdfArray values = PdfArray.cdkw(3);
        values.Add(CachedNumber.Zero);
        values.Add(CachedNumber.Zero);
        values.Add(CachedNumber.One);
        return new ValueSet(values);
    }

    internal override DataSource2 Source
    {
        get
        {
            return Values;
        }
    }

    public void SetFirstComponent(double value)
    {
        Values[0, numberRequirement] = NumericObject.Create(value);
    }

    public void SetSecondComponent(double value)
    {
        Values[1, numberRequirement] = NumericObject.Create(value);
    }

    public void SetThirdComponent(double value)
    {
        Values[2, numberRequirement] = NumericObject.Create(value);
    }

    public void SetFourthComponent(Weights weights)
    {
        // Weights equal to DashKind.beij store null at index 3 instead of a vector.
        if (weights != DashKind.beij)
            Values[3, weightsRequirement] = weights.ToVector();
        else
            Values[3, weightsRequirement] = null;
    }

    public bool IsDefault()
    {
        // Compares abwz, abxb, abxd and abxf with 0, 0, 1 and DashKind.beij.
        return abwz() == 0d && abxb() == 0d && abxd() == 1d && abxf() == DashKind.beij;
    }
}
