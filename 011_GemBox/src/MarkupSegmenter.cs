/*
 * Splits parsed markup into a list of TextSegment objects, each a text buffer plus runs that pair
 * a piece of text with its style. Parse walks the node tree recursively. Block-like elements close
 * the current segment and collect their content into a new one through CreateSegment. Inline
 * content appends runs to whatever segment is open, and the line-break handler closes the segment.
 * The walk state lives in instance fields, so the static Parse builds a fresh instance for each
 * call. The walk also tracks list nesting depth and a counter per depth, so each list item can
 * record its level and number on its first run.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class MarkupSegmenter
{

	private Presentation2 document;
	private List<TextSegment> segments;
	private TextSegment current;
	/// <summary>
	/// A value of -1 means no list is open. PushListLevel raises it and PopListLevel lowers it.
	/// </summary>
	private int listLevel = -1;
	/// <summary>
	/// Counter for each list depth. Null means no item at that depth has given an explicit start,
	/// so items there stay unnumbered.
	/// </summary>
	private Dictionary<int, int?> listCounters = new Dictionary<int, int?>();
	private MarkupSegmenter() {}

	private static readonly char[] trailingWhitespace = new char[] { '\t', ' ' };

	/// <summary>
	/// StringTable keys of tag names that HandleElement skips, together with all their children.
	/// </summary>
	private static readonly int[] ignoredTagKeys = new int[]
	{
		-1060918235, -1060918128, -1060881398, -1060874970, -1060857932, -1060874609, -1060920903,
		-1060918253, -1060918193, -1060918169, -1060918149, -1060866757, -1060714798,
		-1060917950, -1061149614, -1060918030, -1061021945, -1060921162, -1061149279
	};

	private List<TextSegment> Parse(Presentation2 document)
	{
		this.document = document;
		this.segments = new List<TextSegment>();
		this.HandleChildren(document.GetOrAddTrailingPart());
		// Flushes any segment still open when the walk ends.
		this.CloseSegment();
		return this.segments;
	}

	/// <summary>
	/// This is the top-level walk: elements are dispatched without a parent style, and text nodes
	/// take this node's style.
	/// </summary>
	private void HandleChildren(MarkupNode node)
	{
		PropertySet2 style = node.GetStyle();
		for (int i = 0; i < node.GetChildren().Count; i++)
		{
			INode2 child = node.GetChildren()[i];
			switch (child.GetKind())
			{
				case NodeKind2.Element:
					this.HandleElement((MarkupNode)child, null);
					break;
				case NodeKind2.Text:
					this.HandleText(((TextBuffer)child).GetText(), style);
					break;
			}
		}
	}

	/// <summary>
	/// Dispatches on the tag name, and the first match wins. Tags that are neither handled nor
	/// ignored go to HandleOther.
	/// </summary>
	private void HandleElement(MarkupNode node, PropertySet2 parent)
	{
		PropertySet2 style = node.GetStyle();
		string tagName = node.GetName();
		if (tagName == "a")
		{
			this.HandleAnchor(style);
			return;
		}
		if (tagName == "p")
		{
			this.HandleParagraph(style);
			return;
		}
		if (tagName == StringTable.GetString(-1060917892))
		{
			this.HandleDivision(style);
			return;
		}
		if (tagName == StringTable.GetString(-1060917866) || tagName == StringTable.GetString(-1060917777))
		{
			this.HandleList(style);
			return;
		}
		if (tagName == StringTable.GetString(-1060787909))
		{
			this.HandleListItem(style);
			return;
		}
		if (tagName == StringTable.GetString(-1060856373))
		{
			this.HandleLineBreak(style);
			return;
		}
		if (IsIgnoredTag(tagName))
		{
			return;
		}
		this.HandleOther(style);
	}

	private static bool IsIgnoredTag(string tagName)
	{
		if (tagName == null)
		{
			return false;
		}
		foreach (int key in ignoredTagKeys)
		{
			if (tagName == StringTable.GetString(key))
			{
				return true;
			}
		}
		return false;
	}

	private void HandleAnchor(PropertySet2 style)
	{
		this.EnsureSegment();
		this.HandleContent(style);
	}

	private void HandleList(PropertySet2 style)
	{
		this.PushListLevel();
		this.HandleContent(style);
		this.PopListLevel();
	}

	private void HandleListItem(PropertySet2 style)
	{
		// An item outside any list opens a level, so the counter lookups below find an entry for
		// listLevel.
		if (this.listLevel < 0)
		{
			this.PushListLevel();
		}
		// An explicit start resets the counter; otherwise a counter that already holds a number
		// advances by one. For example, start 3 followed by two plain items gives 3, 4, 5, while a
		// null counter stays null.
		int? start = ParagraphListFormatter.ReadListStart(style);
		if (start.HasValue)
		{
			this.listCounters[this.listLevel] = start;
		}
		else if (this.listCounters[this.listLevel].HasValue)
		{
			this.listCounters[this.listLevel] = this.listCounters[this.listLevel] + 1;
		}
		TextSegment segment = this.CreateSegment(style);
		// An item with no text gets a run holding a fixed string, so the level and number below
		// have a run to sit on.
		if (segment.GetRuns().Count == 0)
		{
			SessionState run = new SessionState();
			run.SetContext(style);
			run.SetName(StringTable.GetString(-1060707010));
			segment.GetRuns().Add(run);
		}
		// The first run carries the item's list data: the active flag, the level through
		// SetRetryCount and the counter through SetTimeout.
		SessionState first = segment.GetRuns()[0];
		first.SetActive(true);
		first.SetRetryCount(this.listLevel);
		first.SetTimeout(this.listCounters[this.listLevel]);
	}

	private void HandleLineBreak(PropertySet2 style)
	{
		// Only a segment created here receives the break text and its run. A segment that was
		// already open is closed without appending anything.
		if (this.EnsureSegment())
		{
			this.current.GetText().Append(StringTable.GetString(-1060882619));
			SessionState run = new SessionState();
			run.SetName(StringTable.GetString(-1060882619));
			run.SetContext(style);
			this.current.GetRuns().Add(run);
		}
		this.CloseSegment();
	}

	private void HandleParagraph(PropertySet2 style)
	{
		// A paragraph inside a list item adds its content to the item's segment instead of
		// starting its own.
		if (style.GetParent().GetProvider().GetName() == StringTable.GetString(-1060787909))
		{
			this.HandleContent(style);
			return;
		}
		this.CreateSegment(style);
	}

	/// <summary>
	/// Closes any open segment, collects this element's content into a fresh one and closes that
	/// too, so this content never merges with text around it. A nested block closes the segment
	/// early, so the returned segment holds only the content before the first nested block.
	/// </summary>
	private TextSegment CreateSegment(PropertySet2 style)
	{
		this.CloseSegment();
		TextSegment segment = new TextSegment();
		this.current = segment;
		this.HandleContent(style);
		this.CloseSegment();
		return segment;
	}

	/// <summary>
	/// Strips trailing tabs and spaces from the last run only and shortens the text buffer by the
	/// same count. For example, a last run "ab  " loses two characters in both places, while a run
	/// made only of spaces is removed entirely.
	/// </summary>
	private void TrimTrailingWhitespace()
	{
		if (this.current.GetRuns().Count == 0)
		{
			return;
		}
		SessionState last = this.current.GetRuns().Last();
		string text = last.GetName();
		if (text.Length == 0)
		{
			return;
		}
		char lastChar = text[text.Length - 1];
		if (!trailingWhitespace.Contains(lastChar))
		{
			return;
		}
		text = text.TrimEnd(trailingWhitespace);
		if (text.Length > 0)
		{
			this.current.GetText().Length -= last.GetName().Length - text.Length;
			last.SetName(text);
			return;
		}
		this.current.GetText().Length -= last.GetName().Length;
		this.current.GetRuns().RemoveAt(this.current.GetRuns().Count - 1);
	}

	private void HandleContent(PropertySet2 style)
	{
		if (style.GetProvider().GetChildren() != null)
		{
			foreach (INode2 child in style.GetProvider().GetChildren())
			{
				switch (child.GetKind())
				{
					case NodeKind2.Element:
						this.HandleElement((MarkupNode)child, style);
						break;
					case NodeKind2.Text:
						this.HandleText(((TextBuffer)child).GetText(), style);
						break;
				}
			}
		}
	}

	private void HandleText(string text, PropertySet2 style)
	{
		// Reads one style property, or null when no style is given, and passes it to
		// TextExtractor.
		string styleValue = style?[StringTable.GetString(-1060917547)];
		bool isNew = this.EnsureSegment();
		int initialTextLength = this.current.GetText().Length;
		TextExtractor.Append(text, this.current.GetText(), styleValue);
		// The run's text is whatever the extractor appended, read back from the old buffer length
		// onward.
		string newText = this.current.GetText().ToString(initialTextLength, this.current.GetText().Length - initialTextLength);
		if (string.IsNullOrEmpty(newText))
		{
			// A segment created just for text that produced nothing is discarded, so empty text
			// opens no segment.
			if (isNew)
			{
				this.current = null;
			}
			return;
		}
		// The case transform changes only the run's text, not the buffer.
		newText = HtmlRunFormatter.TransformCase(newText, style);
		SessionState run = new SessionState();
		run.SetName(newText);
		run.SetContext(style);
		this.current.GetRuns().Add(run);
	}

	private void HandleDivision(PropertySet2 style)
	{
		this.CreateSegment(style);
	}

	private void HandleOther(PropertySet2 style)
	{
		// Known HTML elements become their own segment; for any other tag, the content joins the
		// current flow.
		if (HtmlCodec.IsKnownHtmlElement(style.GetProvider().GetName()))
		{
			this.CreateSegment(style);
			return;
		}
		this.HandleContent(style);
	}

	private void PushListLevel()
	{
		this.listLevel++;
		this.listCounters[this.listLevel] = null;
	}

	private void PopListLevel()
	{
		// Clears the counter before leaving, so a later list opened at this depth starts
		// unnumbered.
		this.listCounters[this.listLevel] = null;
		this.listLevel--;
	}

	/// <summary>
	/// Trims and stores the open segment if there is one. Afterwards current is always null.
	/// </summary>
	private void CloseSegment()
	{
		if (this.current != null)
		{
			this.TrimTrailingWhitespace();
			this.segments.Add(this.current);
		}
		this.current = null;
	}

	/// <summary>
	/// Returns true only when it created the segment, which lets callers tell a fresh segment apart
	/// from one that was already open.
	/// </summary>
	private bool EnsureSegment()
	{
		if (this.current == null)
		{
			this.current = new TextSegment();
			return true;
		}
		return false;
	}

	public static IList<TextSegment> Parse(string markup)
	{
		return new MarkupSegmenter().Parse(Presentation2.Open(markup));
	}
}
