/*
 * A stream over a WebResponse body that also closes the response when disposed, so callers only
 * need to dispose the stream.
 */
using System.Diagnostics;
using System.Net;

sealed class WebResponseStream : FilterStream
{
    public WebResponseStream(WebResponse response) : base(response.GetResponseStream(), false)
    {
        this.response = response;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private WebResponse response;

    protected override void Dispose(bool disposing)
    {
        // On the finalizer path (disposing false), the response is left untouched but the
        // reference is still cleared.
        base.Dispose(disposing);

        if (disposing && response != null)
            response.Close();

        response = null;
    }
}
