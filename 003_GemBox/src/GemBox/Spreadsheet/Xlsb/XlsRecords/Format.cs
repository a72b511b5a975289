using GemBox.Spreadsheet.Xlsb.Structures;

namespace GemBox.Spreadsheet.Xlsb.XlsRecords
{
	#region Format

	/// <summary>
	/// Contains information about a built-in, pre-defined, or user-defined number format.
	/// </summary>
	internal class Format : Structure
	{
		#region Properties

		/// <summary>
		/// Number format identifier.
		/// </summary>
		public short Id { get; set; }

		/// <summary>
		/// Number format string.
		/// </summary>
		public XLUnicodeString Str { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Format"/> class by reading bytes from a binary reader.
		/// </summary>
		public Format(BReader reader)
		{
			// The identifier comes before the string, and Serialize keeps the same order.
			this.Id = reader.ReadInt16();
			// The string reads its own length prefix, so no size is passed here.
			this.Str = new XLUnicodeString(reader);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Format"/> class.
		/// </summary>
		public Format()
		{
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.Id);
			this.Str.Serialize(writer);
		}

		#endregion
	}

	#endregion
}
