/*
 * Rewrites an XML fragment so that each marked element is lifted to the top level and clipped. The
 * text is wrapped with a prefix and suffix and parsed. Elements whose attribute the context
 * already lists as used are dropped; then each marked element's attribute suffix selects a bounds
 * entry from the context's pending items. MoveToRoot splits ancestors until the element sits under
 * the root, and ApplyClipping wraps it in a scaling group and adds clip regions to every earlier
 * top-level node. Finally the root's children are written out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Xml;

internal sealed class SvgLayoutRewriter
{
    private readonly SvgContext context;
    /// <summary>
    /// Keyed by the wrapper that ApplyClipping puts in place of an earlier node, so that a later
    /// marked element in the same document finds it again among the root's children.
    /// </summary>
    private readonly Dictionary<XmlNode, ElementLayout> layouts = new Dictionary<XmlNode, ElementLayout>();

    internal SvgLayoutRewriter(SvgContext context)
    {
        this.context = context;
    }

    private static bool HasUnmatchedChildren(XmlElement element)
    {
        // Check whether 'element' has children other than the matching elements.
        foreach (var child in element.ChildNodes)
        {
            if (!(child is XmlElement childElement) || !childElement.LocalName.Contains(ResourceStrings.GetString(-1865223385)))
            {
                return true;
            }
        }

        return false;
    }

    private static void MoveToRoot(XmlDocument document, XmlElement element)
    {
        // Move element up until it is a child of the document element.
        while (element.ParentNode != document.DocumentElement)
        {
            var parent = (XmlElement)element.ParentNode;

            // Only a parent with the required local name, without the given attribute, and with no
            // node matching the query can be split; anything else stops the rewrite with an
            // exception.
            if (parent.LocalName != ResourceStrings.GetString(-1865003981) || parent.HasAttribute(ResourceStrings.GetString(-1864922424)) || parent.SelectSingleNode(ResourceStrings.GetString(-1864921968))
                != null)
                throw new InvalidOperationException(ResourceStrings.GetString(-1864921883));

            var grandparent = parent.ParentNode;
            // The shallow clone keeps the parent's attributes but no children. The attribute that
            // WriteProcessedSvg reads from marked elements is removed, so only the original parent
            // keeps it.
            var grandparentCopy = (XmlElement)parent.CloneNode(false);
            grandparentCopy.RemoveAttribute(ResourceStrings.GetString(-1864922572));

            // Copy the matching element children of 'parent' into the copy.
            foreach (XmlNode child in parent.ChildNodes)
            {
                if (child is XmlElement childElement && childElement.LocalName.Contains(ResourceStrings.GetString(-1865223385)))
                {
                    grandparentCopy.AppendChild(child.CloneNode(true));
                }
            }

            // Move sibling nodes after 'element' into the copy.
            while (element.NextSibling != null)
                grandparentCopy.AppendChild(element.NextSibling);

            // Move copy and 'element' after 'parent'.
            grandparent.InsertAfter(grandparentCopy, parent);
            // Inserting the element after the parent last gives the order parent, element, copy.
            // The parent keeps what came before, the copy holds what came after (AppendChild moved
            // those siblings), and matching children appear in both.
            grandparent.InsertAfter(element, parent);

            // Remove unused nodes.
            if (!HasUnmatchedChildren(grandparentCopy)) grandparent.RemoveChild(grandparentCopy);
            // A half left with only matching children, or with none, is removed. Each pass lifts
            // the element one level, until its parent is the document element.
            if (!HasUnmatchedChildren(parent)) grandparent.RemoveChild(parent);
        }
    }

    private static void AddClipRegion(XmlDocument document, XmlElement container, Bounds clip)
    {
        var group = document.CreateElement(ResourceStrings.GetString(-1864923113), ResourceStrings.GetString(-1864920041));
        group.SetAttribute(ResourceStrings.GetString(-1864923130), XmlDrawingContext.FormatNumber(clip.baii()) + ResourceStrings.GetString(-1865220891) + XmlDrawingContext.FormatNumber(clip.baij()));
        group.SetAttribute(ResourceStrings.GetString(-1864923034), ResourceStrings.GetString(-1865187463));

        var clipRect = document.CreateElement(ResourceStrings.GetString(-1864923049), ResourceStrings.GetString(-1864920041));
        clipRect.SetAttribute(ResourceStrings.GetString(-1864923071), XmlDrawingContext.FormatNumber(clip.baik()) + ResourceStrings.GetString(-1865220891) + XmlDrawingContext.FormatNumber(clip.baij()) + ResourceStrings.GetString(-1865220374) + XmlDrawingContext.FormatNumber(clip.baik()) + ResourceStrings.GetString(-1865220891) + XmlDrawingContext.FormatNumber(clip.bail()) + ResourceStrings.GetString(-1865220374) + XmlDrawingContext.FormatNumber(clip.baii()) + ResourceStrings.GetString(-1865220891) + XmlDrawingContext.FormatNumber(clip.bail()));

        group.AppendChild(clipRect);
        container.AppendChild(group);
    }

    private void ApplyClipping(XmlDocument document, XmlElement svgCopy, Bounds wholeLayoutClip)
    {
        // Get nodes before the original 'element'.
        XmlNode child;
        var root = document.DocumentElement;
        var nodesBefore = new List<XmlNode>();
        // svgCopy must already be a child of the root, which MoveToRoot ensures; otherwise this
        // walk runs past the last child.
        for (child = root.FirstChild; child != svgCopy; child = child.NextSibling)
        {
            nodesBefore.Add(child);
        }

        // Bounds.baiv is the same call AddFreeRegions uses for its intersection; here it combines
        // the options' bounds with this element's layout bounds.
        var layoutClip = Bounds.baiv(new Bounds(context.GetOptions()), wholeLayoutClip);
        var wholeDocumentScale = context.GetPixelsPerPoint();

        // Generate clipping.
        if (!layoutClip.baid() && nodesBefore.Count != 0)
        {
            foreach (var node in nodesBefore)
            {
                // The first time a node is met, it is replaced by a wrapper holding a clip
                // container followed by the node. The clip starts with a region covering the whole
                // anzz() by aoab() area scaled to pixels, and that region is not recorded in
                // freeRegions.
                if (!this.layouts.TryGetValue(node, out var pdfPageClipData))
                {
                    var clipContainer = document.CreateElement(ResourceStrings.GetString(-1864922064), ResourceStrings.GetString(-1864920041));
                    var clipElement = document.CreateElement(ResourceStrings.GetString(-1864922667), ResourceStrings.GetString(-1864920041));
                    clipElement.SetAttribute(ResourceStrings.GetString(-1864922686), ResourceStrings.GetString(-1864923085));

                    AddClipRegion(document, clipElement, new Bounds(0, 0, context.GetOptions().anzz() * wholeDocumentScale, context.GetOptions().aoab() * wholeDocumentScale));
                    clipContainer.AppendChild(clipElement);

                    var clipWrapper = document.CreateElement(ResourceStrings.GetString(-1865003981), ResourceStrings.GetString(-1864920041));
                    clipWrapper.AppendChild(clipContainer);

                    root.ReplaceChild(clipWrapper, node);
                    clipWrapper.AppendChild(node);

                    pdfPageClipData = new ElementLayout(clipElement);
                    // The wrapper, not the node, is the key, because from now on the wrapper is
                    // the root's child that later calls find before their element.
                    this.layouts.Add(clipWrapper, pdfPageClipData);
                }

                AddFreeRegions(document, pdfPageClipData, layoutClip, wholeDocumentScale);
            }
        }

        var wholeLayoutContainer = document.CreateElement(ResourceStrings.GetString(-1865003981), ResourceStrings.GetString(-1864920041));
        if (wholeDocumentScale != 1)
            wholeLayoutContainer.SetAttribute(ResourceStrings.GetString(-1864919944), XmlDrawingContext.FormatMatrix(Matrix3x2.CreateScale((float)wholeDocumentScale)));

        root.ReplaceChild(wholeLayoutContainer, svgCopy);
        svgCopy.RemoveAttribute(ResourceStrings.GetString(-1864922572));
        wholeLayoutContainer.AppendChild(svgCopy);
    }

    private static void AddFreeRegions(XmlDocument doc, ElementLayout documentPageClipData, Bounds parentPageClip, double wholeDocumentScale)
    {
        // For each clip, make sure not to intersect clip regions already present in 'documentPageClipData'.
        var currentPageClips = new List<Bounds> { parentPageClip };
        foreach (var otherPageClip in documentPageClipData.freeRegions)
        {
            var nextPageClips = new List<Bounds>();
            foreach (var currentPageClip in currentPageClips)
            {
                var intersection = Bounds.baiv(currentPageClip, otherPageClip);

                if (intersection.baid())
                {
                    nextPageClips.Add(currentPageClip);
                    continue;
                }

                if (intersection.baij() > currentPageClip.baij())
                {
                    // Top clip.
                    nextPageClips.Add(new Bounds(currentPageClip.baii(), currentPageClip.baij(), currentPageClip.bahy(), intersection.baij() - currentPageClip.baij()));
                }

                if (intersection.bail() < currentPageClip.bail())
                {
                    // Bottom clip.
                    nextPageClips.Add(new Bounds(currentPageClip.baii(), intersection.bail(), currentPageClip.bahy(), currentPageClip.bail() - intersection.bail()));
                }

                if (intersection.baii() > currentPageClip.baii())
                {
                    // Inner-left clip.
                    nextPageClips.Add(new Bounds(currentPageClip.baii(), intersection.baij(), intersection.baii() - currentPageClip.baii(), intersection.baia()));
                }

                if (intersection.baik() < currentPageClip.baik())
                {
                    // Inner-right clip.
                    nextPageClips.Add(new Bounds(intersection.baik(), intersection.baij(), currentPageClip.baik() - intersection.baik(), intersection.baia()));
                }
            }

            currentPageClips = nextPageClips;
            // Once no piece is left, the remaining recorded regions cannot change the result.
            if (currentPageClips.Count == 0) break;
        }

        foreach (var currentPageClip in currentPageClips)
        {
            // Kept pieces are recorded unscaled, so later regions for this wrapper don't overlap
            // them; they are written scaled by wholeDocumentScale.
            documentPageClipData.freeRegions.Add(currentPageClip);
            AddClipRegion(doc, documentPageClipData.element, new Bounds(
                currentPageClip.baii() * wholeDocumentScale,
                currentPageClip.baij() * wholeDocumentScale,
                currentPageClip.bahy() * wholeDocumentScale,
                currentPageClip.baia() * wholeDocumentScale));
        }
    }

    internal void WriteProcessedSvg(XmlWriter writer, string value)
    {
        var tempDoc = new XmlDocument();
        tempDoc.XmlResolver = null;
        tempDoc.LoadXml(ResourceStrings.GetString(-1864924359) + value + ResourceStrings.GetString(-1864924293));

        // Remove elements whose ids are already used.
        // The matches are copied to a list first, since removing nodes while the query is still
        // being read loses its position.
        foreach (XmlElement element in tempDoc.SelectNodes(ResourceStrings.GetString(-1864924307)).Cast<XmlElement>().ToList())
        {
            if (this.context.GetUsedIds().Contains(element.GetAttribute(ResourceStrings.GetString(-1864922572))))
            {
                element.ParentNode.RemoveChild(element);
            }
        }

        // Move each matched element up to the root and insert its clipping.
        foreach (XmlElement element in tempDoc.SelectNodes(ResourceStrings.GetString(-1864924278)).Cast<XmlElement>().ToList())
        {
            // The characters from index 17 on must be plain digits, because NumberStyles.None
            // allows no sign or whitespace; a value shorter than 17 characters makes Substring
            // throw ArgumentOutOfRangeException. A parsed 3 needs at least four pending items.
            if (!int.TryParse(element.GetAttribute(ResourceStrings.GetString(-1864922572)).Substring(17), NumberStyles.None, CultureInfo.InvariantCulture, out var pageIndex) || pageIndex >= this.context.GetPendingItems().Count)
            {
                throw new InvalidOperationException(ResourceStrings.GetString(-1864924553));
            }

            // Lifting must come first, because ApplyClipping walks the root's children up to this
            // element.
            MoveToRoot(tempDoc, element);
            this.ApplyClipping(tempDoc, element, this.context.GetPendingItems()[pageIndex]);
        }

        // Output clipped document.
        foreach (XmlNode node in tempDoc.DocumentElement.ChildNodes)
        {
            // Only the root's children are written, so the wrapper root added around the text does
            // not appear in the output.
            node.WriteTo(writer);
        }
    }

    private sealed class ElementLayout
    {
        /// <summary>
        /// Pairs a clip element with the regions, in points, already added to it.
        /// </summary>
        internal readonly XmlElement element;
        internal readonly List<Bounds> freeRegions = new List<Bounds>();

        internal ElementLayout(XmlElement element)
        {
            this.element = element;
        }
    }
}
