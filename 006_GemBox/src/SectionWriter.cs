/*
 * Adds a new section to the document and reads the section properties element into its page setup
 * and header/footer collection, ignoring child names it does not know. After reading, the
 * header/footer set is adjusted: first-page parts are kept only with a title page, even-page parts
 * only when the context flag is set, and default parts always. Missing parts are filled with
 * copies from earlier sections, so each section holds its own header/footer blocks.
 * prevHeaderFooters carries the most recent first-page header and footer from one section to the
 * next.
 */
using System;
using GemBox.Document;

/// <summary>
/// Reads WML from the input XML reader into the current section.
/// </summary>
internal sealed partial class SectionWriter : ConverterBase2
{
	// Section.
	private Section section;

	// State.
	private Tuple<HeaderFooter, HeaderFooter> prevHeaderFooters;

	// Constructor.
	public SectionWriter(DocumentReadContext context, int level) : base(context, level)
	{
	}

	// Helpers.
	private bool IsDifferentEvenHeadersFooters()
	{
		// Reports the document-wide even/odd setting held in the read context.
		return this.Context.IsFlagged();
	}

	protected override void OnStart()
	{
		// The new section is the last in the collection; GetPrevHeaderFooter relies on this to
		// find the previous section at Count - 2.
		this.Document().Sections.Add(this.section = new Section(this.Document()));
		this.GetBlockBuilder().AssignBlocks(this.section.Blocks);
	}

	protected override bool ShouldSkip(ElementReader2 xRoot)
	{
		// Uses the section created in OnStart, so OnStart must run first.
		return ShouldSkip(xRoot, this.section.PageSetup, this.section.HeadersFooters);
	}

	private bool ShouldSkip(ElementReader2 xRoot, PageSetup pageSetup, HeaderFooterCollection headersFooters)
	{
		var hasTitlePage = false;

		// The subtree enumerator is disposed in the finally block even when a property fails to
		// apply.
		var xNodes = xRoot.ReadNext().GetSubtree();
		try
		{
			while (xNodes.MoveNext())
			{
				var xNode = xNodes.Current;
				var name = xNode.GetName();

				if (name == ResourceStrings.GetString(-1865407568))
					DocumentPropertyMapper.ApplySectionPageSize(xNode, pageSetup);
				else if (name == ResourceStrings.GetString(-1865407668))
					DocumentPropertyMapper.ApplyPageMargins(xNode, pageSetup.PageMargins);
				else if (name == ResourceStrings.GetString(-1865407524))
					DocumentPropertyMapper.ApplyLineNumbering(xNode, pageSetup);
				else if (name == ResourceStrings.GetString(-1865407593))
					DocumentPropertyMapper.ApplyTextColumns(xNode, pageSetup);
				else if (name == ResourceStrings.GetString(-1865407785))
					hasTitlePage = xNode.ReadAttributeValueBool(ResourceStrings.GetString(-1865397158), true);
				else if (name == ResourceStrings.GetString(-1865002819))
					pageSetup.IsProtected = xNode.ReadAttributeValueBool(ResourceStrings.GetString(-1865397158), true);
				else if (name == ResourceStrings.GetString(-1865408193))
					pageSetup.VerticalAlignment = DocumentEnumConverter.ParsePageVerticalAlignment(xNode[ResourceStrings.GetString(-1865397158)]);
				else if (name == ResourceStrings.GetString(-1865407508))
					DocumentPropertyMapper.ApplyPageNumbering(xNode, pageSetup);
				else if (name == ResourceStrings.GetString(-1865407588))
					DocumentPropertyMapper.ApplyPageBorders(xNode, pageSetup);
				else if (name == ResourceStrings.GetString(-1865214328))
					pageSetup.SectionStart = DocumentEnumConverter.ParseSectionStart(xNode[ResourceStrings.GetString(-1865397158)]);
				else if (name == ResourceStrings.GetString(-1865401829))
					pageSetup.RightToLeft = true;
				else if (name == ResourceStrings.GetString(-1865401823))
					this.ReadHeaderFooterReference(xNode, true, headersFooters);
				else if (name == ResourceStrings.GetString(-1865399191))
					this.ReadHeaderFooterReference(xNode, false, headersFooters);
			}
		}
		finally
		{
			xNodes.Dispose();
		}

		if (headersFooters != null)
		{
			ProcessHeadersFootersCompatibility(headersFooters, hasTitlePage);
		}

		// Always returns false, so the properties element is never skipped.
		return false;
	}

	private void ProcessHeadersFootersCompatibility(HeaderFooterCollection headersFooters, bool hasTitlePage)
	{
		var sections = this.Document().Sections;

		var currHeaderFirst = headersFooters[HeaderFooterType.HeaderFirst];
		var currFooterFirst = headersFooters[HeaderFooterType.FooterFirst];
		// Taken before the parts below are added, so only first-page parts given in this section
		// update the carried pair; a missing half keeps the older value. Example: section 1 gives
		// only HeaderFirst H1, so the pair is (H1, null); section 2 gives none and keeps (H1,
		// null).
		var newPrevHeaderFooters =
			currHeaderFirst == null && currFooterFirst == null ?
			this.prevHeaderFooters :
			Tuple.Create(currHeaderFirst ?? this.prevHeaderFooters?.Item1, currFooterFirst ?? this.prevHeaderFooters?.Item2);

		ProcessHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderFirst, hasTitlePage, true);
		ProcessHeaderFooter(sections, headersFooters, HeaderFooterType.FooterFirst, hasTitlePage, true);

		ProcessHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderEven, IsDifferentEvenHeadersFooters(), false);
		ProcessHeaderFooter(sections, headersFooters, HeaderFooterType.FooterEven, IsDifferentEvenHeadersFooters(), false);

		// Default parts are always kept; they are filled from the previous section when one
		// exists.
		ProcessHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderDefault, true, false);
		ProcessHeaderFooter(sections, headersFooters, HeaderFooterType.FooterDefault, true, false);

		this.prevHeaderFooters = newPrevHeaderFooters;
	}

	private void ProcessHeaderFooter(SectionCollection sections, HeaderFooterCollection headersFooters, HeaderFooterType type, bool condition, bool filter)
	{
		if (condition)
		{
			// Only a missing part is filled; an existing part is left as read.
			if (headersFooters[type] == null)
			{
				var otherHeaderFooter = GetPrevHeaderFooter(sections, type);
				// For first-page parts, filter is true, so an empty part is added even when there
				// is nothing to copy.
				if (otherHeaderFooter != null || filter)
				{
					AddHeaderFooter(headersFooters, type, otherHeaderFooter);
				}
				else if (type == HeaderFooterType.HeaderEven || type == HeaderFooterType.FooterEven)
				{
					// Cannot clone the existing header/footer because it might be our HeaderFirst/FooterFirst header/footer.
					AddHeaderFooter(headersFooters, type, new HeaderFooter(this.Document(), type));
				}
			}
		}
		else
		{
			// A part whose condition fails is removed even if the section defined it.
			DocumentPropertyMapper.RemoveHeaderFooter(headersFooters, type);
		}
	}

	private HeaderFooter GetPrevHeaderFooter(SectionCollection sections, HeaderFooterType type)
	{
		switch (type)
		{
			case HeaderFooterType.HeaderFirst:
				return this.prevHeaderFooters?.Item1;
			case HeaderFooterType.FooterFirst:
				return this.prevHeaderFooters?.Item2;
			default:
				// For the first section there is no earlier one, so null is returned.
				return sections.Count == 1 ? null : sections[sections.Count - 2].HeadersFooters[type];
		}
	}

	private void AddHeaderFooter(HeaderFooterCollection headersFooters, HeaderFooterType type, HeaderFooter headerFooter)
	{
		var newHeaderFooter = new HeaderFooter(this.Document(), type);
		headersFooters.Add(newHeaderFooter);

		if (headerFooter != null)
		{
			foreach (var block in headerFooter.Blocks)
			{
				// Each block is cloned with its content, so later edits to one section do not
				// affect the other.
				newHeaderFooter.Blocks.Add(block.Clone(true));
			}
		}
	}
}
