/// <summary>
/// Abstract image description. Its public size, channel, tile, sample and offset fields start at
/// zero. Subclasses supply the sample-format code and an untyped payload through the abstract
/// members. The format codes 0, 1, 3 and 4 drive both ToBitDepth and ToString.
/// </summary>
internal abstract class ImageInfo {
    public int Width = 0;
    public int Height = 0;
    public int Channels = 0;
    public int TileSize = 0;
    public int Samples = 0;
    public int Offset = 0;
    public bool IsSigned = false;

    public abstract int GetSampleFormat();

    public abstract object GetPayload();

    public abstract void SetPayload(object value);

    protected ImageInfo() {}

    /// <summary>
    /// Maps code 0 to 8, code 1 to 16, and codes 3 and 4 to 32; any other code, including 2, throws
    /// ArgumentException.
    /// </summary>
    public static int ToBitDepth(int bitsPerSample) {
        switch (bitsPerSample) {
            case 0: return 8;
            case 1: return 16;
            case 3: return 32;
            case 4: return 32;
            default: throw new System.ArgumentException();
        }
    }

    public override string ToString() {
        string type = string.Empty;
        // An unrecognised format leaves the label empty rather than throwing.
        switch (GetSampleFormat()) {
            case 0: type = StringResources.GetString(1104383622); break;
            case 1: type = StringResources.GetString(1104383666); break;
            case 3: type = StringResources.GetString(1104383654); break;
            case 4: type = StringResources.GetString(1104383700); break;
        }

        return
            StringResources.GetString(1104383704) + this.Width + StringResources.GetString(1104334560) + this.Height + StringResources.GetString(1104383741) + this.Channels + StringResources.GetString(1104383725) + this.TileSize + StringResources.GetString(1104383517) + this.IsSigned + StringResources.GetString(1104383496) + this.Samples + StringResources.GetString(1104383544) + this.Offset + StringResources.GetString(1104383529) + type;
    }
}
