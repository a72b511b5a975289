/*
 * A MemoryStream whose Dispose override does nothing, so disposing or closing it leaves the stream
 * open and usable.
 */
#define CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
using System.IO;

internal sealed class NonDisposingMemoryStream : MemoryStream
{
	[SuppressMessage("Microsoft.Usage", "CA2215:Dispose methods should call base class dispose", Justification = "Purpose of this class is to avoid disposing of the underlying memory stream.")]
	protected override void Dispose(bool disposing)
	{
	}
}
