/*
 * Wraps the body stream of a web response and closes the response itself once the stream is
 * disposed.
 */
using System.Diagnostics;
using System.Net;

internal sealed class ResponseStream : SourceStreamBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private WebResponse response;

	public ResponseStream(WebResponse wr)
		: base(wr.GetResponseStream(), leaveOpen: false)
	{
		response = wr;
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		if (disposing && response != null)
		{
			response.Close();
		}
		// Clearing the field makes a repeated Dispose skip Close.
		response = null;
	}
}
