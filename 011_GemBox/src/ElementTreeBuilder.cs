/*
 * Turns a flat walk of page content into a lazy sequence of element groups. Each text object
 * becomes a group of its spans with the current matrix, and form instances are expanded
 * recursively with their transform. Marked-content markers control how groups are built. A stack
 * of open markers pairs each start marker with its end. Group markers collect their inner groups;
 * when closed, those groups are flipped and reversed, then handed to the nearest enclosing group
 * or yielded. An actual-text marker suppresses the text inside it and replaces it with one group
 * spanning from its start marker to its end marker.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal struct ElementTreeBuilder
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ContentElementCollection.DescendantEnumerator source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<OpenElement> openElements;

	private ElementTreeBuilder(ContentElementCollection.DescendantEnumerator source)
	{
		this.openElements = null;
		this.source = source;
	}

	private List<OpenElement> GetOpenElements() =>
		this.openElements ?? (this.openElements = new List<OpenElement>());

	/// <summary>
	/// Wraps the walker of the descendants in a new builder. Groups are produced only as the caller
	/// enumerates the result.
	/// </summary>
	public static IEnumerable<ElementGroup> Build(ContentElementCollection.DescendantEnumerable descendants)
	{
		var builder = new ElementTreeBuilder(descendants.CreateWalker());
		return builder.Build();
	}

	private IEnumerable<ElementGroup> Build() =>
		this.Build(this.source);

	private IEnumerable<ElementGroup> Build(ContentElementCollection.DescendantEnumerator walker)
	{
		// active is false between an actual-text start and its end, so text and forms inside are
		// skipped. collected is the list currently receiving groups, or null when groups go
		// straight to the caller.
		bool active = true;
		string actualText = null;
		AffineTransform2 textMatrix = default(AffineTransform2);
		List<ElementGroup> collected = null;

		while (walker.MoveNext())
		{
			CloneResult element = walker.Current;

			switch (element.GetElementKind())
			{
				case PageElementKind.Text:
				{
					if (!active)
						break;

					var group = new ElementGroup(((TextObject)element).GetSpans().Cast<Element8>().ToList(), walker.GetCurrentMatrix(), false);
					if (collected != null)
					{
						collected.Add(group);
						break;
					}

					yield return group;
					break;
				}

				case PageElementKind.Form:
				{
					if (!active)
						break;

					var form = (FormInstance)element;
					// The contents of the form are walked with the form's transform and yielded
					// straight through.
					foreach (ElementGroup group in this.Build(form.GetChildGroup().GetElements().Descendants(form.Transform, false).CreateWalker()))
						yield return group;

					break;
				}

				case PageElementKind.Mark:
				{
					var marker = (Element6)element;

					switch (marker.GetMarkerKind())
					{
						case MarkerKind.Start:
						{
							ContentTag tag = marker.GetInfo().GetTag();

							// A group start begins a new collecting list and stores it on the
							// stack, so the matching end can find it.
							if ((tag == ContentTag.Group || (tag == ContentTag.Marked && marker.GetProperties().IsGroup())) && active)
							{
								collected = new List<ElementGroup>();
								this.GetOpenElements().Add(new OpenElement(marker, false, collected));
							}
							else if (tag == ContentTag.ActualText && active && (actualText = marker.GetProperties().ActualText) != null)
							{
								active = false;
								textMatrix = walker.GetCurrentMatrix();
								this.GetOpenElements().Add(new OpenElement(marker, true, null));
							}
							else
							{
								// Other markers are still pushed, so each end marker pops its own
								// start.
								this.GetOpenElements().Add(new OpenElement(marker, false, null));
							}

							break;
						}

						case MarkerKind.End:
						{
							int last = this.GetOpenElements().Count - 1;
							// An end marker with no open start is ignored.
							if (last < 0)
								break;

							OpenElement open = this.GetOpenElements()[last];
							this.GetOpenElements().RemoveAt(last);

							if (open.IsTextRun)
							{
								// Stands in for the suppressed content: one range from the start
								// marker to this end marker, carrying the actual text and the
								// matrix captured at the start.
								yield return new ElementGroup(new NodeRange[] { new NodeRange(open.Element, marker, actualText) }, textMatrix, false);
								active = true;
								break;
							}

							if (open.Children == null)
								break;

							// Flips Reversed on each collected group, then reverses the list
							// order. For example, [A, B] with both flags false becomes [B, A] with
							// both flags true.
							for (int i = 0; i < collected.Count; i++)
							{
								ElementGroup group = collected[i];
								collected[i] = new ElementGroup(group.Items, group.Attributes, !group.Reversed);
							}

							collected.Reverse();

							// Hands the groups to the nearest enclosing open group, whose list
							// then becomes the collecting list.
							for (int i = last - 1; i >= 0; i--)
							{
								OpenElement outer = this.GetOpenElements()[i];
								if (outer.Children != null)
								{
									outer.Children.AddRange(collected);
									collected = outer.Children;
									break;
								}
							}

							// If an outer group took the groups, collected no longer equals
							// open.Children and nothing is yielded yet. Otherwise this was the
							// outermost group, so its groups go to the caller and collecting
							// stops.
							if (collected != open.Children)
								break;

							for (int index = 0; index < collected.Count; index++)
								yield return collected[index];

							collected = null;
							break;
						}
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// A run of items, the matrix in effect when the run was made, and a flag that an enclosing
	/// group end toggles.
	/// </summary>
	internal struct ElementGroup
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly IList<Element8> Items;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly AffineTransform2 Attributes;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool Reversed;

		public ElementGroup(IList<Element8> items, AffineTransform2 attributes, bool reversed = false)
		{
			this.Items = items;
			this.Attributes = attributes;
			this.Reversed = reversed;
		}
	}

	/// <summary>
	/// Stack entry for a start marker. IsTextRun marks an actual-text start. Children is the list
	/// that a group start collects into, and is null for other markers.
	/// </summary>
	private struct OpenElement
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly Element6 Element;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly bool IsTextRun;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly List<ElementGroup> Children;

		public OpenElement(Element6 element, bool isTextRun, List<ElementGroup> children)
		{
			this.Element = element;
			this.IsTextRun = isTextRun;
			this.Children = children;
		}
	}
}
