/*
 * A base for a table that links blocks into chains: subclasses supply NextValue, and
 * ReadChainChecked follows it from a start block until a terminating value or a length cap. Byte
 * reads and the stream itself are delegated to the RenderOptions given at construction.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Represents a file allocation table.
/// </summary>
internal abstract class StreamChainBase
{
    protected CompoundFileHeader header;
    protected RenderOptions options;
    protected int wordCount;

    protected abstract uint NextValue(uint blockNumber);
    internal abstract long GetOffset(long blockNumber, long offset);
    internal abstract ushort ReadStart();

    internal StreamChainBase(CompoundFileHeader wordDocument, RenderOptions table)
    {
        this.header = wordDocument;
        this.options = table;
        // One quarter of GetMaxCodes(), e.g. 512 gives 128.
        this.wordCount = this.header.GetMaxCodes() / 4;
    }

    internal Stream GetStream()
    {
        return this.options.GetStream();
    }

    internal List<uint> ReadChain(uint startSector, ulong ccpText, string fileName)
    {
        return this.ReadChainChecked(startSector, ccpText, fileName, false);
    }

    internal List<uint> ReadChainChecked(uint startSector, ulong ccpText, string fileName, bool detectCycleLink)
    {
        List<uint> featureAreas = new List<uint>();
        featureAreas.Add(startSector);
        do
        {
            uint nextSector = NextValue(featureAreas[featureAreas.Count - 1]);
            // These three values abort the walk with InvalidChainException, while 0xfffffffe ends
            // the chain normally.
            if ((nextSector == (uint)0xfffffffc) || (nextSector == (uint)0xfffffffd) || (nextSector == (uint)0xffffffff))
            {
                throw new InvalidChainException();
            }

            if (nextSector == (uint)0xfffffffe)
            {
                return featureAreas;
            }

            if (detectCycleLink && featureAreas.Contains(nextSector))
            {
                throw new CyclicChainException(fileName);
            }
            featureAreas.Add(nextSector);
        } while ((ulong)featureAreas.Count <= ccpText);
        featureAreas.RemoveAt(featureAreas.Count - 1);
        return featureAreas;
    }

    internal int ReadBytes(byte[] buffer, int offset, int count)
    {
        return this.options.ReadBlock(buffer, offset, count);
    }

    internal int ReadByteValue()
    {
        return this.options.ReadNextByte();
    }
}
