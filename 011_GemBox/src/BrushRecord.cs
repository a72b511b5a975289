/*
 * Models a WMF create-brush-indirect record holding brush style, colour and hatch, which default
 * to solid black with a horizontal hatch. It reads and writes the record body, prints its fields
 * as text, and reports its colour to a record visitor. Size 7 counts 16-bit words: a 3-word
 * header, 1 word for style, 2 for colour and 1 for hatch.
 */
using System.IO;
using System.Text;
[External.Wmf.WmfRecord(Type = WmfRecordType.META_CREATEBRUSHINDIRECT, Size = 7u)]
internal sealed class BrushRecord : WmfRecordBase {

	private fvs style;

	private BackgroundType color;

	private dmy hatch;

	public BrushRecord() {
		SetColor(NamedColors.Black);
		SetStyle(fvs.BS_SOLID);
		SetHatch(dmy.HS_HORIZONTAL);
	}

	public fvs GetStyle() {
		return style;
	}

	public void SetStyle(fvs value) {
		style = value;
		return;
	}

	public BackgroundType GetColor() {
		return color;
	}

	public void SetColor(BackgroundType value) {
		color = value;
		return;
	}

	public dmy GetHatch() {
		return hatch;
	}

	public void SetHatch(dmy value) {
		hatch = value;
		return;
	}

	public override void __n3feeae33f01038b13b820d0b(BinaryReader reader) {
		SetStyle((fvs)reader.ReadUInt16());
		// The colour takes four bytes; only the first three are kept, and alpha is always set to
		// 255.
		byte[] components = reader.ReadBytes(4);
		SetColor(new BackgroundType(byte.MaxValue, components[0], components[1], components[2]));
		SetHatch((dmy)reader.ReadUInt16());
	}

	public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer) {
		base.__n4566adbcecd4dc6d93a4fb75(writer);
		writer.Write((ushort)GetStyle());
		byte alpha, red, green, blue;
		GetColor().zli(out alpha, out red, out green, out blue);
		writer.Write(red);
		writer.Write(green);
		writer.Write(blue);
		// Alpha is not written; a zero byte fills the fourth colour byte.
		writer.Write((byte)0);
		writer.Write((ushort)GetHatch());
	}

	protected override void __n05a3c5f34523ed1a9ae3d8cc(StringBuilder builder) {
		base.__n05a3c5f34523ed1a9ae3d8cc(builder);
		builder.AppendLine(StringTable.bvwc(-1060895911) + GetStyle().ToString());
		builder.AppendLine(StringTable.bvwc(-1060895580) + GetColor().ToString());
		builder.AppendLine(StringTable.bvwc(-1060895563) + GetHatch().ToString());
	}

	public override void __n5280d3b05feb6cca5b6aeea8(RecordVisitor visitor) {
		BackgroundType brushColor;
		// A null-style brush reports BackgroundType.zkv instead of its stored colour.
		if (GetStyle() == fvs.BS_NULL) {
			brushColor = BackgroundType.zkv;
		}
		else {
			brushColor = GetColor();
		}
		BackgroundType value = brushColor;
		visitor.bndt<BackgroundType>(value);
	}
}
