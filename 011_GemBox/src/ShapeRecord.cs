internal sealed partial class ShapeRecord : ReadableBase<ShapeRecord>
{
    public ShapeRecord()
    {
    }

    static ShapeRecord()
    {
        // The shape key uses the list key's resource string rather than the prefix string, here
        // with 43.
        shapeKey = new clp<ushort>.clw(Resources.apvr(-77117119), 43);
        flagsKey = new clp<uint>.clw(Resources.apvr(-77117052), 0u);
    }
}
