/*
 * Keeps a flag that SetEnabled sets and IsReady reads. WriteAsync rejects a null stream, then
 * hands a WebPReader built over the settings and this object to DocumentLoader.bgjf and returns
 * its decoded image.
 */
using System.IO;
using System.Threading;

internal sealed class AsyncStreamWriter : DocumentBase, IReadOnlyFlag, IAsyncWriter
{
	private bool isReady;

	public AsyncStreamWriter()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsReady()
	{
		return isReady;
	}

	public void SetEnabled(bool enabled)
	{
		isReady = enabled;
	}

	public DecodedImage WriteAsync(ExecutionSettings settings, Stream stream, CancellationToken cancellationToken)
	{
		Guard.NotNull<Stream>(stream, ResourceStrings.GetString(-1865257817));
		return DocumentLoader.bgjf(new WebPReader(settings, this), settings, stream, cancellationToken);
	}
}
