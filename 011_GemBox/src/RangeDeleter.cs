/*
 * Deletes the content between a text range's start and end positions across a presentation tree.
 * It does so by visiting nodes from the lowest node that contains both paragraphs. The constructor
 * finds that node and the set of ancestors passed on the way up from each paragraph. Apply then
 * visits the node: each Visit method asks DeleteTest whether to remove the node whole or to
 * recurse into its children, and calls EndTest afterwards. A state machine moves from before the
 * start, through deleting, to the end, and Apply throws if the end is never reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Presentation;
using GemBox.Presentation.Tables;

internal sealed class RangeDeleter : ContentVisitor
{
	private readonly TextRange range;
	private readonly ContentNode2 deleter;
	/// <summary>
	/// These are the nodes passed while climbing from either paragraph to the common node. They are
	/// kept and recursed into rather than deleted whole.
	/// </summary>
	private readonly ICollection<ContentNode2> parents;

	/// <summary>
	/// Shared by CanEnter, EndTest and DeleteTest. It advances as the visit passes the nodes that
	/// hold the start and end positions.
	/// </summary>
	private RangeState state;

	public RangeDeleter(TextRange range)
	{
		this.range = range;
		// If the two paragraphs share no ancestor, deleter and parents stay null and Apply throws.
		var result = FindCommonAncestor();
		if (result != null)
		{
			parents = result.Item2;
			deleter = result.Item1;
		}
	}

	public void Apply()
	{
		if (deleter == null)
			throw new InvalidOperationException(StringTable.GetString(-1061032744));

		deleter.Accept(this);

		// The visit must pass the node holding the end so that EndTest can set End; otherwise the
		// range was not fully processed.
		if (state != RangeState.End)
			throw new InvalidOperationException(StringTable.GetString(-1061032956));
	}

	/// <summary>
	/// Lifts the deeper paragraph to the other's height, then climbs both in step until they meet.
	/// For example, with depths 5 and 3 the first paragraph is lifted two levels and both passed
	/// nodes go into common. Every node stepped onto is added, so the meeting node is in the set
	/// too, unless both positions are in the same paragraph; then the set stays empty.
	/// </summary>
	internal Tuple<ContentNode2, ICollection<ContentNode2>> FindCommonAncestor()
	{
		var common = new HashSet<ContentNode2>();
		var paragraph1 = range.Start.GetParagraph();
		var paragraph2 = range.End.GetParagraph();

		var height1 = CountAncestors(paragraph1);
		var height2 = CountAncestors(paragraph2);

		if (height1 > height2)
			paragraph1 = AdvanceNodes(paragraph1, height1 - height2, common);
		else if (height2 > height1)
			paragraph2 = AdvanceNodes(paragraph2, height2 - height1, common);

		while (true)
		{
			// Running past the root on either side means the two paragraphs lie in different
			// trees.
			if (paragraph1 == null || paragraph2 == null)
				return null;

			if (paragraph1 == paragraph2)
				return new Tuple<ContentNode2, ICollection<ContentNode2>>(paragraph1, common);

			paragraph1 = paragraph1.GetParent();
			paragraph2 = paragraph2.GetParent();

			common.Add(paragraph1);
			common.Add(paragraph2);
		}
	}

	/// <summary>
	/// Climbs levelsUp parents and records each one. levelsUp must not exceed the node's ancestor
	/// count, which the caller ensures by passing the height difference.
	/// </summary>
	internal static ContentNode2 AdvanceNodes(ContentNode2 parent, int levelsUp, ICollection<ContentNode2> common)
	{
		for (int i = 0; i < levelsUp; i++)
		{
			parent = parent.GetParent();
			common.Add(parent);
		}
		return parent;
	}

	/// <summary>
	/// Counts parents up to the root, not counting the node itself. The root returns 0, and a child
	/// of the root returns 1.
	/// </summary>
	internal static int CountAncestors(ContentNode2 parent)
	{
		int height = 0;
		while ((parent = parent.GetParent()) != null)
			height++;
		return height;
	}

	/// <summary>
	/// Decides whether this node lies inside the range, moving the state on when the node holds one
	/// of the positions.
	/// </summary>
	protected bool CanEnter(ContentNode2 parent)
	{
		switch (state)
		{
			case RangeState.Before:
				var start = range.Start;

				// When the start sits at the very end of its node, nothing in that node is
				// deleted. Deletion begins once EndTest sees that node finish.
				if (start.Parent == parent)
				{
					if (start.IsAtEnd())
					{
						state = RangeState.BeforeWaitForEndElement;
						return false;
					}
					else
					{
						state = RangeState.Deleting;
						// The start node may also hold the end, so the Deleting checks run on this
						// same node.
						goto case RangeState.Deleting;
					}
				}
				return false;
			case RangeState.Deleting:
				var end = range.End;

				if (end.Parent == parent)
				{
					// An end past index 0, or at the node's end, leaves part or all of this node
					// inside the range. An end at index 0 excludes the node, so deletion stops
					// here.
					if (end.IsAtEnd() || end.GetIndex() > 0)
						return true;

					state = RangeState.End;
					return false;
				}
				else
				{
					return true;
				}
			default:
				return false;
		}
	}

	/// <summary>
	/// Runs after a node's children have been visited. It closes the range when the node holding
	/// the end finishes.
	/// </summary>
	private bool EndTest(ContentNode2 parent)
	{
		switch (state)
		{
			case RangeState.Before:
				// State.Before case should be handled in the CanEnter method.
				return false;
			case RangeState.BeforeWaitForEndElement:
				if (range.Start.Parent == parent)
				{
					state = RangeState.Deleting;
					// Deletion starts after the start node. If that node also holds the end, the
					// Deleting case ends the range at once.
					goto case RangeState.Deleting;
				}
				else if (range.End.Parent == parent)
				{
					state = RangeState.End;
					return true;
				}
				else
				{
					return false;
				}
			case RangeState.Deleting:
				if (range.End.Parent == parent)
				{
					state = RangeState.End;
					return true;
				}
				else
				{
					return false;
				}
			default:
				return true;
		}
	}

	/// <summary>
	/// A node is removed whole only when CanEnter admits it, it is not a protected element and it
	/// is not in the climb set. A paragraph that holds both ends, with the start before its end and
	/// the end at its end, is removed whole.
	/// </summary>
	private bool DeleteTest(ContentNode2 parent)
	{
		if (!CanEnter(parent))
			return false;

		if (IsProtectedElement(parent))
			return false;

		if (parent == range.Start.GetParagraph() && range.Start.GetParagraph() == range.End.GetParagraph() && !range.Start.IsAtEnd() && range.End.IsAtEnd())
			return true;

		return !parents.Contains(parent);
	}

	/// <summary>
	/// A non-run node in which the start sits at the very beginning is kept. Runs are left out of
	/// this rule because Visit(TextRun) handles that case by emptying the run.
	/// </summary>
	private bool IsProtectedElement(ContentNode2 parent)
	{
		return !(parent is TextRun) && parent == range.Start.Parent && range.Start.IsAtStart();
	}

	/// <summary>
	/// Null children, such as a slide without notes, are skipped.
	/// </summary>
	private void DeleteParent(ContentNode2 element)
	{
		if (element != null)
			element.Accept(this);
	}

	public void Visit(PresentationDocument document)
	{
		// The document, masters and layouts are never removed whole, so a range that would remove
		// one of them throws.
		if (DeleteTest(document))
			throw new InvalidOperationException(StringTable.GetString(-1061032837));

		// Takes a snapshot of the slides because deleting a slide removes it from the collection
		// being walked; the other ToList calls do the same.
		foreach (var slide in document.Slides.ToList())
			DeleteParent(slide);

		EndTest(document);
	}

	public void Visit(MasterSlide masterSlide)
	{
		if (DeleteTest(masterSlide))
			throw new InvalidOperationException(StringTable.GetString(-1061032537));

		DeleteParent(masterSlide.Content);

		EndTest(masterSlide);
	}

	public void Visit(LayoutSlide layoutSlide)
	{
		if (DeleteTest(layoutSlide))
			throw new InvalidOperationException(StringTable.GetString(-1061032479));

		DeleteParent(layoutSlide.Content);

		EndTest(layoutSlide);
	}

	public void Visit(Slide slide)
	{
		// A deleted slide is removed from its presentation; otherwise both its content and its
		// notes are searched.
		if (DeleteTest(slide))
			slide.Presentation.Slides.Remove(slide);
		else
		{
			DeleteParent(slide.Content);
			DeleteParent(slide.Notes);
		}

		EndTest(slide);
	}

	public void Visit(MasterNotesSlide masterNotesSlide)
	{
		if (DeleteTest(masterNotesSlide))
			throw new InvalidOperationException(StringTable.GetString(-1061032669));

		DeleteParent(masterNotesSlide.Content);

		EndTest(masterNotesSlide);
	}

	public void Visit(NotesSlide notesSlide)
	{
		// A deleted notes slide is detached from its slide.
		if (DeleteTest(notesSlide))
			notesSlide.Slide.Notes = null;
		else
			DeleteParent(notesSlide.Content);

		EndTest(notesSlide);
	}

	public void Visit(GroupShape groupShape)
	{
		// Deleting a group clears its drawings but keeps the group itself.
		if (DeleteTest(groupShape))
			groupShape.Drawings.Clear();
		else
			foreach (var drawing in groupShape.Drawings.ToList())
				DeleteParent(drawing);

		EndTest(groupShape);
	}

	private void VisitDrawing(Drawing drawing)
	{
		// Removal goes through the parent group; with no group, the call does nothing.
		if (DeleteTest(drawing))
			drawing.GetOwnerInfo().GetParentGroup()?.Drawings.Remove(drawing);

		EndTest(drawing);
	}

	public void Visit(Connector connector) =>
		VisitDrawing(connector);

	public void Visit(Picture picture) =>
		VisitDrawing(picture);

	public void Visit(Shape shape)
	{
		if (DeleteTest(shape))
			shape.GetOwnerInfo().GetParentGroup()?.Drawings.Remove(shape);
		else
		{
			var parapgraphs = shape.TryGetTextParagraphs();
			if (parapgraphs != null)
				foreach (var paragraph in parapgraphs.ToList())
					DeleteParent(paragraph);
		}

		EndTest(shape);
	}

	public void Visit(GraphicFrame graphicFrame)
	{
		if (DeleteTest(graphicFrame))
			graphicFrame.GetOwnerInfo().GetParentGroup()?.Drawings.Remove(graphicFrame);
		else if (graphicFrame.Table != null)
			DeleteParent(graphicFrame.Table);

		EndTest(graphicFrame);
	}

	public void Visit(UnknownDrawing unknownDrawing) =>
		VisitDrawing(unknownDrawing);

	public void Visit(Table table)
	{
		// A table is removed through its graphic frame.
		if (DeleteTest(table))
			table.Frame.GetOwnerInfo().GetParentGroup()?.Drawings.Remove(table.Frame);
		else
			foreach (var row in table.Rows.ToList())
				DeleteParent(row);

		EndTest(table);
	}

	public void Visit(TableRow tableRow)
	{
		if (DeleteTest(tableRow))
			tableRow.Table.Rows.Remove(tableRow);
		else
			foreach (var cell in tableRow.Cells.ToList())
				DeleteParent(cell);

		EndTest(tableRow);
	}

	public void Visit(TableCell tableCell)
	{
		// A deleted cell stays in its row; only its paragraphs are cleared.
		if (DeleteTest(tableCell))
			tableCell.TryGetTextParagraphs()?.Clear();
		else
		{
			var parapgraphs = tableCell.TryGetTextParagraphs();
			if (parapgraphs != null)
				foreach (var paragraph in parapgraphs.ToList())
					DeleteParent(paragraph);
		}

		EndTest(tableCell);
	}

	public void Visit(TextParagraph textParagraph)
	{
		// The paragraph is removed from the paragraph list of its text body's owner.
		if (DeleteTest(textParagraph))
			textParagraph.GetParentTextBody().GetOwner().GetTextParagraphs().Remove(textParagraph);
		else
			foreach (var element in textParagraph.Elements.ToList())
				DeleteParent(element);

		EndTest(textParagraph);
	}

	/// <summary>
	/// Builds what remains of the text. It keeps the part before the start index when the start is
	/// in this node, then appends the part from the end index when the end is in this node and not
	/// at its end. For "abcdef" with start 2 and end 4, the result is "ab" + "ef" = "abef". A node
	/// holding neither position yields an empty string.
	/// </summary>
	private string GetText(ContentNode2 parent, string text)
	{
		string result;

		var start = range.Start;
		if (start.Parent == parent)
			result = start.IsAtEnd() ? text : text.Substring(0, start.GetIndex());
		else
			result = string.Empty;

		var end = range.End;
		if (end.Parent == parent && !end.IsAtEnd())
			result += text.Substring(end.GetIndex());

		return result;
	}

	public void Visit(TextRun textRun)
	{
		if (DeleteTest(textRun))
		{
			var text = GetText(textRun, textRun.Text);

			if (string.IsNullOrEmpty(text))
			{
				// The run that the start sits at the beginning of is emptied in place rather than
				// removed.
				if (textRun == range.Start.Parent && range.Start.IsAtStart())
					textRun.SetTextFast(string.Empty);
				else
					textRun.Parent.Elements.Remove(textRun);
			}
			else
				textRun.Text = text;
		}

		EndTest(textRun);
	}

	public void Visit(TextField textField)
	{
		if (DeleteTest(textField))
		{
			var text = GetText(textField, textField.Text);

			if (string.IsNullOrEmpty(text))
				textField.Parent.Elements.Remove(textField);
			else
				textField.Text = text;
		}

		EndTest(textField);
	}

	public void Visit(TextLineBreak textLineBreak)
	{
		if (DeleteTest(textLineBreak))
			textLineBreak.Parent.Elements.Remove(textLineBreak);

		EndTest(textLineBreak);
	}

	public void Visit(TextUnknown textUnknown)
	{
		if (DeleteTest(textUnknown))
			textUnknown.Parent.Elements.Remove(textUnknown);

		EndTest(textUnknown);
	}

	public void Visit(Chart chart)
	{
		if (DeleteTest(chart))
			chart.Frame.GetOwnerInfo().GetParentGroup()?.Drawings.Remove(chart.Frame);

		EndTest(chart);
	}

	/// <summary>
	/// Progress relative to the range: before the start, waiting for the start node to finish when
	/// the start is at its end, deleting, and past the end.
	/// </summary>
	private enum RangeState
	{
		Before,
		BeforeWaitForEndElement,
		Deleting,
		End,
	}
}
