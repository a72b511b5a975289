/*
 * A record contract that requires a TextHeaderAtom property which can be read and written.
 */
namespace External.Office.Ppt
{
    internal interface ITextDataRecord
    {
        TextHeaderAtom TextHeaderAtom { get; set; }
    }
}
