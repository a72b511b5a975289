/*
 * Holds two byte blocks, header and body, each stored as a length followed by that many bytes. The
 * reading constructor takes them in that order, and WriteTo writes them back the same way.
 */
using System;

internal sealed class LengthPrefixedBlobs : RecordBase5
{
	#region Fields

	private Byte[] header;
	private Byte[] body;

	#endregion

	#region Constructors

	public LengthPrefixedBlobs(BinaryRecordReader reader)
	{
		UInt32 headerLength = reader.bmzj();
		this.SetHeader(reader.bmzd((Int32) headerLength));

		UInt32 bodyLength = reader.bmzj();
		this.SetBody(reader.bmzd((Int32) bodyLength));
	}

	public LengthPrefixedBlobs() { }

	#endregion

	public Byte[] GetHeader() => this.header;

	public void SetHeader(Byte[] value) => this.header = value;

	public Byte[] GetBody() => this.body;

	public void SetBody(Byte[] value) => this.body = value;

	#region Methods

	/// <summary>
	/// Both arrays must be set before writing, because the parameterless constructor leaves them
	/// null.
	/// </summary>
	public override void WriteTo(BinaryBitWriter writer)
	{
		writer.Write(this.GetHeader().Length);
		writer.Write(this.GetHeader());

		writer.Write(this.GetBody().Length);
		writer.Write(this.GetBody());
	}

	#endregion
}
