/*
 * Sixteen bits of style flags: built-in, hidden and custom, then 13 bits that are discarded on
 * read and written as zeros.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region StyleFlags

	internal class StyleFlags : Structure
	{
		#region Properties

		public bool BuiltIn { get; set; }

		public bool Hidden { get; set; }

		public bool Custom { get; set; }

		#endregion

		#region Constructors

		public StyleFlags(BReader reader)
		{
			this.BuiltIn = reader.ReadBit();
			this.Hidden = reader.ReadBit();
			this.Custom = reader.ReadBit();
			reader.ReadBits(13);
		}

		public StyleFlags()
		{
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.WriteBit(this.BuiltIn);
			writer.WriteBit(this.Hidden);
			writer.WriteBit(this.Custom);
			writer.WriteEmptyBits(13);
		}

		#endregion
	}

	#endregion
}
