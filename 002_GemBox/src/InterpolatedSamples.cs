/// <summary>
/// Fills the inherited Values with count samples spread evenly over the table's entries, each
/// converted by ToUnitFraction, and blends the two neighbouring entries linearly when a sample
/// falls between them. The step is (EntryCount − 1) / (count − 1): with 4 entries and 3 samples it
/// is 1.5, so sample 1 sits at 1.5 and takes the midpoint of entries 1 and 2.
/// </summary>
internal sealed class InterpolatedSamples : SampleBuffer
{
	public InterpolatedSamples(GlyphIndexTable table, System.Int32 count)
		: base(table, count)
	{
		System.Int32 index, lower;
		System.Double position;
		System.Int32 upper;
		System.Double floor, lowerValue;
		var step = (System.Double)(table.EntryCount - 1) / (count - 1);
		for (index = 0; index < count; index++)
		{
			position = index * step;
			floor = System.Math.Floor(position);
			lower = (System.Int32)floor;
			upper = (System.Int32)System.Math.Ceiling(position);
			if (lower == upper)
			{
				Values[index] = (System.Single)GlyphIndexTable.ToUnitFraction(table.GetEntry(lower));
			}
			else
			{
				lowerValue = GlyphIndexTable.ToUnitFraction(table.GetEntry(lower));
				var upperValue = GlyphIndexTable.ToUnitFraction(table.GetEntry(upper));
				Values[index] = (System.Single)(lowerValue + (upperValue - lowerValue) * (position - floor));
			}
		}
	}

	public override System.String ToString()
	{
		return new System.Text.StringBuilder(ResourceStrings.ResolveString(1898395742)).Append(ResourceStrings.ResolveString(1898395874) + Values.Length).Append(']').ToString();
	}
}
