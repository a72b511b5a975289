/*
 * Creates an ImageStreamHolder from a stream and options, and exposes its stored bat inner stream.
 */
using System.Diagnostics;
using System.IO;

internal sealed partial class ImageStreamHolder : dou
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected bat innerStream;

	public static ImageStreamHolder Create(Stream stream, dou.dov options)
	{
		return new ImageStreamHolder(stream, options);
	}

	public bat GetInnerStream()
	{
		return innerStream;
	}
}
