/// <summary>
/// Reads a fixed sequence of values from the base parser's source and turns them into a
/// ChannelConfigurator and a Formula2. Process must run before GetCipherParams returns anything but
/// null.
/// </summary>
internal sealed class RandomKeyInitializer : GlyphLoaderBase {
    int seedB;
    int seedA;
    int valueD;
    int valueC;
    int packedValue;
    Formula2 cipherParams;
    ChannelConfigurator randomSource = new ChannelConfigurator();
    public RandomKeyInitializer(RecordParser2 parser) : base(parser) {
    }
    public ChannelConfigurator GetRandomSource() {
        return randomSource;
    }
    public Formula2 GetCipherParams() {
        return cipherParams;
    }
    public override void Process() {
        // Trace output goes to the console only when the parser's debug switch is on; the values
        // read are the same either way.
        if (RecordParser2.DebugEnabled) {
            System.Console.WriteLine(StringTable.GetLabel(-535570662));
        }
        // The read order follows the record layout: four groups of four shorts combined into
        // seedA, seedB, valueC and valueD, then one short of channel bits, then two shorts packed
        // into one int. valueC and valueD must be read to reach the later fields.
        short[] values = new short[4];
        source.ReadShortArray(values);
        seedA = IntegerBitPacking.CombineShortsToInt(values);
        values = new short[4];
        source.ReadShortArray(values);
        seedB = IntegerBitPacking.CombineShortsToInt(values);
        if (RecordParser2.DebugEnabled) {
            System.Console.WriteLine(StringTable.GetLabel(-535570642) + seedA + StringTable.GetLabel(-535606028) + seedB);
        }
        values = new short[4];
        source.ReadShortArray(values);
        valueC = IntegerBitPacking.CombineShortsToInt(values);
        values = new short[4];
        source.ReadShortArray(values);
        valueD = IntegerBitPacking.CombineShortsToInt(values);
        if (RecordParser2.DebugEnabled) {
            System.Console.WriteLine(StringTable.GetLabel(-535570605) + valueC + StringTable.GetLabel(-535606028) + valueD);
        }
        short channelBits = source.ReadShort();
        randomSource.Decode(channelBits);
        if (RecordParser2.DebugEnabled) {
            System.Console.WriteLine(StringTable.GetLabel(-535570617) + channelBits);
        }
        values = new short[2];
        source.ReadShortArray(values);
        packedValue = IntegerBitPacking.CombineTwoShorts(values);
        if (RecordParser2.DebugEnabled) {
            System.Console.WriteLine(StringTable.GetLabel(-535570586) + packedValue);
        }
        // The channel bit is read only after Decode has filled the configurator from channelBits.
        int bit = randomSource.GetBit(ChannelConfigurator.ChannelBitsKey);
        int width;
        // A seedB of -1 makes the width come from the low 15 bits of packedValue instead, for
        // example 40000 & 32767 = 7232.
        if (seedB == -1) {
            width = (packedValue & 32767);
        }
        else {
            width = seedB;
        }
        // Formula2 also takes three tables inherited from the base loader; the channel bit is
        // applied after construction.
        cipherParams = new Formula2(seedA, width, secondaryTable, primaryTable, tertiaryTable);
        cipherParams.ApplyBits(bit);
    }
    public int GetSeedB() {
        return seedB;
    }
}
