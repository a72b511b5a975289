/*
 * A compact area reference of 8 bytes: two 16-bit rows, first then last, then two 16-bit column
 * references that carry relative-reference flags. There is no parameterless constructor, so
 * instances come from a reader and both column fields are always set.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region RgceAreaSmall

	internal class RgceAreaSmall : Structure
	{
		#region Properties

		public ushort RowFirst { get; set; }

		public ushort RowLast { get; set; }

		public ColRelShort ColumnFirst { get; set; }

		public ColRelShort ColumnLast { get; set; }

		#endregion

		#region Constructors

		public RgceAreaSmall(BReader reader)
		{
			this.RowFirst = reader.ReadUInt16();
			this.RowLast = reader.ReadUInt16();
			this.ColumnFirst = new ColRelShort(reader);
			this.ColumnLast = new ColRelShort(reader);
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.RowFirst);
			writer.Write(this.RowLast);
			this.ColumnFirst.Serialize(writer);
			this.ColumnLast.Serialize(writer);
		}

		#endregion
	}

	#endregion
}
