/// <summary>
/// Abstract document node that holds a mode, restricted by SetMode to a fixed set of five strings,
/// plus an unchecked label, and routes every visitor and matcher call to the overloads for this
/// type; the overrides are sealed, so subclasses cannot change that dispatch.
/// </summary>
internal abstract class ChoiceSetting : Node
{
	private static string[] allowedModes;

	private string mode;

	private string label;

	protected ChoiceSetting()
	{
	}

	static ChoiceSetting()
	{
		allowedModes = new string[5]
		{
			string.Empty,
			StringResources.axeq(1436167110),
			StringResources.axeq(1436167130),
			StringResources.axeq(1436167150),
			StringResources.axeq(1436167165)
		};
	}

	private static bool IsAllowedMode(string value)
	{
		// The comparison is exact and case-sensitive, and null matches no entry.
		return System.Array.IndexOf(allowedModes, value) >= 0;
	}

	public string GetMode()
	{
		return mode;
	}

	public void SetMode(string value)
	{
		if (IsAllowedMode(value))
		{
			mode = value;
			return;
		}
		// Invalid input leaves the current mode unchanged.
		throw new System.ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringResources.axeq(1436167052), value));
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public sealed override IVisitor.VisitResult Accept(IVisitor visitor)
	{
		return visitor.tcn(this);
	}

	public sealed override void __n955d6a06e642b866a829004c(IVisitor visitor, Writer writer)
	{
		visitor.szz(writer, this);
	}

	public sealed override double AcceptMeasure(IVisitor visitor)
	{
		return visitor.tcz(this);
	}

	public sealed override bool AcceptFilter(IMatcher matcher)
	{
		return matcher.mbw(this);
	}
}
