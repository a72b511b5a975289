/*
 * Checks the stream with Guard.NotNull, then hands a new lag built from the configuration,
 * together with the stream and token, to StreamExtensions2.Read.
 */
using System.IO;
using System.Threading;

internal sealed class AsyncStreamLoader : ldl, lfk
{
	public AsyncStreamLoader()
	{
	}

	public kpj __n5b33f785f9c6d1a8fedb1b65(Configuration configuration, Stream stream, CancellationToken cancellationToken)
	{
		Guard.NotNull(stream, StringTable.GetLabel(-535606754));
		return StreamExtensions2.Read(new lag(configuration), configuration, stream, cancellationToken);
	}
}
