/*
 * Imports section content into a GemBox.Document. OnBeforeImport adds a new Section and points the
 * block buffer at its blocks, and OnSectionAppended can later switch the target section. The
 * reading override applies one-shot flags, then passes the section's page setup, headers and
 * footers, note settings and a layout callback to the base reader. FinishImport registers unused
 * keys and copies footnote and endnote maps into the document settings. First-page headers and
 * footers carry forward across sections through currentTitlePage.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;

internal sealed partial class SectionHeaderWriter : ContentImporter
{
	private Section section;

	private bool replaceLastSection;
	private Section additionalLastSection;

	private Tuple<HeaderFooter, HeaderFooter> currentTitlePage;

	public SectionHeaderWriter(DocumentPartLoader package, int atomicId) :
		base(package, atomicId)
	{
	}

	private bool UseCompatibleEvenOddHeadersFooters()
	{
		// This flag decides whether even-page headers and footers are applied in
		// ApplyHeadersFooters.
		return source.GetIsFlagged();
	}

	protected override void OnBeforeImport()
	{
		// The new section is both added and kept as the target, so later reads fill its blocks.
		GetDocument().Sections.Add(this.section = new Section(GetDocument()));
		GetBlockBuffer().buvh(this.section.Blocks);
	}

	protected override void OnSectionAppended(Section body, bool replaceLastSection = false, Section additionalLastSection = null)
	{
		// Both values are consumed by the next read call and then cleared there.
		this.section = body;
		this.replaceLastSection = replaceLastSection;
		this.additionalLastSection = additionalLastSection;
	}

	protected override void FinishImport()
	{
		var registry = (ResourceRegistry)GetDocument().cjzm();
		// Without a registry nothing is done, including the note copying below.
		if (registry == null)
			return;

		// The entry is added as true only when absent, so an existing value, even false, is kept.
		if (!GetFeatureFlags().ContainsKey(ResourceStrings.GetString(-1865002913)))
			GetFeatureFlags().Add(ResourceStrings.GetString(-1865002913), true);

		foreach (FontKey4 key in GetBlocks())
		{
			bool isUsed;
			// A key is registered when its resolved part name is missing from the flags or maps to
			// false.
			if (!GetFeatureFlags().TryGetValue(DocumentPartLoader.ResolvePartName(key), out isUsed) || !isUsed)
				registry.AddNodeUnique(key, false);
		}

		if (source.GetNotesById() != null)
		{
			foreach (KeyValuePair<int, Note> note in source.GetNotesById())
			{
				// The dictionaries are created lazily. Footnotes come from the by-id map and
				// endnotes from the by-index map, each stored with true. Add throws if a key is
				// already present.
				if (GetDocument().Settings.Footnote.czee == null)
					GetDocument().Settings.Footnote.czee = new Dictionary<int, Tuple<Note, bool>>();

				GetDocument().Settings.Footnote.czee.Add(note.Key, Tuple.Create(note.Value, true));
			}
		}

		if (source.GetNotesByIndex() != null)
		{
			foreach (KeyValuePair<int, Note> note in source.GetNotesByIndex())
			{
				if (GetDocument().Settings.Endnote.czee == null)
					GetDocument().Settings.Endnote.czee = new Dictionary<int, Tuple<Note, bool>>();

				GetDocument().Settings.Endnote.czee.Add(note.Key, Tuple.Create(note.Value, true));
			}
		}
	}

	protected override bool __n8a1dd09083e7bb11de332370(ElementReader2 reader)
	{
		if (this.replaceLastSection)
		{
			// The page setup is cleared only once; the flag is then reset so later reads keep
			// theirs.
			section.PageSetup = null;

			this.replaceLastSection = false;
		}

		HeaderFooterCollection InheritedHeaderFooterCollection = section.HeadersFooters;

		// The other section's headers and footers are used for this single read only.
		if (additionalLastSection != null)
		{
			InheritedHeaderFooterCollection = additionalLastSection.HeadersFooters;
			this.additionalLastSection = null;
		}

		return base.__n8a1dd09083e7bb11de332370(reader, section.PageSetup, InheritedHeaderFooterCollection, section.FootnoteSettings, section.EndnoteSettings, new Action<SectionLayout>(SectionPropertiesChangeChanged));
	}

	private void ProcessHeaderFooter(string headerFooterId, HeaderFooter headerFooter, bool isHeader)
	{
		// The root element must be a header or footer to match isHeader, or
		// InvalidOperationException is thrown. ckyt runs after TryReadPart returns, whether or not
		// the callback ran.
		source.TryReadPart(DocumentPartLoader.ResolvePartName(headerFooterId, false, ResourceStrings.GetString(-1864990614)), stream =>
			ElementReader2.ReadWith(stream, reader =>
			{
				if (reader.GetName() != (isHeader ? ResourceStrings.GetString(-1865401823) : ResourceStrings.GetString(-1865399191)))
					throw new InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865002899), reader.GetName()));

				new HeaderFooterBuilder(source, headerFooter.Blocks).Import2(reader, headerFooterId);
			}));
		headerFooter.ckyt();
	}

	private void ApplyHeadersFooters(HeaderFooterCollection headersFooters, bool titlePage)
	{
		SectionCollection sections = GetDocument().Sections;
		HeaderFooter headerFirst = headersFooters[HeaderFooterType.HeaderFirst];
		HeaderFooter footerFirst = headersFooters[HeaderFooterType.FooterFirst];

		Tuple<HeaderFooter, HeaderFooter> titlePageHeadersFooters;
		// Each new first-page header or footer replaces the remembered one in its slot, and a
		// missing slot keeps the remembered value. A section with only HeaderFirst yields the new
		// header paired with the previous footer.
		if (headerFirst != null || footerFirst != null)
			titlePageHeadersFooters = Tuple.Create(headerFirst ?? currentTitlePage?.Item1, footerFirst ?? currentTitlePage?.Item2);
		else
			titlePageHeadersFooters = currentTitlePage;

		// First-page types depend on titlePage, even-page types on the compatibility flag, and
		// default types always apply.
		cegp(sections, headersFooters, HeaderFooterType.HeaderFirst, titlePage, true);
		cegp(sections, headersFooters, HeaderFooterType.FooterFirst, titlePage, true);
		cegp(sections, headersFooters, HeaderFooterType.HeaderEven, UseCompatibleEvenOddHeadersFooters(), false);
		cegp(sections, headersFooters, HeaderFooterType.FooterEven, UseCompatibleEvenOddHeadersFooters(), false);
		cegp(sections, headersFooters, HeaderFooterType.HeaderDefault, true, false);
		cegp(sections, headersFooters, HeaderFooterType.FooterDefault, true, false);

		// The pair is updated only after the cegp calls, so any read of currentTitlePage during
		// them still sees the earlier value.
		this.currentTitlePage = titlePageHeadersFooters;
	}

	private HeaderFooter GetPreviousHeaderFooter(SectionCollection sections, HeaderFooterType headerFooterType)
	{
		switch (headerFooterType)
		{
			case HeaderFooterType.HeaderFirst:
				return currentTitlePage?.Item1;
			case HeaderFooterType.FooterFirst:
				return currentTitlePage?.Item2;
			default:
				// Other types come from the second-to-last section, the one before the newest;
				// with a single section there is none.
				return sections.Count == 1 ? null : sections[sections.Count - 2].HeadersFooters[headerFooterType];
		}
	}

	private void AddHeaderFooterCopy(HeaderFooterCollection headersFooters, HeaderFooterType headerFooterType, HeaderFooter original)
	{
		// The copy is added even when there is no original, and then stays empty.
		var headerFooter = new HeaderFooter(GetDocument(), headerFooterType);
		headersFooters.Add(headerFooter);

		if (original != null)
		{
			// Blocks are cloned with Clone(true), and the item list is copied into a new ItemList2
			// so the two objects do not share it. A czdy value that is not an ItemList2 is not
			// copied.
			foreach (Block block in original.Blocks)
				headerFooter.Blocks.Add(block.Clone(true));

			var items = original.czdy as ItemList2;
			if (items != null)
			{
				var copy = new ItemList2();
				foreach (FontKey4 key in items.GetItems())
					copy.AddItem(key);

				headerFooter.czdy = copy;
			}
		}
	}

	private void SectionPropertiesChangeChanged(SectionLayout justDeleted)
	{
		// The base reader calls this to record the section layout on the current target section.
		this.section.czen = justDeleted;
	}
}
