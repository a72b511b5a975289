using System.IO;
using System.Threading;

/// <summary>
/// Reads content from a stream within a render context.
/// </summary>
internal sealed class StreamProcessor : HandlerBase, IContentSource
{
	public StreamProcessor()
	{
	}

	#region public methods

	/// <summary>
	/// Reads content from a specified stream using the given render context.
	/// </summary>
	public Extent ProcessStreamAsync(RenderContext context, Stream stream, CancellationToken cancellationToken)
	{
		// The stream is checked before anything is read, so a null stream fails here instead of
		// inside the reader.
		Guard.NotNull<Stream>(stream, StringResources.GetString(1104342625));

		// The context is passed twice: once wrapped in a ContextAdapter and once as is.
		return ReadStreamExtensions.ReadFrom(new ContextAdapter(context), context, stream, cancellationToken);
	}

	#endregion
}
