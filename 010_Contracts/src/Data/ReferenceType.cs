/*
 * Reference kinds; RasterImage is the only member, with value 0.
 */
namespace Contracts.Data
{
    public enum ReferenceType
    {
        RasterImage,
    }
}
