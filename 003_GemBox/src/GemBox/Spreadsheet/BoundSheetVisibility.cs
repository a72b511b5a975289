/*
 * Defines three sheet visibility states as byte-sized values, numbered zero to two.
 */
namespace GemBox.Spreadsheet
{
    internal enum BoundSheetVisibility : byte
    {
        Visible = 0x00,
        Hidden = 0x01,
        VeryHidden = 0x02
    }
}
