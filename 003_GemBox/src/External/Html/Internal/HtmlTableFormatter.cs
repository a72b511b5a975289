/*
 * Rebuilds the node tree under a table into caption, colgroup and col, row group, row and cell
 * structure. Format walks the table's children through FormatChildren, which records in state what
 * kind of container those children sit in, and FormatElement dispatches each element by tag. A
 * table part whose state does not match is either moved into a container from a Get*Container
 * method, which reuses or lazily creates the cached currentContainer, or lifted to a fitting
 * ancestor when it sits inside a non-table element. Other elements and stray text are moved out to
 * the parent.
 */
using System;
using System.Collections.Generic;
using External.Html;
namespace External.Html.Internal
{
	internal sealed class HtmlTableFormatter
	{
		/// <summary>
		/// Kind of container whose children are being processed: Default means the table itself,
		/// and None means the children of a non-table element nested in the table.
		/// </summary>
		private enum State
		{
			Default,
			TableCell,
			ColumnGroup,
			Column,
			TableRowGroup,
			TableRow,
			TableCaption,
			None
		}

		/// <summary>
		/// Invoked only when an element must be moved, so colgroup, tbody and tr wrappers are
		/// created only on demand.
		/// </summary>
		private delegate HtmlElement GetConteinerDelegate();

		private readonly HtmlElement table;

		/// <summary>
		/// Receives nodes moved out of the table; when null, such nodes are only detached.
		/// </summary>
		private readonly HtmlElement parent;

		private readonly int insertIndex;

		private HtmlTableFormatter.State state;

		/// <summary>
		/// Last container handed out, only ever this.table or a colgroup, tbody or tr created here,
		/// so consecutive misplaced parts share one wrapper.
		/// </summary>
		private HtmlElement currentContainer;

		private static readonly string[] tableTags = new string[]
		{
			"table"
		};

		private static readonly string[] columnGroupTags = new string[]
		{
			"colgroup"
		};

		private static readonly string[] rowGroupTags = new string[]
		{
			"tbody",
			"thead",
			"tfoot"
		};

		private static readonly string[] rowTags = new string[]
		{
			"tr"
		};

		public HtmlTableFormatter(HtmlElement table)
		{
			this.table = table;
			this.parent = (table.Parent as HtmlElement);
			if (this.parent != null)
			{
				this.insertIndex = this.parent.Nodes.IndexOf(table);
			}
		}

		public HtmlTableFormatter(HtmlElement table, HtmlElement parent)
		{
			this.table = table;
			this.parent = parent;
			if (this.parent != null)
			{
				this.insertIndex = parent.Nodes.Count;
			}
		}

		/// <summary>
		/// Appends at the end of parent; text goes through HtmlUtility.AddTextNode rather than a
		/// plain Add.
		/// </summary>
		private void MoveOutside(HtmlNode node)
		{
			HtmlElement htmlElement = node.Parent as HtmlElement;
			if (htmlElement != null)
			{
				htmlElement.Nodes.Remove(node);
			}
			if (this.parent == null)
			{
				return;
			}
			if (node.NodeType == HtmlNodeType.Text)
			{
				HtmlUtility.AddTextNode(this.parent, (HtmlText)node);
				return;
			}
			this.parent.Nodes.Add(node);
		}

		/// <summary>
		/// Walks up to the first ancestor whose tag is in parentTags and places the element just
		/// after the branch holding it, so a td inside a span inside a tr lands in the tr right
		/// after the span. A nested table met first gets the element instead, which is then
		/// re-formatted under Default with the saved state restored. With no match the element
		/// stays put.
		/// </summary>
		private void MoveToAncestor(HtmlElement element, string[] parentTags)
		{
			HtmlElement htmlElement = null;
			HtmlElement htmlElement2 = element;
			while ((htmlElement = (htmlElement2.Parent as HtmlElement)) != null)
			{
				if (global::System.Array.IndexOf<string>(parentTags, htmlElement.TagName) >= 0)
				{
					break;
				}
				if (htmlElement.TagName == "table")
				{
					HtmlUtility.MoveElement(element, htmlElement, htmlElement.Nodes.IndexOf(htmlElement2) + 1);
					HtmlTableFormatter.State savedState = this.state;
					this.state = HtmlTableFormatter.State.Default;
					this.FormatElement(element);
					this.state = savedState;
					return;
				}
				htmlElement2 = htmlElement;
			}
			if (htmlElement != null)
			{
				HtmlUtility.MoveElement(element, htmlElement, htmlElement.Nodes.IndexOf(htmlElement2) + 1);
			}
		}

		private static string[] GetParentTags(HtmlTableFormatter.State expectedState)
		{
			switch (expectedState)
			{
			case HtmlTableFormatter.State.Default:
				return HtmlTableFormatter.tableTags;
			case HtmlTableFormatter.State.ColumnGroup:
				return HtmlTableFormatter.columnGroupTags;
			case HtmlTableFormatter.State.TableRowGroup:
				return HtmlTableFormatter.rowGroupTags;
			case HtmlTableFormatter.State.TableRow:
				return HtmlTableFormatter.rowTags;
			default:
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// State describes the element's current parent: a match leaves it in place, None lifts it
		/// to an ancestor, and any other state moves it into getContainer's result.
		/// </summary>
		private void EnsureContainer(HtmlElement element, HtmlTableFormatter.State expectedState, HtmlTableFormatter.GetConteinerDelegate getContainer)
		{
			if (this.state == expectedState)
			{
				return;
			}
			if (this.state == HtmlTableFormatter.State.None)
			{
				this.MoveToAncestor(element, HtmlTableFormatter.GetParentTags(expectedState));
				return;
			}
			HtmlUtility.MoveElement(element, getContainer());
		}

		private void FormatCaption(HtmlElement element)
		{
			this.EnsureContainer(element, HtmlTableFormatter.State.Default, new HtmlTableFormatter.GetConteinerDelegate(this.GetCaptionContainer));
		}

		private void FormatColumnGroup(HtmlElement element)
		{
			this.EnsureContainer(element, HtmlTableFormatter.State.Default, new HtmlTableFormatter.GetConteinerDelegate(this.GetColumnGroupContainer));
			this.FormatChildren(element, HtmlTableFormatter.State.ColumnGroup);
		}

		private void FormatColumn(HtmlElement element)
		{
			this.EnsureContainer(element, HtmlTableFormatter.State.ColumnGroup, new HtmlTableFormatter.GetConteinerDelegate(this.GetColumnContainer));
			this.FormatChildren(element, HtmlTableFormatter.State.Column);
		}

		private void FormatRowGroup(HtmlElement element)
		{
			this.EnsureContainer(element, HtmlTableFormatter.State.Default, new HtmlTableFormatter.GetConteinerDelegate(this.GetRowGroupContainer));
			this.FormatChildren(element, HtmlTableFormatter.State.TableRowGroup);
		}

		private void FormatRow(HtmlElement element)
		{
			this.EnsureContainer(element, HtmlTableFormatter.State.TableRowGroup, new HtmlTableFormatter.GetConteinerDelegate(this.GetRowContainer));
			this.FormatChildren(element, HtmlTableFormatter.State.TableRow);
		}

		private void FormatCell(HtmlElement element)
		{
			this.EnsureContainer(element, HtmlTableFormatter.State.TableRow, new HtmlTableFormatter.GetConteinerDelegate(this.GetCellContainer));
		}

		/// <summary>
		/// Children are formatted under None while the element is still inside the table, so nested
		/// table parts can find their ancestors; only afterwards is the element moved out, and only
		/// if it sat directly in a table part.
		/// </summary>
		private void FormatOther(HtmlElement element)
		{
			bool flag = this.state != HtmlTableFormatter.State.None;
			this.FormatChildren(element, HtmlTableFormatter.State.None);
			if (flag)
			{
				this.MoveOutside(element);
			}
		}

		private void FormatElement(HtmlElement element)
		{
			string tagName = element.TagName;
			switch (tagName)
			{
			case "caption":
				this.FormatCaption(element);
				return;
			case "colgroup":
				this.FormatColumnGroup(element);
				return;
			case "col":
				this.FormatColumn(element);
				return;
			case "thead":
			case "tbody":
			case "tfoot":
				this.FormatRowGroup(element);
				return;
			case "tr":
				this.FormatRow(element);
				return;
			case "td":
			case "th":
				this.FormatCell(element);
				return;
			}
			this.FormatOther(element);
		}

		private void FormatChildren(HtmlElement element, HtmlTableFormatter.State newState)
		{
			if (element.Nodes == null)
			{
				return;
			}
			HtmlTableFormatter.State savedState = this.state;
			this.state = newState;
			// Iterates a copy because formatting children moves them out of element.Nodes.
			HtmlNode[] array = new HtmlNode[element.Nodes.Count];
			element.Nodes.CopyTo(array, 0);
			HtmlNode[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				HtmlNode htmlNode = array2[i];
				switch (htmlNode.NodeType)
				{
				case HtmlNodeType.Comment:
					break;
				// Text stays only under None or TableCell; elsewhere in the table structure it is
				// moved outside.
				case HtmlNodeType.Text:
					switch (newState)
					{
					case HtmlTableFormatter.State.TableCell:
					case HtmlTableFormatter.State.None:
						continue;
					}
					this.MoveOutside(htmlNode);
					break;
				case HtmlNodeType.Element:
					this.FormatElement((HtmlElement)htmlNode);
					break;
				default:
					element.Nodes.Remove(htmlNode);
					break;
				}
			}
			this.state = savedState;
		}

		public void Format()
		{
			this.FormatChildren(this.table, HtmlTableFormatter.State.Default);
		}

		/// <summary>
		/// A cached container tagged table can only be this.table, so this always yields the table,
		/// and resetting the cache makes later bare rows or cells start fresh wrappers.
		/// </summary>
		private HtmlElement GetCaptionContainer()
		{
			if (this.currentContainer != null && this.currentContainer.TagName == "table")
			{
				return this.currentContainer;
			}
			this.currentContainer = this.table;
			return this.currentContainer;
		}

		private HtmlElement GetColumnGroupContainer()
		{
			if (this.currentContainer != null && this.currentContainer.TagName == "table")
			{
				return this.currentContainer;
			}
			this.currentContainer = this.table;
			return this.currentContainer;
		}

		private HtmlElement GetColumnContainer()
		{
			if (this.currentContainer != null && this.currentContainer.TagName == "colgroup")
			{
				return this.currentContainer;
			}
			this.currentContainer = new HtmlElement("colgroup", new HtmlNode[0]);
			this.table.Nodes.Add(this.currentContainer);
			return this.currentContainer;
		}

		private HtmlElement GetRowGroupContainer()
		{
			if (this.currentContainer != null && this.currentContainer.TagName == "table")
			{
				return this.currentContainer;
			}
			this.currentContainer = this.table;
			return this.currentContainer;
		}

		/// <summary>
		/// After bare cells the cache holds a tr, so a following bare tr gets a new tbody rather
		/// than the one holding those cells.
		/// </summary>
		private HtmlElement GetRowContainer()
		{
			if (this.currentContainer != null && this.currentContainer.TagName == "tbody")
			{
				return this.currentContainer;
			}
			this.currentContainer = new HtmlElement("tbody", new HtmlNode[0]);
			this.table.Nodes.Add(this.currentContainer);
			return this.currentContainer;
		}

		/// <summary>
		/// A new tr joins the cached tbody or is wrapped in a new tbody; since the tr then replaces
		/// it in the cache, td, td, tr directly in the table gives one tbody with an implicit row
		/// and a second tbody for the tr.
		/// </summary>
		private HtmlElement GetCellContainer()
		{
			if (this.currentContainer != null && this.currentContainer.TagName == "tr")
			{
				return this.currentContainer;
			}
			HtmlElement htmlElement = new HtmlElement("tr", new HtmlNode[0]);
			if (this.currentContainer != null && this.currentContainer.TagName == "tbody")
			{
				this.currentContainer.Nodes.Add(htmlElement);
			}
			else
			{
				this.table.Nodes.Add(new HtmlElement("tbody", new HtmlNode[]
				{
					htmlElement
				}));
			}
			this.currentContainer = htmlElement;
			return this.currentContainer;
		}
	}
}
