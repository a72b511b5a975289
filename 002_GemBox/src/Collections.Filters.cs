/// <summary>
/// Base for sample processors built on one Jbig2SegmentReader: the constructor keeps the reader and
/// the Huffman, MMR and arithmetic readers it hands out, subclasses implement ProcessSamples, and a
/// current BlockState can be read and replaced.
/// </summary>
internal abstract class GeneratorBase
{
    protected BlockState currentBlock;

    protected PartitionReader alphaReader;

    protected SegmentReader colorReader;

    protected ModeReader modeReader;

    protected Jbig2SegmentReader source;

    public abstract void ProcessSamples();

    public GeneratorBase(Jbig2SegmentReader data)
    {
        source = data;
        alphaReader = source.GetHuffmanReader();
        colorReader = source.GetMmrReader();
        modeReader = source.GetArithmeticReader();
    }

    protected short ReadSignedByte()
    {
        short val;
        // When bit 7 of the value read is set, the upper byte is filled with ones, so 0x00F0
        // becomes -16; otherwise the value is returned unchanged.
        if (((val = source.ReadShort()) & 0x80) != 0)
        {
            val = (short)(val | 0xFF00);
        }

        return val;
    }

    public BlockState GetCurrentBlock()
    {
        return currentBlock;
    }

    public void SetCurrentBlock(BlockState value)
    {
        currentBlock = value;
    }
}
