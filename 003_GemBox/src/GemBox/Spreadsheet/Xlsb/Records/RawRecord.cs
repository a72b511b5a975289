/*
 * Base for records kept as the unread remainder of their content, written back byte for byte.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal abstract class RawRecord : Record
	{
		private readonly byte[] data;

		public RawRecord(BReader reader)
		{
			data = reader.ReadRecordRemainder();
		}

		protected sealed override void SerializeContent(BWriter writer)
		{
			writer.Write(data);
		}
	}
}
