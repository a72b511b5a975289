/*
 * Node over font table collections: Current gives one collection, Items enumerates all of them,
 * and Append and Prepend take a collection and return a node.
 */
using System.Collections.Generic;

internal interface IFontContainerNode
{
    TableCollection Current();
    IEnumerable<TableCollection> Items();
    IFontContainerNode Append(TableCollection tables);
    IFontContainerNode Prepend(TableCollection tables);
}
