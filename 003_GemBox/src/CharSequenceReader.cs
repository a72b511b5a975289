/// <summary>
/// Exposes the characters of a stream as a sequence read through a StreamReader. The constructor
/// primes it with the first Read result and rejects the stream when zdv then reports a negative
/// value. Each MoveNext advances the position through zdt and zdu, reads one more character, and
/// returns false once zdv is negative.
/// </summary>
internal sealed class CharSequenceReader : CharSequenceBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool leaveOpen;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IO.StreamReader reader;

    public CharSequenceReader(System.IO.Stream stream, System.Text.Encoding encoding, bool leaveOpen = false)
    {
        ArgumentGuard.ThrowIfNull(stream, StringTable.GetLabel(-535372105));
        this.reader = new System.IO.StreamReader(stream, encoding);
        this.leaveOpen = leaveOpen;
        this.zdw(this.reader.Read());
        if (this.zdv() < 0)
        {
            throw new System.ArgumentException(StringTable.GetLabel(-535372125), StringTable.GetLabel(-535372095));
        }
    }

    protected override void __nddda35425d93136445f748a1(bool disposing)
    {
        if (this.reader == null)
        {
            return;
        }
        // The stream is closed only on an explicit dispose when leaveOpen is false. The reader is
        // dropped in every case, so a second call returns early.
        if (!this.leaveOpen & disposing)
        {
            this.reader.Dispose();
        }
        this.reader = null;
    }

    protected override bool MoveNext()
    {
        if (this.zdv() < 0)
        {
            return false;
        }
        var position = this.zdt();
        this.zdu(position + 1);
        this.zdw(this.reader.Read());
        return this.zdv() >= 0;
    }
}
