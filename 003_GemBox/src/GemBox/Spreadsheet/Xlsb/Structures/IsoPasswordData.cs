namespace GemBox.Spreadsheet.Xlsb.Structures
{
	/// <summary>
	/// Password hash, salt and algorithm name, each with its own length prefix and written in read
	/// order.
	/// </summary>
	internal class IsoPasswordData : Structure
	{
		#region Properties

		/// <summary>
		/// Byte array containing the hashed password data.
		/// </summary>
		public byte[] RgbHash { get; set; }

		/// <summary>
		/// Byte array containing the salt for the password.
		/// </summary>
		public byte[] Salt { get; set; }

		/// <summary>
		/// Wide-character string containing the encryption algorithm.
		/// </summary>
		public string AlgorithmName { get; set; }

		#endregion

		#region Constructors

		public IsoPasswordData(BReader reader)
		{
			this.RgbHash = reader.ReadByteBuffer();
			this.Salt = reader.ReadByteBuffer();
			this.AlgorithmName = reader.ReadWideString();
		}

		public IsoPasswordData()
		{
		}
		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.WriteByteBuffer(this.RgbHash);
			writer.WriteByteBuffer(this.Salt);
			writer.WriteWideString(this.AlgorithmName);
		}

		#endregion
	}
}
