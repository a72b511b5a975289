/*
 * Sets a frame's document HTML over the session's connection. It logs, waits for a matching event
 * message, then sends one command carrying the caller's id, the frame id and the source's HTML.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

#nullable disable annotations

internal sealed partial class CdpPageSession : IDisposable
{
    internal async Task SetContentAsync(CancellationToken cancellationToken, int commandId, string frameId, HtmlStringSource source)
    {
        logger.Log(StringTable.lt(-805876185));
        await connection.WaitForMessageAsync((CdpEnvelope envelope) => envelope.Method == StringTable.lt(-805875930), cancellationToken, 3000, true, 50, null).ConfigureAwait(false);
        // The send is awaited after the wait finishes, so this command never goes out before the
        // awaited message.
        await connection.SendAsync<CdpCommand<SetDocumentContentParams>>(new CdpCommand<SetDocumentContentParams>
        {
            Id = commandId,
            Method = StringTable.lt(-805876198),
            Params = new SetDocumentContentParams
            {
                FrameId = frameId,
                Html = source.GetHtml()
            }
        }, cancellationToken).ConfigureAwait(false);
    }
}
