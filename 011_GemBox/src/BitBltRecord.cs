/*
 * Holds the fields of a WMF META_BITBLT record (raster operation, source size and origin,
 * destination origin and an optional bitmap) behind get/set pairs and writes them in a fixed
 * order. Serialization first passes a size that depends on whether a bitmap is set, then writes
 * the base part, then the fields. When no bitmap is set, a zero short takes its place in the
 * layout. AppendDescription builds a readable text dump of the same values.
 */
using System.IO;
using System.Text;
using External.Wmf;

[WmfRecord(Type = WmfRecordType.META_BITBLT, SizeIsVariable = true)]
internal sealed class BitBltRecord : WmfRecordBase
{
	/// <summary>
	/// Written to the stream as a uint and exposed through GetDeviceContext and SetDeviceContext.
	/// </summary>
	private RasterOperation2 rasterOperation;

	private short sourceHeight;

	private short sourceWidth;

	private short sourceY;

	private short sourceX;

	private short destY;

	private short destX;

	/// <summary>
	/// Optional: null changes both the computed size and the serialized layout.
	/// </summary>
	private ImageRecord bitmap;

	public BitBltRecord()
	{
	}

	public RasterOperation2 GetDeviceContext()
	{
		return rasterOperation;
	}

	public void SetDeviceContext(RasterOperation2 value)
	{
		rasterOperation = value;
	}

	public short GetSourceHeight()
	{
		return sourceHeight;
	}

	public void SetSourceHeight(short value)
	{
		sourceHeight = value;
	}

	public short GetSourceWidth()
	{
		return sourceWidth;
	}

	public void SetSourceWidth(short value)
	{
		sourceWidth = value;
	}

	public short GetSourceY()
	{
		return sourceY;
	}

	public void SetSourceY(short value)
	{
		sourceY = value;
	}

	public short GetSourceX()
	{
		return sourceX;
	}

	public void SetSourceX(short value)
	{
		sourceX = value;
	}

	public short GetDestY()
	{
		return destY;
	}

	public void SetDestY(short value)
	{
		destY = value;
	}

	public short GetDestX()
	{
		return destX;
	}

	public void SetDestX(short value)
	{
		destX = value;
	}

	public ImageRecord GetBitmap()
	{
		return bitmap;
	}

	public void SetBitmap(ImageRecord value)
	{
		bitmap = value;
	}

	public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
	{
		// The size is computed before anything is written: 24 plus the bitmap's own size, or 24
		// plus 2 when there is no bitmap, matching the zero short written below. For example, a
		// record with no bitmap gives 26.
		kkw((uint)(24 + ((GetBitmap() == null) ? 2 : GetBitmap().GetSize())));
		base.__n4566adbcecd4dc6d93a4fb75(writer);
		writer.Write((uint)(int)GetDeviceContext());
		writer.Write(GetSourceHeight());
		writer.Write(GetSourceWidth());
		// The zero short is written only when there is no bitmap, and it sits between the source
		// size and the source origin.
		if (GetBitmap() == null)
		{
			writer.Write((short)0);
		}
		writer.Write(GetSourceY());
		writer.Write(GetSourceX());
		writer.Write(GetDestY());
		writer.Write(GetDestX());
		if (GetBitmap() != null)
		{
			GetBitmap().__n4566adbcecd4dc6d93a4fb75(writer);
		}
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine("Raster Operation: " + GetDeviceContext().ToString());
		builder.AppendLine("Destination X: " + GetSourceHeight());
		builder.AppendLine("Destination Y: " + GetSourceWidth());
		builder.AppendLine("Width of Source: " + GetSourceY());
		builder.AppendLine("Height of Source: " + GetSourceX());
		builder.AppendLine("Source X: " + GetDestY());
		builder.AppendLine("Source Y: " + GetDestX());
		if (GetBitmap() != null)
		{
			builder.AppendLine("Bitmap:");
			GetBitmap().AppendDetails(builder);
		}
		else
		{
			builder.AppendLine("No Bitmap defined.");
		}
	}
}
