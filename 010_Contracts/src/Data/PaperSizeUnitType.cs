/*
 * Units for paper size measurements: millimetres, inches or pixels.
 */
namespace Contracts.Data
{
    public enum PaperSizeUnitType
    {
        MM,
        Inches,
        Pixels
    }
}
