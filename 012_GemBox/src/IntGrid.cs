/// <summary>
/// Holds image samples in a packed int array that serves as the ImageInfo payload and reports
/// sample format 3. Both sizing constructors set Samples to 0 and the row stride Offset to
/// Channels, and size Data to Channels*TileSize. The copy constructor repacks a source with any
/// start and stride into that layout.
/// </summary>
internal sealed class IntGrid : ImageInfo {
    public int[] Data;
    public IntGrid() {
    }
    public IntGrid(int width, int height, int channels, int tileSize) {
        Width = width;
        Height = height;
        Channels = channels;
        TileSize = tileSize;
        Samples = 0;
        Offset = channels;
        Data = new int[channels * tileSize];
    }
    public IntGrid(IntGrid source) {
        Width = source.Width;
        Height = source.Height;
        Channels = source.Channels;
        TileSize = source.TileSize;
        Samples = 0;
        Offset = Channels;
        Data = new int[Channels * TileSize];
        for (int row = 0; row < TileSize; row++) {
            // Copies Channels ints per row. For example, with Channels 3, source Samples 2 and
            // Offset 5, row 1 reads from index 7 and writes at index 3.
            System.Array.Copy(source.Data, source.Samples + row * source.Offset, Data, row * Offset, Channels);
        }
    }
    public override int GetSampleFormat() {
        return 3;
    }
    public override object GetPayload() {
        return Data;
    }
    public override void SetPayload(object payload) {
        Data = (int[])payload;
    }
    public int[] GetData() {
        return Data;
    }
    public void SetData(int[] data) {
        Data = data;
    }
    public override string ToString() {
        string result = base.ToString();
        if (Data != null) {
            result = result + StringResources.GetString(1104383583) + Data.Length.ToString() + StringResources.GetString(1104325452);
        }
        return result;
    }
}
