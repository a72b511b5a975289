/*
 * Writes a sequence of length-prefixed blocks to a stream through a dzv writer. Write creates the
 * writer, writes a dataLength-long buffer, then after a call with 0 writes fixed values and the
 * blocks from WriteHeader, WriteInfo (which calls WriteSize, WriteFormat and, when bit depths
 * differ, WriteChannelMap) and WriteData. The public block methods use the writer field that only
 * Write sets.
 */
using System;
using System.IO;

internal sealed class ImageFileWriter
{
private dzv writer;
private System.IO.Stream stream;
private readonly int height;
private readonly int width;
private readonly int componentCount;
private readonly int[] bitDepths;
private readonly bool hasVaryingDepths;
private readonly int dataLength;
public ImageFileWriter(System.IO.Stream stream, int height, int width, int componentCount, int[] bitDepths, int dataLength)
{
this.height = height;
this.width = width;
this.componentCount = componentCount;
this.bitDepths = bitDepths;
this.stream = stream;
this.dataLength = dataLength;
hasVaryingDepths = false;
// bitDepths needs at least one entry and at least componentCount entries. Entries componentCount -
// 1 down to 1 are compared with entry 0, so {8, 8, 16} sets hasVaryingDepths.
int firstDepth = bitDepths[0];
for (int i = componentCount - 1; i > 0; i--)
if (bitDepths[i] != firstDepth)
hasVaryingDepths = true;
}
public int Write()
{
try {
writer = new dzv(stream, false);
byte[] array = new byte[dataLength];
writer.__n9c25fa115fde987ed9a59cc7(array, 0, dataLength);
writer.__na20ec9a4afe89a2037fefe2e(0);
writer.__nd7c0db0ae438b0ff7a360845(12);
writer.__nd7c0db0ae438b0ff7a360845(1783636000);
writer.__nd7c0db0ae438b0ff7a360845(218793738);
WriteHeader();
WriteInfo();
WriteData(array);
writer.__n180ddbc2cbddc5c88bc02242();
} catch (Exception ex) {
throw new InvalidOperationException("ICO - exception writing header information for ICO: " + ex.Message + Environment.NewLine + ex.StackTrace);
}
// 85 is 12 + 20 + 45 + 8: the first length written here, the lengths from WriteHeader and
// WriteInfo, and the 8 that WriteData adds. Differing depths make WriteInfo's length 53 +
// componentCount, which is 45 plus the channel map's 8 + componentCount; for 3 components the
// result is 96.
if (hasVaryingDepths)
return 85 + componentCount + 8;
return 85;
}
public void WriteHeader()
{
writer.__nd7c0db0ae438b0ff7a360845(20);
writer.__nd7c0db0ae438b0ff7a360845(1718909296);
writer.__nd7c0db0ae438b0ff7a360845(1785737760);
writer.__nd7c0db0ae438b0ff7a360845(0);
writer.__nd7c0db0ae438b0ff7a360845(1785737760);
}
public void WriteInfo()
{
// 45 is 8 + 22 + 15, where 22 and 15 are the lengths written by WriteSize and WriteFormat.
if (hasVaryingDepths)
writer.__nd7c0db0ae438b0ff7a360845(53 + componentCount);
else
writer.__nd7c0db0ae438b0ff7a360845(45);
writer.__nd7c0db0ae438b0ff7a360845(1785737832);
WriteSize();
WriteFormat();
if (hasVaryingDepths)
WriteChannelMap();
}
public void WriteChannelMap()
{
writer.__nd7c0db0ae438b0ff7a360845(8 + componentCount);
writer.__nd7c0db0ae438b0ff7a360845(1651532643);
for (int i = 0; i < componentCount; i++)
writer.__n9b4c493debdb068ab6580d79(bitDepths[i] - 1);
}
public void WriteFormat()
{
writer.__nd7c0db0ae438b0ff7a360845(15);
writer.__nd7c0db0ae438b0ff7a360845(1668246642);
writer.__n9b4c493debdb068ab6580d79(1);
writer.__n9b4c493debdb068ab6580d79(0);
writer.__n9b4c493debdb068ab6580d79(0);
if (componentCount > 1)
writer.__nd7c0db0ae438b0ff7a360845(16);
else
writer.__nd7c0db0ae438b0ff7a360845(17);
}
public void WriteSize()
{
writer.__nd7c0db0ae438b0ff7a360845(22);
writer.__nd7c0db0ae438b0ff7a360845(1768449138);
writer.__nd7c0db0ae438b0ff7a360845(height);
writer.__nd7c0db0ae438b0ff7a360845(width);
writer.__n458c8a5c28eef8230092a082(componentCount);
if (hasVaryingDepths)
writer.__n9b4c493debdb068ab6580d79(255);
else
writer.__n9b4c493debdb068ab6580d79(bitDepths[0] - 1);
writer.__n9b4c493debdb068ab6580d79(7);
writer.__n9b4c493debdb068ab6580d79(1);
writer.__n9b4c493debdb068ab6580d79(0);
}
public void WriteData(byte[] data)
{
writer.__nd7c0db0ae438b0ff7a360845(dataLength + 8);
writer.__nd7c0db0ae438b0ff7a360845(1785737827);
for (int i = 0; i < dataLength; i++)
writer.__n9b4c493debdb068ab6580d79(data[i]);
}
}
