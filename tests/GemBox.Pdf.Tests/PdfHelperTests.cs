using System.IO;
using System.Text;
using Xunit;

public class PdfHelperTests
{
    // The WPF/System.Drawing code is compiled against reference assemblies only; on Linux the
    // availability checks must say so instead of failing later.
    [Fact]
    public void DrawingIsReportedUnavailableWhereItCannotLoad()
    {
        Assert.False(FeatureFlags.IsDrawingAvailable);
        Assert.False(FeatureFlags.CanMeasureText);
    }

    [Fact]
    public void FixedWidthStringFieldIsZeroPaddedAndReadBackUpToTheFirstNul()
    {
        var stream = new MemoryStream();
        stream.WriteAsciiString("Hi", 6);
        Assert.Equal(new byte[] { 0x48, 0x69, 0, 0, 0, 0 }, stream.ToArray());
        stream.Position = 0;
        Assert.Equal("Hi", stream.ReadAsciiString(6));
    }

    [Fact]
    public void IntegersAreLittleEndianButUInt32ArraysKeepMachineOrder()
    {
        var stream = new MemoryStream();
        stream.WriteInt32(0x01020304);
        stream.WriteUInt32Array(new uint[] { 0x01020304 });
        byte[] bytes = stream.ToArray();
        Assert.Equal(new byte[] { 4, 3, 2, 1 }, bytes[..4]);
        Assert.Equal(System.BitConverter.GetBytes(0x01020304u), bytes[4..]);
        stream.Position = 0;
        Assert.Equal(0x01020304, stream.ReadInt32());
    }

    [Fact]
    public void JoinItemsWithoutConjunctionIsAPlainJoin()
    {
        Assert.Equal(string.Empty, FormatHelpers.JoinItems(new object[0], ", ", null));
        Assert.Equal("a", FormatHelpers.JoinItems(new[] { "a" }, ", ", true));
        Assert.Equal("a, b, c", FormatHelpers.JoinItems(new[] { "a", "b", "c" }, ", ", null));
    }
}
