namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region LongRGBA

	/// <summary>
	/// Four bytes in the fixed order red, green, blue, alpha, used by both read and write.
	/// </summary>
	internal class LongRGBA : Structure
	{
		#region Properties

		/// <summary>
		/// The Red (R) component value of this LongRGBA.
		/// </summary>
		public byte Red { get; set; }
		/// <summary>
		/// The Green (G) component value of this LongRGBA.
		/// </summary>
		public byte Green { get; set; }
		/// <summary>
		/// The Blue (B) component value of this LongRGBA.
		/// </summary>
		public byte Blue { get; set; }
		/// <summary>
		/// The Alpha (A) component value of this LongRGBA.
		/// </summary>
		public byte Alpha { get; set; }

		#endregion

		#region Constructors

		public LongRGBA(BReader reader)
		{
			this.Red = reader.ReadByte();
			this.Green = reader.ReadByte();
			this.Blue = reader.ReadByte();
			this.Alpha = reader.ReadByte();
		}

		public LongRGBA()
		{
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.Red);
			writer.Write(this.Green);
			writer.Write(this.Blue);
			writer.Write(this.Alpha);
		}

		#endregion
	}

	#endregion
}
