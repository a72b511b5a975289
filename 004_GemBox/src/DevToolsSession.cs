using System;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Manages a Chrome DevTools Protocol session.
/// </summary>
internal sealed partial class DevToolsSession : IDisposable {
  /// <summary>
  /// Waits for a matching message, then sends the command that sets the document content of a frame.
  /// </summary>
  /// <param name="cancellationToken">The token used to cancel the operation.</param>
  /// <param name="commandId">The identifier of the command.</param>
  /// <param name="frameId">The identifier of the frame.</param>
  /// <param name="content">The HTML content to set.</param>
  private async Task SetContentAsync(CancellationToken cancellationToken, int commandId, string frameId, HtmlContent content) {
    gf.dl(ProtocolStrings.abb(-1670810801));
    // The command is built and sent only after this awaited call completes; ConfigureAwait(false)
    // resumes without the captured synchronization context.
    await gg.abz(DelegateCache.hk.ho, cancellationToken, 3000, true, 50, null).ConfigureAwait(false);
    CdpCommand<SetDocumentContentParams> command = new CdpCommand<SetDocumentContentParams>();
    command.Id = commandId;
    command.Method = ProtocolStrings.abb(-1670810766);
    command.Params = new SetDocumentContentParams {
      FrameId = frameId,
      Html = content.GetContent()
    };
    await gg.aby(command, cancellationToken).ConfigureAwait(false);
  }
}
