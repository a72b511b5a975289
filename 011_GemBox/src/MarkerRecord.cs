internal sealed partial class MarkerRecord : cto<MarkerRecord>
{
    /// <summary>
    /// The static constructor assigns the marker and size keys before this constructor reads them.
    /// </summary>
    public MarkerRecord() : base(markerKey, sizeKey)
    {
    }

    static MarkerRecord()
    {
        markerKey = new clp<ushort>.clw(Resources.apvr(-77370453), 7);
        sizeKey = new clp<uint>.clw(Resources.apvr(-77576445), 4u);
    }
}
