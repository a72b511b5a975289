/*
 * Reads a stream one byte ahead: the constructor fetches the first byte, and each CanRelease call
 * moves the start index on by one, reads the next byte and reports whether one was available.
 */
using System;
using System.IO;

internal sealed class LookaheadByteReader : DisposableResource
{
    #region state

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposeUnderlyingStream;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Stream sourceStream;

    #endregion

    #region construction

    public LookaheadByteReader(Stream stream, bool keepOpen)
    {
        ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865043527));
        // An empty stream fails here, because ReadByte returns -1 at once and the constructor
        // throws.
        this.SetEndIndex(stream.ReadByte());

        if (this.GetEndIndex() < 0)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865043539), ResourceStrings.GetString(-1865058523));
        }

        this.sourceStream = stream;
        this.disposeUnderlyingStream = !keepOpen;
    }

    #endregion

    #region methods

    protected override void ReleaseResources()
    {
        if (this.sourceStream != null)
        {
            // The stream is disposed only when keepOpen was false. The reference is cleared either
            // way, so a second release does nothing.
            if (this.disposeUnderlyingStream)
            {
                this.sourceStream.Dispose();
            }

            this.sourceStream = null;
        }
    }

    public override bool CanRelease()
    {
        if (this.GetEndIndex() >= 0)
        {
            var offset = this.GetStartIndex();

            this.SetStartIndex(offset + 1);
            this.SetEndIndex(this.sourceStream.ReadByte());

            return this.GetEndIndex() >= 0;
        }

        return false;
    }

    #endregion
}
