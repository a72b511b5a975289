/*
 * Tags a variant value as bool, int, float or string, using the codes 0 to 3.
 */
namespace External.Office.Ppt
{
    internal enum TimeVariantTypeEnum
    {
        Bool = 0,

        Int = 1,

        Float = 2,

        String = 3
    }
}
