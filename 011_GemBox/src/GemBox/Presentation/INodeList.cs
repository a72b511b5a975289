/*
 * Declares a Node2 sequence with head access, enumeration, appending and prepending.
 */
using System.Collections.Generic;

namespace GemBox.Presentation;

internal interface INodeList
{
    Node2 Head();
    IEnumerable<Node2> Nodes();
    INodeList Append(Node2 node);
    INodeList Prepend(Node2 node);
}
