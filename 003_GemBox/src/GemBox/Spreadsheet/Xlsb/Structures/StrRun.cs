namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region StrRun

	/// <summary>
	/// Facilitates the specification of rich-text runs in a string.
	/// </summary>
	internal class StrRun : Structure
	{
		#region Properties

		/// <summary>
		/// Gets or sets the index of the character where this run starts.
		/// </summary>
		public ushort CharacterIndex { get; set; }

		/// <summary>
		/// Gets or sets the font to use for this run, which is the index of a BrtFont record (section 2.4.373) in the collection of such records in the rtypFntStrmCollection (section 2.1.7.50.4) collection.
		/// </summary>
		public ushort FontIndex { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Run start index and font index, both 16 bits, in the same order for read and write.
		/// </summary>
		public StrRun(BReader reader)
		{
			this.CharacterIndex = reader.ReadUInt16();
			this.FontIndex = reader.ReadUInt16();
		}

		public StrRun()
		{
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.CharacterIndex);
			writer.Write(this.FontIndex);
		}

		#endregion
	}

	#endregion
}
