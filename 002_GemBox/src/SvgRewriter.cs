/*
 * Rewrites an SVG fragment before writing it out. WriteRewritten parses the content inside a
 * wrapping root and drops matched elements whose key the context has already seen. Each indexed
 * element is then lifted to a direct child of the root by splitting the groups around it, and
 * wrapped in a scaling group. Every earlier root child gets one masking group whose clip outline
 * gathers the uncovered parts of the pending rectangles. Only the root's children are written.
 */
#nullable enable

#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Xml;

#endregion

internal sealed class SvgRewriter
{
    /// <summary>
    /// Maps each masking group created in SetSvgNodeClipPath to its clip outline and the regions
    /// already added to it.
    /// </summary>
    private readonly Dictionary<XmlNode, GroupEntry> savedClipPaths = new();
    /// <summary>
    /// Supplies the page size, the scale, the keys already seen and the pending rectangles that the
    /// indexed elements refer to.
    /// </summary>
    private readonly PdfXmlWriteContext indexContext;

    internal SvgRewriter(PdfXmlWriteContext indexContext)
    {
        this.indexContext = indexContext;
    }

    #region Private Methods

    /// <summary>
    /// True when any child is not an element, or is an element whose local name lacks the resolved
    /// fragment. A node with no children, or only such named children, gives false.
    /// </summary>
    private static bool NodeShapes(XmlElement element)
    {
        foreach (var node in element.ChildNodes)
        {
            if (node is not XmlElement childElement || !childElement.LocalName.Contains(ResourceStrings.ResolveString(1898442050)))
            {
                return true;
            }
        }
        
        return false;
    }

    private static void IndirectAssignments(XmlDocument document, XmlElement parentNode) 
    {        
        // Each pass moves parentNode up one level by splitting its parent group, and stops once
        // parentNode is a direct child of the root.
        while (parentNode.ParentNode != document.DocumentElement)
	    {
		    XmlElement childNode = (XmlElement)parentNode.ParentNode!;

			// Only a plain group can be split: another element type, the checked attribute or a
			// match for the query throws.
			if (childNode.LocalName != ResourceStrings.ResolveString(1898283747) || childNode.HasAttribute(ResourceStrings.ResolveString(1898283511)) ||
				childNode.SelectSingleNode(ResourceStrings.ResolveString(1898298240)) != null)
			{
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898298331));
			}

			XmlNode grandParentNode = childNode.ParentNode!;
			// The shallow copy keeps the group's attributes, but the key attribute stays only on
			// the original.
			XmlElement shapesNode = (XmlElement)childNode.CloneNode(false);
			shapesNode.RemoveAttribute(ResourceStrings.ResolveString(1898283251));

			foreach (XmlNode node in childNode.ChildNodes)
			{
				// Children carrying the name fragment are deep-copied so both halves of the split
				// keep them.
				if (node is XmlElement childElement && childElement.LocalName.Contains(ResourceStrings.ResolveString(1898442050)))
				{
					shapesNode.AppendChild(node.CloneNode(true));
				}
			}

			// AppendChild moves each following sibling, so NextSibling advances until the original
			// group ends at parentNode.
			while (parentNode.NextSibling != null)
            {
                shapesNode.AppendChild(parentNode.NextSibling);
            }

			// Both inserts follow the original group and the second lands directly after it,
			// giving group, parentNode, copy in the original paint order.
			grandParentNode.InsertAfter(shapesNode, childNode);
			grandParentNode.InsertAfter(parentNode, childNode);

			// A half left with only fragment-named children is removed.
			if (!NodeShapes(shapesNode))
            {
                grandParentNode.RemoveChild(shapesNode);
            }

			if (!NodeShapes(childNode))
            {
                grandParentNode.RemoveChild(childNode);
            }
	    }
    }

    /// <summary>
    /// Appends a rectangle outline: its start attribute holds the top-left corner, and its child
    /// lists the top-right, bottom-right and bottom-left corners, each formatted by FormatDouble.
    /// </summary>
    private static void AppendClipPath(XmlDocument document, XmlElement parentNode, PreciseRect boundRectangle)
    {
        XmlElement rectangleElement = document.CreateElement(ResourceStrings.ResolveString(1898284809), ResourceStrings.ResolveString(1898283792));

		rectangleElement.SetAttribute(ResourceStrings.ResolveString(1898284858), SvgDrawingContext2.FormatDouble(boundRectangle.GetLeft()) + ResourceStrings.ResolveString(1898437281) + SvgDrawingContext2.FormatDouble(boundRectangle.GetTop()));
		rectangleElement.SetAttribute(ResourceStrings.ResolveString(1898284890), ResourceStrings.ResolveString(1898379135));

		XmlElement attributeElement = document.CreateElement(ResourceStrings.ResolveString(1898284873), ResourceStrings.ResolveString(1898283792));

		attributeElement.SetAttribute(ResourceStrings.ResolveString(1898284919),
			SvgDrawingContext2.FormatDouble(boundRectangle.GetRight()) + ResourceStrings.ResolveString(1898437281) + SvgDrawingContext2.FormatDouble(boundRectangle.GetTop()) + ResourceStrings.ResolveString(1898437289) +
			SvgDrawingContext2.FormatDouble(boundRectangle.GetRight()) + ResourceStrings.ResolveString(1898437281) + SvgDrawingContext2.FormatDouble(boundRectangle.GetBottom()) + ResourceStrings.ResolveString(1898437289) +
			SvgDrawingContext2.FormatDouble(boundRectangle.GetLeft()) + ResourceStrings.ResolveString(1898437281) + SvgDrawingContext2.FormatDouble(boundRectangle.GetBottom()));

		rectangleElement.AppendChild(attributeElement);
		parentNode.AppendChild(rectangleElement);
    }
    #endregion

    private void SetSvgNodeClipPath(XmlDocument svgRootNode, XmlElement node, PreciseRect boundRectangle) 
    {
		XmlElement rootElement = svgRootNode.DocumentElement!;
		// Walks from the first root child to node, so node must already be a root child or the
		// walk runs off the end.
		List<XmlNode> precedingNodes = new();

		for (XmlNode? sibling = rootElement.FirstChild; sibling != node; sibling = sibling!.NextSibling)
		{
			precedingNodes.Add(sibling!);
		}

		// The clip area is the pending rectangle cut to the page. Scale is applied only to the
		// outlines and the transform.
		PreciseRect clipRectangle = PreciseRect.Intersect(new PreciseRect(indexContext.GetOptions()), boundRectangle);
		double scale = indexContext.GetScale();

		if (!clipRectangle.IsDegenerate() && precedingNodes.Count != 0)
		{
			foreach (XmlNode precedingNode in precedingNodes)
			{
				// An earlier child seen for the first time is replaced by a new group. That group
				// holds a mask whose clip outline starts as the whole scaled page, followed by the
				// child itself.
				if (!savedClipPaths.TryGetValue(precedingNode, out GroupEntry? clipPathSave))
				{
					XmlElement maskElement = svgRootNode.CreateElement(ResourceStrings.ResolveString(1898298080), ResourceStrings.ResolveString(1898283792));
					XmlElement clipPathElement = svgRootNode.CreateElement(ResourceStrings.ResolveString(1898284747), ResourceStrings.ResolveString(1898283792));
					clipPathElement.SetAttribute(ResourceStrings.ResolveString(1898284790), ResourceStrings.ResolveString(1898284773));

					DoubleSize pageSize = indexContext.GetOptions();
					AppendClipPath(svgRootNode, clipPathElement, new PreciseRect(0d, 0d, pageSize.GetWidth() * scale, pageSize.GetHeight() * scale));
					maskElement.AppendChild(clipPathElement);

					XmlElement shapeNode = svgRootNode.CreateElement(ResourceStrings.ResolveString(1898283747), ResourceStrings.ResolveString(1898283792));
					shapeNode.AppendChild(maskElement);
					rootElement.ReplaceChild(shapeNode, precedingNode);
					shapeNode.AppendChild(precedingNode);

					clipPathSave = new GroupEntry(clipPathElement);
					// Keyed by the new group, because that group is what later calls find among
					// the root's children.
					savedClipPaths.Add(shapeNode, clipPathSave);
				}

				AddUncoveredRegions(svgRootNode, clipPathSave, clipRectangle, scale);
			}
		}

		// Node is wrapped even when no masking happened; a scale of 1 adds no transform.
		XmlElement wrapperElement = svgRootNode.CreateElement(ResourceStrings.ResolveString(1898283747), ResourceStrings.ResolveString(1898283792));

		if (scale != 1d)
		{
			wrapperElement.SetAttribute(ResourceStrings.ResolveString(1898283815), SvgDrawingContext2.FormatMatrix(Matrix3x2.CreateScale((float)scale)));
		}

		rootElement.ReplaceChild(wrapperElement, node);
		node.RemoveAttribute(ResourceStrings.ResolveString(1898283251));
		wrapperElement.AppendChild(node);
    }

    /// <summary>
    /// Subtracts every recorded region from clipRectangle and appends only what is left, so an
    /// entry's regions stay disjoint.
    /// </summary>
    private static void AddUncoveredRegions(XmlDocument document, GroupEntry entry, PreciseRect clipRectangle, double scale)
    {
		List<PreciseRect> remaining = new() { clipRectangle };

		foreach (PreciseRect covered in entry.regions)
		{
			List<PreciseRect> next = new();

			foreach (PreciseRect rectangle in remaining)
			{
				PreciseRect overlap = PreciseRect.Intersect(rectangle, covered);

				if (overlap.IsDegenerate())
				{
					next.Add(rectangle);
				}
				else
				{
					// Splits the rectangle around the overlap into up to four pieces: full-width
					// bands above and below, and overlap-height strips to the left and right. A 10
					// by 10 rectangle at 0,0 minus a 2 by 2 at 4,4 gives 10x4 at 0,0, 10x4 at 0,6,
					// 4x2 at 0,4 and 4x2 at 6,4.
					if (overlap.GetTop() > rectangle.GetTop())
					{
						next.Add(new PreciseRect(rectangle.GetLeft(), rectangle.GetTop(), rectangle.GetWidth(), overlap.GetTop() - rectangle.GetTop()));
					}

					if (overlap.GetBottom() < rectangle.GetBottom())
					{
						next.Add(new PreciseRect(rectangle.GetLeft(), overlap.GetBottom(), rectangle.GetWidth(), rectangle.GetBottom() - overlap.GetBottom()));
					}

					if (overlap.GetLeft() > rectangle.GetLeft())
					{
						next.Add(new PreciseRect(rectangle.GetLeft(), overlap.GetTop(), overlap.GetLeft() - rectangle.GetLeft(), overlap.GetHeight()));
					}

					if (overlap.GetRight() < rectangle.GetRight())
					{
						next.Add(new PreciseRect(overlap.GetRight(), overlap.GetTop(), rectangle.GetRight() - overlap.GetRight(), overlap.GetHeight()));
					}
				}
			}

			remaining = next;

			if (remaining.Count == 0)
			{
				return;
			}
		}

		foreach (PreciseRect rectangle in remaining)
		{
			// Regions are stored unscaled; only the appended outline is multiplied by scale.
			entry.regions.Add(rectangle);
			AppendClipPath(document, entry.element, new PreciseRect(rectangle.GetLeft() * scale, rectangle.GetTop() * scale, rectangle.GetWidth() * scale, rectangle.GetHeight() * scale));
		}
    }

    internal void WriteRewritten(XmlWriter writer, string content)
    {
		XmlDocument document = new XmlDocument();
		document.LoadXml(ResourceStrings.ResolveString(1898297375) + content + ResourceStrings.ResolveString(1898297437));

		// ToList copies the matches first, because removing nodes during the loop would disturb
		// the iteration.
		foreach (XmlElement element in document.SelectNodes(ResourceStrings.ResolveString(1898297427))!.Cast<XmlElement>().ToList())
		{
			if (indexContext.GetSeenKeys().Contains(element.GetAttribute(ResourceStrings.ResolveString(1898283251))))
			{
				element.ParentNode!.RemoveChild(element);
			}
		}

		foreach (XmlElement element in document.SelectNodes(ResourceStrings.ResolveString(1898297518))!.Cast<XmlElement>().ToList())
		{
			// Skips the first 17 characters of the key, and the rest must be plain digits. A
			// failed parse or an index past the pending list throws; a key shorter than 17
			// characters throws from Substring.
			if (!int.TryParse(element.GetAttribute(ResourceStrings.ResolveString(1898283251)).Substring(17), NumberStyles.None, CultureInfo.InvariantCulture, out int index) ||
				index >= indexContext.GetPendingElements().Count)
			{
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898297641));
			}

			// The element must be lifted first, because SetSvgNodeClipPath walks the root's
			// children to find it.
			IndirectAssignments(document, element);
			SetSvgNodeClipPath(document, element, indexContext.GetPendingElements()[index]);
		}

		foreach (XmlNode node in document.DocumentElement!.ChildNodes)
		{
			node.WriteTo(writer);
		}
    }

    /// <summary>
    /// Clip outline element of one masking group, plus the unscaled rectangles already appended to
    /// it.
    /// </summary>
    private sealed class GroupEntry
    {
		internal readonly XmlElement element;
		internal readonly List<PreciseRect> regions = new();

		internal GroupEntry(XmlElement element)
		{
			this.element = element;
		}
    }
}
