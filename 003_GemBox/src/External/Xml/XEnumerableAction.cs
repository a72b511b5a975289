/*
 * Choices for XML enumeration: return a node, skip it, or return its children.
 */
namespace External.Xml
{
    internal enum XEnumerableAction
    {
        Return,
        Skip,
        ReturnChildren
    }
}
