/*
 * Lays out one document paragraph as a sequence of layout blocks, and turns its drawings into
 * floating drawing objects. LayoutParagraph sets the per-paragraph state fields. LayoutInlines
 * then walks the inlines and sends each one through LayoutInline to the handlers for text, fields,
 * hyperlinks, notes, special characters and drawings. Text is split by font slot and by font, then
 * added to the open element container. It joins the trailing FormattedText when font and direction
 * match. StartElementContainer builds the paragraph's LayoutItem2 (style, spacing, list label,
 * carried-over floats) and points currentElements at it; a null currentElements means the next
 * inline must open a new container. Paragraphs inside field results call LayoutParagraph again,
 * which saves and restores the state fields around that call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Document;
using GemBox.Document.CustomMarkups;
using GemBox.Document.Drawing;
using GemBox.Document.Tracking;
using FormattedText = External.Rendering.DocumentObjectModel.FormattedText;

internal sealed partial class ParagraphLayouter
{
	/// <summary>
	/// Document-wide context: compatibility checks, table state, notes, the stream holder and the
	/// fallback source of list numbering.
	/// </summary>
	private DocumentLayoutBuilder layoutContext;
	/// <summary>
	/// Required: the constructor throws ArgumentNullException when it is null. Its npe() result
	/// feeds every run-property conversion and the font splitting in LayoutTextWithFonts.
	/// </summary>
	private readonly Paginator fontProvider;
	/// <summary>
	/// May be null at construction; GetListNumbering fills it from layoutContext on first use.
	/// </summary>
	private ListItemMap listNumbering;
	/// <summary>
	/// Lays out a list of blocks into a given sink: text box contents, and non-paragraph blocks and
	/// sections found in field results.
	/// </summary>
	private readonly Action<IList<Block>, BlockSink> containerCallback;
	/// <summary>
	/// Called each time a floating position is built, so every position gets the page number
	/// current at that moment.
	/// </summary>
	private readonly Func<int> pageNumberProvider;
	private readonly PaginatorOptions paginatorOptions;
	private readonly NoteNumbering2 noteProvider;
	private readonly FieldContext paragraphHandler;
	/// <summary>
	/// Passed to TextElements.crjv for each enabled item that a paragraph adds.
	/// </summary>
	private readonly bool compactLayout;

	/// <summary>
	/// The fields from here on describe the paragraph now being laid out. LayoutParagraph saves and
	/// restores them when a nested paragraph interrupts an open one.
	/// </summary>
	private ParagraphFormat currentParagraphFormat;
	private BlockSink currentBlocks;
	private bool appliesCharacterStyle;
	/// <summary>
	/// Shared by every SplitTextRuns call, which resets its Length to zero. Because SplitTextRuns
	/// is lazy, one enumeration must finish before another starts.
	/// </summary>
	private readonly StringBuilder textBuffer;
	/// <summary>
	/// True only while LayoutHyperlink runs for a hyperlink with a non-empty address;
	/// GetEffectiveCharacterFormat reads it.
	/// </summary>
	private bool inHyperlink;
	private WriterState writerState;
	internal Section currentSection;
	/// <summary>
	/// Reset to true at each paragraph start, and whenever AddElement adds a drawing whose arbl()
	/// is false.
	/// </summary>
	private bool startsNewLine;
	/// <summary>
	/// LayoutText increments this for every non-empty text and hiddenCount for those whose
	/// effective format is hidden. When the two are equal, no visible text was laid out since the
	/// last reset.
	/// </summary>
	private int visibleCount;
	private int hiddenCount;

	/// <summary>
	/// Only fontProvider is checked for null. The other arguments are stored as given, and
	/// listNumbering is resolved lazily.
	/// </summary>
	public ParagraphLayouter(DocumentLayoutBuilder layoutContext, Paginator fontProvider, ListItemMap listNumbering, Action<IList<Block>, BlockSink> containerCallback, Func<int> pageNumberProvider, PaginatorOptions paginatorOptions, NoteNumbering2 noteProvider, FieldContext paragraphHandler, bool compactLayout)
	{
		textBuffer = new StringBuilder();
		listedParagraphs = new Dictionary<Paragraph, object>();
		startsNewLine = true;

		this.layoutContext = layoutContext;
		this.fontProvider = fontProvider ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864895267));

		this.listNumbering = listNumbering;
		this.containerCallback = containerCallback;
		this.pageNumberProvider = pageNumberProvider;
		this.paginatorOptions = paginatorOptions;
		this.noteProvider = noteProvider;
		this.paragraphHandler = paragraphHandler;
		this.compactLayout = compactLayout;
	}

	/// <summary>
	/// Reads the options from currentParagraph's document, so currentParagraph must already be set;
	/// LayoutParagraph sets it before any inline is processed.
	/// </summary>
	private RevisionOptions GetRevisionOptions()
	{
		return currentParagraph.Document.RevisionOptions;
	}

	/// <summary>
	/// The ??= style assignment stores the layoutContext result, so later calls reuse the same map.
	/// </summary>
	private ListItemMap GetListNumbering()
	{
		return listNumbering ?? (listNumbering = layoutContext.GetImageCache());
	}

	/// <summary>
	/// index is the paragraph's position in its parent collection. It is passed by reference
	/// because a hidden paragraph mark can make LayoutFollowingParagraphs absorb the following
	/// siblings and move index past them.
	/// </summary>
	public void LayoutParagraph(Paragraph paragraph, BlockSink blocks, bool appliesStyle, WriterState state, ref int index)
	{
		ParagraphFormat format = paragraph.ParagraphFormat;

		// A paragraph with zero space before and after, line spacing 0 with the Multiple rule and
		// no drawing produces no text item at all. At most a section break is emitted, when it
		// holds a visible page or column break.
		if (HasNoSpacing(format)
			&& !paragraph.Inlines.Any(t => t is DrawingElement))
		{
			SpecialCharacter breakCharacter = FindPageOrColumnBreak(paragraph.Inlines);
			if (breakCharacter != null)
			{
				// The sink and element container are swapped for the caller's sink and a null
				// container while the break is added, then put back, so a paragraph already being
				// laid out by an outer call keeps its state.
				BlockSink outerBlocks = currentBlocks;
				ContentElementWrapper outerElements = currentElements;
				currentBlocks = blocks;
				currentElements = null;
				LayoutPageBreak(breakCharacter.CharacterType == SpecialCharacterType.PageBreak, breakCharacter);
				currentBlocks = outerBlocks;
				currentElements = outerElements;
			}

			return;
		}

		// A non-null container means this call is nested inside another paragraph's layout, for
		// example through a field result. All eight state values are captured so the outer
		// paragraph resumes exactly where it stopped.
		iph<ContentElementWrapper, Paragraph, BlockSink, bool, ParagraphFormat, bool, int, int> saved = null;
		if (currentElements != null)
		{
			saved = new iph<ContentElementWrapper, Paragraph, BlockSink, bool, ParagraphFormat, bool, int, int>(currentElements, currentParagraph, currentBlocks, appliesCharacterStyle, currentParagraphFormat, startsNewLine, visibleCount, hiddenCount);
		}

		writerState = state;

		currentElements = null;
		currentParagraph = paragraph;
		currentBlocks = blocks;
		appliesCharacterStyle = appliesStyle;
		currentParagraphFormat = format;

		startsNewLine = true;
		visibleCount = 0;
		hiddenCount = 0;

		// Counting blocks before and after lets FinishNewElements touch only this paragraph's
		// items. For example, 4 blocks before and 6 after give 2, so indices 4 and 5 are
		// processed.
		int blockCount = currentBlocks.Count;
		paragraphHandler.bekp(paragraph);
		// The table-cell test looks past any block content controls, so a paragraph wrapped in
		// controls inside a cell still counts as in the cell.
		LayoutInlines(currentParagraph.Inlines, true, GetOuterContainer(currentParagraph).ElementType == ElementType.TableCell, ref index);
		int addedCount = currentBlocks.Count - blockCount;
		FinishNewElements(addedCount);

		if (saved != null)
		{
			// Restoring the outer paragraph's state lets its inline loop continue in its own
			// container and with its own hidden/visible counts.
			currentElements = saved.bxnu();
			currentParagraph = saved.bxnv();
			currentBlocks = saved.bxnw();
			appliesCharacterStyle = saved.bxnx();
			currentParagraphFormat = saved.bxny();
			startsNewLine = saved.bxnz();
			visibleCount = saved.bxoa();
			hiddenCount = saved.bxob();

			return;
		}

		// At top level the container is closed, so the next paragraph always opens a fresh item.
		currentElements = null;
	}

	/// <summary>
	/// Climbs past any number of BlockContentControl parents. A paragraph inside two nested
	/// controls in a table cell therefore yields the TableCell.
	/// </summary>
	private static Element GetOuterContainer(Element element)
	{
		Element container = element.Parent;

		while (container is BlockContentControl)
			container = container.Parent;

		return container;
	}

	/// <summary>
	/// Walks the last count blocks of the sink and passes each enabled LayoutItem2 to crjv; other
	/// block kinds are left untouched.
	/// </summary>
	private void FinishNewElements(int count)
	{
		for (int i = currentBlocks.Count - count; i < currentBlocks.Count; i++)
			if (currentBlocks[i] is LayoutItem2 item
				&& item.IsEnabled())
					TextElements.crjv(item, compactLayout);
	}

	/// <summary>
	/// Exact comparisons: a space of 0.1 or a LineSpacing of 1 with the Multiple rule makes this
	/// false.
	/// </summary>
	private static bool HasNoSpacing(ParagraphFormat format)
	{
		return format.SpaceBefore == 0 && format.SpaceAfter == 0
			&& format.LineSpacing == 0 && format.LineSpacingRule == LineSpacingRule.Multiple;
	}

	/// <summary>
	/// Only top-level inlines are examined, so a break nested inside a hyperlink, field or content
	/// control is not returned. The first visible page or column break wins.
	/// </summary>
	private static SpecialCharacter FindPageOrColumnBreak(InlineCollection inlines)
	{
		foreach (Inline inline in inlines)
		{
			if (inline.ElementType == ElementType.SpecialCharacter)
			{
				SpecialCharacter character = (SpecialCharacter)inline;
				if (!character.CharacterFormat.Hidden)
				{
					switch (character.CharacterType)
					{
						case SpecialCharacterType.PageBreak:
						case SpecialCharacterType.ColumnBreak:
							return character;
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// isParagraph is false for field results and list numbering, which skips the hidden-mark
	/// handling at the end. index is used only by that handling.
	/// </summary>
	internal void LayoutInlines(IList<Inline> inlines, bool isParagraph, bool inTableCell, ref int index)
	{
		if (currentElements == null)
			StartElementContainer();

		// When the open item's style reports cbmk(), a paragraph whose outer container is a table
		// cell first gets a new Tab special character laid out. Its ParentCollection is set to the
		// paragraph's inlines before the real inlines follow.
		if ((currentElements.GetContent() as LayoutItem2)?.EnsureStyle().cbmk() ?? false)
		{
			InlineCollection collection = inlines as InlineCollection;

			if (collection != null
				&& collection.ckrn().ElementType == ElementType.Paragraph && GetOuterContainer(collection.ckrn()).ElementType == ElementType.TableCell)
			{
				LayoutInline(new SpecialCharacter(collection.ckrn().Document, SpecialCharacterType.Tab) { ParentCollection = collection });
			}
		}

		LayoutInlineRuns(inlines);

		// If the runs left no container open, the sink's cyhm is a section marker and the legacy
		// compatibility check holds, then an empty container is opened for the paragraph so a
		// DirectionalItem can be added to it.
		if (isParagraph
			&& currentElements == null
			&& IsSectionMarker(currentBlocks.cyhm)
			&& layoutContext.IsCompatibilityLegacy())
		{
			StartElementContainer().ajck(new DirectionalItem(currentParagraph, false));
		}

		// Equal counts mean no visible text was laid out, and that includes the case with no text
		// at all. With a hidden paragraph mark, MoveFloatingElements then takes over the last
		// block. In a table cell this is skipped only when the sink holds one block and the
		// paragraph is the last sibling.
		if (isParagraph && IsHiddenParagraphMark(currentParagraph) && hiddenCount == visibleCount && currentBlocks.Count > 0)
		{
			if (inTableCell)
			{
				bool hasMore = currentBlocks.Count > 1;

				ElementCollection siblings = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(currentParagraph);
				hasMore = hasMore || currentParagraph != siblings[siblings.Count - 1];

				if (hasMore)
				{
					MoveFloatingElements(index);
				}
			}
			else
			{
				MoveFloatingElements(index);
			}
		}
		else
		{
			// A hidden mark after visible text joins this paragraph with the following paragraphs,
			// whose inlines go into the same open container.
			if (isParagraph
				&& IsHiddenParagraphMark(currentParagraph)
				&& hiddenCount != visibleCount)
			{
				LayoutFollowingParagraphs(ref index);
			}
		}
	}

	/// <summary>
	/// Reads cyhm before calling ablj on the sink. Only when the next sibling is a paragraph does
	/// it move elements of that item into pendingFloats, keyed by the sink: spacers, and elements
	/// whose content is all locked text-box contexts. The next StartElementContainer on the same
	/// sink attaches them to the new item.
	/// </summary>
	private void MoveFloatingElements(int index)
	{
		LayoutItem2 last = currentBlocks.cyhm as LayoutItem2;

		currentBlocks.ablj();

		ElementCollection siblings = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(currentParagraph);

		// The 1L promotes the sum to long, so the int.MaxValue index that field-result callers
		// pass cannot wrap to a negative number. int.MaxValue + 1L is never below Count, so
		// nothing moves.
		bool followedByParagraph = last != null
			&& index + 1L < siblings.Count && siblings[index + 1] is Paragraph;

		if (followedByParagraph)
		{
			// The loop runs over a ToArray copy, so cclc can act on last.Elements while the loop
			// is running.
			foreach (Element6 element in last.Elements.ToArray())
			{
				if (!(element is LayoutSpacer))
				{
					if (!GetFormattedTexts(element).Any())
						continue;

					// A FormattedText moves only when all of its elements are locked contexts and
					// at least one exists. Mixed text with real runs stays behind.
					if (element is FormattedText text && !text.Elements.All(IsFloatingFormattedText))
						continue;
				}

				last.Elements.cclc(element);
				if (pendingFloats == null)
					pendingFloats = new Dictionary<BlockSink, List<Element6>>();

				if (!pendingFloats.TryGetValue(currentBlocks, out List<Element6> floats))
					pendingFloats.Add(currentBlocks, floats = new List<Element6>());

				floats.Add(element);
			}
		}
	}

	/// <summary>
	/// Only LayoutContext elements with IsLocked() count. CreateTextBox sets that lock for text
	/// boxes that have cnhn().
	/// </summary>
	private static bool IsFloatingFormattedText(Element6 element)
	{
		return element is LayoutContext context && context.IsLocked();
	}

	/// <summary>
	/// For a FormattedText, yields its locked contexts. For any other element, yields the element
	/// itself if it is a locked context, or nothing.
	/// </summary>
	private static IEnumerable<LayoutContext> GetFormattedTexts(Element6 element)
	{
		if (element is FormattedText text)
			return text.Elements.Where(IsFloatingFormattedText).Cast<LayoutContext>();

		return IsFloatingFormattedText(element) ? (new[] { (LayoutContext)element }) : Enumerable.Empty<LayoutContext>();
	}

	/// <summary>
	/// Removing the entry ensures floats carried for a sink are attached to exactly one new item.
	/// </summary>
	private List<Element6> TakePendingFloats()
	{
		if (pendingFloats == null || !pendingFloats.TryGetValue(currentBlocks, out List<Element6> floats))
			return null;

		pendingFloats.Remove(currentBlocks);
		return floats;
	}

	/// <summary>
	/// Floating shapes that follow the first page or column break are moved ahead of it, while
	/// other inlines keep their order. For example, [A, Break, B, Shape] becomes [A, Shape, Break,
	/// B]: the first loop takes A, the second takes Shape, the third takes Break and B.
	/// </summary>
	private void LayoutInlineRuns(IList<Inline> inlines)
	{
		IEnumerable<Inline> ordered;

		// Note the second test: if no floating shape exists the original order is kept, so the
		// reordering below only runs when a break and a floating shape are both present.
		if (!inlines.Any(t => t is SpecialCharacter u
				   && (u.CharacterType == SpecialCharacterType.ColumnBreak || u.CharacterType == SpecialCharacterType.PageBreak))
			|| !inlines.Any(t => t is Shape v && v.Layout.IsFloating))
		{
			ordered = inlines;
		}
		else
		{
			List<Inline> reordered = new List<Inline>();

			int breakIndex;
			for (breakIndex = 0; breakIndex < inlines.Count; breakIndex++)
			{
				Inline inline = inlines[breakIndex];

				if (inline is SpecialCharacter character
					&& (character.CharacterType == SpecialCharacterType.ColumnBreak || character.CharacterType == SpecialCharacterType.PageBreak))
					break;

				reordered.Add(inline);
			}

			for (int i = breakIndex + 1; i < inlines.Count; i++)
			{
				Inline inline = inlines[i];

				if (inline is Shape shape && shape.Layout.IsFloating)
					reordered.Add(inline);
			}

			for (int i = breakIndex; i < inlines.Count; i++)
			{
				Inline inline = inlines[i];

				if (!(inline is Shape shape && shape.Layout.IsFloating))
					reordered.Add(inline);
			}

			ordered = reordered;
		}

		// Reset on every inline, so only a column break that is the very last inline counts.
		bool endsWithColumnBreak = false;

		foreach (Inline inline in ordered)
		{
			endsWithColumnBreak = false;

			SpecialCharacterType? characterType = inline.ElementType == ElementType.SpecialCharacter
				? ((SpecialCharacter)inline).CharacterType
				: (SpecialCharacterType?)null;

			bool isBreak = characterType == SpecialCharacterType.ColumnBreak || characterType == SpecialCharacterType.PageBreak;

			if (currentElements == null)
			{
				// In compatibility mode 15 or higher a container is opened even for a break. Below
				// 15 a break does not open one, and an already open container with cckl() of zero
				// is passed to ablj on the sink and cleared before the break is laid out.
				if (layoutContext.xsr.Settings.CompatibilityMode >= 15 || !isBreak)
					StartElementContainer();
			}
			else if (currentElements.cckl() == 0 && layoutContext.xsr.Settings.CompatibilityMode < 15 && isBreak)
			{
				currentBlocks.ablj();
				currentElements = null;
			}

			LayoutInline(inline);

			if (characterType == SpecialCharacterType.ColumnBreak)
				endsWithColumnBreak = true;
		}

		// After a trailing column break, a fresh container is opened and its style receives the
		// item's node data through cbkv. currentElements is then cleared, so the next content
		// opens yet another container.
		if (endsWithColumnBreak)
		{
			LayoutItem2 item = StartElementContainer();
			item.EnsureStyle().cbkv(item.GetNodeData());
			currentElements = null;
		}
	}

	/// <summary>
	/// Absorbs following sibling paragraphs into the open container, advancing index for each one.
	/// It stops after the first sibling whose mark is visible, or at a non-paragraph, a
	/// PageBreakBefore paragraph or the end. Example: index 3, sibling 4 with a hidden mark and
	/// sibling 5 with a visible one: both are merged and index ends at 5.
	/// </summary>
	private void LayoutFollowingParagraphs(ref int index)
	{
		while (index + 1L < dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(currentParagraph).Count
			&& dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(currentParagraph)[index + 1] is Paragraph next && !next.ParagraphFormat.PageBreakBefore)
		{
			LayoutInlineRuns(next.Inlines);
			index++;

			if (!IsHiddenParagraphMark(next))
				break;
		}
	}

	/// <summary>
	/// Builds and registers the container for currentParagraph, in this order: style, page-break
	/// flags, spacing, grid pitch, item, list label, spacing against the previous block, add to
	/// sink, then carried floats. It is called again whenever a break or field result has closed
	/// the container mid-paragraph.
	/// </summary>
	private LayoutItem2 StartElementContainer()
	{
		ElementStyle style;
		LayoutItem2 item;
		List<Element6> pending;

		CharacterFormat markFormat = currentParagraph.CharacterFormatForParagraphMark;

		bool afterSectionBreak = IsSectionMarker(currentBlocks.cyhm);

		// The style takes the paragraph mark's format when the paragraph holds only floating
		// content or nothing; otherwise it takes the paragraph style's character format.
		style = DocumentConverter2.bvqe(currentParagraphFormat, IsFloatingOnly(currentParagraph.Inlines) ? markFormat : currentParagraphFormat.Style?.CharacterFormat, markFormat, GetOuterContainer(currentParagraph), afterSectionBreak, writerState, fontProvider.npe());
		// cblk(true) is set when the paragraph starts with a text box (cnhl) whose first paragraph
		// has PageBreakBefore, or when carried floats contain such a text box. Neither applies
		// directly after a section marker.
		if (StartsWithPageBreakTextBox(currentParagraph, style, afterSectionBreak))
			style.cblk(true);

		pending = TakePendingFloats();
		if (pending != null
			&& !afterSectionBreak
			&& pending.SelectMany(GetFormattedTexts).Any(t => t.araz() is TextBox box && HasPageBreakBefore(box)))
		{
			style.cblk(true);
		}

		ApplyParagraphSpacing(style);
		style.cbmf(GetGridLinePitch());

		FontResolver fonts = new FontResolver(currentParagraph.CharacterFormatForParagraphMark, this);
		LayoutItem2 newItem = new LayoutItem2();
		newItem.SetStyle(style);
		newItem.ajck(currentParagraph);
		// Node data is the paragraph-mark layout for the Ascii slot, resolved with code point 32.
		newItem.SetNodeData(fonts.Resolve(FontSlot.Ascii, 32));
		item = newItem;

		ListItem listItem;
		// listedParagraphs makes the list label appear only in the first container of a paragraph,
		// even when breaks or field results make this method run several times for it.
		if (currentParagraph.ListFormat.IsList && !listedParagraphs.ContainsKey(currentParagraph))
		{
			listedParagraphs.Add(currentParagraph, null);

			listItem = GetListNumbering().GetItem(currentParagraph);
			if (listItem != null)
			{
				LayoutListLabel(item, listItem);
			}
		}

		// Runs before the new item is added, so it compares against the sink's cyhm as it was
		// before this paragraph's item.
		ApplySpacingBetween(item, currentBlocks.cyhm as LayoutItem2);

		currentBlocks.Add(item);
		currentElements = item.Elements;
		// Counts restart per container, so a hidden-text check after a mid-paragraph break only
		// sees text laid out since then.
		hiddenCount = visibleCount = 0;

		// Carried floats go after any list label content and before this paragraph's own inlines.
		if (pending != null)
		{
			foreach (Element6 element in pending)
				item.Elements.cckp(element);
		}

		return item;
	}

	private static bool StartsWithPageBreakTextBox(Paragraph paragraph, ElementStyle style, bool afterSectionBreak)
	{
		// Nothing is flagged right after a section marker, when the style already has cblj(), or
		// for an empty paragraph.
		if (afterSectionBreak || style.cblj() || paragraph.Inlines.Count == 0)
			return false;

		return paragraph.Inlines.FirstOrDefault() is TextBox box && box.cnhl() && HasPageBreakBefore(box);
	}

	private static bool HasPageBreakBefore(TextBox textBox)
	{
		return textBox.Blocks.FirstOrDefault() is Paragraph paragraph && paragraph.ParagraphFormat.PageBreakBefore;
	}

	/// <summary>
	/// Applies NoSpaceBetweenParagraphsOfSameStyle between two consecutive paragraph items. Nothing
	/// changes unless at least one is flagged and both share the same Style. Both flagged:
	/// previous's cblv, cblx and cblz and current's cblt, cbmb and cbmd are set to 0 or false. Only
	/// previous flagged: current keeps max(cbma − previous cblw, 0), so 12 and 10 give 2, and 6 and
	/// 10 give 0.
	/// </summary>
	internal void ApplySpacingBetween(LayoutItem2 current, LayoutItem2 previous)
	{
		Paragraph paragraph = current?.ajcj() as Paragraph;
		if (paragraph == null)
			return;

		Paragraph previousParagraph = previous?.ajcj() as Paragraph;
		if (previousParagraph == null)
			return;

		ParagraphFormat format = paragraph.ParagraphFormat;
		ParagraphFormat previousFormat = previousParagraph.ParagraphFormat;

		bool previousNoSpace = previousFormat.NoSpaceBetweenParagraphsOfSameStyle;
		bool currentNoSpace = format.NoSpaceBetweenParagraphsOfSameStyle;

		// && binds tighter than ||, so this returns when neither is flagged or when the styles
		// differ.
		if (!previousNoSpace && !currentNoSpace || format.Style != previousFormat.Style)
			return;

		if (previousNoSpace && currentNoSpace)
		{
			previous.EnsureStyle().cblv(0);
			current.EnsureStyle().cblt(0);
			previous.EnsureStyle().cblx(0);
			current.EnsureStyle().cbmb(0);
			previous.EnsureStyle().cblz(false);
			current.EnsureStyle().cbmd(false);

			if (current.EnsureStyle().cbkt())
				current.EnsureStyle().cbkr().SetThickness(0);
		}
		else if (previousNoSpace)
		{
			double space = Math.Max(current.EnsureStyle().cbma() - previous.EnsureStyle().cblw(), 0);

			current.EnsureStyle().cblt(space);
			current.EnsureStyle().cbmb(space);
			current.EnsureStyle().cbmd(false);
			if (current.EnsureStyle().cbkt())
				current.EnsureStyle().cbkr().SetThickness(0);

			previous.EnsureStyle().cblv(0);
			previous.EnsureStyle().cblx(0);
			previous.EnsureStyle().cblz(false);
			if (previous.EnsureStyle().cbkt())
				previous.EnsureStyle().cbkr().SetSpacing(0);
		}
		else
		{
			current.EnsureStyle().cblt(0);
			current.EnsureStyle().cbmb(0);
			current.EnsureStyle().cbmd(false);
			if (current.EnsureStyle().cbkt())
				current.EnsureStyle().cbkr().SetThickness(0);
		}
	}

	/// <summary>
	/// Runs only for styles with cbkt() or cblr(). It finds the first border line among armo, armm,
	/// armq and armk whose kind is not None, and returns when all are None and cblr() is false. It
	/// then groups bordered paragraphs with neighbours that have identical borders and indents:
	/// both sides give SetIsPrimary, previous only gives SetIsVisible, next only gives SetIsLocked.
	/// </summary>
	private void ApplyParagraphSpacing(ElementStyle style)
	{
		if (!style.cbkt() && !style.cblr())
			return;

		TableBorders borders = style.cbkr();

		BorderLine line = borders.armo();
		if (line.pfd() == BorderKind.None)
		{
			line = borders.armm();
			if (line.pfd() == BorderKind.None)
			{
				line = borders.armq();
				if (line.pfd() == BorderKind.None)
				{
					line = borders.armk();
					if (line.pfd() == BorderKind.None && !style.cblr())
						return;
				}
			}
		}

		bool sameAsPrevious = false, sameAsNext = false;

		// Neighbours are found across block content controls. A neighbour that is not a Paragraph,
		// such as a table, becomes null here.
		Paragraph previous = FindPreviousBlock(currentParagraph) as Paragraph;
		Paragraph next = FindNextBlock(currentParagraph) as Paragraph;

		ParagraphFormat format = currentParagraph.ParagraphFormat;
		ParagraphFormat previousFormat = previous?.ParagraphFormat;
		ParagraphFormat nextFormat = next?.ParagraphFormat;

		if (previous != null && HaveSameBorders(previousFormat, format))
		{
			sameAsPrevious = true;
		}

		if (next != null && HaveSameBorders(format, nextFormat))
		{
			sameAsNext = true;
		}

		if (sameAsPrevious && sameAsNext)
		{
			borders.SetIsPrimary(true);
		}
		else if (sameAsPrevious)
		{
			borders.SetIsVisible(true);
		}
		else if (sameAsNext)
		{
			borders.SetIsLocked(true);
		}

		if (sameAsPrevious || previous != null && format.BackgroundColor.IsEmpty)
		{
			// Example: SpaceBefore 12 after a previous SpaceAfter of 8 gives 4; 6 after 8 gives 0.
			borders.SetThickness(Math.Max(format.SpaceBefore - previousFormat.SpaceAfter, 0));
		}
		else if (previous == null && format.BackgroundColor.IsEmpty)
		{
			borders.SetThickness(format.SpaceBefore);
		}

		if (sameAsNext || format.BackgroundColor.IsEmpty)
		{
			// The value is SpaceAfter plus one, so 10 gives 11.
			borders.SetSpacing(format.SpaceAfter + 1);
		}

		if (borders.GetIsLocked() || borders.GetIsPrimary())
		{
			if (nextFormat.BackgroundColor.IsEmpty && !HasAnyBorder(format))
			{
				style.cblv(0);
			}
			else
			{
				style.cblv(format.SpaceAfter + 1);
			}
		}

		if (borders.GetIsPrimary() || borders.GetIsVisible())
		{
			if (previousFormat.BackgroundColor.IsEmpty && !HasAnyBorder(format))
			{
				style.cblt(0);
			}
			else
			{
				style.cblt(Math.Max(format.SpaceBefore - previousFormat.SpaceAfter, 0));
			}
		}

		// When cbnb() holds, the border lines on the sides facing grouped neighbours are replaced
		// with BorderLine.pex.
		if (style.cbnb())
		{
			if (sameAsNext)
				borders.armr(BorderLine.pex);

			if (sameAsPrevious)
				borders.armp(BorderLine.pex);
		}
	}

	/// <summary>
	/// Returns non-zero only outside tables, with a known section, when cmbv().aopo() is not false,
	/// line spacing is not Exactly, grid mode is Line or LineAndCharacter, and clyp has a value;
	/// the pitch then comes from PageSetup.clzl.
	/// </summary>
	private double GetGridLinePitch()
	{
		if (layoutContext.IsInTable())
			return 0;

		if (currentSection == null)
			return 0;

		if (currentParagraphFormat.cmbv().aopo() == false)
			return 0;

		if (currentParagraphFormat.LineSpacingRule == LineSpacingRule.Exactly)
			return 0;

		PageSetup pageSetup = currentSection.PageSetup;
		if (pageSetup.GridMode != GridMode.Line && pageSetup.GridMode != GridMode.LineAndCharacter)
			return 0;

		if (!pageSetup.clyp.HasValue)
			return 0;

		return PageSetup.clzl(pageSetup.clyp.Value, pageSetup);
	}

	/// <summary>
	/// A previous sibling that is a content control yields its deepest last block, or null if that
	/// control is empty. A block first in its collection whose parent is a control continues the
	/// search from the control, so it finds whatever precedes the control.
	/// </summary>
	private static Block FindPreviousBlock(Block block)
	{
		int index = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(block).IndexOf(block);
		if (index > 0)
		{
			Element previous = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(block)[index - 1];
			return (previous.ElementType == ElementType.BlockContentControl)
				? LastInnerBlock((BlockContentControl)previous)
				: previous as Block;
		}

		BlockContentControl control = block.Parent as BlockContentControl;
		if (control == null)
			return null;

		return FindPreviousBlock(control);
	}

	/// <summary>
	/// Mirror of FindPreviousBlock: a following control yields its deepest first block, and a last
	/// block inside a control continues the search after the control.
	/// </summary>
	private static Block FindNextBlock(Block block)
	{
		int index = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(block).IndexOf(block);
		if (index < dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(block).Count - 1)
		{
			Element next = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(block)[index + 1];
			return (next.ElementType == ElementType.BlockContentControl)
				? FirstInnerBlock((BlockContentControl)next)
				: next as Block;
		}

		BlockContentControl control = block.Parent as BlockContentControl;
		if (control == null)
			return null;

		return FindNextBlock(control);
	}

	/// <summary>
	/// Descends through nested controls via their first blocks. An empty control at any level gives
	/// null; later siblings are not tried.
	/// </summary>
	private static Block FirstInnerBlock(BlockContentControl control)
	{
		if (control.Blocks.Count == 0)
			return null;

		Block block = control.Blocks[0];
		return (block.ElementType == ElementType.BlockContentControl)
			? FirstInnerBlock((BlockContentControl)block)
			: block;
	}

	private static Block LastInnerBlock(BlockContentControl control)
	{
		if (control.Blocks.Count == 0)
			return null;

		Block block = control.Blocks[control.Blocks.Count - 1];
		return (block.ElementType == ElementType.BlockContentControl)
			? LastInnerBlock((BlockContentControl)block)
			: block;
	}

	/// <summary>
	/// Iterates only the border types supported by first; second must also support each (clsp) and
	/// hold an equal border. The indentation check follows.
	/// </summary>
	private static bool HaveSameBorders(ParagraphFormat first, ParagraphFormat second)
	{
		foreach (SingleBorderType borderType in first.Borders.SupportedBorderTypes)
		{
			if (!second.Borders.clsp(borderType) || first.Borders[borderType] != second.Borders[borderType])
				return false;
		}

		return HaveSameIndents(first, second);
	}

	private static bool HasAnyBorder(ParagraphFormat format)
	{
		foreach (SingleBorderType borderType in format.Borders.SupportedBorderTypes)
		{
			if (format.Borders[borderType].Style != BorderStyle.None)
				return true;
		}

		return false;
	}

	/// <summary>
	/// A second paragraph with PageBreakBefore never matches, so a page break splits a group of
	/// bordered paragraphs.
	/// </summary>
	private static bool HaveSameIndents(ParagraphFormat first, ParagraphFormat second)
	{
		if (first.LeftIndentation != second.LeftIndentation)
			return false;

		if (first.RightIndentation != second.RightIndentation)
			return false;

		if (second.PageBreakBefore)
			return false;

		return true;
	}

	/// <summary>
	/// Empty collections count as floating-only. Bookmarks and preserved inlines are ignored. Any
	/// inline drawing, run or other element makes it false.
	/// </summary>
	private static bool IsFloatingOnly(InlineCollection inlines)
	{
		if (inlines.Count == 0)
			return true;

		foreach (Inline inline in inlines)
		{
			switch (inline.ElementType)
			{
				case ElementType.Shape:
				case ElementType.TextBox:
				case ElementType.Picture:
					if (!((DrawingElement)inline).Layout.IsFloating)
						return false;
					break;
				case ElementType.BookmarkStart:
				case ElementType.BookmarkEnd:
				case ElementType.PreservedInline:
					break;

				default:
					return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Builds a ListDefinition from the item's numbers and level format, makes it the item's
	/// container, and points currentElements into the label. Runs and inline pictures of the label
	/// land there, while StartElementContainer later resets currentElements to item.Elements.
	/// Floating pictures and special characters other than a final tab are dropped.
	/// </summary>
	private void LayoutListLabel(LayoutItem2 item, ListItem listItem)
	{
		ListFormat listFormat = listItem.Paragraph.ListFormat;
		ListLevelFormat levelFormat = listFormat.ListLevelFormat;

		ListDefinition label = new ListDefinition();
		label.SetNumberIds(listItem.Numbers);
		label.SetLevelCount(levelFormat.Level);
		label.SetName(DocumentConverter2.ToPageNumberFormat(levelFormat.NumberStyle));
		label.SetFormat(DocumentConverter2.ToHorizontalAlignment(levelFormat.Alignment, item.EnsureStyle().cbmr()));
		label.SetHidden(levelFormat.TrailingCharacter == ListTrailingCharacter.Tab);
		label.ajck(listItem);
		label.SetTag(listFormat.Style);
		label.SetRestart(true);

		item.SetContainer(label);
		currentElements = label.Elements;

		InlineCollection inlines = listItem.Inlines;

		for (int i = 0; i < inlines.Count; ++i)
		{
			Inline inline = inlines[i];

			switch (inline.ElementType)
			{
				case ElementType.Run:
					LayoutInline(inline);
					break;
				case ElementType.Picture:
					Picture picture = (Picture)inline;
					if (!picture.Layout.IsFloating)
						LayoutInline(picture);
					break;
				case ElementType.SpecialCharacter:
					// A tab counts only as the last label inline and only when the level's
					// trailing character is Tab. It goes to item.Elements rather than the label,
					// as a tab marker.
					if (((SpecialCharacter)inline).CharacterType == SpecialCharacterType.Tab && i == inlines.Count - 1
						&& levelFormat.TrailingCharacter == ListTrailingCharacter.Tab)
					{
						item.Elements.cckp(new LayoutMarker(TextElementKind.Tab, inline));
					}
					break;
			}
		}

		if (listItem.Paragraph.ParagraphFormat.RightToLeft)
			FormattedTextFixer.NormalizeFieldText(label);
	}

	private void LayoutInline(Inline inline)
	{
		// Inlines whose revision is Delete or MoveFrom are skipped unless cnll() or cnlm() on the
		// document's revision options returns true.
		if (inline.Revision?.RevisionType == RevisionType.Delete && !GetRevisionOptions().cnll()
			|| inline.Revision?.RevisionType == RevisionType.MoveFrom && !GetRevisionOptions().cnlm())
			return;

		switch (inline.ElementType)
		{
			case ElementType.Run:
				LayoutRun((Run)inline);
				break;
			case ElementType.Field:
				LayoutField((Field)inline);
				break;
			case ElementType.Hyperlink:
				Hyperlink hyperlink = (Hyperlink)inline;
				// A hyperlink without display inlines produces nothing. An empty address lays its
				// display inlines out as plain content, so they are not wrapped in a hyperlink
				// element.
				if (hyperlink.DisplayInlines.Count > 0)
				{
					if (string.IsNullOrEmpty(hyperlink.Address))
					{
						foreach (Inline displayInline in hyperlink.DisplayInlines)
							LayoutInline(displayInline);
					}
					else
					{
						inHyperlink = true;
						LayoutHyperlink(hyperlink);
						inHyperlink = false;
					}
				}
				break;
			case ElementType.SpecialCharacter:
				LayoutSpecialCharacter((SpecialCharacter)inline);
				break;
			case ElementType.BookmarkStart:
				LayoutBookmark((BookmarkStart)inline);
				break;
			case ElementType.Note:
				LayoutNote((Note)inline);
				break;
			case ElementType.Group:
				LayoutGroup((Group)inline);
				break;
			case ElementType.PreservedInline:
				PreservedInline preserved = (PreservedInline)inline;
				if (preserved.czel != null)
					LayoutGroup(preserved.czel.bflc());
				break;
			case ElementType.InlineContentControl:
				LayoutInlineContentControl((InlineContentControl)inline);
				break;
			case ElementType.AlignmentTab:
				LayoutAlignmentTab((AlignmentTab)inline);
				break;
			// An OLE object is laid out through its drawing element: a group goes through
			// LayoutGroup, a picture becomes an image with the picture's font layout, and anything
			// else produces nothing.
			case ElementType.OleObject:
				OleObject oleObject = (OleObject)inline;
				switch (oleObject.GetDrawingElement())
				{
					case Group group:
						LayoutGroup(group);
						break;
					case Picture picture:
						ImageWriter image = CreatePicture(picture);
						AddElement(image, image != null ? new FontResolver(GetEffectiveCharacterFormat(picture.CharacterFormat), this).Resolve(FontSlot.Ascii, 32) : null);
						break;
				}
				break;
			case ElementType.BookmarkEnd:
			case ElementType.CommentStart:
			case ElementType.CommentEnd:
			case ElementType.MoveRangeSeparator:
				break;
			default:
				// A drawing that becomes a LayoutContext (a text box) is passed to
				// LayoutShapeChildren, which may flatten nested text boxes. Every other drawing is
				// added directly.
				if (inline is DrawingElement drawing)
				{
					FloatingDrawing element = CreateElement(drawing, ContentMode.Full);
					CharacterLayout layout = element != null ? new FontResolver(GetEffectiveCharacterFormat(drawing.CharacterFormat), this).Resolve(FontSlot.Ascii, 32) : null;

					if (element is LayoutContext context)
					{
						LayoutShapeChildren(context, layout);
						return;
					}

					AddElement(element, layout);
				}
				break;
		}
	}

	private void LayoutGroup(Group group)
	{
		// For a simple group, each child from EnumerateChildren(group, true) becomes its own
		// element with no font layout; otherwise one element is built for the whole group.
		if (IsSimpleGroup(group))
		{
			foreach (DrawingElement child in EnumerateChildren(group, true))
				AddElement(CreateElement(child, ContentMode.Full), null);
		}
		else
		{
			AddElement(CreateElement(group, ContentMode.Full), null);
		}
	}

	private void LayoutAlignmentTab(AlignmentTab tab)
	{
		AlignmentTabSpec spec = DocumentConverter2.ToAlignmentTabSpec(tab);
		CharacterLayout layout = new FontResolver(GetEffectiveCharacterFormat(tab.CharacterFormat), this).Resolve(FontSlot.Ascii, 32);
		AddFormattedElement(layout, spec);
	}

	private void LayoutInlineContentControl(InlineContentControl control)
	{
		foreach (Inline inline in control.Inlines)
			LayoutInline(inline);
	}

	/// <summary>
	/// An item holding exactly one element that is itself a LayoutContext is replaced: the inner
	/// context is laid out on its own, recursively, abli(i) is called and i steps back so the next
	/// item is not skipped. The outer context is added only if Items() still has entries
	/// afterwards.
	/// </summary>
	private void LayoutShapeChildren(LayoutContext context, CharacterLayout layout)
	{
		for (int i = 0; i < context.Items().Count; i++)
		{
			if (context.Items()[i] is LayoutItem2 item && item.Elements.cckl() == 1)
			{
				if (item.Elements.First() is LayoutContext inner)
				{
					LayoutShapeChildren(inner, layout);
					context.Items().abli(i);
					--i;
				}
			}
		}

		if (context.Items().Any())
			AddElement(context, layout);
	}

	/// <summary>
	/// Null elements, from skipped or unsupported drawings, are ignored. Adding a drawing whose
	/// arbl() is false marks that a new line starts.
	/// </summary>
	private void AddElement(FloatingDrawing element, CharacterLayout layout)
	{
		if (element != null)
		{
			AddFormattedElement(layout, element);
			if (!element.arbl())
				startsNewLine = true;
		}
	}

	/// <summary>
	/// In DiscardText mode a TextBox is built as a plain shape, which lets CreateGroup pair that
	/// shape with a TextOnly copy. Charts are built only when adn.syl() holds, preserved drawing
	/// elements yield null, and other unknown types throw.
	/// </summary>
	public FloatingDrawing CreateElement(DrawingElement element, ContentMode mode)
	{
		FloatingDrawing drawingObject = null;

		switch (element.ElementType)
		{
			case ElementType.Shape:
				drawingObject = CreateShape((Shape)element);
				break;

			case ElementType.TextBox:
				drawingObject = (mode == ContentMode.DiscardText)
					? CreateShape((Shape)element)
					: CreateTextBox((TextBox)element, mode);
				break;

			case ElementType.Picture:
				drawingObject = CreatePicture((Picture)element);
				break;

			case ElementType.Group:
				drawingObject = CreateGroup((Group)element);
				break;

			case ElementType.Chart:
				if (adn.syl())
					drawingObject = CreateChart((Chart)element);
				break;

			case ElementType.Canvas:
				drawingObject = CreateCanvas((Canvas)element);
				break;

			case ElementType.PreservedDrawingElement:
				break;

			default:
				throw DocumentConverter2.CreateUnsupportedError(element.ElementType);
		}

		if (drawingObject != null)
		{
			drawingObject.arba(element);
			drawingObject.ajck(element);
		}

		return drawingObject;
	}

	private void LayoutBookmark(BookmarkStart bookmark)
	{
		AppendElement(new LayoutSpacer(bookmark.Name, bookmark));
	}

	private LayoutBase CreateShape(Shape shape)
	{
		// Skipped elements and shapes of type None return null, which AddElement ignores.
		if (ShouldSkipElement(shape, layoutContext) || shape.ShapeType == ShapeType.None)
			return null;

		var drawingObject = new LayoutBase();
		ApplyShapeLayout(shape, drawingObject, ContentMode.Full);

		return drawingObject;
	}

	private ImageWriter CreatePicture(Picture picture)
	{
		if (ShouldSkipElement(picture, layoutContext) || picture.ShapeType == ShapeType.None)
			return null;

		Stream stream = null;

		object dataKey;
		FrameMetadata2 pictureType;
		double scale;

		// In TrialMode, JPEG, PNG and TIFF pictures use a raw stream as the data key with scale 0.
		// That stream is the picture content's stream when there is one, else a PNG made by
		// DecodeWriter.cgir, else the fallback image. Other pictures take their key, type, stream
		// and scale from the CachedResource view.
		bool useContent = layoutContext.TrialMode;
		if (useContent)
		{
			PictureFormat format = picture.Format;
			useContent = format == PictureFormat.Jpeg || format == PictureFormat.Png || format == PictureFormat.Tiff;
		}

		if (useContent)
		{
			var pictureContent = picture.czei.PictureContent.czdu;
			if (pictureContent != null)
			{
				pictureType = PictureHelper.onk(pictureContent);
				stream = pictureContent.Open();
			}
			else if (DecodeWriter.cgir(picture.PictureStream, ref stream, Picture.cmiy(picture.Format), out _))
			{
				pictureType = FrameMetadata2.Png;
				// The converted stream is moved back to its start so readers begin at the first
				// byte.
				stream.Seek(0, SeekOrigin.Begin);
			}
			else
			{
				pictureType = FrameMetadata2.Png;
				stream = PictureLoader.FallbackImage;
			}

			dataKey = stream;
			scale = 0;
		}
		else
		{
			CachedResource resource = picture;

			dataKey = resource.DataKey;
			pictureType = resource.__na14d3a1b8945f0e5c6779262();
			stream = resource.__ncce18350e67df6d7db1076c9();
			scale = resource.__n1ad1a7d9568152318fea012b();
		}

		var drawingObject = new ImageWriter();
		drawingObject.afpy(dataKey);
		drawingObject.afpz(pictureType);
		drawingObject.afqa(stream);
		drawingObject.afqb(scale);
		drawingObject.afqc(picture.PictureStream);
		drawingObject.afqd(picture.czei.ckkv().cmlb().ccrv());
		drawingObject.afqe(picture.czei.PictureContent.cklb ?? GemBox.Drawing.Imaging.BitmapEffects.None);

		if (picture.HasCustomMetadata())
		{
			var metadata = picture.Metadata;
			drawingObject.cyja = metadata.Title;
			drawingObject.cyjb = metadata.Description;
		}

		ApplyShapeLayout(picture, drawingObject, ContentMode.Full);
		// Each created picture is handed to the stream holder from layoutContext.
		layoutContext.GetStreamHolder().__n63f151f6a2e5bd43e2182db5(drawingObject);

		return drawingObject;
	}

	private ipn CreateGroup(Group group)
	{
		if (ShouldSkipElement(group, layoutContext))
			return null;

		// Bounds come from group.ckig().bdjn() when present; otherwise a PageMargins2 is filled
		// from the layout's clhn() values, or 0 when clhn() is null, and from the group's size.
		PageMargins2 margins = group.ckig().bdjn();
		if (margins == null)
		{
			margins = new PageMargins2();
			margins.SetRight(group.Layout.clhn()?.bimv().Value ?? 0);
			margins.SetTop(group.Layout.clhn()?.bimt().Value ?? 0);
			margins.SetLeft(group.Layout.Size.Height);
			margins.SetBottom(group.Layout.Size.Width);
		}

		var drawingObject = new ipn();
		drawingObject.bxoq(new Bounds(margins.GetTop(), margins.GetRight(), margins.GetBottom(), margins.GetLeft()));

		ApplyElementLayout(group, drawingObject, ContentMode.Full);

		foreach (DrawingElement child in EnumerateChildren(group, false))
		{
			// A text box with czeq becomes two children: a DiscardText shape first, then a
			// TextOnly frame drawn above it.
			if (child is TextBox textBox && textBox.czeq != null)
			{
				drawingObject.Elements.cckp(CreateElement(child, ContentMode.DiscardText));
				drawingObject.Elements.cckp(CreateElement(child, ContentMode.TextOnly));
			}
			else
			{
				FloatingDrawing element = CreateElement(child, ContentMode.Full);
				if (element != null)
					drawingObject.Elements.cckp(element);
			}
		}

		// Runs after ApplyElementLayout, so it replaces the rotation taken from the group's
		// transform with 0.
		drawingObject.arbh().bquf(0);

		if (group.czdt == null)
			drawingObject.bxos();

		return drawingObject;
	}

	private jm CreateCanvas(Canvas canvas)
	{
		if (ShouldSkipElement(canvas, layoutContext))
			return null;

		var drawingObject = new jm();
		ApplyShapeLayout(canvas, drawingObject, ContentMode.Full);

		// Children that resolve to null, such as skipped or preserved drawings, are left out.
		foreach (FloatingDrawing element in canvas.GetDrawingCollection().Select(CreateFloatingElement).Where(e => e != null))
			drawingObject.Elements.cckp(element);

		return drawingObject;
	}

	private LayoutContext CreateTextBox(TextBox textBox, ContentMode mode)
	{
		if (ShouldSkipElement(textBox, layoutContext) || textBox.ShapeType == ShapeType.None)
			return null;

		var context = new LayoutContext(LayoutKind.cfsj);
		context.GetState().cbqu(DocumentConverter2.ToVerticalAlignment(textBox.TextBoxFormat.VerticalAlignment));
		context.GetState().cbrf(textBox.TextBoxFormat.AutoFit == TextAutoFit.ResizeShapeToFitText);
		context.GetState().cbqw(DocumentConverter2.ToTextDirectionKind(textBox.TextBoxFormat.TextDirection));
		context.GetState().cbrd(textBox.TextBoxFormat.WrapText);
		context.GetState().cbqy(DocumentConverter2.ToInsets(textBox.TextBoxFormat.InternalMargin));
		context.GetState().cbrj(textBox.TextBoxFormat.ckpq());
		context.GetState().cbrn(textBox.TextBoxFormat.ckpu());
		context.GetState().cbrr(textBox.ShapeType == ShapeType.TextPath);
		context.GetState().cbrz(textBox.Document.cjzv() && textBox.Document.Settings.CompatibilityMode <= 11);

		// With UpdateTextBoxHeights enabled, the text box's cnht receives progress values through
		// the callback; otherwise no callback is set.
		context.SetProgressCallback(paginatorOptions.UpdateTextBoxHeights ? new Action<double>(textBox.cnht) : null);

		// Contents are laid out into the context's items before the shape layout is applied.
		containerCallback(textBox.Blocks, context.Items());
		ApplyShapeLayout(textBox, context, mode);

		// A text box with cnhn() gets a locked context, which MoveFloatingElements and
		// StartsWithPageBreakTextBox treat as floating text. Its insets are also adjusted from
		// cnhn() values.
		if (textBox.cnhn() != null)
		{
			context.SetLocked(true);

			if (textBox.cnhn().xhu() == 0)
				context.arbg(true);

			double? space = textBox.cnhn().xiu()?.Space;
			if (space != null)
				context.GetState().cbra(new AnchorLayer(space.Value));

			// Offsets are stored in twips and converted to points: 240 twips become 12 points.
			// Horizontal goes onto spd and spf, vertical onto sph and spj, of the current insets
			// or of AnchorLayer.soy when none exist.
			double vertical = LengthUnitConverter.Convert(textBox.cnhn().xii(), LengthUnit.Twip, LengthUnit.Point);
			double horizontal = LengthUnitConverter.Convert(textBox.cnhn().xia(), LengthUnit.Twip, LengthUnit.Point);

			if (vertical > 0 || horizontal > 0)
			{
				AnchorLayer current = context.GetState().cbqz() ?? AnchorLayer.soy;
				context.GetState().cbra(new AnchorLayer(current.spd() + horizontal, current.sph() + vertical, current.spf() + horizontal, current.spj() + vertical));
			}

			context.GetState().cbrz(true);
		}

		return context;
	}

	/// <summary>
	/// A group is simple only when it is floating, positioned by alignment on both axes, and
	/// wrapped neither Square nor TopAndBottom; an inline group or an absolutely positioned one is
	/// never simple.
	/// </summary>
	private static bool IsSimpleGroup(Group group)
	{
		if (!(group.Layout is FloatingLayout layout
				&& layout.HorizontalPosition.PositionType == HorizontalPositionType.Alignment
				&& layout.VerticalPosition.PositionType == VerticalPositionType.Alignment))
			return false;

		switch (layout.WrappingStyle)
		{
			case TextWrappingStyle.Square:
			case TextWrappingStyle.TopAndBottom:
				return false;

			default:
				return true;
		}
	}

	private static void CopyFillFromGroup(DrawingElement element, Group group)
	{
		// Only fills whose ckfv() is BrushKind.Group are replaced, each with its own clone of the
		// group's fill.
		if (element is Shape shape && shape.Fill.ckfv() == BrushKind.Group)
			shape.ckot(group.Fill.Clone());
		else if (element is Group innerGroup && innerGroup.Fill.ckfv() == BrushKind.Group)
			innerGroup.ckij(group.Fill.Clone());
	}

	/// <summary>
	/// After normalization, 45–134.99 and 225–314.99 count as vertical. For example 90 and 270 give
	/// true, 0 and 180 give false.
	/// </summary>
	private static bool IsVerticalRotation(double angle)
	{
		angle = PolygonGeometry2.NormalizeAngle(angle);
		return angle >= 45 && (angle < 135 || angle >= 225 && angle < 315);
	}

	/// <summary>
	/// Position is offset and then scaled per axis. For vertically rotated elements the axis scales
	/// are swapped for size, and the position is corrected around the centre. Example with rotation
	/// 90, width 100, height 50, scaleX 2 and scaleY 1: x gains 50, y loses 25, and the size
	/// becomes 100 × 100.
	/// </summary>
	private static void ScaleFloatingElement(DrawingElement element, double offsetX, double offsetY, double scaleX, double scaleY)
	{
		FloatingLayout layout = (FloatingLayout)element.Layout;
		double x = layout.HorizontalPosition.Value;
		double y = layout.VerticalPosition.Value;
		double width = layout.Size.Width;
		double height = layout.Size.Height;
		double rotation = layout.Transform.Rotation;

		x = (x - offsetX) * scaleX;
		y = (y - offsetY) * scaleY;

		if (IsVerticalRotation(rotation))
		{
			x += width / 2 * (scaleX - scaleY);
			y += height / 2 * (scaleY - scaleX);

			width *= scaleY;
			height *= scaleX;
		}
		else
		{
			width *= scaleX;
			height *= scaleY;
		}

		layout.HorizontalPosition = new HorizontalPosition(x, LengthUnit.Point, HorizontalPositionAnchor.TopLeftCorner);
		layout.VerticalPosition = new VerticalPosition(y, LengthUnit.Point, VerticalPositionAnchor.TopLeftCorner);
		layout.Size = new Size(width, height);
	}

	/// <summary>
	/// The element's centre is rotated about the point (width / 2, height / 2), the element is
	/// shifted by the centre's displacement, and angle is added to its own rotation. Only one wrap
	/// is applied: 350 + 20 gives 370, stored as 10.
	/// </summary>
	private static void RotateFloatingElement(DrawingElement element, double angle, double width, double height)
	{
		if (angle == 0)
			return;

		var layout = (FloatingLayout)element.Layout;
		double x = layout.HorizontalPosition.Value;
		double y = layout.VerticalPosition.Value;
		double elementWidth = layout.Size.Width;
		double elementHeight = layout.Size.Height;

		var matrix = PolygonGeometry2.CreateRotationMatrix(angle, width / 2, height / 2);
		var center = PolygonGeometry2.CreateVector(x + elementWidth / 2, y + elementHeight / 2);
		var rotated = MatrixExtensions.ntd(in matrix, in center);
		float deltaX = center.X - rotated.X;
		float deltaY = center.Y - rotated.Y;

		layout.HorizontalPosition = new HorizontalPosition(x - deltaX, LengthUnit.Point, HorizontalPositionAnchor.TopLeftCorner);
		layout.VerticalPosition = new VerticalPosition(y - deltaY, LengthUnit.Point, VerticalPositionAnchor.TopLeftCorner);

		Transform transform = layout.Transform;
		double rotation;
		transform.Rotation = rotation = transform.Rotation + angle;
		if (rotation >= 360)
			layout.Transform.Rotation -= 360;
	}

	/// <summary>
	/// The element's position is added to the group's position, flips are combined by XOR, and
	/// rotation, size and clhn() come from the element. The result is a copy of the group's layout
	/// made by clhp().
	/// </summary>
	private static void ApplyGroupTransform(DrawingElement element, Layout groupLayout)
	{
		if (!(groupLayout is FloatingLayout floating))
			return;

		var elementLayout = (FloatingLayout)element.Layout;
		var result = (FloatingLayout)floating.clhp();

		result.HorizontalPosition = new HorizontalPosition(floating.HorizontalPosition.RelativeTo, floating.HorizontalPosition.Value + elementLayout.HorizontalPosition.Value, floating.HorizontalPosition.PositionType);
		result.VerticalPosition = new VerticalPosition(floating.VerticalPosition.RelativeTo, floating.VerticalPosition.Value + elementLayout.VerticalPosition.Value, floating.VerticalPosition.PositionType);
		result.Transform.Rotation = elementLayout.Transform.Rotation;
		result.Transform.FlipHorizontal ^= elementLayout.Transform.FlipHorizontal;
		result.Transform.FlipVertical ^= elementLayout.Transform.FlipVertical;
		result.Size = elementLayout.Size;
		result.clho(elementLayout.clhn());
		element.Layout = result;
	}

	private ImageWriter CreateChart(Chart chart)
	{
		// A null stream means the chart could not be rendered, and no element is created.
		MemoryStream stream = HostBridge.GetInstance().GetBridge().bxll(chart.ExcelChart, chart.Layout.Size.Width, chart.Layout.Size.Height);
		if (stream == null)
			return null;

		var drawingObject = new ImageWriter();
		drawingObject.afpy(stream);
		drawingObject.afpz(FrameMetadata2.Png);
		drawingObject.afqa(stream);
		drawingObject.afqc(stream);

		if (chart.HasCustomMetadata())
		{
			var metadata = chart.Metadata;
			drawingObject.cyja = metadata.Title;
			drawingObject.cyjb = metadata.Description;
		}

		ApplyElementLayout(chart, drawingObject, ContentMode.Full);
		layoutContext.GetStreamHolder().__n63f151f6a2e5bd43e2182db5(drawingObject);

		return drawingObject;
	}

	/// <summary>
	/// Elements marked by metadata ckhd(), and hidden elements other than cnhn() text boxes, are
	/// always skipped. Inside a table, floating elements are also skipped unless their layout has
	/// ckug() or IsFloatingOutsideText holds.
	/// </summary>
	private static bool ShouldSkipElement(DrawingElement element, DocumentLayoutBuilder context)
	{
		if (element.HasCustomMetadata() && element.Metadata.ckhd()
			|| IsHiddenNonTextBox(element))
		{
			return true;
		}

		if (!context.IsInTable() || !element.Layout.IsFloating)
			return false;

		var layout = element.Layout as FloatingLayout;

		if (layout == null || layout.ckug())
			return false;

		return !IsFloatingOutsideText(layout, context);
	}

	private static bool IsHiddenNonTextBox(DrawingElement element)
	{
		return !(element is TextBox textBox && textBox.cnhn() != null) && element.CharacterFormat.Hidden;
	}

	/// <summary>
	/// Only Square and Tight wrapping can return true. For those, anchoring to a margin or the
	/// top-left corner on either axis defers to IsAtTableDepth; other anchors return true.
	/// </summary>
	private static bool IsFloatingOutsideText(FloatingLayout layout, DocumentLayoutBuilder context)
	{
		switch (layout.WrappingStyle)
		{
			case TextWrappingStyle.Square:
			case TextWrappingStyle.Tight:
				switch (layout.HorizontalPosition.RelativeTo)
				{
					case HorizontalPositionAnchor.LeftMargin:
					case HorizontalPositionAnchor.RightMargin:
					case HorizontalPositionAnchor.TopLeftCorner:
						return context.IsAtTableDepth();
				}
				switch (layout.VerticalPosition.RelativeTo)
				{
					case VerticalPositionAnchor.TopMargin:
					case VerticalPositionAnchor.BottomMargin:
					case VerticalPositionAnchor.TopLeftCorner:
						return context.IsAtTableDepth();
				}

				return true;
		}

		return false;
	}

	/// <summary>
	/// The search stops without a match at the first Section ancestor, so it never looks above a
	/// section.
	/// </summary>
	private static bool HasAncestor<T>(Element element)
	{
		if (element == null)
			return false;

		Element parent = element.Parent;
		if (parent is T)
			return true;

		if (parent is Section)
			return false;

		return HasAncestor<T>(parent);
	}

	private void ApplyElementLayout(DrawingElement element, FloatingDrawing target, ContentMode mode)
	{
		// TextOnly takes size and position from the text box's czeq layout. Rotation is the sum of
		// both transforms and flips combine by XOR, so a 30° shape with a 10° inner frame gives
		// 40°.
		if (mode == ContentMode.TextOnly)
		{
			TextBox textBox = (TextBox)element;
			Layout textLayout = textBox.czeq;
			target.arbe(new SizeD(textLayout.Size.Width, textLayout.Size.Height));
			target.arbc(DocumentConverter2.CreateFloatingPosition((FloatingLayout)textLayout, pageNumberProvider(), layoutContext.IsInTable()));

			if (element.Layout.Transform != null
				&& textBox.czeq.Transform != null)
			{
				target.arbh().bquf(element.Layout.Transform.Rotation + textBox.czeq.Transform.Rotation);
				target.arbh().bquh(element.Layout.Transform.FlipHorizontal ^ textBox.czeq.Transform.FlipHorizontal);
				target.arbh().bquj(element.Layout.Transform.FlipVertical ^ textBox.czeq.Transform.FlipVertical);
			}
			return;
		}

		var size = GetElementSize(element);
		// A NaN height, as from an auto-sized element, is stored as 0.
		target.arbe(new SizeD(size.Width, double.IsNaN(size.Height) ? 0 : size.Height));

		bool isFloatingTextBox = element is TextBox box && box.cnhl();

		if (element.Layout.IsFloating)
		{
			var floating = (FloatingLayout)element.Layout;
			// Vertically floating text boxes are positioned as if inside a table, even at top
			// level.
			bool inTable = layoutContext.IsInTable() || IsVerticallyFloatingTextBox(element, floating);

			target.arbc(DocumentConverter2.CreateFloatingPosition(floating, pageNumberProvider(), inTable));

			// In legacy compatibility modes below 15, or for a floating text box in a header whose
			// page has a negative top margin, the wrap mode is forced to None.
			bool legacyHeader = element.Document.cjzv()
				&& element.Document.Settings.CompatibilityMode < 15
				&& element.GetParentElements().Any(q => q.ElementType == ElementType.HeaderFooter);

			if (legacyHeader
				|| isFloatingTextBox
					&& element.GetParentElements().FirstOrDefault(q => q.ElementType == ElementType.HeaderFooter) is HeaderFooter header
					&& header.Parent.PageSetup.PageMargins.Top < 0)
			{
				target.arbb().bitr(ImageWrapMode.None);
			}
		}

		if (isFloatingTextBox)
		{
			target.arbb().biuj(true);

			// Floating text boxes with Bottom or TopAndBottom wrapping also get biuh(true).
			if (target.arbb()?.bitq() is var wrapMode && (wrapMode == ImageWrapMode.Bottom || wrapMode == ImageWrapMode.TopAndBottom))
				target.arbb().biuh(true);
		}

		var transform = element.Layout.Transform;

		if (transform != null)
		{
			target.arbh().bquf(transform.Rotation);
			target.arbh().bquh(transform.FlipHorizontal);
			target.arbh().bquj(transform.FlipVertical);
		}

		var hyperlink = element.Parent as Hyperlink;
		ApplyHyperlink(target, hyperlink);
	}

	private static bool IsVerticallyFloatingTextBox(DrawingElement element, FloatingLayout layout)
	{
		bool result;

		// True only for cnhl() text boxes anchored to a paragraph or line that are not positioned
		// Inside or Outside. Legacy documents at compatibility mode 11 or lower always give false.
		if (!(element is TextBox textBox) || !textBox.cnhl())
			return false;

		if (element.Document.cjzv() && element.Document.Settings.CompatibilityMode <= 11)
			return false;

		result = (layout.VerticalPosition.RelativeTo == VerticalPositionAnchor.Paragraph || layout.VerticalPosition.RelativeTo == VerticalPositionAnchor.Line);

		if (result)
			result = !(layout.VerticalPosition.PositionType == VerticalPositionType.Outside || layout.VerticalPosition.PositionType == VerticalPositionType.Inside);

		return result;
	}

	private Size GetElementSize(DrawingElement element)
	{
		// A group with czdt is sized relative to that section data; every other element uses its
		// page size.
		if (element is Group group && group.czdt != null)
			return element.GetSizeInSection(group.czdt.ckqo());

		return element.GetPageSize();
	}

	private void ApplyShapeLayout(Shape shape, LayoutBase target, ContentMode mode)
	{
		ApplyElementLayout(shape, target, mode);

		// Geometry is passed as a delegate, so CreateShapeGeometry runs only when the target asks
		// for it.
		target.atfw(() => CreateShapeGeometry(shape, mode));

		// TextOnly frames get no fill or outline, and text paths get a fill but no outline.
		if (mode != ContentMode.TextOnly)
		{
			target.atfs(DocumentConverter2.ToFillValue(shape.Fill, layoutContext));
			if (shape.ShapeType != ShapeType.TextPath)
				target.atfq(DocumentConverter2.ToStrokeStyle(shape.Outline));
		}

		// A Line with arrowheads whose fill reports aykd() gets a fill derived from its stroke, so
		// the arrowheads are painted.
		if (target.atfr().aykd() && shape.ShapeType == ShapeType.Line
			&& (shape.ckof() != null || shape.ckoh() != null))
		{
			target.atfs(target.atfp().chad());
		}

		target.atfu(shape.cknz());
	}

	public static DefaultDrawOptions CreateShapeGeometry(Shape shape, ContentMode mode)
	{
		CustomGeometry geometry = shape.czdv;

		// TextOnly frames always use a rectangle. Preset shapes without custom geometry load their
		// resource by casting ShapeType to ResourceId, so both enums must keep matching values.
		// TextPath maps to Rectangle and PentagonArrow maps to Pentagon.
		if (mode == ContentMode.TextOnly)
			geometry = EmbeddedResourceCache.LoadEntry(ResourceId.Rectangle);
		else if (geometry == null && shape.ShapeType != ShapeType.Custom)
			geometry = EmbeddedResourceCache.LoadEntry((ResourceId)(shape.ShapeType == ShapeType.TextPath ? ShapeType.Rectangle :
				shape.ShapeType == ShapeType.PentagonArrow ? ShapeType.Pentagon : shape.ShapeType));

		var line = new ArrowheadedLine(geometry, shape.AdjustValues);
		line.SetStartArrow(DocumentConverter2.CreateLineEnds(shape, shape.ckof()));
		line.SetEndArrow(DocumentConverter2.CreateLineEnds(shape, shape.ckoh()));

		var options = new DefaultDrawOptions(line);
		return options;
	}

	/// <summary>
	/// A hyperlink is attached only to drawings whose arbl() is true.
	/// </summary>
	private static void ApplyHyperlink(FloatingDrawing target, Hyperlink hyperlink)
	{
		if (hyperlink != null && target.arbl())
			target.arbk(CreateHyperlink(hyperlink));
	}

	private void LayoutRun(Run run)
	{
		LayoutText(run.Text, run.CharacterFormat, run.Content);
	}

	private void LayoutText(string text, CharacterFormat characterFormat, StyleSpan span)
	{
		if (string.IsNullOrEmpty(text))
			return;

		// visibleCount counts every non-empty text and hiddenCount counts the hidden ones; their
		// equality drives the hidden-paragraph-mark handling.
		visibleCount++;

		var format = GetEffectiveCharacterFormat(characterFormat);
		if (format.Hidden)
		{
			hiddenCount++;
		}
		else
		{
			foreach (TextRun run in SplitTextRuns(text, format, span))
			{
				var part = run.GetText();
				var layout = run.GetLayout();

				// SmallCaps takes precedence: AllCaps is ignored when both are set.
				if (format.SmallCaps)
					LayoutSmallCaps(part, layout, run.GetSpan(), format.RightToLeft);
				else
				{
					if (format.AllCaps)
						part = part.ToUpperInvariant();

					LayoutTextWithFonts(part, layout, run.GetSpan(), format.RightToLeft);
				}
			}
		}
	}

	/// <summary>
	/// Splits text into runs that each use one font slot. A new run begins when a character's slot
	/// differs, except that characters in the high-ANSI range never start one. Surrogate pairs take
	/// the HAnsi slot and move two characters. Variation selectors join the current run, or are
	/// dropped when no run is open.
	/// </summary>
	private IEnumerable<TextRun> SplitTextRuns(string text, CharacterFormat format, StyleSpan span)
	{
		FontSlot slot = FontSlot.Ascii;
		textBuffer.Length = 0;

		FontResolver fonts = new FontResolver(format, this);
		int step;

		for (int i = 0; i < text.Length; i += step)
		{
			step = ParseNumber(text, i);

			if (step > 0)
			{
				if (textBuffer.Length > 0)
					textBuffer.Append(text, i, step);

				continue;
			}

			char character = text[i];

			bool isHighSurrogate = char.IsHighSurrogate(character);
			FontSlot characterSlot = isHighSurrogate ? FontSlot.HAnsi : CharacterWidthTable.GetScriptFamily(character, format.cjkk());

			if (characterSlot != slot && textBuffer.Length > 0 && !CharacterWidthTable.IsHighAnsiRange(character))
			{
				// The slice starts at i − textBuffer.Length. For example, two chars of one slot
				// followed by a third of another yield slice (0, 2) here, and the last run starts
				// at offset 2.
				yield return new TextRun(textBuffer.ToString(), fonts.Resolve(slot, StringBuilderExtensions2.ReadCodePoint(textBuffer, 0)), span.Slice(i - textBuffer.Length, textBuffer.Length));
				textBuffer.Length = 0;
			}

			slot = characterSlot;

			if (isHighSurrogate && i + 1 < text.Length)
			{
				textBuffer.Append(character);
				textBuffer.Append(text[i + 1]);
				step = 2;
			}
			else
			{
				textBuffer.Append(character);
				step = 1;
			}
		}

		if (textBuffer.Length > 0)
			yield return new TextRun(textBuffer.ToString(), fonts.Resolve(slot, StringBuilderExtensions2.ReadCodePoint(textBuffer, 0)), StyleHelper.aieu(span, text.Length - textBuffer.Length));
	}

	/// <summary>
	/// Returns the given format unless a revision or hyperlink styling changes it. A changed format
	/// comes from a temporary Run's CharacterFormat when the owning inline is known, or from Clone
	/// otherwise.
	/// </summary>
	private CharacterFormat GetEffectiveCharacterFormat(CharacterFormat format)
	{
		Inline inline = ((IStyleProperties)format).GetValueObject() as Inline;
		var revision = GetRevision(inline);

		if (inline != null && revision != null
			|| format.czdh != null && (GetRevisionOptions().ShowRevisions & ShowRevisionType.Formatting) != 0)
		{
			if (inline != null)
			{
				Run run = new Run(inline.Document) { ParentCollection = inline.ParentCollection };
				((IFormatHolder<TextStyle>)run).__n254d1824f3274692bd10ec9a(format.cjju().Clone());
				format = run.CharacterFormat;
			}
			else
			{
				format = format.Clone();
			}

			if (revision != null)
				ApplyRevisionFormat(format, revision.RevisionType);

			// Formatting changes (czdh) are styled as FormatChange only when cnlo() on the
			// document's revision options is true.
			if (format.czdh != null && currentParagraph.Document.RevisionOptions.cnlo())
				ApplyRevisionFormat(format, RevisionType.FormatChange);
		}

		// Inside a hyperlink, with character styles applied, the resource-named style is replaced
		// by its base style, or by the document default when there is no base style.
		if (appliesCharacterStyle && inHyperlink)
		{
			var style = format.Style;
			if (style != null && style.Name == ResourceStrings.GetString(-1865347182))
			{
				if (inline != null)
				{
					TextStyle properties = format.cjju().Clone();
					properties.SetCharacterStyle(style.BaseStyle);

					var run = new Run(inline.Document) { ParentCollection = inline.ParentCollection };
					((IFormatHolder<TextStyle>)run).__n254d1824f3274692bd10ec9a(properties);
					return run.CharacterFormat;
				}

				return style.BaseStyle?.CharacterFormat ?? format.Document.DefaultCharacterFormat;
			}
		}

		return format;
	}

	/// <summary>
	/// Walks up from the inline to the first ancestor inline carrying a revision. It returns null
	/// when there is none, or when ShowRevisions lacks the flag that cnlr maps the revision type
	/// to.
	/// </summary>
	private Revision GetRevision(Inline inline)
	{
		if (inline == null)
			return null;

		Revision revision = inline.Revision;

		Element element = inline;
		while (revision == null && element != null)
		{
			if (element is Inline parentInline && parentInline.Revision != null)
				revision = parentInline.Revision;
			else
				element = element.Parent;
		}

		if (revision == null)
			return null;

		if ((GetRevisionOptions().ShowRevisions & RevisionOptions.cnlr(revision.RevisionType)) == 0)
			return null;

		return revision;
	}

	private void ApplyRevisionFormat(CharacterFormat format, RevisionType revisionType)
	{
		RevisionOptions options = currentParagraph.Document.RevisionOptions;
		RevisionColor color = options.cnlq(revisionType);
		RevisionTextEffect effect = options.cnlp(revisionType);

		// A zero effect leaves the font colour alone; cnlt still receives the format and the
		// effect.
		if (effect != 0)
			format.FontColor = RevisionOptions.cnls(color);

		RevisionOptions.cnlt(format, effect);
	}

	/// <summary>
	/// Splits the text across fonts reported by cvvh. A layout different from the input is
	/// registered through writerState.Pending.udq. offset keeps span slices aligned: parts of 3 and
	/// 4 chars get slices (0, 3) and (3, 4).
	/// </summary>
	private void LayoutTextWithFonts(string text, CharacterLayout layout, StyleSpan span, bool rightToLeft)
	{
		int offset = 0;

		foreach (KeyValuePair<string, FontDescriptor2> part in fontProvider.npe().cvvh(text, layout.anze(), layout.anyz(), layout.anyy()))
		{
			var fontLayout = layout.anzu(part.Value);

			LayoutTextPart(part.Key, !ReferenceEquals(fontLayout, layout) ? writerState.Pending.udq(fontLayout) : layout, span.Slice(offset, part.Key.Length), rightToLeft);

			offset += part.Key.Length;
		}
	}

	private void LayoutTextPart(string text, CharacterLayout layout, StyleSpan span, bool rightToLeft)
	{
		AddFormattedText(layout, rightToLeft, CreateTextParts(text, layout, span));
	}

	/// <summary>
	/// Cuts the text wherever letter case changes; non-letters join the current part. "HeLLo" gives
	/// "H", "e", "LL", "o". Upper-case parts keep the layout, and lower-case ones are upper-cased
	/// at 0.8 of the size from anzd().
	/// </summary>
	private void LayoutSmallCaps(string text, CharacterLayout layout, StyleSpan span, bool rightToLeft)
	{
		int start = 0, length = 0;
		bool isUpper = true;

		foreach (char character in text)
		{
			if (char.IsLetter(character))
			{
				bool characterIsUpper = char.IsUpper(character);

				if (length == 0)
					isUpper = characterIsUpper;
				else if (characterIsUpper != isUpper)
				{
					LayoutSmallCapsPart(text, start, length, layout, isUpper, span, rightToLeft);
					isUpper = characterIsUpper;
					start += length;
					length = 0;
				}
			}

			length++;
		}

		LayoutSmallCapsPart(text, start, length, layout, isUpper, span, rightToLeft);
	}

	private void LayoutSmallCapsPart(string text, int start, int length, CharacterLayout layout, bool isUpper, StyleSpan span, bool rightToLeft)
	{
		string part = text.Substring(start, length);
		CharacterLayout partLayout;

		if (isUpper)
			partLayout = layout;
		else
		{
			partLayout = writerState.Pending.udq(layout.anzu(0.8 * layout.anzd()));
			part = part.ToUpperInvariant();
		}

		LayoutTextWithFonts(part, partLayout, span.Slice(start, length), rightToLeft);
	}

	/// <summary>
	/// Depth-first over instruction elements. Unlocked nested page fields produce a result only
	/// when their run format's cjju() is not the same reference as the document's cjzt().bxxe();
	/// otherwise nothing is added.
	/// </summary>
	private void UpdateNestedFields(Field field)
	{
		foreach (Element element in field.InstructionElements)
		{
			if (element is Field nested)
			{
				UpdateNestedFields(nested);

				if (!nested.IsLocked && dje_zBMDV52P54YEASC2HQB8T4MU34PTQ_ejd.IsPageField(nested.FieldType))
				{
					FieldResult result = DocumentConverter2.ToFieldResult(nested, paginatorOptions.UpdateFields, paragraphHandler, noteProvider);

					Run run = new Run(nested.Document, ResourceStrings.GetString(-1865220374))
					{
						CharacterFormat = nested.cksx()
					};

					run.clhh(nested.ResultElements);
					CharacterFormat characterFormat = run.CharacterFormat;
					if (!ReferenceEquals(characterFormat.cjju(), nested.Document.cjzt().bxxe()))
					{
						AddFormattedElement(DocumentConverter2.ToRunProperties(characterFormat, FontSlot.Ascii, writerState, fontProvider.npe()), result);
					}
				}
			}
		}
	}

	/// <summary>
	/// Bookmarks in the instructions are laid out first, then nested fields are updated when
	/// UpdateFields is on. A barcode, a page, NoteRef or Seq result, a ListNum result, or a Set
	/// field is each handled and returned early, in that order.
	/// </summary>
	private void LayoutField(Field field)
	{
		foreach (Element element in field.InstructionElements)
		{
			if (element.ElementType == ElementType.BookmarkStart)
				LayoutBookmark((BookmarkStart)element);
		}

		if (paginatorOptions.UpdateFields)
			UpdateNestedFields(field);

		if (field.FieldType == FieldType.DisplayBarcode)
		{
			LayoutBarcode(field);
			return;
		}

		if (!field.IsLocked
			&& (dje_zBMDV52P54YEASC2HQB8T4MU34PTQ_ejd.IsPageField(field.FieldType)
				|| field.FieldType == FieldType.NoteRef || field.FieldType == FieldType.Seq))
		{
			FieldResult result = DocumentConverter2.ToFieldResult(field, paginatorOptions.UpdateFields, paragraphHandler, noteProvider);

			Run run = new Run(field.Document, ResourceStrings.GetString(-1865220374))
			{
				CharacterFormat = field.cksx()
			};

			run.clhh(field.ResultElements);
			CharacterFormat characterFormat = run.CharacterFormat;
			// A result whose format is that same default reference is appended bare, with no
			// FormattedText wrapper.
			if (!ReferenceEquals(characterFormat.cjju(), field.Document.cjzt().bxxe()))
			{
				AddFormattedElement(DocumentConverter2.ToRunProperties(characterFormat, FontSlot.Ascii, writerState, fontProvider.npe()), result);
			}
			else
			{
				AppendElement(result);
			}

			return;
		}

		if (field.FieldType == FieldType.ListNum)
		{
			// int.MaxValue as index makes every sibling lookup in the hidden-mark handling find
			// nothing.
			int listIndex = int.MaxValue;
			List<Inline> inlines = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetInlines(field.cksp(GetListNumbering())).ToList();
			LayoutInlines(inlines, false, false, ref listIndex);
			return;
		}

		if (field.FieldType == FieldType.Set)
		{
			// Set fields are updated for their side effect and show nothing.
			field.Update();
			return;
		}

		IEnumerable<Element> elements;
		// Locked fields show their stored result; a locked check box with no result is built from
		// its field elements instead. Unlocked textual fields are updated first, and all other
		// fields are built from field elements.
		if (field.IsLocked)
		{
			if (field.FieldType == FieldType.FormCheckBox && field.ResultElements.Count == 0)
				elements = dje_zBMDV52P54YEASC2HQB8T4MU34PTQ_ejd.GetFieldElements(field);
			else
				elements = field.ResultElements;
		}
		else if (dje_zBMDV52P54YEASC2HQB8T4MU34PTQ_ejd.IsTextualField(field.FieldType))
		{
			field.Update();
			elements = field.ResultElements;
		}
		else
		{
			elements = dje_zBMDV52P54YEASC2HQB8T4MU34PTQ_ejd.GetFieldElements(field);
		}

		LayoutFieldResult(elements.ToList());
	}

	/// <summary>
	/// The leading inlines flow into the current container. After that, paragraphs re-enter
	/// LayoutParagraph on the same sink, and other blocks and sections go through
	/// containerCallback. The method ends with a container open, so the rest of the host paragraph
	/// can continue.
	/// </summary>
	private void LayoutFieldResult(IList<Element> elements)
	{
		List<Inline> leadingInlines = elements.TakeWhile(t => t is Inline).Cast<Inline>().ToList();
		int listIndex = int.MaxValue;
		LayoutInlines(leadingInlines, false, false, ref listIndex);

		foreach (Element element in elements.Skip(leadingInlines.Count))
		{
			switch (element)
			{
				case Paragraph paragraph:
					currentElements = null;

					LayoutParagraph(paragraph, currentBlocks, appliesCharacterStyle, writerState, ref listIndex);

					// Resuming inside the last block's elements lets text after a multi-paragraph
					// field result continue in the result's last paragraph.
					if (currentBlocks.Last() is LayoutItem2 last)
						currentElements = last.Elements;

					break;

				case Block block:
					containerCallback(new List<Block>(1) { block }, currentBlocks);
					break;

				case Section section:
					containerCallback(section.Blocks, currentBlocks);
					break;

				case Inline inline:
					LayoutInlines(new List<Inline>(1) { inline }, false, false, ref listIndex);
					break;
			}
		}

		if (currentElements == null)
			StartElementContainer();
	}

	private void LayoutBarcode(Field field)
	{
		var barcode = CreateBarcode(field);

		if (barcode != null)
			AddElement(barcode, null);
	}

	/// <summary>
	/// Instruction [1] names the barcode type and [0] supplies the value; fewer than two
	/// instructions or an unknown type give null. Defaults are apui 83 and apum 3. Switches
	/// override them when they parse: "h" 1440 twips becomes 72 points.
	/// </summary>
	public static BarcodeElement2 CreateBarcode(Field field)
	{
		var instructions = FieldInstruction.cyce(field.GetInstructionText()).ToList();
		if (instructions.Count < 2)
			return null;

		BarcodeElement2 drawingObject = null;
		FieldInstruction info = instructions[1];

		BarcodeFormat? barType = ParseBarcodeType(info.cycm());
		if (barType == null)
			return null;

		drawingObject = new BarcodeElement2();
		drawingObject.apug(barType.Value);

		info = instructions[0];
		drawingObject.apue(info.cycm());
		drawingObject.apui(83);
		drawingObject.apum(3);

		drawingObject.ajck(field);

		foreach (FieldInstruction instruction in instructions)
		{
			switch (instruction.cycl())
			{
				case "h":
					if (double.TryParse(instruction.cycm(), out double height))
						drawingObject.apui(LengthUnitConverter.Convert(height, LengthUnit.Twip, LengthUnit.Point));
					break;

				case "s":
					if (double.TryParse(instruction.cycm(), out double scale))
						drawingObject.apuk(scale);
					break;

				case "q":
					if (int.TryParse(instruction.cycm(), out int quality))
						drawingObject.apum(quality);
					break;

				case "f":
					if (!TryParseColor(instruction.cycm(), out ColorValue2 foreground))
						continue;

					drawingObject.apuo(foreground);
					break;

				case "b":
					if (!TryParseColor(instruction.cycm(), out ColorValue2 background))
						continue;

					drawingObject.apuq(background);
					break;

				case "t":
					drawingObject.apus(true);
					break;

				case "d":
					drawingObject.apuu(true);
					break;
			}
		}

		return drawingObject;
	}

	/// <summary>
	/// A leading resource prefix removes exactly two characters. The rest is read as hex, and its
	/// low three bytes fill the last three arguments low byte first: "FF0000" is 16711680, giving
	/// ColorValue2(255, 0, 0, 255).
	/// </summary>
	private static bool TryParseColor(string text, out ColorValue2 color)
	{
		if (text.StartsWith(ResourceStrings.GetString(-1865335082), StringComparison.Ordinal))
			text = text.Substring(2);

		if (int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int value))
		{
			color = new ColorValue2(255, (byte)value, (byte)(value >> 8), (byte)(value >> 16));
			return true;
		}

		color = default(ColorValue2);
		return false;
	}

	/// <summary>
	/// Matching ignores case because the name is upper-cased first. Two names map to ITF14, and
	/// anything else returns null, which makes CreateBarcode return null.
	/// </summary>
	private static BarcodeFormat? ParseBarcodeType(string text)
	{
		string name = text.ToUpperInvariant();

		if (name == ResourceStrings.GetString(-1864895294))
			return BarcodeFormat.QR;
		if (name == ResourceStrings.GetString(-1864895287))
			return BarcodeFormat.Code128;
		if (name == ResourceStrings.GetString(-1864897733))
			return BarcodeFormat.Code39;
		if (name == ResourceStrings.GetString(-1864897746))
			return BarcodeFormat.EAN8;
		if (name == ResourceStrings.GetString(-1864897689))
			return BarcodeFormat.EAN13;
		if (name == ResourceStrings.GetString(-1864897773))
			return BarcodeFormat.JAN8;
		if (name == ResourceStrings.GetString(-1864897685))
			return BarcodeFormat.JAN13;
		if (name == ResourceStrings.GetString(-1864897768))
			return BarcodeFormat.UPCA;
		if (name == ResourceStrings.GetString(-1864897725))
			return BarcodeFormat.Codabar;
		if (name == ResourceStrings.GetString(-1864897678) || name == ResourceStrings.GetString(-1864897697))
			return BarcodeFormat.ITF14;

		return null;
	}

	private void LayoutSpecialCharacter(SpecialCharacter character)
	{
		// Hidden special characters produce nothing and are not counted as hidden text.
		if (character.CharacterFormat.Hidden)
			return;

		switch (character.CharacterType)
		{
			case SpecialCharacterType.Tab:
				LayoutTab(TextElementKind.Tab, character.CharacterFormat, character);
				break;
			case SpecialCharacterType.LineBreak:
				LayoutBreak(TextElementKind.LineBreak, character, null);
				break;
			case SpecialCharacterType.ClearedLineBreak:
				LayoutBreak(TextElementKind.ClearedLineBreak, character, null);
				break;
			case SpecialCharacterType.PageBreak:
			case SpecialCharacterType.ColumnBreak:
				LayoutPageBreak(character.CharacterType == SpecialCharacterType.PageBreak, character);
				break;
			case SpecialCharacterType.NoteMark:
				LayoutText(noteProvider.GetCurrentMark(), character.CharacterFormat, new ElementTextSpan(character, noteProvider.GetCurrentMark()));
				break;
			case SpecialCharacterType.Separator:
			case SpecialCharacterType.ContinuationSeparator:
				// Separators are drawn from a cloned format with size fixed at 11.
				var format = character.CharacterFormat.Clone();
				format.Size = 11;

				LayoutText(ResourceStrings.GetString(-1864897719), format, new ElementTextSpan(character, ResourceStrings.GetString(-1864897719)));
				break;
			case SpecialCharacterType.CarriageReturn:
				LayoutBreak(TextElementKind.CarriageReturn, character, null);
				break;

			default:
				throw new InvalidOperationException();
		}
	}

	private void LayoutPageBreak(bool isPageBreak, SpecialCharacter character)
	{
		// Breaks inside a sink whose cidn() is a LayoutContainer are not emitted.
		if (currentBlocks != null && currentBlocks.cidn() is LayoutContainer)
			return;

		Paragraph paragraph = character.Parent.ElementType == ElementType.Paragraph ? (Paragraph)character.Parent : null;
		// When the paragraph's open item is the sink's cyhm, that item is replaced before the
		// break in two cases: it holds only a hidden list label and carriage return, in which case
		// the paragraph also leaves listedParagraphs, or it is empty with zero gaps.
		if (currentElements != null && ReferenceEquals(currentElements.GetContent(), currentBlocks.cyhm) && paragraph != null)
		{
			LayoutItem2 removed = null;
			if (IsPlainFirstParagraph(currentElements) && listedParagraphs.ContainsKey(paragraph))
			{
				removed = (LayoutItem2)currentBlocks.cyhm;
				currentBlocks.ablj();
				listedParagraphs.Remove(paragraph);
			}
			else if (currentBlocks.Last() is LayoutItem2 last
				&& last.Elements.cckl() == 0 && last.GetTrailingGap() == 0 && last.GetLeadingGap() == 0)
			{
				removed = last;
				currentBlocks.ablj();
			}

			if (removed != null)
			{
				// A spacer keeps the place of a replaced item when it had cblj(), when the sink is
				// an empty section, or when the sink's cyhm is a section marker.
				if (removed.EnsureStyle().cblj() || currentBlocks.Count == 0 && currentBlocks.cidn() is SectionLayout2 || IsSectionMarker(currentBlocks.cyhm))
					currentBlocks.Add(CreateSpacer(removed));
			}
		}

		// The container is closed after the break, so content that follows opens a new item.
		currentBlocks.Add(new SectionBreak(isPageBreak, character));
		currentElements = null;
	}

	/// <summary>
	/// Copies cblj(), cbku() and node data from the item and adds 0.01 with CountMatch.Exactly, so
	/// the spacer keeps those settings while taking almost no height.
	/// </summary>
	private static LayoutItem2 CreateSpacer(LayoutItem2 item)
	{
		var spacer = new LayoutItem2();
		var style = new ElementStyle();

		style.cblk(item.EnsureStyle().cblj());
		style.cbld(0.01);
		style.cblf(CountMatch.Exactly);
		style.cbkv(item.EnsureStyle().cbku());

		spacer.SetStyle(style);
		spacer.ajck(item.ajcj());
		spacer.SetNodeData(item.GetNodeData());

		return spacer;
	}

	/// <summary>
	/// True only when the first element is a carriage-return marker, the item's container is
	/// hidden, and every later element is a LayoutSpacer.
	/// </summary>
	private static bool IsPlainFirstParagraph(ContentElementWrapper elements)
	{
		if (!(elements.cckl() != 0 && elements.czai is LayoutMarker marker && marker.biik() == TextElementKind.CarriageReturn))
			return false;

		var item = elements.GetContent() as LayoutItem2;
		if (item == null || item.GetContainer()?.IsHidden() != true)
			return false;

		return elements.Skip(1).All(t => t is LayoutSpacer);
	}

	private void LayoutTab(TextElementKind kind, CharacterFormat format, IValueProvider source)
	{
		FontResolver fonts = new FontResolver(GetEffectiveCharacterFormat(format), this);
		CharacterLayout layout = fonts.Resolve(FontSlot.Ascii, 32);
		LayoutBreak(kind, source, layout);
	}

	/// <summary>
	/// A null layout appends the marker directly; otherwise it joins or starts a FormattedText.
	/// </summary>
	private void LayoutBreak(TextElementKind kind, IValueProvider source, CharacterLayout layout)
	{
		AddFormattedElement(layout, new LayoutMarker(kind, source));
	}

	/// <summary>
	/// A break inside the hyperlink can close the container. In that case a new paragraph container
	/// and a new hyperlink element are opened, so the link continues after the break, and previous
	/// is moved to that new container so the restore at the end lands there.
	/// </summary>
	private void LayoutHyperlink(Hyperlink hyperlink)
	{
		ContentElementWrapper previous = currentElements;
		currentElements = StartHyperlink(hyperlink).Elements;
		Field field = hyperlink.Parent as Field;

		// Only hyperlinks in fields inside a table of entries get their resource-named style
		// suspended, first on the field and then on each inline while it is laid out.
		bool inTableOfEntries = field?.Parent?.Parent?.ElementType == ElementType.TableOfEntries;

		using (new HyperlinkStyleScope(inTableOfEntries ? field : null))
		{
			foreach (Inline inline in hyperlink.clbp())
			{
				if (currentElements == null)
				{
					StartElementContainer();
					previous = currentElements;
					currentElements = StartHyperlink(hyperlink).Elements;
				}

				using (new HyperlinkStyleScope(inTableOfEntries ? inline : null))
					LayoutInline(inline);
			}
		}

		currentElements = previous;
	}

	/// <summary>
	/// The hyperlink element is appended to the current container before it becomes the target of
	/// its display inlines.
	/// </summary>
	private ewb StartHyperlink(Hyperlink hyperlink)
	{
		ewb link = CreateHyperlink(hyperlink);

		AppendElement(link);

		return link;
	}

	private static ewb CreateHyperlink(Hyperlink hyperlink)
	{
		var drawingObject = new ewb();
		drawingObject.ayob(DocumentConverter2.ToHyperlinkTarget(hyperlink));
		drawingObject.aynz(hyperlink.Address);
		drawingObject.ayod(hyperlink.ScreenTip);

		drawingObject.ajck(hyperlink);

		return drawingObject;
	}

	private void LayoutNote(Note note)
	{
		// A footnote's mark is laid out into footnote.bzos(), and its blocks go into
		// footnote.Items(), before the footnote is appended. Other notes contribute only their
		// mark text.
		if (note.NoteType == NoteType.Footnote)
		{
			Element4 footnote = new Element4();
			footnote.bzou(noteProvider.GetFootnoteSettings().Location == NoteLocation.BelowText);
			footnote.bzow(note.czed);
			// The footnote takes the first note whose bzov() matches the resource key, or null
			// when none matches.
			footnote.cyzg = layoutContext.GetNotes().FirstOrDefault(g => g.bzov() == ResourceStrings.GetString(-1865413040));
			footnote.ajck(note);

			ContentElementWrapper previous = currentElements;

			currentElements = footnote.bzos();
			string mark = noteProvider.AssignMark(note);

			LayoutText(mark, note.CharacterFormat, new ElementTextSpan(note, mark));
			currentElements = previous;

			layoutContext.LayoutBlocks(note.Blocks, footnote.Items());
			AppendElement(footnote);
		}
		else
		{
			string mark = noteProvider.AssignMark(note);
			LayoutText(mark, note.CharacterFormat, new ElementTextSpan(note, mark));
		}
	}

	/// <summary>
	/// Parts join the container's trailing FormattedText when it uses the same layout instance and
	/// direction; otherwise a new one is made. A new FormattedText is appended only if it received
	/// parts, so empty input adds nothing.
	/// </summary>
	private void AddFormattedText(CharacterLayout layout, bool rightToLeft, IEnumerable<global::TextRun> parts)
	{
		bool created = false;
		FormattedText text = currentElements.czak as FormattedText;
		if (text == null || !ReferenceEquals(text.Font, layout) || text.RightToLeft != rightToLeft)
		{
			text = new FormattedText { Font = layout, RightToLeft = rightToLeft };
			created = true;
		}

		foreach (global::TextRun part in parts)
			text.Elements.cckp(part);

		if (created && text.Elements.Any())
			AppendElement(text);
	}

	/// <summary>
	/// Right-to-left texts are never reused for single elements, so an element after RTL text
	/// always starts a new FormattedText.
	/// </summary>
	private void AddFormattedElement(CharacterLayout layout, BoundaryLink element)
	{
		if (layout == null)
		{
			AppendElement((Element6)element);
			return;
		}

		FormattedText text = currentElements.czak as FormattedText;
		if (text != null && ReferenceEquals(text.Font, layout) && !text.RightToLeft)
		{
			text.Elements.cckp(element);
			return;
		}

		FormattedText created = new FormattedText { Font = layout };
		created.Elements.cckp(element);
		AppendElement(created);
	}

	private void AppendElement(Element6 element)
	{
		currentElements.cckp(element);
	}

	/// <summary>
	/// Sets the enabled flag that FinishNewElements checks before calling crjv.
	/// </summary>
	private void MarkContainerEnd()
	{
		if (currentBlocks.cyhm is LayoutItem2 item)
			item.SetEnabled(true);
	}

	/// <summary>
	/// Only SectionBreak instances whose cdxi() is true count as section markers.
	/// </summary>
	private static bool IsSectionMarker(ContentBase content)
	{
		return content is SectionBreak sectionBreak && sectionBreak.cdxi();
	}

	/// <summary>
	/// A mark counts as hidden when its format is hidden, or when it carries a Delete or MoveFrom
	/// revision that cnll() or cnlm() does not choose to show.
	/// </summary>
	internal static bool IsHiddenParagraphMark(Paragraph paragraph)
	{
		CharacterFormat format = paragraph.CharacterFormatForParagraphMark;
		if (format.Hidden)
			return true;

		Revision2 revision = format.cjkg();
		if (revision == null)
			return false;

		RevisionOptions options = paragraph.Document.RevisionOptions;
		return revision.GetRevisionType() == RevisionType.Delete && !options.cnll()
			|| revision.GetRevisionType() == RevisionType.MoveFrom && !options.cnlm();
	}

	/// <summary>
	/// Returns the UTF-16 length of a valid variation selector at index, or 0 for anything else.
	/// </summary>
	private static int ParseNumber(string text, int index)
	{
		int codePoint = Utf16Helper.xxz(text, index, out int length, out bool isValid);
		if (isValid && TextCharacters.IsVariationSelector(codePoint))
			return length;

		return 0;
	}

	private FloatingDrawing CreateFloatingElement(DrawingElement element)
	{
		return CreateElement(element, ContentMode.Full);
	}

	/// <summary>
	/// Caches one layout per font slot. The code point matters only on the first Resolve for a
	/// slot, and later calls return the cached layout. Resolve changes the struct's fields, so the
	/// cache works only through a local variable.
	/// </summary>
	private struct FontResolver
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly CharacterFormat format;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ParagraphLayouter owner;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CharacterLayout asciiLayout;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CharacterLayout eastAsianLayout;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CharacterLayout highAnsiLayout;

		public FontResolver(CharacterFormat format, ParagraphLayouter owner)
		{
			this.format = format;
			this.owner = owner;

			asciiLayout = null;
			eastAsianLayout = null;
			highAnsiLayout = null;
		}

		public CharacterLayout Resolve(FontSlot slot, int codePoint)
		{
			switch (slot)
			{
				case FontSlot.EastAsian:
					return Resolve(ref eastAsianLayout, slot, codePoint);
				case FontSlot.HAnsi:
					return Resolve(ref highAnsiLayout, slot, codePoint);
				default:
					return Resolve(ref asciiLayout, slot, codePoint);
			}
		}

		private CharacterLayout Resolve(ref CharacterLayout layout, FontSlot slot, int codePoint)
		{
			if (layout == null)
				layout = DocumentConverter2.ToRunPropertiesWithSize(format, slot, owner.writerState, owner.fontProvider.npe(), codePoint);

			return layout;
		}
	}

	/// <summary>
	/// Holds one slot-uniform piece of text with its layout and span; it is separate from the
	/// global TextRun type that AddFormattedText collects.
	/// </summary>
	private sealed class TextRun
	{
		private readonly string text;

		private readonly CharacterLayout layout;

		private readonly StyleSpan span;

		public TextRun(string text, CharacterLayout layout, StyleSpan span)
		{
			this.text = text;
			this.layout = layout;
			this.span = span;
		}

		public string GetText()
		{
			return this.text;
		}

		public CharacterLayout GetLayout()
		{
			return this.layout;
		}

		public StyleSpan GetSpan()
		{
			return this.span;
		}
	}

	private sealed partial class HyperlinkStyleScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly CharacterFormat format;

		/// <summary>
		/// When the inline's format uses the resource-named style, the style is cleared until
		/// Dispose puts it back. For a null inline, other inline kinds or other styles, Dispose
		/// does nothing.
		/// </summary>
		public HyperlinkStyleScope(Inline inline)
		{
			CharacterFormat characterFormat = GetCharacterFormat(inline);
			if (characterFormat?.Style?.Name == ResourceStrings.GetString(-1865347182))
			{
				format = characterFormat;
				savedStyle = format.Style;
				format.Style = null;
			}
		}

		private static CharacterFormat GetCharacterFormat(Inline inline)
		{
			switch (inline)
			{
				case Run run:
					return run.CharacterFormat;
				case SpecialCharacter specialCharacter:
					return specialCharacter.CharacterFormat;
				case Field field:
					return field.CharacterFormat;
				case AlignmentTab alignmentTab:
					return alignmentTab.CharacterFormat;
				default:
					return null;
			}
		}

		public void Dispose()
		{
			if (format != null)
				format.Style = savedStyle;
		}
	}

	/// <summary>
	/// Full builds a drawing with its content, DiscardText builds a text box as a bare shape, and
	/// TextOnly builds only its text frame with rectangle geometry and no fill or outline.
	/// </summary>
	internal enum ContentMode
	{
		Full,

		DiscardText,

		TextOnly
	}
}
