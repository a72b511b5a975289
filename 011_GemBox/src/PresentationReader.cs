/*
 * Reads the presentation's main part. Each list reader walks an element's children and passes only
 * those matching a namespace and name key to a per-item reader. That reader resolves the related
 * package part through the element's relationship attribute, gets the object for it from bnxo(),
 * and appends it to a collection on bnxp(). Sections come from extension elements and are matched
 * against slides already in bnxp().Slides, so slide ids must be read before them. When juo() is
 * true, a SectionList is kept and passed to bnxo().xpu() after the body if skt() holds.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.Presentation;

internal sealed partial class PresentationReader : PartReader
{
	private readonly SectionList pendingSections;

	public PresentationReader(PresentationPackage package, PackagePart part) : base(package, part)
	{
		// pendingSections stays null unless juo() is true; ReadBody checks juo() again before
		// touching it, so both checks must agree.
		if (juo())
			pendingSections = new SectionList();
	}

	public override object Output
	{
		get { return bnxp(); }
	}

	protected override void ReadBody(PresentationElement element)
	{
		aaki(element);

		if (juo() && pendingSections.skt())
			bnxo().xpu().ania(pendingSections);
	}

	/// <summary>
	/// True only when both the namespace and the local name equal the strings looked up by their
	/// keys.
	/// </summary>
	private static bool IsElement(PresentationElement element, int namespaceKey, int nameKey)
	{
		return element.asnq().bhvd() == StringTable.aowo(namespaceKey) && element.asnq().bhvc() == StringTable.aowo(nameKey);
	}

	private void ReadSlideMasterIds(PresentationElement element)
	{
		using (ChildEnumerator children = element.asoa())
		{
			while (children.MoveNext())
			{
				PresentationElement child = children.Current;
				if (IsElement(child, 1961629009, 1961872721))
					ReadSlideMasterId(child);
			}
		}
	}

	private void ReadSlideMasterId(PresentationElement element)
	{
		MasterSlide masterSlide = bnxo().xqd(GetRelatedPart(element), true);
		// uint.Parse throws on a missing, non-numeric or out-of-range id, which stops the read.
		masterSlide.btzo(uint.Parse(element[StringTable.aowo(1961876808)], CultureInfo.InvariantCulture));
		bnxp().MasterSlides.Add(masterSlide);
	}

	private void ReadNotesMasterIds(PresentationElement element)
	{
		using (ChildEnumerator children = element.asoa())
		{
			while (children.MoveNext())
			{
				PresentationElement child = children.Current;
				if (IsElement(child, 1961629009, 1961872702))
					ReadNotesMasterId(child);
			}
		}
	}

	private void ReadNotesMasterId(PresentationElement element)
	{
		// Unlike slide masters, no id attribute is parsed here.
		bnxp().bvfl().Add(bnxo().xqe(GetRelatedPart(element), true));
	}

	private void ReadSlideIds(PresentationElement element)
	{
		using (ChildEnumerator children = element.asoa())
		{
			while (children.MoveNext())
			{
				PresentationElement child = children.Current;
				if (IsElement(child, 1961629009, 1961872752))
					ReadSlideId(child);
			}
		}
	}

	private void ReadSlideId(PresentationElement element)
	{
		string slideId = element[StringTable.aowo(1961876808)];
		PackagePart slidePart = GetRelatedPart(element);

		Slide slide = bnxo().xqg(slidePart, true);
		// A null slide is skipped entirely: its id is not parsed and nothing is added.
		if (slide == null)
			return;

		slide.btzo(uint.Parse(slideId, CultureInfo.InvariantCulture));
		// The layout is built from the target of the slide part's relationship that amjh finds
		// with this content-type key.
		slide.bvkz(bnxo().xqf(slidePart.arzc().amjh(ContentTypes.abad.uwe()).aegr(), true));
		bnxp().Slides.Add(slide);
	}

	private void ReadHeaderFooters(PresentationElement element)
	{
		// One HeaderFooterInfo is added per matching child, in document order.
		IList<HeaderFooterInfo> headerFooters = bnxp().bvfo();

		using (ChildEnumerator children = element.asoa())
		{
			while (children.MoveNext())
			{
				PresentationElement child = children.Current;
				if (IsElement(child, 1961629009, 1961584853))
					headerFooters.Add(ReadHeaderFooter(child));
			}
		}
	}

	private HeaderFooterInfo ReadHeaderFooter(PresentationElement element)
	{
		// A missing child leaves its value at default or null; a repeated child overwrites the
		// earlier one.
		chj settings = default(chj);
		HeaderFooterPart firstPart = null;
		HeaderFooterPart secondPart = null;
		HeaderFooterPart thirdPart = null;
		HeaderFooterPart fourthPart = null;

		using (ChildEnumerator children = element.asoa())
		{
			while (children.MoveNext())
			{
				PresentationElement child = children.Current;
				ElementInfo info = child.asnq();
				// Children outside this namespace are ignored whatever their name.
				if (info.bhvd() != StringTable.aowo(1961629009))
					continue;

				string name = info.bhvc();
				if (name == StringTable.aowo(1961847276))
					settings = dje_z7RBNPLA9U4TVQRH6SLF97U9YPBT986ZLD9F4U3GM_ejd.bycy(child);
				else if (name == StringTable.aowo(1961584808))
					firstPart = bnxo().qts(GetRelatedPart(child));
				else if (name == StringTable.aowo(1961452209))
					secondPart = bnxo().qts(GetRelatedPart(child));
				else if (name == StringTable.aowo(1961452022))
					thirdPart = bnxo().qts(GetRelatedPart(child));
				else if (name == StringTable.aowo(1961584826))
					fourthPart = bnxo().qts(GetRelatedPart(child));
			}
		}

		return new HeaderFooterInfo(settings, firstPart, secondPart, thirdPart, fourthPart);
	}

	private void ReadCustomShows(PresentationElement element)
	{
		using (ChildEnumerator children = element.asoa())
		{
			while (children.MoveNext())
			{
				PresentationElement child = children.Current;
				if (IsElement(child, 1961629009, 1961584779))
					aaku(child);
			}
		}
	}

	private void ReadCustomShowSlides(PresentationElement element, CustomSlideShow customShow)
	{
		using (ChildEnumerator children = element.asoa())
		{
			while (children.MoveNext())
			{
				PresentationElement child = children.Current;
				if (!IsElement(child, 1961629009, 1961834774))
					continue;

				// Null slides are dropped, so a custom show can hold fewer slides than it
				// references.
				Slide slide = bnxo().xqg(GetRelatedPart(child), false);
				if (slide != null)
					customShow.Slides.Add(slide);
			}
		}
	}

	private PackagePart GetRelatedPart(PresentationElement element)
	{
		// The relationship id is read from the element by two StringTable keys, and aegr() gives
		// the target part.
		return yao().arzc()[element[StringTable.aowo(1961876808), StringTable.aowo(1961870936)]].aegr();
	}

	private void ReadModifyVerifier(PresentationElement element)
	{
		ModifyProtection protection = bnxp().ModifyProtection;
		protection.buwx(element[StringTable.aowo(1961584743)]);
		protection.buwt(jup(element, false));
	}

	private void ReadExtensions(PresentationElement element)
	{
		using (ChildEnumerator children = element.asoa())
		{
			while (children.MoveNext())
			{
				PresentationElement extension = children.Current;
				if (!IsElement(extension, 1961629009, 1961873402))
					continue;

				using (ChildEnumerator extensionChildren = extension.asoa())
				{
					while (extensionChildren.MoveNext())
					{
						PresentationElement child = extensionChildren.Current;
						// Only section lists nested one level inside a matching extension are
						// read.
						if (IsElement(child, 1961590059, 1961584758))
							ReadSections(child);
					}
				}
			}
		}
	}

	private void ReadSections(PresentationElement element)
	{
		var sections = new List<Section>();

		using (ChildEnumerator children = element.asoa())
		{
			while (children.MoveNext())
			{
				PresentationElement child = children.Current;
				if (IsElement(child, 1961590059, 1961743509))
					sections.Add(ReadSection(child));
			}
		}

		// Sections with a first slide go in slide order: one starting at slide index 5 and one at
		// index 2 are placed as the index-2 section, then the index-5 one.
		foreach (Section section in sections.Where(s => s.FirstSlide != null).OrderBy(GetFirstSlideIndex))
			bnxp().Sections.bvic(section);

		// Sections without slides go before the next section that was already placed.
		for (int i = 0; i < sections.Count; i++)
		{
			Section section = sections[i];
			if (section.FirstSlide != null)
				continue;

			int nextIndex = -1;
			// Starting at i makes sections[i + 1] the first candidate; the search stops at the
			// first later section already placed.
			for (int j = i; j < sections.Count - 1; j++)
			{
				nextIndex = bnxp().Sections.IndexOf(sections[j + 1]);
				if (nextIndex >= 0)
					break;
			}

			// Example: read order X (empty), A (has slides), Y, Z (empty). After the first pass
			// the list is [A]; X finds A at 0 and is inserted there, giving [X, A]; Y and Z find
			// nothing placed after them and are appended, giving [X, A, Y, Z].
			if (nextIndex < 0)
				bnxp().Sections.bvic(section);
			else
				bnxp().Sections.bvid(nextIndex, section);
		}
	}

	private Section ReadSection(PresentationElement element)
	{
		string name = element[StringTable.aowo(1961753241)];
		// The set drops repeated slide ids within one section.
		var slideIds = new HashSet<string>();

		using (ChildEnumerator children = element.asoa())
		{
			while (children.MoveNext())
			{
				PresentationElement child = children.Current;
				if (!IsElement(child, 1961590059, 1961872737))
					continue;

				using (ChildEnumerator slideElements = child.asoa())
				{
					while (slideElements.MoveNext())
					{
						PresentationElement slideElement = slideElements.Current;
						if (IsElement(slideElement, 1961590059, 1961872752))
							slideIds.Add(slideElement[StringTable.aowo(1961876808)]);
					}
				}
			}
		}

		// Ids match as strings, so an id written as "0256" won't match SlideId 256. The earliest
		// matching slide wins, and none gives a null first slide.
		Slide firstSlide = bnxp().Slides
			.Where(s => slideIds.Contains(s.SlideId.ToString(CultureInfo.InvariantCulture)))
			.OrderBy(s => bnxp().Slides.IndexOf(s))
			.FirstOrDefault();

		return new Section(bnxp().Sections, name, firstSlide);
	}

	private int GetFirstSlideIndex(Section section)
	{
		// Only called for sections with a first slide, which came from Slides, so the index is
		// found.
		return bnxp().Slides.IndexOf(section.FirstSlide);
	}
}
