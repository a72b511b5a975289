/*
 * Record whose remaining body is read as raw bytes.
 */
using System.IO;

internal sealed class RawBytesRecord : WmfRecord2
{
	private byte[] bytes;

	public byte[] GetBytes()
	{
		return bytes;
	}

	public void SetBytes(byte[] value)
	{
		bytes = value;
	}

	public override void ReadFrom(BinaryReader r)
	{
		// Record length minus six; six or less reads nothing.
		int num = (int)GetByteLength() - 6;
		if (num > 0)
		{
			SetBytes(r.ReadBytes(num));
		}
	}
}
