/// <summary>
/// Marks a labelled destination: GetDestinationKind always reports IgnorableDestination, and
/// ToString formats the label and ordinal with invariant culture, using an empty string when the
/// ordinal is null.
/// </summary>
internal sealed class LabeledDestination : ValueDescriptor
{
    public LabeledDestination(RtfDestination destination, string label, int? ordinal)
        : base(destination, label, ordinal)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override RtfTokenKind GetDestinationKind()
    {
        return RtfTokenKind.IgnorableDestination;
    }

    public override string ToString()
    {
        return string.Format((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864906851), Label(), Ordinal().HasValue ? Ordinal().Value.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) : string.Empty);
    }
}
