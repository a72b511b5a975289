using System;

namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region ParsedFormula

	/// <summary>
	/// Formula bytes kept as raw arrays, each preceded by a 32-bit byte count.
	/// </summary>
	class ParsedFormula : Structure
	{
		#region Properties

		/// <summary>
		/// Byte array of ptgs (section 2.5.98.20) that specifies a parsed formula in reverse-polish notation.
		/// </summary>
		public byte[] Rgce { get; set; }
		/// <summary>
		/// Byte array of ptgs that MUST be ignored.
		/// </summary>
		public byte[] RgcExtra { get; set; }
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ParsedFormula"/> class by reading bytes from a binary reader.
		/// </summary>
		public ParsedFormula(BReader reader)
		{
			uint cb = reader.ReadUInt32();
			// The checked cast throws when the count exceeds int.MaxValue instead of turning
			// negative.
			this.Rgce = reader.ReadBytes(checked((int)cb));

			uint cbExtra = reader.ReadUInt32();
			this.RgcExtra = reader.ReadBytes(checked((int)cbExtra));
		}



		/// <summary>
		/// Initializes a new instance of the <see cref="ParsedFormula"/> class.
		/// </summary>
		public ParsedFormula()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Both arrays must be non-null; lengths are written as 32-bit ints to match the reader.
		/// </summary>
		public override void Serialize(BWriter writer)
		{
			writer.Write(this.Rgce.Length);
			writer.Write(this.Rgce);
			writer.Write(this.RgcExtra.Length);
			writer.Write(this.RgcExtra);
		}

		#endregion
	}

	#endregion
}
