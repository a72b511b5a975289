/*
 * Builds one fixed group of codecs and named tables, all sized to the same width and height and
 * sharing one ConfigContext. Construction order matters where objects depend on each other.
 * ContextCodec is built from RunLengthCodec, the adapter wraps ContextCodec, and SymbolCodec
 * receives TableCodec and the operations.
 */
using System.Runtime.CompilerServices;

internal sealed class StreamFilterSet
{
    public bdu BitmapCodec;
    public CellSource RunLengthCodec;
    public ghi DeltaCodec;
    public GridPattern HuffmanCodec;
    public BoardLayout ContextCodec;
    public irv ContextCodecAdapter;
    public beg TableCodec;
    public jwk ZoneTable, ColorTable, LevelTable, OffsetTable;
    public jwk WidthTable, HeightTable, ExponentTable;
    public dza SymbolCodec;
    public jwk ShortTable, LongTable;
    public TileSizeLayout GeneralCodec;
    public jiz Config;
    public int Width, Height;

    public StreamFilterSet(int width, int height, IOperations operations, ConfigContext context)
    {
        Width = width;
        Height = height;
        BitmapCodec = new bdu(width, height, 2);
        // The 'Q' entry, made from FilterBase2's lookup table, is registered before any
        // constructor below that receives context.
        context.__n4a79d0a78ceb41b6fc060078('Q', ConfigContext.aijc(FilterBase2.GetLookupTable()));
        RunLengthCodec = new CellSource(width, height, 2, context);
        DeltaCodec = new ghi(width, height, 2, context);
        HuffmanCodec = new GridPattern(width, height, 2, context);
        ContextCodec = new BoardLayout(width, height, 2, RunLengthCodec, context);
        TableCodec = new beg(width, height, 2, context, ResourceStrings.GetString(-1865192178));
        // ContextCodecAdapter holds an eqo built over ContextCodec. It, ShortTable and LongTable
        // are created with 1, where the others get 2.
        ContextCodecAdapter = new eqo(width, height, 1, ContextCodec, context);
        // The zone and color tables get their own name arrays of three and four entries.
        var zoneNames = new[] { ResourceStrings.GetString(-1865192077), ResourceStrings.GetString(-1865192092), ResourceStrings.GetString(-1865192108) };
        ZoneTable = new jwk(width, height, 2, ResourceStrings.GetString(-1865192103), zoneNames, context);
        var colorNames = new[] { ResourceStrings.GetString(-1865192077), ResourceStrings.GetString(-1865192119), ResourceStrings.GetString(-1865193210), ResourceStrings.GetString(-1865192002) };
        ColorTable = new jwk(width, height, 2, ResourceStrings.GetString(-1865192029), colorNames, context);
        // This one array instance is passed to seven tables.
        var pairNames = new[] { ResourceStrings.GetString(-1865170099), ResourceStrings.GetString(-1865167978) };
        LevelTable = new jwk(width, height, 2, ResourceStrings.GetString(-1865192046), pairNames, context);
        OffsetTable = new jwk(width, height, 2, ResourceStrings.GetString(-1865192064), pairNames, context);
        WidthTable = new jwk(width, height, 2, ResourceStrings.GetString(-1865191950), pairNames, context);
        HeightTable = new jwk(width, height, 2, ResourceStrings.GetString(-1865191967), pairNames, context);
        ExponentTable = new jwk(width, height, 2, ResourceStrings.GetString(-1865191982), pairNames, context);
        GeneralCodec = new TileSizeLayout(width, height, 2, context);
        SymbolCodec = new dza(width, height, 2, operations, TableCodec, context);
        ShortTable = new jwk(width, height, 1, ResourceStrings.GetString(-1865180449), pairNames, context);
        LongTable = new jwk(width, height, 1, ResourceStrings.GetString(-1865180476), pairNames, context);
    }
}
