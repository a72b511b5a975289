/*
 * Round-trips a header and footer record: four option flags packed with twelve padding bits into
 * sixteen bits, then six wide strings. The constructor and SerializeContent walk the fields in
 * identical order, and nothing in the data tags them, so adding or moving a field in one place
 * needs the same change in the other.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginHeaderFooter : Record
	{
		public const int Type = 0x01DF;

		public override int TypeId => Type;

		public BrtBeginHeaderFooter(BReader reader)
		{
			this.DifferentOddEven = reader.ReadBit();
			this.DifferentFirst = reader.ReadBit();
			this.ScaleWithDoc = reader.ReadBit();
			this.AlignMargins = reader.ReadBit();
			// These twelve bits complete the sixteen-bit flag field after the four flags;
			// SerializeContent writes them back as empty bits.
			reader.ReadBits(12);
			// The six strings come in a fixed sequence of header then footer, first the plain
			// pair, then the Even pair, then the First pair.
			this.Header = reader.ReadWideString();
			this.Footer = reader.ReadWideString();
			this.HeaderEven = reader.ReadWideString();
			this.FooterEven = reader.ReadWideString();
			this.HeaderFirst = reader.ReadWideString();
			this.FooterFirst = reader.ReadWideString();
		}

		public BrtBeginHeaderFooter() { }

		public bool DifferentOddEven { get; set; }

		public bool DifferentFirst { get; set; }

		public bool ScaleWithDoc { get; set; }

		public bool AlignMargins { get; set; }

		public string Header { get; set; }

		public string Footer { get; set; }

		public string HeaderEven { get; set; }

		public string FooterEven { get; set; }

		public string HeaderFirst { get; set; }

		public string FooterFirst { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.WriteBit(this.DifferentOddEven);
			writer.WriteBit(this.DifferentFirst);
			writer.WriteBit(this.ScaleWithDoc);
			writer.WriteBit(this.AlignMargins);
			writer.WriteEmptyBits(12);
			writer.WriteWideString(this.Header);
			writer.WriteWideString(this.Footer);
			writer.WriteWideString(this.HeaderEven);
			writer.WriteWideString(this.FooterEven);
			writer.WriteWideString(this.HeaderFirst);
			writer.WriteWideString(this.FooterFirst);
		}
	}
}
