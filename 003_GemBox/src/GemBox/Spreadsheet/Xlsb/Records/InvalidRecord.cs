/*
 * Holds a record type and a byte array passed in by the caller, and writes the bytes back
 * unchanged as the record content.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class InvalidRecord : Record
	{
		private readonly int type;
		private readonly byte[] data;

		public InvalidRecord(int type, byte[] data)
		{
			this.type = type;
			this.data = data;
		}

		protected override void ContentToString(System.Text.StringBuilder sb)
		{
			sb.AppendLine(" type = " + type);
		}

		public override int TypeId => type;

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(data);
		}
	}
}
