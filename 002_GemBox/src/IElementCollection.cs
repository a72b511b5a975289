/*
 * Describes a node that holds a FontTableCollection and has child FontTableCollections. Its add
 * and remove operations both return an IElementCollection.
 */
using System.Collections.Generic;

internal interface IElementCollection
{
    FontTableCollection GetNode();

    IEnumerable<FontTableCollection> GetChildren();

    IElementCollection AddNode(FontTableCollection node);

    IElementCollection RemoveNode(FontTableCollection node);
}
