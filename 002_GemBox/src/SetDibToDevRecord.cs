/// <summary>
/// Represents a WMF META_SETDIBTODEV record, which its attribute marks as variable in size. It
/// holds a ColorUsageMode, destination and source coordinates, a width, a height, a starting scan
/// line, a scan count and a device-independent bitmap. The Get and Set methods only store these
/// values, and Write and AppendDescription emit them after the base record's own data.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_SETDIBTODEV, SizeIsVariable = true)]
internal sealed class SetDibToDevRecord : WmfRecord2
{
	private ColorUsageMode bitmapInfo;

	private ushort destY;

	private ushort destX;

	private ushort srcY;

	private ushort srcX;

	private ushort height;

	private ushort width;

	private ushort startScan;

	private ushort scanCount;

	private DeviceIndependentBitmap bits;

	public ColorUsageMode GetBitmapInfo()
	{
		return bitmapInfo;
	}

	public void SetBitmapInfo(ColorUsageMode value)
	{
		bitmapInfo = value;
	}

	public ushort GetDestY()
	{
		return destY;
	}

	public void SetDestY(ushort value)
	{
		destY = value;
	}

	public ushort GetDestX()
	{
		return destX;
	}

	public void SetDestX(ushort value)
	{
		destX = value;
	}

	public ushort GetSrcY()
	{
		return srcY;
	}

	public void SetSrcY(ushort value)
	{
		srcY = value;
	}

	public ushort GetSrcX()
	{
		return srcX;
	}

	public void SetSrcX(ushort value)
	{
		srcX = value;
	}

	public ushort GetHeight()
	{
		return height;
	}

	public void SetHeight(ushort value)
	{
		height = value;
	}

	public ushort GetWidth()
	{
		return width;
	}

	public void SetWidth(ushort value)
	{
		width = value;
	}

	public ushort GetStartScan()
	{
		return startScan;
	}

	public void SetStartScan(ushort value)
	{
		startScan = value;
	}

	public ushort GetScanCount()
	{
		return scanCount;
	}

	public void SetScanCount(ushort value)
	{
		scanCount = value;
	}

	public DeviceIndependentBitmap GetBits()
	{
		return bits;
	}

	public void SetBits(DeviceIndependentBitmap value)
	{
		bits = value;
	}

	/// <summary>
	/// The field order is fixed: color usage, destination Y then X, source Y then X, height, width,
	/// start scan and scan count, each as a 16-bit value, with the bitmap last. A reader must
	/// consume the fields in this same order, and the record's length depends on the bitmap.
	/// </summary>
	public override void Write(System.IO.BinaryWriter writer)
	{
		base.Write(writer);
		// The enum is narrowed to ushort, so only its low 16 bits are written.
		writer.Write((ushort)GetBitmapInfo());
		writer.Write(GetDestY());
		writer.Write(GetDestX());
		writer.Write(GetSrcY());
		writer.Write(GetSrcX());
		writer.Write(GetHeight());
		writer.Write(GetWidth());
		writer.Write(GetStartScan());
		writer.Write(GetScanCount());
		BinaryWriterExtensions.WriteItem(writer, GetBits());
	}

	protected override void AppendDescription(System.Text.StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(ResourceStrings.ResolveString(1898316017) + GetBitmapInfo());
		builder.AppendLine(ResourceStrings.ResolveString(1898316997) + GetDestY());
		builder.AppendLine(ResourceStrings.ResolveString(1898317047) + GetDestX());
		builder.AppendLine(ResourceStrings.ResolveString(1898317025) + GetSrcY());
		builder.AppendLine(ResourceStrings.ResolveString(1898317078) + GetSrcX());
		builder.AppendLine(ResourceStrings.ResolveString(1898319335) + GetHeight());
		builder.AppendLine(ResourceStrings.ResolveString(1898316310) + GetWidth());
		builder.AppendLine(ResourceStrings.ResolveString(1898317067) + GetStartScan());
		builder.AppendLine(ResourceStrings.ResolveString(1898317113) + GetScanCount());
		// The labels follow the same order as Write, and after the last label the bitmap appends
		// its own description to the same builder.
		builder.AppendLine(ResourceStrings.ResolveString(1898317103));
		GetBits().__n0f55301bbe3cf945ca8b84d0(builder);
	}
}
