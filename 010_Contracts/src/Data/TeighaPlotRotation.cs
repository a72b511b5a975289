/*
 * Plot rotation in quarter turns; the value times 90 gives the degrees.
 */
namespace Contracts.Data
{
    public enum TeighaPlotRotation
    {
        k0degrees,
        k90degrees,
        k180degrees,
        k270degrees
    }
}
