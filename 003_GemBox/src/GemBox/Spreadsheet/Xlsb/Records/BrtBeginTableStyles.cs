/*
 * Holds an unsigned 32-bit count followed by two wide strings, the default table style and the
 * default pivot table style, read and written in this order.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginTableStyles : Record
	{
		public const int Type = 0x01FC;

		public override int TypeId => Type;

		public BrtBeginTableStyles(BReader reader)
		{
			this.Count = reader.ReadUInt32(); //cts
			this.DefaultTableStyle = reader.ReadWideString();
			this.DefaultPivotTableStyle = reader.ReadWideString();
		}

		public BrtBeginTableStyles() { }

		/// <summary>
		/// The count is stored independently of the two strings; nothing here checks it against any
		/// other data.
		/// </summary>
		public uint Count { get; set; }

		public string DefaultTableStyle { get; set; }

		public string DefaultPivotTableStyle { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.Count);
			writer.WriteWideString(this.DefaultTableStyle);
			writer.WriteWideString(this.DefaultPivotTableStyle);
		}
	}
}
