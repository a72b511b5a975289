/// <summary>
/// Reads an immutable set of eight 16-bit glyph positioning values, where the ValueFormat bit flags
/// say which ones are present in the stream. Present values are read in a fixed order: x and y
/// placement, x and y advance, then the four device fields. Absent values are zero and consume no
/// input. For example, a format with only XPlacement and XAdvance reads two values: the first
/// becomes xPlacement, the second xAdvance, and the other six stay 0.
/// </summary>
internal readonly struct GlyphValueRecord
{
	private readonly short xPlacement;
	private readonly short yPlacement;
	private readonly short xAdvance;
	private readonly short yAdvance;
	private readonly short xPlacementDevice;
	private readonly short yPlacementDevice;
	private readonly short xAdvanceDevice;
	private readonly short yAdvanceDevice;

	public GlyphValueRecord(ByteReader reader, ValueFormat format)
	{
		xPlacement = (format & ValueFormat.XPlacement) != 0 ? reader.ReadEnum() : (short)0;
		yPlacement = (format & ValueFormat.YPlacement) != 0 ? reader.ReadEnum() : (short)0;
		xAdvance = (format & ValueFormat.XAdvance) != 0 ? reader.ReadEnum() : (short)0;
		yAdvance = (format & ValueFormat.YAdvance) != 0 ? reader.ReadEnum() : (short)0;
		xPlacementDevice = (format & ValueFormat.XPlacementDevice) != 0 ? reader.ReadEnum() : (short)0;
		yPlacementDevice = (format & ValueFormat.YPlacementDevice) != 0 ? reader.ReadEnum() : (short)0;
		xAdvanceDevice = (format & ValueFormat.XAdvanceDevice) != 0 ? reader.ReadEnum() : (short)0;
		yAdvanceDevice = (format & ValueFormat.YAdvanceDevice) != 0 ? reader.ReadEnum() : (short)0;
	}

	public short GetXPlacement()
	{
		return xPlacement;
	}

	public short GetYPlacement()
	{
		return yPlacement;
	}

	public short GetXAdvance()
	{
		return xAdvance;
	}

	public short GetYAdvance()
	{
		return yAdvance;
	}

	public short GetXPlacementDevice()
	{
		return xPlacementDevice;
	}

	public short GetYPlacementDevice()
	{
		return yPlacementDevice;
	}

	public short GetXAdvanceDevice()
	{
		return xAdvanceDevice;
	}

	public short GetYAdvanceDevice()
	{
		return yAdvanceDevice;
	}
}
