/*
 * Reads an unsigned 16-bit external reference type followed by two wide strings, kept as String1
 * and String2, and SerializeContent writes all three back in that order. Swapping the two string
 * reads or writes would silently exchange their values on round-trip.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginSupBook : Record
	{
		public const int Type = 0x0168;

		public override int TypeId => Type;

		public ushort ExternalReferenceType { get; set; }

		public string String1 { get; set; }

		public string String2 { get; set; }

		public BrtBeginSupBook(BReader reader)
		{
			this.ExternalReferenceType = reader.ReadUInt16();
			this.String1 = reader.ReadWideString();
			this.String2 = reader.ReadWideString();
		}

		public BrtBeginSupBook() { }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.ExternalReferenceType);
			writer.WriteWideString(this.String1);
			writer.WriteWideString(this.String2);
		}
	}
}
