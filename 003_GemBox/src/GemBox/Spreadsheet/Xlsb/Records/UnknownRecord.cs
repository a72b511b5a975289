/*
 * Keeps a record whose type has no dedicated class: it stores the type, reads the rest of the
 * content as bytes, and writes those bytes back unchanged.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class UnknownRecord : Record
	{
		private readonly int type;
		private readonly byte[] data;

		public UnknownRecord(int type, BReader reader)
		{
			this.type = type;
			data = reader.ReadRecordRemainder();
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
