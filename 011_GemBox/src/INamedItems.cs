/*
 * Font collection that can also list its item names as strings.
 */
using System.Collections.Generic;

internal interface INamedItems : IFontCollection
{
    IEnumerable<string> GetNames();
}
