/*
 * Represents an RTF control word token with an optional integer parameter. ToString formats the
 * label and the parameter with the invariant culture, and uses an empty string when there is no
 * parameter.
 */
using System.Globalization;

internal sealed class ControlWordItem : ValueDescriptor
{
	public ControlWordItem(RtfDestination destination, string name, int? parameter) : base(destination, name, parameter)
	{
	}

	public override RtfTokenKind Kind()
	{
		return RtfTokenKind.ControlWord;
	}

	public override string ToString()
	{
		var parameter = Ordinal();
		return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864903823), Label(),
			parameter.HasValue ? parameter.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
	}
}
