/*
 * A compact cell reference of 4 bytes: a 16-bit row followed by a 16-bit column reference that
 * holds the relative-reference flags.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region RgceLocSmall

	internal class RgceLocSmall : Structure
	{
		#region Properties

		public ushort Row { get; set; }

		public ColRelShort Column { get; set; }

		#endregion

		#region Constructors

		public RgceLocSmall(BReader reader)
		{
			this.Row = reader.ReadUInt16();
			this.Column = new ColRelShort(reader);
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.Row);
			this.Column.Serialize(writer);
		}

		#endregion
	}
	#endregion
}
