/*
 * Holds a stream, a header and an endian converter for subclasses. CloseStream closes the stream
 * only when it is set and ownsStream is true.
 */
using System.IO;

internal abstract class StreamOwnerBase
{
	protected bool ownsStream;
	protected Stream stream;
	protected StreamHeaderBase header;
	protected EndianConverter converter;

	internal abstract ulong GetObjectId();

	protected StreamOwnerBase()
	{
	}

	internal void SetOptions(bool value)
	{
		converter = new EndianConverter(value);
	}

	internal void SetContext(StreamHeaderBase value)
	{
		header = value;
	}

	public void CloseStream()
	{
		if (stream != null && ownsStream)
		{
			stream.Close();
		}
	}
}
