/*
 * Binary record, id 564, holding eight sheet settings. The reading constructor and ProcessRecord
 * handle the fields in the same order and widths: one bit, seven bits, a byte, a short and four
 * bytes. Changing either side alone shifts every later field. Default is a shared instance with
 * every field at zero or false. AppendDebugText writes one labelled line per field in the same
 * order.
 */
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class SheetSettingsRecord2 : RecordBase4, cwq
{
	private bool showGridlines;

	/// <summary>
	/// Read from seven bits, so a value that came from a reader lies between 0 and 127.
	/// </summary>
	private int scale;

	private byte kind;

	/// <summary>
	/// The only 16-bit field; Kind, Level, Style, Mode and Role are single bytes.
	/// </summary>
	private short index;

	private byte level;

	private byte style;

	private byte mode;

	private byte role;

	public SheetSettingsRecord2(BinaryRecordReader reader)
	{
		SetShowGridlines(reader.bmzs());
		SetScale(reader.bmzt(7));
		SetKind(reader.bmzc());
		SetIndex(reader.bmzf());
		SetLevel(reader.bmzc());
		SetStyle(reader.bmzc());
		SetMode(reader.bmzc());
		SetRole(reader.bmzc());
	}

	public SheetSettingsRecord2()
	{
	}

	/// <summary>
	/// A single shared instance: setters called on it affect every user of Default.
	/// </summary>
	public static readonly SheetSettingsRecord2 Default = new SheetSettingsRecord2();

	/// <summary>
	/// The id identifies this record type when records are read back.
	/// </summary>
	[SpecialName]
	public override int GetRecordId()
	{
		return 564;
	}

	[SpecialName]
	public bool ShowGridlines()
	{
		return showGridlines;
	}

	[SpecialName]
	public void SetShowGridlines(bool value)
	{
		showGridlines = value;
	}

	[SpecialName]
	public int Scale()
	{
		return scale;
	}

	[SpecialName]
	public void SetScale(int value)
	{
		scale = value;
	}

	[SpecialName]
	public byte Kind()
	{
		return kind;
	}

	[SpecialName]
	public void SetKind(byte value)
	{
		kind = value;
	}

	[SpecialName]
	public short Index()
	{
		return index;
	}

	[SpecialName]
	public void SetIndex(short value)
	{
		index = value;
	}

	[SpecialName]
	public byte Level()
	{
		return level;
	}

	[SpecialName]
	public void SetLevel(byte value)
	{
		level = value;
	}

	[SpecialName]
	public byte Style()
	{
		return style;
	}

	[SpecialName]
	public void SetStyle(byte value)
	{
		style = value;
	}

	[SpecialName]
	public byte Mode()
	{
		return mode;
	}

	[SpecialName]
	public void SetMode(byte value)
	{
		mode = value;
	}

	[SpecialName]
	public byte Role()
	{
		return role;
	}

	[SpecialName]
	public void SetRole(byte value)
	{
		role = value;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.WriteBit(ShowGridlines());
		// Scale is written with seven bits, matching the seven bits read in the constructor.
		writer.WriteBits(Scale(), 7);
		writer.Write(Kind());
		writer.Write(Index());
		writer.Write(Level());
		writer.Write(Style());
		writer.Write(Mode());
		writer.Write(Role());
	}

	/// <summary>
	/// The field order here matches the binary layout, so the debug text lists fields in stream
	/// order.
	/// </summary>
	protected override void AppendDebugText(StringBuilder format)
	{
		format.AppendLine(StringTable.GetLabel(-535154590) + ShowGridlines().ToString());
		format.AppendLine(StringTable.GetLabel(-535153771) + Scale().ToString());
		format.AppendLine(StringTable.GetLabel(-535153735) + Kind().ToString());
		format.AppendLine(StringTable.GetLabel(-535153751) + Index().ToString());
		format.AppendLine(StringTable.GetLabel(-535153712) + Level().ToString());
		format.AppendLine(StringTable.GetLabel(-535153714) + Style().ToString());
		format.AppendLine(StringTable.GetLabel(-535153666) + Mode().ToString());
		format.AppendLine(StringTable.GetLabel(-535153683) + Role().ToString());
	}
}
