/*
 * Rewrites a drawing XML fragment before writing it out. The fragment is wrapped in a root element
 * and parsed. Top-level elements whose identifying attribute appears in UsedNames are removed.
 * Each picture element is lifted to the root and placed in a scaling wrapper, and each root child
 * before it is wrapped once in a group. AddUncoveredRectangles adds to that group's rectangle
 * element the parts of the picture's region not already listed. The root's children are finally
 * written to the XmlWriter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Xml;

internal sealed class TransformedXmlWriter
{
    private readonly SheetXmlWriter3 drawingInfo;
    /// <summary>
    /// Keyed by the wrapper element inserted at the root. Root children are looked up here, so a
    /// child wrapped for an earlier picture is found through its wrapper and is not wrapped again.
    /// </summary>
    private readonly Dictionary<XmlNode, TransformGroup> groups = new Dictionary<XmlNode, TransformGroup>();

    internal TransformedXmlWriter(SheetXmlWriter3 dmlDrawingInfo)
    {
        drawingInfo = dmlDrawingInfo;
    }

    /// <summary>
    /// True when any child is not an element whose local name contains the given text; text nodes
    /// also count. This is used to drop wrappers that would be left holding nothing else.
    /// </summary>
    private static bool HasOtherChildren(XmlElement groupElement)
    {
        foreach (XmlNode childNode in groupElement.ChildNodes)
            if (!(childNode is XmlElement childElement && childElement.LocalName.Contains(StringTable.GetLabel(-535607933))))
                return true;

        return false;
    }

    /// <summary>
    /// Lifts the picture one level per pass until the document root is its parent. Each parent must
    /// be of one element kind, without a certain attribute or child, or the method throws. The
    /// parent is split in two: siblings before the picture stay in it, and siblings after it move
    /// into a shallow clone.
    /// </summary>
    private static void MoveToRoot(XmlDocument document, XmlElement pictureElement)
    {
        while (pictureElement.ParentNode != document.DocumentElement)
        {
            var parentElement = (XmlElement)pictureElement.ParentNode;

            if (parentElement.LocalName != StringTable.GetLabel(-535363177) || parentElement.HasAttribute(StringTable.GetLabel(-535362717)) || parentElement.SelectSingleNode(StringTable.GetLabel(-535361221)) != null)
                throw new InvalidOperationException(StringTable.GetLabel(-535361194));

            var parentDrawingNode = parentElement.ParentNode;
            var newElement = (XmlElement)parentElement.CloneNode(false);
            // The clone drops the identifying attribute so the identifier is not duplicated.
            newElement.RemoveAttribute(StringTable.GetLabel(-535363481));

            foreach (XmlNode childNode in parentElement.ChildNodes)
                if (childNode is XmlElement childElement && childElement.LocalName.Contains(StringTable.GetLabel(-535607933)))
                    newElement.AppendChild(childNode.CloneNode(true));

            // AppendChild detaches each node from its old place, so the loop ends once the picture
            // has no following siblings.
            while (pictureElement.NextSibling != null)
                newElement.AppendChild(pictureElement.NextSibling);

            parentDrawingNode.InsertAfter(newElement, parentElement);
            // Both are inserted right after the original parent, so the final order is original
            // parent, picture, clone.
            parentDrawingNode.InsertAfter(pictureElement, parentElement);

            if (!HasOtherChildren(newElement))
                parentDrawingNode.RemoveChild(newElement);

            if (!HasOtherChildren(parentElement))
                parentDrawingNode.RemoveChild(parentElement);
        }
    }

    private static void AppendRectangle(XmlDocument document, XmlElement parentElement, ClipRegion rect)
    {
        var newElement = document.CreateElement(StringTable.GetLabel(-535362172), StringTable.GetLabel(-535363196));
        newElement.SetAttribute(StringTable.GetLabel(-535362123), ajs.uya(rect.zpb()) + StringTable.GetLabel(-535625524) + ajs.uya(rect.zpc()));
        newElement.SetAttribute(StringTable.GetLabel(-535362091), StringTable.GetLabel(-535675937));

        var pathElement = document.CreateElement(StringTable.GetLabel(-535362108), StringTable.GetLabel(-535363196));
        pathElement.SetAttribute(StringTable.GetLabel(-535362070), ajs.uya(rect.zpd()) + StringTable.GetLabel(-535625524) + ajs.uya(rect.zpc()) + StringTable.GetLabel(-535622646) + ajs.uya(rect.zpd()) + StringTable.GetLabel(-535625524) + ajs.uya(rect.zpe()) + StringTable.GetLabel(-535622646) + ajs.uya(rect.zpb()) + StringTable.GetLabel(-535625524) + ajs.uya(rect.zpe()));
        newElement.AppendChild(pathElement);

        parentElement.AppendChild(newElement);
    }

    private void WrapPicture(XmlDocument document, XmlElement pictureElement, ClipRegion pictureRect)
    {
        var rootElement = document.DocumentElement;
        var rootChildNodes = new List<XmlNode>();

        // MoveToRoot has already made the picture a root child, so this collects every root node
        // that precedes it.
        for (XmlNode childNode = rootElement.FirstChild; childNode != pictureElement; childNode = childNode.NextSibling)
            rootChildNodes.Add(childNode);

        ClipRegion adjustedPictureRect = ClipRegion.zpo(new ClipRegion(drawingInfo.Styles()), pictureRect);
        var scaleHW = drawingInfo.PixelsPerPoint();

        // Groups are built only when zow() does not hold for the combined region and there is
        // something before the picture.
        if (!adjustedPictureRect.zow() && rootChildNodes.Count > 0)
        {
            foreach (XmlNode rootChildNode in rootChildNodes)
            {
                if (!groups.TryGetValue(rootChildNode, out var groupInfo))
                {
                    var groupElement = document.CreateElement(StringTable.GetLabel(-535361125), StringTable.GetLabel(-535363196));
                    var groupOuterTextRectangleElement = document.CreateElement(StringTable.GetLabel(-535363002), StringTable.GetLabel(-535363196));
                    groupOuterTextRectangleElement.SetAttribute(StringTable.GetLabel(-535362967), StringTable.GetLabel(-535362152));
                    AppendRectangle(document, groupOuterTextRectangleElement, new ClipRegion(0, 0, drawingInfo.Styles().GetWidth() * scaleHW, drawingInfo.Styles().GetHeight() * scaleHW));
                    groupElement.AppendChild(groupOuterTextRectangleElement);
                    var newParentElement = document.CreateElement(StringTable.GetLabel(-535363177), StringTable.GetLabel(-535363196));
                    newParentElement.AppendChild(groupElement);
                    // The wrapper takes the child's place at the root first; the child is then
                    // moved inside it after the group element.
                    rootElement.ReplaceChild(newParentElement, rootChildNode);
                    newParentElement.AppendChild(rootChildNode);

                    groupInfo = new TransformGroup(groupOuterTextRectangleElement);
                    groups.Add(newParentElement, groupInfo);
                }

                AddUncoveredRectangles(document, groupInfo, adjustedPictureRect, scaleHW);
            }
        }

        var adjustedPictureElement = document.CreateElement(StringTable.GetLabel(-535363177), StringTable.GetLabel(-535363196));
        // The scale transform is set only when the pixels-per-point factor differs from 1.
        if (scaleHW != 1)
            adjustedPictureElement.SetAttribute(StringTable.GetLabel(-535363117), ajs.uyb(Matrix3x2.CreateScale((float)scaleHW)));

        rootElement.ReplaceChild(adjustedPictureElement, pictureElement);
        // The identifying attribute is removed once the picture has been handled.
        pictureElement.RemoveAttribute(StringTable.GetLabel(-535363481));
        adjustedPictureElement.AppendChild(pictureElement);
    }

    /// <summary>
    /// Starts from the picture region and, for each rectangle already in the group, replaces every
    /// remaining piece with up to four strips lying outside their intersection. Pieces for which
    /// the intersection's zow() holds are kept whole. Stored rectangles stay unscaled, and only the
    /// appended XML is scaled by scaleHW.
    /// </summary>
    private static void AddUncoveredRectangles(XmlDocument document, TransformGroup groupInfo, ClipRegion pictureRect, double scaleHW)
    {
        var remainingRects = new List<ClipRegion> { pictureRect };

        foreach (var groupRect in groupInfo.rectangles)
        {
            var newRects = new List<ClipRegion>();

            foreach (var rect in remainingRects)
            {
                ClipRegion intersection = ClipRegion.zpo(rect, groupRect);

                if (intersection.zow())
                {
                    newRects.Add(rect);
                    continue;
                }

                if (intersection.zpc() > rect.zpc())
                    newRects.Add(new ClipRegion(rect.zpb(), rect.zpc(), rect.zor(), intersection.zpc() - rect.zpc()));

                if (intersection.zpe() < rect.zpe())
                    newRects.Add(new ClipRegion(rect.zpb(), intersection.zpe(), rect.zor(), rect.zpe() - intersection.zpe()));

                if (intersection.zpb() > rect.zpb())
                    newRects.Add(new ClipRegion(rect.zpb(), intersection.zpc(), intersection.zpb() - rect.zpb(), intersection.zot()));

                if (intersection.zpd() < rect.zpd())
                    newRects.Add(new ClipRegion(intersection.zpd(), intersection.zpc(), rect.zpd() - intersection.zpd(), intersection.zot()));
            }

            remainingRects = newRects;

            // Nothing is left uncovered, so nothing is appended.
            if (remainingRects.Count == 0)
                return;
        }

        foreach (var rect in remainingRects)
        {
            groupInfo.rectangles.Add(rect);
            AppendRectangle(document, groupInfo.element, new ClipRegion(rect.zpb() * scaleHW, rect.zpc() * scaleHW, rect.zor() * scaleHW, rect.zot() * scaleHW));
        }
    }

    internal void WriteTransformed(XmlWriter xmlWriter, string drawingText)
    {
        var document = new XmlDocument();
        // The prefix and suffix give a fragment with several top-level elements a single root, so
        // it parses as one document.
        document.LoadXml(StringTable.GetLabel(-535361390) + drawingText + StringTable.GetLabel(-535361328));

        // The node list is copied to a List first so that removals do not disturb the enumeration.
        foreach (XmlElement topElement in document.SelectNodes(StringTable.GetLabel(-535361330)).Cast<XmlElement>().ToList())
            if (drawingInfo.UsedNames().Contains(topElement.GetAttribute(StringTable.GetLabel(-535363481))))
                topElement.ParentNode.RemoveChild(topElement);

        foreach (XmlElement pictureElement in document.SelectNodes(StringTable.GetLabel(-535361503)).Cast<XmlElement>().ToList())
        {
            // The index is the digits after the first 17 characters of the identifying attribute.
            // It is parsed with no sign or spaces allowed and must be below PendingItems().Count;
            // otherwise the method throws.
            if (!Int32.TryParse(pictureElement.GetAttribute(StringTable.GetLabel(-535363481)).Substring(17), NumberStyles.None, CultureInfo.InvariantCulture, out int pictureElementIndex) || pictureElementIndex >= drawingInfo.PendingItems().Count)
                throw new InvalidOperationException(StringTable.GetLabel(-535360604));

            MoveToRoot(document, pictureElement);
            WrapPicture(document, pictureElement, drawingInfo.PendingItems()[pictureElementIndex]);
        }

        // Only the root's children are written; the wrapping root itself is not.
        foreach (XmlNode rootElementChildNode in document.DocumentElement.ChildNodes)
            rootElementChildNode.WriteTo(xmlWriter);
    }

    private sealed class TransformGroup
    {
        /// <summary>
        /// The unscaled regions already appended as rectangles, which are used to avoid adding the
        /// same area twice.
        /// </summary>
        internal readonly List<ClipRegion> rectangles = new List<ClipRegion>();
        internal readonly XmlElement element;

        internal TransformGroup(XmlElement outerTextRectangleElement)
        {
            element = outerTextRectangleElement;
        }
    }
}
