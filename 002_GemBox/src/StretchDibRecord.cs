[External.Wmf.WmfRecord(Type = WmfRecordType.META_STRETCHDIB, SizeIsVariable = true)]
internal sealed class StretchDibRecord:WmfRecord2
{
	#region Private fields

	private RasterOperation2 rasterOperation;
	private ColorUsageMode colorUsage;
	private short sourceHeight;
	private short sourceWidth;
	private short sourceY;
	private short sourceX;
	private short destinationHeight;
	private short destinationWidth;
	private short destinationY;
	private short destinationX;
	private DeviceIndependentBitmap bitmap;


	#endregion


	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="StretchDibRecord"/> class.
	/// </summary>
	public StretchDibRecord()
	{
	}

	#endregion


	#region Public methods

	/// <summary>
	/// Gets or sets the <see cref="RasterOperation2"/>.
	/// </summary>
	public RasterOperation2 RasterOperation() {return this.rasterOperation;}
	/// <inheritdoc cref="RasterOperation()"/>
	public void RasterOperation(RasterOperation2 value) {this.rasterOperation = value;}
	/// <summary>
	/// Gets or sets the <see cref="ColorUsageMode"/>.
	/// </summary>
	public ColorUsageMode ColorUsage() {return this.colorUsage;}
	/// <inheritdoc cref="ColorUsage()"/>
	public void ColorUsage(ColorUsageMode value) {this.colorUsage = value;}

	/// <summary>
	/// Gets or sets the source height.
	/// </summary>
	public short SourceHeight2() {return this.sourceHeight;}
	/// <inheritdoc cref="SourceHeight2()"/>
	public void SourceHeight2(short value) {this.sourceHeight = value;}

	/// <summary>
	/// Gets or sets the source width.
	/// </summary>
	public short SourceWidth() {return this.sourceWidth;}
	/// <inheritdoc cref="SourceWidth()"/>
	public void SourceWidth(short value) {this.sourceWidth = value;}

	/// <summary>
	/// Gets or sets the source Y-coordinate.
	/// </summary>
	public short SourceY() {return this.sourceY;}
	/// <inheritdoc cref="SourceY()"/>
	public void SourceY(short value) {this.sourceY = value;}

	/// <summary>
	/// Gets or sets the source X-coordinate.
	/// </summary>
	public short SourceX() {return this.sourceX;}
	/// <inheritdoc cref="SourceX()"/>
	public void SourceX(short value) {this.sourceX = value;}

	/// <summary>
	/// Gets or sets the destination height.
	/// </summary>
	public short DestinationHeight() {return this.destinationHeight;}
	/// <inheritdoc cref="DestinationHeight()"/>
	public void DestinationHeight(short value) {this.destinationHeight = value;}

	/// <summary>
	/// Gets or sets the destination width.
	/// </summary>
	public short DestinationWidth() {return this.destinationWidth;}
	/// <inheritdoc cref="DestinationWidth()"/>
	public void DestinationWidth(short value) {this.destinationWidth = value;}

	/// <summary>
	/// Gets or sets the destination Y-coordinate.
	/// </summary>
	public short DestinationY() {return this.destinationY;}
	/// <inheritdoc cref="DestinationY()"/>
	public void DestinationY(short value) {this.destinationY = value;}

	/// <summary>
	/// Gets or sets the destination X-coordinate.
	/// </summary>
	public short DestinationX() {return this.destinationX;}
	/// <inheritdoc cref="DestinationX()"/>
	public void DestinationX(short value) {this.destinationX = value;}

	/// <summary>
	/// Gets or sets the <see cref="DeviceIndependentBitmap"/>.
	/// </summary>
	public DeviceIndependentBitmap Bitmap2() {return this.bitmap;}
	/// <inheritdoc cref="Bitmap2()"/>
	public void Bitmap2(DeviceIndependentBitmap value) {this.bitmap = value;}


	// Overrides.

	public override void Write(System.IO.BinaryWriter bw)
	{
		// The fixed part is 28 bytes: a 4-byte raster operation, a 2-byte color usage and eight
		// 2-byte coordinates, followed by the bitmap if there is one.
		this.SetByteLength((uint)(28 + (this.Bitmap2() == null ? 0 : this.Bitmap2().GetByteLength())));
		// The length must be set before the base header is written, because the header carries it.
		base.Write(bw);

		bw.Write((uint)(int)this.RasterOperation());
		bw.Write((ushort)(int)this.ColorUsage());
		// Fields are written in order: source height, width, Y, X, then destination height, width,
		// Y, X. The reader expects this order.
		bw.Write(this.SourceHeight2());
		bw.Write(this.SourceWidth());
		bw.Write(this.SourceY());
		bw.Write(this.SourceX());
		bw.Write(this.DestinationHeight());
		bw.Write(this.DestinationWidth());
		bw.Write(this.DestinationY());
		bw.Write(this.DestinationX());
		BinaryWriterExtensions.WriteItem(bw, this.Bitmap2());
	}

	protected override void AppendDescription(System.Text.StringBuilder sb)
	{
		base.AppendDescription(sb);
		sb.AppendLine(ResourceStrings.ResolveString(1898319317) + this.RasterOperation().ToString());
		sb.AppendLine(ResourceStrings.ResolveString(1898316017) + this.ColorUsage().ToString());
		sb.AppendLine(ResourceStrings.ResolveString(1898316060) + this.SourceHeight2().ToString());
		sb.AppendLine(ResourceStrings.ResolveString(1898316046) + this.SourceWidth().ToString());
		sb.AppendLine(ResourceStrings.ResolveString(1898319357) + this.SourceY().ToString());
		sb.AppendLine(ResourceStrings.ResolveString(1898319346) + this.SourceX().ToString());
		sb.AppendLine(ResourceStrings.ResolveString(1898316095) + this.DestinationHeight().ToString());
		sb.AppendLine(ResourceStrings.ResolveString(1898316074) + this.DestinationWidth().ToString());
		sb.AppendLine(ResourceStrings.ResolveString(1898316292) + this.DestinationY().ToString());
		sb.AppendLine(ResourceStrings.ResolveString(1898316346) + this.DestinationX().ToString());
		// The bitmap line is always written, even when there is no bitmap to describe.
		sb.AppendLine(ResourceStrings.ResolveString(1898317103));
		this.Bitmap2()?.AppendDescription(sb);
	}

	#endregion
}
