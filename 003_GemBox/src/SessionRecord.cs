/*
 * A ChartAxisBase subclass that only holds assembly-visible fields, with a constructor that sets
 * none of them.
 */
#nullable disable

internal sealed class SessionRecord : ChartAxisBase
{
	public SessionRecord()
	{
	}

	internal LabelSource Owner;

	internal string Label;

	internal TextStyle3 Source;

	internal Brush3 Target;

	internal double Weight;

	internal TextAlignment Handler;

	internal VerticalAlignment4 Mode;
}
