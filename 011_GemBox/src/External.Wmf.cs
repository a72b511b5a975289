using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using External.Wmf;

// Class represents Wmf SETMAPMODE record.
[WmfRecord(Type = WmfRecordType.META_SETMAPMODE, Size = 4)]
internal sealed class SetMapModeRecord : WmfRecordBase
{
	private MapMode mapMode;

	// Initializes a new instance
	public SetMapModeRecord() : base()
	{
		// Starts in anisotropic mode; reading a record from a stream replaces it.
		SetMapMode(MapMode.MM_ANISOTROPIC);
	}

	public MapMode GetMapMode() => mapMode;

	public void SetMapMode(MapMode value) => mapMode = value;

	// Reads from the stream.
	public override void __n3feeae33f01038b13b820d0b(BinaryReader r)
	{
		// Reads one 16-bit word and casts it unchecked, so values outside the enum are kept as raw
		// numbers.
		SetMapMode((MapMode)r.ReadUInt16());
	}

	// Writes to the stream.
	public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter w)
	{
		// The base part is written first and the mode word follows it.
		base.__n4566adbcecd4dc6d93a4fb75(w);
		w.Write((UInt16)GetMapMode());
	}

	// Appends the WMF_SETMAPMODE record description.
	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendFormat("  Mode: {0} ({1})", (UInt16)GetMapMode(), GetMapMode().ToString()).AppendLine();
	}
}
