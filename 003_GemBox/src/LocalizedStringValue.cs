/// <summary>
/// Holds a value that is never a formula, built from child elements treated as FontDescriptor, each
/// contributing culture-to-string pairs. Value, Scale and Offset are all read from the child
/// collection. Setting Scale or Offset throws NotSupportedException. Errors are reported when any
/// child's xne check returns true.
/// </summary>
internal sealed class LocalizedStringValue : ElementBase2
{
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsFormula()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool HasErrors()
    {
        // Stops at the first child whose check succeeds, and an empty child collection yields
        // false.
        foreach (var shape in GetChildCollection())
        {
            if (((FontDescriptor)shape).xne())
            {
                return true;
            }
        }

        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override DictionaryWrapper Value()
    {
        // Values is an iterator, so the children are read only when the sequence is enumerated,
        // not at this call.
        return new DictionaryWrapper(op.qfp(Values), true);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override double GetScale()
    {
        return GetChildCollection().cfyh().Scale();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetScale(double a)
    {
        // Scale comes only from the children, so any assignment throws whatever the argument.
        throw new System.NotSupportedException(StringTable.GetLabel(-535402667));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override double GetOffset()
    {
        return GetChildCollection().cfyh().Radius();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetOffset(double a)
    {
        throw new System.NotSupportedException(StringTable.GetLabel(-535402667));
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> Values
    {
        get
        {
            // The foreach cast throws InvalidCastException for any child that is not a
            // FontDescriptor, and pairs come out child by child in collection order.
            foreach (FontDescriptor descriptor in GetChildCollection())
            {
                foreach (var pair in descriptor.ddru)
                {
                    yield return pair;
                }
            }
        }
    }
}
