/*
 * Loads page metrics from an input stream, taking a cancellation token, and reports its source
 * header.
 */
using System.Threading;

internal interface IAsyncLoader
{
    Header GetSource();
    IPageMetrics Load(InputStream stream, CancellationToken cancellationToken);
}
