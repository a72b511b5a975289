/*
 * Stores a color as a valid-RGB bit, a seven-bit color type, an index byte, a signed 16-bit tint
 * and shade value, and an RGBA block, read and written in that order. The Red, Green, Blue and
 * Alpha properties delegate to Rgba.
 */
using GemBox.Spreadsheet.Xlsb.Interfaces;

namespace GemBox.Spreadsheet.Xlsb.Structures
{
	internal class XFPropColor : Structure, IColor
	{
		public XFPropColor(BReader reader)
		{
			this.ValidRgb = reader.ReadBit();
			this.ColorType = reader.ReadBits(7);
			this.Index = reader.ReadByte();
			this.TintAndShade = reader.ReadInt16();
			this.Rgba = new LongRGBA(reader);
		}

		public XFPropColor() { }

		public bool ValidRgb { get; set; }

		public int ColorType { get; set; }

		public byte Index { get; set; }

		public short TintAndShade { get; set; }

		public byte Red
		{
			get => this.Rgba.Red;
			// The setter creates Rgba on first use, so a color made with the empty constructor
			// accepts channel writes; the getters need Rgba already set.
			set => (this.Rgba ??= new()).Red = value;
		}

		public byte Green
		{
			get => this.Rgba.Green;
			set => (this.Rgba ??= new()).Green = value;
		}

		public byte Blue
		{
			get => this.Rgba.Blue;
			set => (this.Rgba ??= new()).Blue = value;
		}

		public byte Alpha
		{
			get => this.Rgba.Alpha;
			set => (this.Rgba ??= new()).Alpha = value;
		}

		public LongRGBA Rgba { get; set; }

		/// <summary>
		/// When Rgba is null, a fresh default LongRGBA is written in its place without being stored
		/// on the property.
		/// </summary>
		public override void Serialize(BWriter writer)
		{
			writer.WriteBit(this.ValidRgb);
			writer.WriteBits(this.ColorType, 7);
			writer.Write(this.Index);
			writer.Write(this.TintAndShade);

			(this.Rgba ?? new()).Serialize(writer);
		}
	}
}
