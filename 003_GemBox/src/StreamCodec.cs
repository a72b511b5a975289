/// <summary>
/// Abstract base that holds a level, set by its protected constructor, and a bufferSize field for
/// subclasses. Subclasses supply the size queries, the two byte-array processing methods, Reset and
/// SetParameters.
/// </summary>
internal abstract class StreamCodec
{
    protected internal int bufferSize;

    protected internal int compressionLevel;

    public abstract int GetMaxOutputSize() ;

    public abstract int GetDictionarySize() ;

    public abstract int __n064aeac9bb542ffa65a89248() ;

    public abstract int Process(byte[] data, int offset, bool isHighLow, bool isWidthHeight, bool isFlipped) ;

    public abstract int ProcessBlock(byte[] data, int offset, bool isHighLow, bool isWidthHeight, int escapementRotation) ;

    public abstract void Reset() ;

    public abstract void SetParameters(RenderCallback other) ;

    protected internal StreamCodec(int level)
    {
        compressionLevel = level;
    }
}
