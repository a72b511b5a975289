/*
 * Reads and writes the binary cell format record with type 0x002F. The reading constructor and
 * SerializeContent handle the same fields in the same order: five 16-bit indexes, two single
 * bytes, then a packed block of bit fields. A change on one side needs the same change on the
 * other. ContentToString writes each field as one line of text.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtXF : Record
	{
		/// <summary>
		/// This record type number is returned by TypeId and written into the record header by
		/// Record.Serialize.
		/// </summary>
		public const int Type = 0x002F;

		public override int TypeId => Type;

		/// <summary>
		/// The bit fields after Indent total 32 bits: 22 named bits plus 10 unused ones. With the
		/// five ushorts and two bytes, that makes 16 bytes of content.
		/// </summary>
		public BrtXF(BReader reader)
		{
			Parent = reader.ReadUInt16();
			NumberFormat = reader.ReadUInt16();
			Font = reader.ReadUInt16();
			Fill = reader.ReadUInt16();
			Border = reader.ReadUInt16();
			Rotation = reader.ReadByte();
			Indent = reader.ReadByte();
			// HorizontalAlignment and VerticalAlignment take 3 bits each, so each holds 0 to 7;
			// ReadingOrder below takes 2 bits and holds 0 to 3.
			HorizontalAlignment = reader.ReadBits(3);
			VerticalAlignment = reader.ReadBits(3);
			Wrap = reader.ReadBit();
			JustifyLast = reader.ReadBit();
			ShrinkToFit = reader.ReadBit();
			MergeCell = reader.ReadBit();
			ReadingOrder = reader.ReadBits(2);
			Locked = reader.ReadBit();
			Hidden = reader.ReadBit();
			DropDownButton = reader.ReadBit();
			QuotePrefix = reader.ReadBit();
			ApplyNumber = reader.ReadBit();
			ApplyFont = reader.ReadBit();
			ApplyAlignment = reader.ReadBit();
			ApplyBorder = reader.ReadBit();
			ApplyFill = reader.ReadBit();
			ApplyProtection = reader.ReadBit();
			// These 10 trailing bits complete the 32-bit block and are discarded.
			reader.ReadBits(10);
		}

		/// <summary>
		/// This constructor builds a record in code. Every property starts at zero or false.
		/// </summary>
		public BrtXF()
		{
		}

		public ushort Parent { get; set; }

		public ushort NumberFormat { get; set; }

		public ushort Font { get; set; }

		public ushort Fill { get; set; }

		public ushort Border { get; set; }

		public byte Rotation { get; set; }

		public byte Indent { get; set; }

		public int HorizontalAlignment { get; set; }

		public int VerticalAlignment { get; set; }

		public bool Wrap { get; set; }

		public bool JustifyLast { get; set; }

		public bool ShrinkToFit { get; set; }

		public bool MergeCell { get; set; }

		public int ReadingOrder { get; set; }

		public bool Locked { get; set; }

		public bool Hidden { get; set; }

		public bool DropDownButton { get; set; }

		public bool QuotePrefix { get; set; }

		public bool ApplyNumber { get; set; }

		public bool ApplyFont { get; set; }

		public bool ApplyAlignment { get; set; }

		public bool ApplyBorder { get; set; }

		public bool ApplyFill { get; set; }

		public bool ApplyProtection { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(Parent);
			writer.Write(NumberFormat);
			writer.Write(Font);
			writer.Write(Fill);
			writer.Write(Border);
			writer.Write(Rotation);
			writer.Write(Indent);
			// These fields get only 3, 3 and 2 bits, so HorizontalAlignment and VerticalAlignment
			// must stay within 0 to 7, and ReadingOrder within 0 to 3.
			writer.WriteBits(HorizontalAlignment, 3);
			writer.WriteBits(VerticalAlignment, 3);
			writer.WriteBit(Wrap);
			writer.WriteBit(JustifyLast);
			writer.WriteBit(ShrinkToFit);
			writer.WriteBit(MergeCell);
			writer.WriteBits(ReadingOrder, 2);
			writer.WriteBit(Locked);
			writer.WriteBit(Hidden);
			writer.WriteBit(DropDownButton);
			writer.WriteBit(QuotePrefix);
			writer.WriteBit(ApplyNumber);
			writer.WriteBit(ApplyFont);
			writer.WriteBit(ApplyAlignment);
			writer.WriteBit(ApplyBorder);
			writer.WriteBit(ApplyFill);
			writer.WriteBit(ApplyProtection);
			// Zeros are written where 10 bits were skipped on reading, so any bits read from a
			// file in those positions come back as zero.
			writer.WriteBits(0, 10);
		}

		protected override void ContentToString(System.Text.StringBuilder sb)
		{
			sb.AppendLine(" Parent = " + Parent);
			sb.AppendLine(" NumberFormat = " + NumberFormat);
			sb.AppendLine(" Font = " + Font);
			sb.AppendLine(" Fill = " + Fill);
			sb.AppendLine(" Border = " + Border);
			sb.AppendLine(" Rotation = " + Rotation);
			sb.AppendLine(" Indent = " + Indent);
			sb.AppendLine(" HorizontalAlignment = " + HorizontalAlignment);
			sb.AppendLine(" VerticalAlignment = " + VerticalAlignment);
			sb.AppendLine(" Wrap = " + Wrap);
			sb.AppendLine(" JustifyLast = " + JustifyLast);
			sb.AppendLine(" ShrinkToFit = " + ShrinkToFit);
			sb.AppendLine(" MergeCell = " + MergeCell);
			sb.AppendLine(" ReadingOrder = " + ReadingOrder);
			sb.AppendLine(" Locked = " + Locked);
			sb.AppendLine(" Hidden = " + Hidden);
			sb.AppendLine(" DropDownButton = " + DropDownButton);
			sb.AppendLine(" QuotePrefix = " + QuotePrefix);
			sb.AppendLine(" ApplyNumber = " + ApplyNumber);
			sb.AppendLine(" ApplyFont = " + ApplyFont);
			sb.AppendLine(" ApplyAlignment = " + ApplyAlignment);
			sb.AppendLine(" ApplyBorder = " + ApplyBorder);
			sb.AppendLine(" ApplyFill = " + ApplyFill);
			sb.AppendLine(" ApplyProtection = " + ApplyProtection);
		}
	}
}
