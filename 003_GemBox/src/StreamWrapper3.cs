/*
 * Base type that keeps one stream, given at construction, for subclasses to read through
 * GetStream.
 */
using System.IO;

internal abstract class StreamWrapper3
{
	private readonly Stream stream;

	internal StreamWrapper3(Stream input)
	{
		stream = input;
	}

	protected Stream GetStream()
	{
		return stream;
	}
}
