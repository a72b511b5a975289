/// <summary>
/// A SampleEntry whose ComputeLength is always 1, with Create2 as a factory that exposes the
/// constructor through the base type. ToString prints the three points and three widths in a fixed
/// layout.
/// </summary>
internal sealed class ShapeFactory : SampleEntry
{
	protected internal ShapeFactory(DescriptorBox first, DescriptorBox second, DescriptorBox third, Descriptor2 firstDescriptor, Descriptor2 secondDescriptor, Descriptor2 thirdDescriptor) : base(first, second, third, firstDescriptor, secondDescriptor, thirdDescriptor)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int ComputeLength()
	{
		return 1;
	}

	public static SampleEntry Create2(DescriptorBox first, DescriptorBox second, DescriptorBox third, Descriptor2 firstDescriptor, Descriptor2 secondDescriptor, Descriptor2 thirdDescriptor)
	{
		return new ShapeFactory(first, second, third, firstDescriptor, secondDescriptor, thirdDescriptor);
	}

	public override string ToString()
	{
		// The layout is a header line, then a label line followed by each point in first, second,
		// third order, then a prefixed line for each width in the same order, and finally a
		// closing ']'.
		System.Text.StringBuilder builder = new System.Text.StringBuilder(string.Concat(StringResources.GetString(1104310301), SampleEntry.lineSeparator));
		builder.Append(StringResources.GetString(1104310316)).Append(SampleEntry.lineSeparator).Append(this.points[SampleEntry.firstIndex]).Append(SampleEntry.lineSeparator);
		builder.Append(StringResources.GetString(1104310316)).Append(SampleEntry.lineSeparator).Append(this.points[SampleEntry.secondIndex]).Append(SampleEntry.lineSeparator);
		builder.Append(StringResources.GetString(1104310316)).Append(SampleEntry.lineSeparator).Append(this.points[SampleEntry.thirdIndex]).Append(SampleEntry.lineSeparator);
		builder.Append(StringResources.GetString(1104310364)).Append(this.widths[SampleEntry.firstIndex]).Append(SampleEntry.lineSeparator);
		builder.Append(StringResources.GetString(1104310364)).Append(this.widths[SampleEntry.secondIndex]).Append(SampleEntry.lineSeparator);
		builder.Append(StringResources.GetString(1104310364)).Append(this.widths[SampleEntry.thirdIndex]).Append(SampleEntry.lineSeparator);
		return builder.Append(']').ToString();
	}
}
