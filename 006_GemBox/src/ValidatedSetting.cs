/*
 * Keeps one string that may only take values from a fixed list, plus a second string that is
 * stored unchecked. Evaluation, output, measuring and filtering are passed on to visitor
 * callbacks, which receive this instance.
 */
using System;
using System.Globalization;

internal abstract partial class ValidatedSetting : ConfigBase
{
    public string ValidatedValue()
    {
        return this.aqjo;
    }

    public void SetValidatedValue(string value)
    {
        // The match is exact and case-sensitive. The empty string is in the list, so it passes,
        // while null matches no entry and throws.
        if (IsAllowed(value))
        {
            this.aqjo = value;
            return;
        }
        // The field keeps its previous value when the new one is rejected.
        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringTable.umu(1801847344), value));
    }

    public string RawValue()
    {
        return this.aqjp;
    }

    public void SetRawValue(string value)
    {
        // Unlike SetValidatedValue, any string, including null, is accepted here.
        this.aqjp = value;
    }

    public sealed override ValueVisitor.VisitResult Evaluate(ValueVisitor visitor)
    {
        return visitor.anhh(this);
    }

    public sealed override void Emit(ValueVisitor visitor, ValueWriter writer)
    {
        visitor.anhf(writer, this);
    }

    public sealed override double Measure(ValueVisitor visitor)
    {
        return visitor.anhi(this);
    }

    public sealed override bool Matches(FilterVisitor filter)
    {
        return filter.qpb(this);
    }

    static ValidatedSetting()
    {
        // The first entry, string.Empty, is what lets an empty value pass IsAllowed.
        aqjn = new string[]
        {
            string.Empty,
            StringTable.umu(1801847546),
            StringTable.umu(1801847310),
            StringTable.umu(1801847314),
            StringTable.umu(1801847331)
        };
    }

    private static bool IsAllowed(string value)
    {
        return Array.IndexOf<string>(aqjn, value) >= 0;
    }

    protected ValidatedSetting()
    {
    }
}
