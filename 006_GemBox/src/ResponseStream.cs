/*
 * Wraps a WebResponse's body stream and closes the response itself on dispose.
 */
using System.Net;
using System.Diagnostics;

internal sealed class ResponseStream : DelegatingStream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private WebResponse response;

    public ResponseStream(WebResponse response)
        : base(response.GetResponseStream(), false)
    {
        this.response = response;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        if (disposing && response != null)
        {
            response.Close();
        }

        // Cleared even when not disposing, so a second Dispose does not close the response again.
        response = null;
    }
}
