/// <summary>
/// Abstract base for codecs that work through a byte buffer by block or by chunk; the constructor
/// stores its count argument in Mode, while State is not set here.
/// </summary>
internal abstract class Codec
{
    protected internal int State;
    protected internal int Mode;

    public abstract int GetMaxOutputSize();
    public abstract int GetMinInputSize();
    public abstract int GetBlockSize();
    public abstract int ProcessBlock(byte[] buffer, int offset, bool first, bool last, bool final);
    public abstract int ProcessChunk(byte[] buffer, int offset, bool first, bool last, int count);

    public abstract void Reset();
    public abstract void SetContext(OutlineBrush context);

    protected internal Codec(int whole_byte_count)
    {
        this.Mode = whole_byte_count;
    }
}
