/*
 * Represents a formula array value as a read-only view over a list of DataValue elements. It
 * renders, converts and hashes the array by calling the same operation on each element in order.
 * Because ReadOnlyCollection wraps the caller's list rather than copying it, later changes to that
 * list show through. A null list leaves no elements: AppendTo then writes "{}", GetRawValue and
 * GetChildren return null, and GetHashCode returns 0.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

sealed class ArrayValue2 : DataValue
{
    ReadOnlyCollection<DataValue> elements;

    public ArrayValue2(IList<DataValue> list)
    {
        if (list != null)
            SetElements(new ReadOnlyCollection<DataValue>(list));
    }

    public ReadOnlyCollection<DataValue> GetElements()
    {
        return elements;
    }

    void SetElements(ReadOnlyCollection<DataValue> value)
    {
        elements = value;
    }

    public override FormulaTokenKind GetKind()
    {
        return FormulaTokenKind.Array;
    }

    internal override void AppendTo(System.Text.StringBuilder sb, bool appendSpace, bool appendNewLine, EvaluationContext2 valueConvertFlags)
    {
        // A leading space needs both flags; appendSpace alone writes nothing.
        if (appendSpace && appendNewLine)
            sb.Append(' ');

        sb.Append('{');
        if (GetElements() != null) {
            for (int i = 0; i < GetElements().Count; i++) {
                // Passing i > 0 as appendSpace means the first element never gets a leading space.
                GetElements()[i].AppendTo(sb, i > 0, appendNewLine, valueConvertFlags);
                // Separators go only between elements, so three elements get two, each taken from
                // the default culture's list separator.
                if (i < GetElements().Count - 1)
                    sb.Append(LocalizedKeyRegistry.DefaultCulture.TextInfo.ListSeparator);
            }
        }
        sb.Append('}');
    }

    public override object GetRawValue(EvaluationContext2 valueConvertFlags)
    {
        if (GetElements() == null)
            return null;

        object[] result = new object[GetElements().Count];
        for (int i = 0; i < GetElements().Count; i++)
            result[i] = GetElements()[i].GetRawValue(valueConvertFlags);

        return result;
    }

    public override CompiledNode AsEnumerable(EvaluationContext2 valueConvertFlags)
    {
        return new ObjectMatrix((object[])GetRawValue(valueConvertFlags));
    }

    public override DataValue Resolve(EvaluationContext2 valueConvertFlags)
    {
        return this;
    }

    public override IEnumerable<DataValue> GetChildren()
    {
        return GetElements();
    }

    bool ElementsEqual(ArrayValue2 other)
    {
        // ReadOnlyCollection does not override Equals, so this is true only when both are the same
        // collection instance or both are null; separately built arrays with equal elements
        // compare unequal.
        return object.Equals(GetElements(), other.GetElements());
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;
        if (this == obj)
            return true;

        ArrayValue2 other = obj as ArrayValue2;
        return other != null && ElementsEqual(other);
    }

    public override int GetHashCode()
    {
        if (GetElements() == null)
            return 0;

        HashCombiner hashCode = new HashCombiner();
        // Element hashes are combined in order, so reordering the elements changes the hash.
        foreach (DataValue item in GetElements())
            hashCode.Add(item.GetHashCode());

        return hashCode.ToHashCode();
    }
}
