/// <summary>
/// A data-free record tagged as the WMF end-of-file record of size 3.
/// </summary>
[External.Wmf.WmfRecord (Type = MetafileRecordType.META_EOF, Size = 3)]
sealed class EndOfFileRecord : WmfRecord2
{
    public EndOfFileRecord ()
    {
    }
}
