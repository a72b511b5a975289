/*
 * Provides two fixed name lists, two primary names and three secondary names, fetched from the
 * string table once when the class initializes.
 */
using System.Collections.Generic;
internal static class NameTables2
{
    public static readonly IEnumerable<string> PrimaryNames = new string[2]
    {
        StringTable.bvwc(-1060740238),
        StringTable.bvwc(-1060740285)
    };

    public static readonly IEnumerable<string> SecondaryNames = new string[3]
    {
        StringTable.bvwc(-1060739923),
        StringTable.bvwc(-1060739929),
        StringTable.bvwc(-1060739910)
    };
}
