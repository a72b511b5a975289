/*
 * Wraps a byte array. The IFontSource overload gets a reader and an entry from bxpi, returns null
 * when bxpi reports false, and otherwise reads entry.bovy() bytes and then disposes the reader.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ByteBlob: IBinaryLoadable
{
	private readonly Byte[] data;

	public ByteBlob(Byte[] content)
	{
		// The array is kept by reference, so GetData hands back this same instance.
		this.data = content;
	}

	public Byte[] GetData()
	{
		return data;
	}

	public static ByteBlob FromStream(IFontSource buffer)
	{
		if (!buffer.bxpi(ResourceStrings.GetString(-1865269534), out BigEndianReader stream, out hgc entry))
			return null;

		using (stream)
			return ByteBlob.FromStream(stream, entry.bovy());
	}

	public static ByteBlob FromStream(BigEndianReader stream, UInt32 length)
	{
		return new ByteBlob(stream.ReadBytes((Int32)length));
	}
}
