/*
 * Wraps a GemBox.Document element so that code can move through the document tree and edit it by
 * node. Parent, sibling and index lookups all go through the element's ParentCollection.
 * Insertion, splitting and detaching build on those lookups to move elements between collections.
 * Wrappers are made on demand, so two different wrappers count as equal when they wrap the same
 * element. ToString gives a path from the root down, for diagnostics.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GemBox.Document;

internal sealed partial class ElementNode : IEquatable<ElementNode>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Element element;
	/// <summary>
	/// Last known position of the element in its parent collection. It is only a hint: GetIndex
	/// checks it before trusting it, and it is -1 when there is no parent.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int cachedIndex;

	/// <summary>
	/// The constructor rejects null. The implicit conversion from Element is the null-tolerant way
	/// to get a node, because it maps null to null.
	/// </summary>
	private ElementNode(Element element)
	{
		this.element = element ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865348036));
	}

	private ElementCollection GetParentCollection()
	{
		return element.ParentCollection;
	}

	/// <summary>
	/// A cached index is reused only if it is in range and that slot still holds this same element.
	/// Otherwise the collection is searched again, so the cache stays correct after siblings are
	/// inserted or removed.
	/// </summary>
	private int GetIndex()
	{
		ElementCollection elementCollection = GetParentCollection();
		if (elementCollection == null)
		{
			cachedIndex = -1;
		}
		else if (cachedIndex < 0 || cachedIndex >= elementCollection.Count || elementCollection[cachedIndex] != element)
		{
			cachedIndex = elementCollection.IndexOf(element);
		}
		return cachedIndex;
	}

	/// <summary>
	/// Unless cqfc already passes oiq(), the list is taken from a section's Blocks or from the
	/// first collection in the element's Content, and is stored in cqfc. For a non-content element,
	/// cqfc is returned as it is.
	/// </summary>
	public ElementList3 GetChildList()
	{
		if (!cqfc.oiq())
		{
			if (element is IContentElement contentElement)
			{
				if (element.ElementType == ElementType.Section)
				{
					cqfc = (ElementList3)((Section)element).Blocks;
				}
				else
				{
					foreach (ElementCollection item in contentElement.Content)
					{
						cqfc = (ElementList3)item;
						break;
					}
				}
			}
		}
		return cqfc;
	}

	public ElementType GetElementType()
	{
		return element.ElementType;
	}

	/// <summary>
	/// Each call makes a new wrapper for the owner of the parent collection. Compare the results
	/// with == or Equals, not by reference.
	/// </summary>
	public ElementNode GetParent()
	{
		ElementCollection elementCollection = GetParentCollection();
		if (elementCollection != null)
		{
			return new ElementNode(elementCollection.ckrn());
		}
		return null;
	}

	public ElementNode GetPreviousSibling()
	{
		return GetSibling(next: false);
	}

	public ElementNode GetNextSibling()
	{
		return GetSibling(next: true);
	}

	public ContentPosition GetStartPosition()
	{
		return new ContentPosition(element, false);
	}

	public ContentPosition GetEndPosition()
	{
		return new ContentPosition(element, true);
	}

	/// <summary>
	/// With intoChildren set, the node goes into the child list, or into the sibling list when
	/// there is no child list. Without it, the node goes into the sibling list, or into the child
	/// list when there is no parent. The contents of node are first filtered by GetMatchingElements
	/// against what the target list accepts.
	/// </summary>
	public ElementNode InsertElement(bool intoChildren, bool after, ElementNode node)
	{
		ElementList3 targetList;
		if (intoChildren)
		{
			targetList = GetChildList();
			if (!targetList.oiq())
			{
				ElementCollection elementCollection = GetParentCollection();
				if (elementCollection != null)
				{
					intoChildren = false;
					targetList = (ElementList3)elementCollection;
				}
			}
		}
		else
		{
			ElementCollection parentCollection = GetParentCollection();
			if (parentCollection != null)
			{
				targetList = (ElementList3)parentCollection;
			}
			else
			{
				targetList = GetChildList();
				if (targetList.oiq())
				{
					intoChildren = true;
				}
			}
		}
		if (!targetList.oiq())
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1865348063));
		}
		// Example: this node sits at index 2 and after is true, so a sibling insert lands at 3 and
		// one with after false lands at 2. A child insert goes to position 0, or to the end (the
		// list count) when after is true.
		int index = ((!intoChildren) ? (GetIndex() + (after ? 1 : 0)) : (after ? targetList.oir() : 0));
		return targetList.oiu(index, node.GetMatchingElements(targetList.ois())) ?? this;
	}

	/// <summary>
	/// Looks first at the slot just before or just after the insertion point. If the element there
	/// already has the requested type, it is returned instead of inserting a new element from
	/// factory.
	/// </summary>
	public ElementNode GetOrInsertElement(bool intoChildren, bool after, ElementType elementType, Func<ElementType, DocumentModel, ElementNode> factory)
	{
		ElementList3 list;
		if (intoChildren)
		{
			list = GetChildList();
		}
		else
		{
			ElementList3 siblingList;
			if (GetParentCollection() != null)
			{
				ElementCollection elementCollection = GetParentCollection();
				siblingList = (ElementList3)elementCollection;
			}
			else
			{
				ElementList3 emptyList = default(ElementList3);
				siblingList = emptyList;
			}
			list = siblingList;
		}
		ElementList3 targetList = list;
		if (!targetList.oiq())
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1865348022));
		}
		// Example: a sibling at index 2 with after true checks index 3, and with after false it
		// checks 1. For children it checks the last child or the first. The range test below
		// guards the -1 and count cases.
		int index = ((!intoChildren) ? (GetIndex() + (after ? 1 : (-1))) : (after ? (targetList.oir() - 1) : 0));
		if (index >= 0 && index < targetList.oir())
		{
			ElementNode existing = targetList[index];
			if (existing.GetElementType() == elementType)
			{
				return existing;
			}
		}
		// The index is worked out again with the same rules as InsertElement, because the probe
		// index is off by one from the insertion point.
		index = ((!intoChildren) ? (GetIndex() + (after ? 1 : 0)) : (after ? targetList.oir() : 0));
		return targetList.oiu(index, factory(elementType, element.Document));
	}

	public bool IsParentOfType(ElementType elementType)
	{
		ElementNode parent = GetParent();
		if (parent != null)
		{
			return parent.GetElementType() == elementType;
		}
		return false;
	}

	/// <summary>
	/// Despite the name, this walks from this node up through its ancestors and returns the first
	/// one whose type matches.
	/// </summary>
	public ElementNode FindDescendantOfType(ElementType elementType)
	{
		foreach (ElementNode item in GetSelfAndAncestors())
		{
			if (item.GetElementType() == elementType)
			{
				return item;
			}
		}
		return null;
	}

	public bool HasDescendantOfType(ElementType elementType)
	{
		return FindDescendantOfType(elementType) != null;
	}

	/// <summary>
	/// Records a node on the upward path whose parent has parentType. With findOutermost the walk
	/// goes on, so the last match, the one nearest the root, is kept. The assignment inside the
	/// condition is always non-null.
	/// </summary>
	public bool TryFindDescendant(ElementType parentType, bool findOutermost, out ElementNode result)
	{
		result = null;
		foreach (ElementNode item in GetSelfAndAncestors())
		{
			ElementNode parent = item.GetParent();
			if (parent != null && parent.GetElementType() == parentType && (result = item) != null && !findOutermost)
			{
				break;
			}
		}
		return result != null;
	}

	public bool TryFindSibling(bool last, ElementType parentType, out ElementNode result)
	{
		return TryFindSibling(last, parentType, findOutermost: false, out result);
	}

	/// <summary>
	/// If this node is already the first child (afterThis false) or the last (afterThis true),
	/// nothing is split and the parent is returned. Otherwise a shallow clone of the parent is
	/// inserted after it, and this node or the siblings after it are moved into the clone in order.
	/// </summary>
	public ElementNode SplitBlock(bool afterThis)
	{
		if (IsAtEdge(afterThis))
		{
			return GetParent();
		}
		ElementNode parent = GetParent();
		ElementNode clone = parent.InsertElement(intoChildren: false, after: true, parent.CloneShallow());
		ElementNode nextNode;
		for (ElementNode node = (afterThis ? GetNextSibling() : this); node != null; node = nextNode)
		{
			// The next sibling has to be read before Detach, because removing the node shifts its
			// later siblings down by one index.
			nextNode = node.GetNextSibling();
			clone.InsertElement(intoChildren: true, after: true, node.Detach());
		}
		if (!afterThis)
		{
			return clone;
		}
		return parent;
	}

	public ElementNode SplitRun(int position)
	{
		Run run = (Run)element;
		// A split point at either end would leave one run empty, so the run is left as it is.
		// Example: with "Hello" and position 2, the inserted clone gets "llo", and the original is
		// cut to "He" on the next line.
		if (position <= 0 || position >= run.Text.Length)
		{
			return this;
		}
		((Run)InsertElement(intoChildren: false, after: true, CloneShallow()).element).Text = run.Text.Substring(position);
		run.Text = run.Text.Remove(position);
		return this;
	}

	/// <summary>
	/// Inserts target next to this node's parent, in the grandparent list, and then appends this
	/// node, or the siblings after it, to target's children. The result is target's last child from
	/// before the move, or the parent if target had no children.
	/// </summary>
	public ElementNode InsertSplitElement(bool afterThis, ElementNode target)
	{
		ElementNode parent = GetParent();
		ElementList3 parentList = (ElementList3)parent.GetParentCollection();
		target = parentList.oiu(parent.GetIndex() + (afterThis ? 1 : 0), target);
		ElementList3 children = target.GetChildList();
		ElementNode lastChild;
		if (children.oir() != 0)
		{
			children = target.GetChildList();
			lastChild = children[target.GetChildList().oir() - 1];
		}
		else
		{
			lastChild = null;
		}
		ElementNode nextNode;
		for (ElementNode node = (afterThis ? GetNextSibling() : this); node != null; node = nextNode)
		{
			nextNode = node.GetNextSibling();
			target.InsertElement(intoChildren: true, after: true, node.Detach());
		}
		return lastChild ?? parent;
	}

	private ElementNode GetSibling(bool next)
	{
		ElementCollection elementCollection = GetParentCollection();
		int index = GetIndex();
		// Returns null at the boundary: index 0 when looking back, and Count-1 when looking
		// forward.
		if (elementCollection != null && index != (next ? (elementCollection.Count - 1) : 0))
		{
			return new ElementNode(elementCollection[index + (next ? 1 : (-1))]);
		}
		return null;
	}

	/// <summary>
	/// Climbs while each node is the first child (or the last one when last is true). If a node on
	/// the path is not at that edge, the search fails and result is reset to null. Nodes whose
	/// parent has a different type are passed over while the climb goes on.
	/// </summary>
	private bool TryFindSibling(bool last, ElementType parentType, bool findOutermost, out ElementNode result)
	{
		result = null;
		foreach (ElementNode item in GetSelfAndAncestors())
		{
			ElementNode parent = item.GetParent();
			if (parent == null)
			{
				continue;
			}
			if (item.IsAtEdge(last))
			{
				if (parent.GetElementType() != parentType)
				{
					continue;
				}
				result = item;
				if (!findOutermost)
				{
					break;
				}
				continue;
			}
			result = null;
			break;
		}
		return result != null;
	}

	private bool IsAtEdge(bool last)
	{
		ElementCollection elementCollection = GetParentCollection();
		if (elementCollection != null)
		{
			if (!last)
			{
				return GetIndex() == 0;
			}
			return GetIndex() == elementCollection.Count - 1;
		}
		return false;
	}

	/// <summary>
	/// A node whose type is accepted is returned whole. Otherwise its children are searched
	/// recursively. After them comes a break for sections and paragraphs, given as a special
	/// character or wrapped in a paragraph, depending on which type is accepted. Example: a
	/// paragraph put where only special characters are accepted yields its matching inlines and
	/// then a LineBreak.
	/// </summary>
	private IEnumerable<ElementNode> GetMatchingElements(IEnumerable<ElementType> elementTypes)
	{
		if (elementTypes.Contains(GetElementType()))
		{
			yield return this;
			yield break;
		}
		ElementList3 children = GetChildList();
		if (children.oiq())
		{
			foreach (ElementNode child in children)
			{
				foreach (ElementNode match in child.GetMatchingElements(elementTypes))
				{
					yield return match;
				}
			}
		}
		if (TryGetBreakType(this, out var breakType))
		{
			if (elementTypes.Contains(ElementType.SpecialCharacter))
			{
				yield return new SpecialCharacter(element.Document, breakType);
			}
			else if (elementTypes.Contains(ElementType.Paragraph))
			{
				yield return new Paragraph(element.Document, new SpecialCharacter(element.Document, breakType));
			}
		}
	}

	/// <summary>
	/// A section gives a PageBreak only when its section start is not Continuous. Every paragraph
	/// gives a LineBreak. The out value is still set when false is returned.
	/// </summary>
	private static bool TryGetBreakType(ElementNode node, out SpecialCharacterType breakType)
	{
		if (node.GetElementType() == ElementType.Section && ((Section)(Element)node).PageSetup.SectionStart != SectionStart.Continuous)
		{
			breakType = SpecialCharacterType.PageBreak;
			return true;
		}
		if (node.GetElementType() == ElementType.Paragraph)
		{
			breakType = SpecialCharacterType.LineBreak;
			return true;
		}
		breakType = SpecialCharacterType.LineBreak;
		return false;
	}

	private IEnumerable<ElementNode> GetSelfAndAncestors()
	{
		for (ElementNode node = this; node != null; node = node.GetParent())
		{
			yield return node;
		}
	}

	/// <summary>
	/// Removes the element from its parent collection and returns the same wrapper, ready to be
	/// inserted somewhere else. The node must have a parent.
	/// </summary>
	private ElementNode Detach()
	{
		GetParentCollection().RemoveAt(GetIndex());
		return this;
	}

	/// <summary>
	/// A section's headers and footers are deep-cloned onto the copy. The final cast wraps the copy
	/// through the implicit conversion.
	/// </summary>
	public ElementNode CloneShallow()
	{
		Element clone = element.Clone(false);
		if (GetElementType() == ElementType.Section)
		{
			Section section = (Section)clone;
			foreach (HeaderFooter item in ((Section)element).HeadersFooters)
			{
				section.HeadersFooters.Add(item.Clone(true));
			}
		}
		return (ElementNode)clone;
	}

	/// <summary>
	/// Gives the element type, then the index if the node has a parent, then a description of the
	/// content if one was asked for and it is not empty. The separators come from ResourceStrings.
	/// </summary>
	private string GetPathSegment(bool includeContent)
	{
		int index = GetIndex();
		string text = (includeContent ? Describe(element) : string.Empty);
		return GetElementType().ToString() + ((index < 0) ? string.Empty : (ResourceStrings.GetString(-1865222408) + index.ToString(CultureInfo.InvariantCulture) + ResourceStrings.GetString(-1865222878))) + (string.IsNullOrEmpty(text) ? string.Empty : (ResourceStrings.GetString(-1865194180) + text + ResourceStrings.GetString(-1865225910)));
	}

	/// <summary>
	/// Builds a readable summary of an element, going into fields, hyperlinks, paragraphs, groups,
	/// text boxes and table cells. Types without a case give an empty string, which GetPathSegment
	/// then leaves out.
	/// </summary>
	private static string Describe(Element element)
	{
		switch (element.ElementType)
		{
		case ElementType.Run:
			return ResourceStrings.GetString(-1865220860) + ((Run)element).Text + ResourceStrings.GetString(-1865220860);
		case ElementType.SpecialCharacter:
			return ResourceStrings.GetString(-1865223523) + ((SpecialCharacter)element).CharacterType + ResourceStrings.GetString(-1865342507);
		case ElementType.BookmarkStart:
			return ResourceStrings.GetString(-1865223523) + element.ElementType + ResourceStrings.GetString(-1865220374) + ((BookmarkStart)element).Name + ResourceStrings.GetString(-1865342507);
		case ElementType.BookmarkEnd:
			return ResourceStrings.GetString(-1865223523) + element.ElementType + ResourceStrings.GetString(-1865220374) + ((BookmarkEnd)element).Name + ResourceStrings.GetString(-1865342507);
		case ElementType.Field:
		{
			Field field = (Field)element;
			return ResourceStrings.GetString(-1865223523) + element.ElementType + ResourceStrings.GetString(-1865220374) + field.FieldType + ResourceStrings.GetString(-1865220374) + Describe(field.InstructionElements) + ResourceStrings.GetString(-1865223481) + Describe(field.ResultElements) + ResourceStrings.GetString(-1865347898) + element.ElementType + ResourceStrings.GetString(-1865223481);
		}
		case ElementType.Hyperlink:
		{
			Hyperlink hyperlink = (Hyperlink)element;
			return ResourceStrings.GetString(-1865223523) + element.ElementType + ResourceStrings.GetString(-1865220374) + hyperlink.Address + ResourceStrings.GetString(-1865223481) + Describe(hyperlink.DisplayInlines) + ResourceStrings.GetString(-1865347898) + element.ElementType + ResourceStrings.GetString(-1865223481);
		}
		case ElementType.Paragraph:
			return Describe(((Paragraph)element).Inlines) + ResourceStrings.GetString(-1865347891);
		case ElementType.Shape:
			return ResourceStrings.GetString(-1865223523) + element.ElementType + ResourceStrings.GetString(-1865220374) + ((GemBox.Document.Drawing.Shape)element).ShapeType + ResourceStrings.GetString(-1865342507);
		case ElementType.Group:
			return Describe((ElementCollection)((GemBox.Document.Drawing.Group)element).ckig());
		case ElementType.TextBox:
			return Describe(((TextBox)element).Blocks);
		case ElementType.TableOfEntries:
		case ElementType.Table:
		case ElementType.Picture:
		case ElementType.PreservedInline:
			return ResourceStrings.GetString(-1865223523) + element.ElementType + ResourceStrings.GetString(-1865342507);
		case ElementType.TableCell:
			return Describe(((GemBox.Document.Tables.TableCell)element).Blocks);
		default:
			return string.Empty;
		}
	}

	private static string Describe(ElementCollection elements)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (Element item in elements)
		{
			stringBuilder.Append(Describe(item));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Only the node itself includes its content. Ancestor segments are put in front one by one,
	/// each followed by a backslash, so the text reads from the root down to this node.
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(GetPathSegment(includeContent: true));
		for (ElementNode parent = GetParent(); parent != null; parent = parent.GetParent())
		{
			stringBuilder.Insert(0, '\\');
			stringBuilder.Insert(0, parent.GetPathSegment(includeContent: false));
		}
		return stringBuilder.ToString();
	}

	public bool Equals(ElementNode other)
	{
		if (!ReferenceEquals(other, null))
		{
			return element == other.element;
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is ElementNode node)
		{
			return Equals(node);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return element.GetHashCode();
	}

	/// <summary>
	/// Two nulls, or the same reference, count as equal. Otherwise equality means wrapping the same
	/// element instance, so separately made wrappers still compare equal.
	/// </summary>
	public static bool operator ==(ElementNode left, ElementNode right)
	{
		if (ReferenceEquals(left, right))
		{
			return true;
		}
		if (!ReferenceEquals(left, null))
		{
			return left.Equals(right);
		}
		return false;
	}

	public static bool operator !=(ElementNode left, ElementNode right)
	{
		return !(left == right);
	}

	public static implicit operator ElementNode(Element element)
	{
		if (element != null)
		{
			return new ElementNode(element);
		}
		return null;
	}

	/// <summary>
	/// The check uses the overloaded ==, which handles a null node without calling a member on it.
	/// </summary>
	public static implicit operator Element(ElementNode node)
	{
		if (!(node == null))
		{
			return node.element;
		}
		return null;
	}
}
