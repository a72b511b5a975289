/*
 * Three choices for each item of an XML enumeration: return the item, skip it, or return its
 * children.
 */
namespace GemBox.OpenXml.Xml;

internal enum XEnumerableAction
{
    Return,
    Skip,
    ReturnChildren,
}
