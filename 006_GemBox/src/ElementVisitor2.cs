/*
 * Resolves a ContentRange against the single element that owns it by turning each end into a path
 * of child indexes, then trims the tree along both paths. ResolveRange must run first: it fills
 * the root, path and partial fields that subclasses read through the protected getters. Trimming
 * recurses depth-first through SetRowStateIfHeader and ProcessParentCollection, so the deepest
 * element is trimmed before each enclosing collection loses elements. The abstract hooks decide
 * what is cut.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;

internal abstract class ElementVisitor2
{
	private Element rootElement;

	private List<int> startPath;

	private List<int> endPath;

	private ContentRange range;

	private bool startPartial;

	private bool endPartial;

	/// <summary>
	/// ComputeStart and ComputeEnd give the span of siblings that RemoveElements drops at one
	/// nesting level.
	/// </summary>
	protected abstract int ComputeStart(int currentSpan, bool currentFromStart, int newSpan, bool newFromStart);

	protected abstract int ComputeEnd(int currentSpan, bool currentFromStart, int newSpan, bool newFromStart);

	protected abstract void RemoveElements(ElementCollection parentCollection, int mergeStart, int mergeEnd);

	protected abstract bool TrimElement(Element element, int? newFirstRow, bool saveInitialState);

	protected abstract void DeleteElement(Element rowOwner);

	protected ElementVisitor2(ContentRange range)
	{
		SetRange(range ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865347596)));
	}

	protected Element GetRootElement()
	{
		return rootElement;
	}

	private void SetRootElement(Element value)
	{
		rootElement = value;
	}

	protected List<int> GetStartPath()
	{
		return startPath;
	}

	private void SetStartPath(List<int> value)
	{
		startPath = value;
	}

	protected List<int> GetEndPath()
	{
		return endPath;
	}

	private void SetEndPath(List<int> value)
	{
		endPath = value;
	}

	protected ContentRange GetRange()
	{
		return range;
	}

	private void SetRange(ContentRange value)
	{
		range = value;
	}

	protected bool GetStartPartial()
	{
		return startPartial;
	}

	private void SetStartPartial(bool value)
	{
		startPartial = value;
	}

	protected bool GetEndPartial()
	{
		return endPartial;
	}

	private void SetEndPartial(bool value)
	{
		endPartial = value;
	}

	public Element ResolveRange()
	{
		Element element = GetRange().SinglePanelRangeOwner;
		if (element == null)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1865347591));
		}
		SetStartPath(GetIndexFullPath(element, GetRange().Start));
		SetEndPath(GetIndexFullPath(element, GetRange().End));
		// Both paths are built against the owner before PrepareElement runs; the default returns
		// that owner unchanged.
		SetRootElement(PrepareElement(element));
		// Both ends lie directly in the owner, so the owner itself is split or deleted.
		if (GetStartPath().Count == 1 && GetEndPath().Count == 1)
		{
			FinalizeSplitting(GetRootElement(), GetStartPath()[0], GetEndPath()[0]);
			return GetRootElement();
		}
		ElementCollection elementCollection = GetContentCollection(GetRootElement());
		// The start child is kept only if the start path goes deeper or starts at index 0, and the
		// end child only if the end path goes deeper; both are checked below after trimming.
		Element element2 = ((GetStartPath().Count > 1 || GetStartPath()[0] == 0) ? elementCollection[GetStartPath()[0]] : null);
		Element element3 = ((GetEndPath().Count > 1) ? elementCollection[GetEndPath()[0]] : null);
		SetRowStateIfHeader(GetRootElement(), 0, fromStart: true);
		if (element3 != null)
		{
			// Trimming from the start can remove earlier siblings, so the end index is looked up
			// again; end index 4 becomes 2 if two siblings before it were removed.
			GetEndPath()[0] = elementCollection.IndexOf(element3);
		}
		SetRowStateIfHeader(GetRootElement(), 0, fromStart: false);
		// A flag is true when trimming removed that child from the collection.
		SetStartPartial(!elementCollection.OwnsElement(element2));
		SetEndPartial(!elementCollection.OwnsElement(element3));
		return GetRootElement();
	}

	private void ProcessParentCollection(ElementCollection parentCollection, int nestingLevel, bool fromStart)
	{
		List<int> list = (fromStart ? GetStartPath() : GetEndPath());
		int num = list[nestingLevel];
		// The last path entry is an offset inside the element, not a child index, so there is
		// nothing to descend into.
		if (nestingLevel == list.Count - 1)
		{
			return;
		}
		Element element = parentCollection[num];
		bool saveInitialState = SetRowStateIfHeader(element, nestingLevel + 1, fromStart);
		int mergeStart = ComputeStart(nestingLevel, fromStart, num, saveInitialState);
		int mergeEnd = ComputeEnd(nestingLevel, fromStart, num, saveInitialState);
		RemoveElements(parentCollection, mergeStart, mergeEnd);
	}

	private bool SetRowStateIfHeader(Element element, int currentNestingLevel, bool fromStart)
	{
		ElementCollection composed = GetContentCollection(element);
		ProcessParentCollection(composed, currentNestingLevel, fromStart);
		List<int> list = (fromStart ? GetStartPath() : GetEndPath());
		// The offset goes to TrimElement only at the deepest level; outer levels pass null.
		if (currentNestingLevel == list.Count - 1)
		{
			return TrimElement(element, list[currentNestingLevel], fromStart);
		}
		if (currentNestingLevel < list.Count - 1)
		{
			return TrimElement(element, null, fromStart);
		}
		throw new InvalidOperationException();
	}

	protected virtual Element PrepareElement(Element element)
	{
		return element;
	}

	private void FinalizeSplitting(Element element, int startGlobalIndex, int endGlobalIndex)
	{
		// A range from 0 to int.MaxValue deletes the whole element; an empty or inverted range
		// clears the root, so ResolveRange returns null.
		if (startGlobalIndex == 0 && endGlobalIndex == int.MaxValue)
		{
			DeleteElement(element);
		}
		else if (startGlobalIndex >= endGlobalIndex)
		{
			SetRootElement(null);
		}
		else
		{
			((Run)element).Split(startGlobalIndex, endGlobalIndex);
		}
	}

	private static List<int> GetIndexFullPath(Element ancestor, ContentPosition position)
	{
		Stack<int> stack = new Stack<int>();
		stack.Push(position.GetOffset());
		Element parent;
		for (parent = position.Parent; parent != ancestor; parent = parent.Parent)
		{
			stack.Push(parent.ParentCollection.IndexOf(parent));
		}
		// Stack enumerates newest first, so the list runs outermost-first: offset 5 in a Run at
		// index 2 of a Paragraph at index 1 under the ancestor gives [1, 2, 5].
		return new List<int>(stack);
	}

	protected static ElementCollection GetContentCollection(Element element)
	{
		IContentElement obj = element as IContentElement;
		if (obj != null)
		{
			// Only the first collection is returned; null comes back when the element is not an
			// IContentElement or has no collections.
			foreach (ElementCollection item in obj.Content)
			{
				return item;
			}
		}
		return null;
	}
}
