/// <summary>
/// Mutable set of integer layout values with an optional Widths array. ToString joins resource
/// labels with axnw, axnv, axnx and each field. When Widths is set, it also appends every width,
/// each after a separator string, between an opening and a closing string.
/// </summary>
internal sealed class LayoutMetrics2 : GeometryBase
{
	public int Start;
	public int End;
	public int LineGap;
	public int Extra;
	public int Stride;
	public bool IsFixed;
	public int Offset;
	public int Count;
	public int Total;
	public int[] Widths;

	public LayoutMetrics2()
	{
	}

	public override string ToString()
	{
		string text = ResourceStrings.GetString(-1865193862) + axnw
			+ ResourceStrings.GetString(-1865220891) + axnv
			+ ResourceStrings.GetString(-1865193903) + axnx
			+ ResourceStrings.GetString(-1865193913) + Stride
			+ ResourceStrings.GetString(-1865193806) + Total
			+ ResourceStrings.GetString(-1865193821) + Offset
			+ ResourceStrings.GetString(-1865193832) + IsFixed
			+ ResourceStrings.GetString(-1865193732) + Start
			+ ResourceStrings.GetString(-1865193745) + End
			+ ResourceStrings.GetString(-1865193774) + LineGap
			+ ResourceStrings.GetString(-1865193785) + Extra
			+ ResourceStrings.GetString(-1865193780) + Count;

		if (Widths != null)
		{
			text += ResourceStrings.GetString(-1865194180);
			foreach (int width in Widths)
				text += ResourceStrings.GetString(-1865220374) + width;

			text += ResourceStrings.GetString(-1865194205);
		}

		return text;
	}
}
