/*
 * Reads a region's header fields from the segment reader and builds the BlockDecoder that
 * Generator returns; Generator gives null until Initialize has run. Initialize must be called
 * first. It consumes width, height, gridX and gridY as four-short groups, then one short for
 * randomSource's position and two shorts for flags, logging each value when debugging is enabled.
 */
using System;

internal sealed class RandomDataGenerator : GeneratorBase
{
    private int height;
    private int width;
    private int gridY;
    private int gridX;
    private int flags;
    private FlagState randomSource = new();
    private BlockDecoder? decoder;

    public RandomDataGenerator(Jbig2SegmentReader reader) : base(reader)
    {
    }

    public FlagState GetRandomSource() => randomSource;
    public BlockDecoder Generator() => decoder!;
    public int Height() => height;

    public override void Initialize()
    {
        if (Jbig2SegmentReader.DebugEnabled) Console.WriteLine(ResourceStrings.ResolveString(1898386332));

        var temp = new short[4];
        // Each group gets a fresh four-element array, and the read order fixes the header layout:
        // width before height, gridX before gridY.
        lkw.ReadShorts(temp);
        width = IndexMath.nfm(temp);
        temp = new short[4];
        lkw.ReadShorts(temp);
        height = IndexMath.nfm(temp);
        if (Jbig2SegmentReader.DebugEnabled) Console.WriteLine(ResourceStrings.ResolveString(1898386344) + width.ToString() + ResourceStrings.ResolveString(1898420862) + height.ToString());

        temp = new short[4];
        lkw.ReadShorts(temp);
        gridX = IndexMath.nfm(temp);
        temp = new short[4];
        lkw.ReadShorts(temp);
        gridY = IndexMath.nfm(temp);
        if (Jbig2SegmentReader.DebugEnabled) Console.WriteLine(ResourceStrings.ResolveString(1898386389) + gridX.ToString() + ResourceStrings.ResolveString(1898420862) + gridY.ToString());

        var value2 = lkw.ReadShort();
        randomSource.SetPosition(value2);
        if (Jbig2SegmentReader.DebugEnabled) Console.WriteLine(ResourceStrings.ResolveString(1898386369) + value2.ToString());

        temp = new short[2];
        lkw.ReadShorts(temp);
        flags = IndexMath.nfn(temp);
        if (Jbig2SegmentReader.DebugEnabled) Console.WriteLine(ResourceStrings.ResolveString(1898386400) + flags.ToString());

        var arg0 = randomSource.IndexOf(FlagState.FirstFlagKey);
        // A height of -1 takes the low fifteen bits of flags instead, so flags 0x8010 gives a
        // decoder height of 16. The stored height field stays -1.
        var arg1 = height == -1 ? (flags & 0x7FFF) : height;
        decoder = new BlockDecoder(width, arg1, lku, lkt, lkv);
        decoder.aetd(arg0);
    }
}
