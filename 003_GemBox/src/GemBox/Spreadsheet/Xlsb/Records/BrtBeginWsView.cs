/*
 * Round-trips a worksheet view record and can dump it as text. The constructor reads eleven flag
 * bits and five padding bits, three signed 32-bit integers, a gridline color byte, three reserved
 * bytes, four unsigned 16-bit zooms and a workbook view index. SerializeContent writes the
 * identical sequence, with zeros for the reserved bytes. ContentToString prints every field on its
 * own line.
 */
using System.Text;

namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginWsView : Record
	{
		public const int Type = 0x0089;

		public override int TypeId => Type;

		public BrtBeginWsView(BReader reader)
		{
			// Each ReadBit takes the next bit, so the flags are identified only by position; this
			// order must match the WriteBit sequence in SerializeContent exactly.
			this.WindowProtection = reader.ReadBit();
			this.DisplayFormula = reader.ReadBit();
			this.DisplayGridlines = reader.ReadBit();
			this.DisplayHeadings = reader.ReadBit();
			this.DisplayZeros = reader.ReadBit();
			this.RightToLeft = reader.ReadBit();
			this.Selected = reader.ReadBit();
			this.DisplayRuler = reader.ReadBit();
			this.DisplayGuts = reader.ReadBit();
			this.DefaultHdr = reader.ReadBit();
			this.WhitespaceHidden = reader.ReadBit();
			// Five padding bits bring the eleven flags to sixteen bits, so ViewType begins right
			// after two full bytes.
			reader.ReadBits(5);
			this.ViewType = reader.ReadInt32();
			this.FirstRow = reader.ReadInt32();
			this.FirstColumn = reader.ReadInt32();
			this.GridlineColor = reader.ReadByte();
			// The reserved byte and 16-bit value are read only to move past them; their contents
			// are dropped, and SerializeContent writes zeros in their place.
			reader.ReadByte(); //reserved
			reader.ReadInt16(); //reserved
			// The four zoom values are unsigned 16-bit integers, so each holds 0 to 65535.
			this.Zoom = reader.ReadUInt16();
			this.ZoomNormal = reader.ReadUInt16();
			this.ZoomPageBreakPreview = reader.ReadUInt16();
			this.ZoomLayout = reader.ReadUInt16();
			this.WorkbookView = reader.ReadInt32(); //iwbvw
		}

		public BrtBeginWsView() { }

		public bool WindowProtection { get; set; }

		public bool DisplayFormula { get; set; }

		public bool DisplayGridlines { get; set; }

		public bool DisplayHeadings { get; set; }

		public bool DisplayZeros { get; set; }

		public bool RightToLeft { get; set; }

		public bool Selected { get; set; }

		public bool DisplayRuler { get; set; }

		public bool DisplayGuts { get; set; }

		public bool DefaultHdr { get; set; }

		public bool WhitespaceHidden { get; set; }

		public int ViewType { get; set; }

		public int FirstRow { get; set; }

		public int FirstColumn { get; set; }

		public byte GridlineColor { get; set; }

		public ushort Zoom { get; set; }

		public ushort ZoomNormal { get; set; }

		public ushort ZoomPageBreakPreview { get; set; }

		public ushort ZoomLayout { get; set; }

		public int WorkbookView { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.WriteBit(this.WindowProtection);
			writer.WriteBit(this.DisplayFormula);
			writer.WriteBit(this.DisplayGridlines);
			writer.WriteBit(this.DisplayHeadings);
			writer.WriteBit(this.DisplayZeros);
			writer.WriteBit(this.RightToLeft);
			writer.WriteBit(this.Selected);
			writer.WriteBit(this.DisplayRuler);
			writer.WriteBit(this.DisplayGuts);
			writer.WriteBit(this.DefaultHdr);
			writer.WriteBit(this.WhitespaceHidden);
			writer.WriteEmptyBits(5);
			writer.Write(this.ViewType);
			writer.Write(this.FirstRow);
			writer.Write(this.FirstColumn);
			writer.Write(this.GridlineColor);
			// The casts select the byte and short overloads, so exactly one and then two zero
			// bytes are written, matching the three reserved bytes the constructor skipped.
			writer.Write((byte)0); //reserved
			writer.Write((short)0); //reserved
			writer.Write(this.Zoom);
			writer.Write(this.ZoomNormal);
			writer.Write(this.ZoomPageBreakPreview);
			writer.Write(this.ZoomLayout);
			writer.Write(this.WorkbookView);
		}

		/// <summary>
		/// Each line is a leading space, the field name and its value; booleans print through
		/// ToString, for example " DisplayZeros = True".
		/// </summary>
		protected override void ContentToString(StringBuilder sb)
		{
			sb.AppendLine(" WindowProtection = " + this.WindowProtection);
			sb.AppendLine(" DisplayFormula = " + this.DisplayFormula);
			sb.AppendLine(" DisplayGridlines = " + this.DisplayGridlines);
			sb.AppendLine(" DisplayHeadings = " + this.DisplayHeadings);
			sb.AppendLine(" DisplayZeros = " + this.DisplayZeros);
			sb.AppendLine(" RightToLeft = " + this.RightToLeft);
			sb.AppendLine(" Selected = " + this.Selected);
			sb.AppendLine(" DisplayRuler = " + this.DisplayRuler);
			sb.AppendLine(" DisplayGuts = " + this.DisplayGuts);
			sb.AppendLine(" DefaultHdr = " + this.DefaultHdr);
			sb.AppendLine(" WhitespaceHidden = " + this.WhitespaceHidden);
			sb.AppendLine(" ViewType = " + this.ViewType);
			sb.AppendLine(" FirstRow = " + this.FirstRow);
			sb.AppendLine(" FirstColumn = " + this.FirstColumn);
			sb.AppendLine(" GridlineColor = " + this.GridlineColor);
			sb.AppendLine(" Zoom = " + this.Zoom);
			sb.AppendLine(" ZoomNormal = " + this.ZoomNormal);
			sb.AppendLine(" ZoomPageBreakPreview = " + this.ZoomPageBreakPreview);
			sb.AppendLine(" ZoomLayout = " + this.ZoomLayout);
			sb.AppendLine(" WorkbookView = " + this.WorkbookView);
		}
	}
}
