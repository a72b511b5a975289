namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region RangeProtectionTitleSDRel

	/// <summary>
	/// Protected range title followed by a length-prefixed security descriptor byte buffer.
	/// </summary>
	internal class RangeProtectionTitleSDRel : Structure
	{
		#region Properties

		/// <summary>
		/// Gets or sets title of the range protection.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Gets or sets byte array that specifies a SECURITYDESCRIPTOR structure ([MS-DTYP] section 2.4.6).
		/// </summary>
		public byte[] SecurityDescriptorBytes { get; set; }

		#endregion

		#region Constructors

		public RangeProtectionTitleSDRel(BReader reader)
		{
			this.Title = reader.ReadWideString();
			this.SecurityDescriptorBytes = reader.ReadByteBuffer();
		}

		public RangeProtectionTitleSDRel()
		{
			// Defaults to an empty buffer, so writing a new instance without a descriptor still
			// produces a length prefix.
			this.SecurityDescriptorBytes = new byte[0];
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.WriteWideString(this.Title);
			writer.WriteByteBuffer(this.SecurityDescriptorBytes);
		}

		#endregion
	}

	#endregion
}
