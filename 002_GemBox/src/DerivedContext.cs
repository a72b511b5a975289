/// <summary>
/// Thin BinaryRecordBase subclass; its factory and constructor only forward a PngReaderJp2 to the
/// base.
/// </summary>
internal sealed class DerivedContext : BinaryRecordBase
{
    protected internal DerivedContext ( PngReaderJp2 reader ) : base ( reader ) {
    }

    public static DerivedContext Create ( PngReaderJp2 reader ) {
        return new DerivedContext ( reader );
    }
}
