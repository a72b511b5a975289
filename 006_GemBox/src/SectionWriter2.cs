/*
 * Writes the section markup of a document body and the header and footer parts it refers to.
 * WriteSections walks the sections and places each section's properties in one of three places:
 * inside the section's last paragraph, in an added paragraph, or after the blocks of the last
 * section. OnSectionStarted then emits those properties in a fixed order. Each header or footer
 * reference adds a relationship and a separate part, numbered by per-kind counters. These
 * counters, writtenHeadersFooters and headersFootersStarted carry state from one section to the
 * next and are never reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using GemBox.Document;
internal sealed class SectionWriter2 : DocumentWriterBase
{
	/// <summary>
	/// Read once from the context; when true, even-page references are written for every section
	/// that writes header and footer references.
	/// </summary>
	private readonly bool evenAndOddHeaders;
	/// <summary>
	/// Shared empty header/footer used as the fallback for every type; the type passed to
	/// WriteHeaderFooter, not this object's own type, decides the reference written.
	/// </summary>
	private readonly HeaderFooter emptyHeaderFooter;
	/// <summary>
	/// Set once any section writes references; after that, sections with no headers or footers
	/// still go through the fallback path.
	/// </summary>
	private bool headersFootersStarted;
	/// <summary>
	/// Set by CreateNoticeHeader and read by the final check in WriteSections.
	/// </summary>
	private bool noticeHeaderAdded;
	/// <summary>
	/// Header and footer parts are numbered separately, each counter starting at 1 with its first
	/// part.
	/// </summary>
	private int headerCount;
	private int footerCount;
	/// <summary>
	/// Records the last header/footer written for each type; GetFallbackHeaderFooter uses it to
	/// tell whether an inherited one has already been emitted.
	/// </summary>
	private Dictionary<HeaderFooterType, HeaderFooter> writtenHeadersFooters = new Dictionary<HeaderFooterType, HeaderFooter>();
	public SectionWriter2(DocxWriteContext generatorAttribute, int generatorExt) : base(generatorAttribute, generatorAttribute.GetRelationships(), generatorExt)
	{
		this.evenAndOddHeaders = generatorAttribute.HasEvenHeaders();
		this.emptyHeaderFooter = new HeaderFooter(this.GetDocumentModel(), HeaderFooterType.HeaderDefault);
	}
	/// <summary>
	/// For a non-last section, the properties go inside its last paragraph through the callback,
	/// unless that paragraph contains a field. For the last section, they are written after its
	/// blocks. When the last block is not a paragraph, or contains a field, a paragraph from
	/// GetCurrentParagraph is written to hold them, unless the section has a linked content
	/// control.
	/// </summary>
	public void WriteSections(XmlContentWriter xmlWriter)
	{
		foreach (Section section in this.GetDocumentModel().Sections)
		{
			bool isLast = ElementPosition.IsLastChild(section);
			Paragraph paragraph = section.Blocks.LastOrDefault<Block>() as Paragraph;
			// True only when the last block is a paragraph with at least one Field inline.
			bool flag = ((paragraph != null) ? paragraph.Inlines.Any((Inline e) => e.ElementType == ElementType.Field) : false);
			this.WriteBlocks(xmlWriter, section.Blocks, (isLast || flag) ? null : new Action<XmlContentWriter>(delegate(XmlContentWriter x)
			{
				this.OnSectionStarted(x, section);
			}));
			if (isLast)
			{
				this.OnSectionStarted(xmlWriter, section);
			}
			else if ((paragraph == null || flag) && !DocumentWriterBase.HasLinkedContentControl(section))
			{
				this.WriteInParagraph(xmlWriter, this.GetCurrentParagraph(), delegate(XmlContentWriter x)
				{
					this.OnSectionStarted(x, section);
				});
			}
		}
		// After all sections, throws when the model reports fewer processed than total items,
		// GetRemainingParagraphs is below -1 and no notice header was written.
		bool flag2 = this.GetDocumentModel().ProcessedCount < this.GetDocumentModel().TotalCount && this.GetRemainingParagraphs() < -1 && !this.noticeHeaderAdded;
		if (flag2)
		{
			throw new Exception(ResourceStrings.GetString(-1864996076));
		}
	}
	public void WriteSectionEnd()
	{
		this.WriteBlockPart(ResourceStrings.GetString(-1865001340), null);
	}
	protected override ReadOnlyCollection<FontKey4> CollectItems(ElementCollection p_)
	{
		return (this.GetDocumentModel().GetResourceRegistry() as ResourceRegistry)?.GetNodes();
	}
	/// <summary>
	/// The id is idPrefix followed by the relationship count before the add. For example, prefix
	/// "x" with 4 existing relationships gives "x4". Because the count grows with each add,
	/// repeated calls with one prefix give distinct ids.
	/// </summary>
	public string AddRelationship(string target, string relationshipType, string idPrefix)
	{
		string text = idPrefix + this.Relationships().Count.ToString();
		this.Relationships().Add(FontKey4.Create(relationshipType, target, false, text));
		return text;
	}
	/// <summary>
	/// Unlike AddRelationship, both the id and the target come from imageIndex rather than the
	/// relationship count, so two calls with one index give the same id.
	/// </summary>
	public string AddImageRelationship(int imageIndex)
	{
		string text = ResourceStrings.GetString(-1865001231) + imageIndex.ToString();
		this.Relationships().Add(FontKey4.Create(ResourceStrings.GetString(-1865392896), ResourceStrings.GetString(-1865000894) + imageIndex.ToString() + ResourceStrings.GetString(-1865388990), false, text));
		return text;
	}
	protected override void OnSectionStarted(XmlContentWriter xmlWriter, Section section)
	{
		this.OnSectionStarted(xmlWriter, section.PageSetup, section.HeadersFooters, section.FootnoteSettings, section.EndnoteSettings, section.LayoutRevision);
	}
	/// <summary>
	/// Writes one section-properties element. The order of the writes below fixes the order of its
	/// children, so new output must be added at the matching position. It calls itself once for a
	/// layout revision, passing null headers and a null revision, so nesting stops after one level.
	/// </summary>
	private void OnSectionStarted(XmlContentWriter xmlWriter, PageSetup pageSetup, HeaderFooterCollection headerFooters, NoteSettings footnoteSettings, NoteSettings endnoteSettings, SectionLayout docPartGeneratorAttribute)
	{
		PageBorderInfo result = null;
		bool flag = this.GetProtectionSettings() != null;
		if (flag)
		{
			// The raw page-border XML is used only when protection settings are present; otherwise
			// result stays null and the border is skipped.
			result = (pageSetup.BorderData as PageBorderInfo);
		}
		xmlWriter.StartElement(ResourceStrings.GetString(-1865001234));
		bool flag2 = false;
		bool flag3 = headerFooters != null;
		if (flag3)
		{
			this.WriteHeadersFooters(xmlWriter, headerFooters, out flag2);
		}
		// The section start is written only when it differs from NewPage.
		bool flag4 = pageSetup.SectionStart != SectionStart.NewPage;
		if (flag4)
		{
			xmlWriter.WriteElementWithAttribute(ResourceStrings.GetString(-1864994388), ResourceStrings.GetString(-1864992661), DocumentEnumMapper.FormatSectionStart(pageSetup.SectionStart));
		}
		MarkupHelpers.WritePageSize(xmlWriter, pageSetup);
		MarkupHelpers.WritePageMargins(xmlWriter, pageSetup.PageMargins);
		bool flag5 = result != null && !string.IsNullOrEmpty(result.GetRawXml());
		if (flag5)
		{
			xmlWriter.WriteRawContent(result.GetRawXml());
		}
		MarkupHelpers.WriteLineNumbering(xmlWriter, pageSetup);
		MarkupHelpers.WritePageNumbering(xmlWriter, pageSetup);
		MarkupHelpers.WritePaperSource(xmlWriter, pageSetup);
		MarkupHelpers.WriteTextColumns(xmlWriter, pageSetup.TextColumns);
		// A null TitlePage writes nothing, true writes an empty element, and false writes the
		// element with an explicit value attribute.
		bool? titlePage = pageSetup.TitlePage;
		if (titlePage != null)
		{
			if (titlePage.GetValueOrDefault())
			{
				xmlWriter.WriteEmptyElement(ResourceStrings.GetString(-1865001249));
			}
			else
			{
				xmlWriter.StartElement(ResourceStrings.GetString(-1865001249));
				xmlWriter.WriteAttribute(ResourceStrings.GetString(-1864992661), ResourceStrings.GetString(-1865221961));
				xmlWriter.EndElement();
			}
		}
		bool flag6 = pageSetup.VerticalAlignment != PageVerticalAlignment.Top;
		if (flag6)
		{
			xmlWriter.WriteElementWithAttribute(ResourceStrings.GetString(-1865001266), ResourceStrings.GetString(-1864992661), DocumentEnumMapper.FormatPageVerticalAlignment(pageSetup.VerticalAlignment));
		}
		// Written when WriteHeadersFooters found a first-page header or footer.
		bool flag7 = flag2;
		if (flag7)
		{
			xmlWriter.StartElement(ResourceStrings.GetString(-1865001665));
			xmlWriter.EndElement();
		}
		this.WriteDocumentGrid(xmlWriter, pageSetup);
		// Each note-settings block is written only when it is not the default.
		bool flag8 = !footnoteSettings.IsDefault();
		if (flag8)
		{
			DocxWriter2.WriteNoteSettings(xmlWriter, footnoteSettings);
		}
		bool flag9 = !endnoteSettings.IsDefault();
		if (flag9)
		{
			DocxWriter2.WriteNoteSettings(xmlWriter, endnoteSettings);
		}
		bool rightToLeft = pageSetup.RightToLeft;
		if (rightToLeft)
		{
			xmlWriter.WriteEmptyElement(ResourceStrings.GetString(-1865001681));
		}
		bool flag10 = docPartGeneratorAttribute != null;
		if (flag10)
		{
			xmlWriter.StartElement(ResourceStrings.GetString(-1865001710));
			MarkupHelpers.WriteRevisionAttributes(xmlWriter, docPartGeneratorAttribute);
			// The nested call writes the revision's own page and note settings inside the revision
			// element.
			this.OnSectionStarted(xmlWriter, docPartGeneratorAttribute.GetPageSetup(), null, docPartGeneratorAttribute.GetFootnoteSettings(), docPartGeneratorAttribute.GetEndnoteSettings(), null);
			xmlWriter.EndElement();
		}
		xmlWriter.EndElement();
	}
	/// <summary>
	/// When set, character spacing is converted and then scaled by 4096, so a converted value of
	/// 0.5 gives 2048.
	/// </summary>
	private void WriteDocumentGrid(XmlContentWriter xmlWriter, PageSetup pageSetup)
	{
		xmlWriter.StartElement(ResourceStrings.GetString(-1865001715));
		xmlWriter.WriteAttribute(ResourceStrings.GetString(-1864994388), DocumentEnumMapper.FormatGridMode(pageSetup.GridMode));
		bool flag = pageSetup.CharacterSpacing != null;
		if (flag)
		{
			xmlWriter.WriteAttribute<double>(ResourceStrings.GetString(-1865001603), PageSetup.ConvertCharacterSpacing(pageSetup.CharacterSpacing.Value, pageSetup, this.GetDocumentModel()) * 4096.0);
		}
		// When no line pitch is set, 18 points (360 twips) is used before conversion from points to twips.
		xmlWriter.WriteAttribute<double>(ResourceStrings.GetString(-1865001621), LengthUnitConverter.Convert(PageSetup.ConvertLinePitch(pageSetup.LinePitch ?? 18, pageSetup), LengthUnit.Point, LengthUnit.Twip));
		xmlWriter.EndElement();
	}
	/// <summary>
	/// When GetRemainingParagraphs is below -1, a notice header replaces the default header, and
	/// also the first-page and even-page headers. A section with no headers or footers writes
	/// nothing unless an earlier section has started references or the notice applies. showFooters
	/// reports whether a first-page header or footer exists.
	/// </summary>
	private void WriteHeadersFooters(XmlContentWriter xmlWriter, HeaderFooterCollection headersFooters, out bool showFooters)
	{
		bool flag = this.GetRemainingParagraphs() < -1;
		if (flag)
		{
			this.headersFootersStarted = true;
		}
		bool flag2 = !flag && headersFooters.Count == 0 && !this.headersFootersStarted;
		if (flag2)
		{
			showFooters = false;
		}
		else
		{
			this.headersFootersStarted = true;
			HeaderFooter headerFooter = (flag ? this.CreateNoticeHeader() : null);
			// The default header is chosen in this order: the notice, the section's own default
			// header, then GetFallbackHeaderFooter.
			HeaderFooter headerFooter2 = headerFooter ?? headersFooters[HeaderFooterType.HeaderDefault];
			HeaderFooter headerFooter3 = headersFooters[HeaderFooterType.FooterDefault];
			this.WriteHeaderFooter(xmlWriter, headersFooters, headerFooter2 ?? this.GetFallbackHeaderFooter(headersFooters, HeaderFooterType.HeaderDefault), HeaderFooterType.HeaderDefault);
			this.WriteHeaderFooter(xmlWriter, headersFooters, headerFooter3 ?? this.GetFallbackHeaderFooter(headersFooters, HeaderFooterType.FooterDefault), HeaderFooterType.FooterDefault);
			HeaderFooter headerFooter4 = headersFooters[HeaderFooterType.HeaderFirst];
			HeaderFooter headerFooter5 = headersFooters[HeaderFooterType.FooterFirst];
			bool flag3 = headerFooter5 != null || headerFooter4 != null;
			showFooters = flag3;
			if (flag3)
			{
				// The first-page chains fall back to the default header or footer before the empty
				// fallback. For example, a section with only a first-page footer reuses its
				// default header on the first page.
				this.WriteHeaderFooter(xmlWriter, headersFooters, headerFooter ?? headerFooter4 ?? headerFooter2 ?? this.GetFallbackHeaderFooter(headersFooters, HeaderFooterType.HeaderFirst), HeaderFooterType.HeaderFirst);
				this.WriteHeaderFooter(xmlWriter, headersFooters, headerFooter5 ?? headerFooter3 ?? this.GetFallbackHeaderFooter(headersFooters, HeaderFooterType.FooterFirst), HeaderFooterType.FooterFirst);
			}
			bool evenAndOdd = this.evenAndOddHeaders;
			if (evenAndOdd)
			{
				// The even header tries the notice, the section's own even header, the fallback,
				// then the default header. The even footer follows the same chain without the
				// notice.
				this.WriteHeaderFooter(xmlWriter, headersFooters, (headerFooter ?? headersFooters[HeaderFooterType.HeaderEven]) ?? this.GetFallbackHeaderFooter(headersFooters, HeaderFooterType.HeaderEven) ?? headerFooter2, HeaderFooterType.HeaderEven);
				this.WriteHeaderFooter(xmlWriter, headersFooters, (headersFooters[HeaderFooterType.FooterEven] ?? this.GetFallbackHeaderFooter(headersFooters, HeaderFooterType.FooterEven)) ?? headerFooter3, HeaderFooterType.FooterEven);
			}
		}
	}
    /// <summary>
    /// Returns null when the type is linked to the previous section, or when the section inherits
    /// one of that type that this writer has not yet written. Otherwise it returns the shared empty
    /// header/footer. The parent is cast to Section.
    /// </summary>
    private HeaderFooter GetFallbackHeaderFooter(HeaderFooterCollection headerFooters, HeaderFooterType type)
    {
        if (headerFooters.IsLinkedToPrevious(type))
        {
            return null;
        }
        if (MarkupHelpers.HasInheritedHeaderFooter((Section)headerFooters.GetParent(), type) && !writtenHeadersFooters.ContainsKey(type))
        {
            return null;
        }
        return emptyHeaderFooter;
    }
    /// <summary>
    /// Builds a header with one centered paragraph. It holds bold red 12-point runs and two
    /// hyperlinks whose runs are blue and single-underlined, with a line break between them. Each
    /// run gets its own format object through Clone. Setting noticeHeaderAdded satisfies the final
    /// check in WriteSections.
    /// </summary>
    private HeaderFooter CreateNoticeHeader()
	{
		CharacterFormat characterFormat = new CharacterFormat
		{
			Bold = true,
			FontColor = Color.Red,
			Size = 12.0
		};
		CharacterFormat characterFormat2 = new CharacterFormat
		{
			FontColor = new Color(0, 0, 255),
			UnderlineStyle = UnderlineType.Single,
			Size = 12.0
		};
		this.noticeHeaderAdded = true;
		return new HeaderFooter(this.GetDocumentModel(), HeaderFooterType.HeaderDefault, new Block[]
		{
			new Paragraph(this.GetDocumentModel(), new Inline[]
			{
				new Run(this.GetDocumentModel(), StringJoiner2.Concat(new string[]
				{
					ResourceStrings.GetString(-1865339360),
					ResourceStrings.GetString(-1865339370),
					ResourceStrings.GetString(-1865339368),
					ResourceStrings.GetString(-1865339273)
				}))
				{
					CharacterFormat = characterFormat
				},
				new Hyperlink(this.GetDocumentModel(), StringJoiner2.Concat(new string[]
				{
					ResourceStrings.GetString(-1865339294),
					ResourceStrings.GetString(-1865339310),
					ResourceStrings.GetString(-1865339323),
					ResourceStrings.GetString(-1865339318),
					ResourceStrings.GetString(-1865339220),
					ResourceStrings.GetString(-1865339233)
				}), new Inline[]
				{
					new Run(this.GetDocumentModel(), StringJoiner2.Concat(new string[]
					{
						ResourceStrings.GetString(-1865329535),
						ResourceStrings.GetString(-1865339259),
						ResourceStrings.GetString(-1865339255)
					}))
					{
						CharacterFormat = characterFormat2
					}
				}),
				new Run(this.GetDocumentModel(), StringJoiner2.Concat(new string[]
				{
					ResourceStrings.GetString(-1865339138),
					ResourceStrings.GetString(-1865339170)
				}))
				{
					CharacterFormat = characterFormat.Clone()
				},
				new SpecialCharacter(this.GetDocumentModel(), SpecialCharacterType.LineBreak),
				new Run(this.GetDocumentModel(), StringJoiner2.Concat(new string[]
				{
					ResourceStrings.GetString(-1865339198),
					ResourceStrings.GetString(-1865339596),
					ResourceStrings.GetString(-1865339614)
				}))
				{
					CharacterFormat = characterFormat.Clone()
				},
				new Hyperlink(this.GetDocumentModel(), StringJoiner2.Concat(new string[]
				{
					ResourceStrings.GetString(-1865339294),
					ResourceStrings.GetString(-1865339310),
					ResourceStrings.GetString(-1865339626),
					ResourceStrings.GetString(-1865339533)
				}), new Inline[]
				{
					new Run(this.GetDocumentModel(), StringJoiner2.Concat(new string[]
					{
						ResourceStrings.GetString(-1865339545),
						ResourceStrings.GetString(-1865339540),
						ResourceStrings.GetString(-1865339558),
						ResourceStrings.GetString(-1865339255)
					}))
					{
						CharacterFormat = characterFormat2.Clone()
					}
				}),
				new Run(this.GetDocumentModel(), ResourceStrings.GetString(-1865223385))
				{
					CharacterFormat = characterFormat.Clone()
				}
			})
			{
				ParagraphFormat = new ParagraphFormat
				{
					Alignment = HorizontalAlignment.Center
				}
			}
		});
	}
	/// <summary>
	/// Skips null or linked-to-previous entries. It also skips an empty optional type when no
	/// earlier section has one. Otherwise it builds a part name from the per-kind counter, so the
	/// third header gets the header prefix, 3 and the suffix. It then adds a relationship whose id
	/// comes from the current count, writes the reference, writes the part and records it by type.
	/// </summary>
	private void WriteHeaderFooter(XmlContentWriter xmlWriter, HeaderFooterCollection headersFooters, HeaderFooter headerFooter, HeaderFooterType headerFooterType)
	{
		bool flag = headerFooter == null || headersFooters.IsLinkedToPrevious(headerFooterType);
		if (!flag)
		{
			bool flag2 = headerFooter.Watermark != null;
			if (flag2)
			{
				// The watermark is prepared before the optional-type skip below, so it is prepared
				// even when no part ends up written.
				headerFooter.Watermark.Prepare();
			}
			bool flag3 = HeaderFooter.IsOptionalType(headerFooterType) && headerFooter.Parent != null && SectionWriter2.FindPreviousHeaderFooter(headerFooter.Parent, headerFooterType) == null && headerFooter.Blocks.Count == 0;
			if (!flag3)
			{
				bool isHeader = HeaderFooter.IsHeaderType(headerFooterType);
				string text;
				string text2;
				if (isHeader)
				{
					this.headerCount++;
					text = ResourceStrings.GetString(-1865396223) + this.headerCount.ToString() + ResourceStrings.GetString(-1865388990);
					text2 = ResourceStrings.GetString(-1865395758);
				}
				else
				{
					this.footerCount++;
					text = ResourceStrings.GetString(-1865395632) + this.footerCount.ToString() + ResourceStrings.GetString(-1865388990);
					text2 = ResourceStrings.GetString(-1865395679);
				}
				string text3 = ResourceStrings.GetString(-1865001639) + this.Relationships().Count.ToString();
				this.Relationships().Add(FontKey4.Create(text2, text, false, text3));
				MarkupHelpers.WriteHeaderFooterReference(xmlWriter, isHeader, DocumentEnumMapper.FormatHeaderFooterType(headerFooterType), text3);
				this.WriteHeaderFooterPart(text, headerFooter, isHeader);
				this.writtenHeadersFooters[headerFooterType] = headerFooter;
			}
		}
	}
	/// <summary>
	/// Scans the sections before this one, nearest first, and returns the first that has that type.
	/// For the first section the loop starts at -1 and returns null.
	/// </summary>
	private static HeaderFooter FindPreviousHeaderFooter(Section section, HeaderFooterType headerFooterType)
	{
		SectionCollection sectionCollection = section.ParentCollection;
		for (int i = sectionCollection.IndexOf(section) - 1; i >= 0; i--)
		{
			HeaderFooter defaultHeaderFooter = sectionCollection[i].HeadersFooters[headerFooterType];
			bool flag = defaultHeaderFooter != null;
			if (flag)
			{
				return defaultHeaderFooter;
			}
		}
		return null;
	}
	/// <summary>
	/// Creates the part at a fixed prefix plus partName with a header or footer content type. It
	/// writes a root element, the namespaces and the blocks through a new BlockWriter; the using
	/// disposes the XML writer when the delegate ends.
	/// </summary>
	private void WriteHeaderFooterPart(string partName, HeaderFooter headerFooter, bool isHeader)
	{
		this.GetExportContext().CreateObject(ResourceStrings.GetString(-1864990614) + partName, isHeader ? ResourceStrings.GetString(-1865395806) : ResourceStrings.GetString(-1865395215), delegate(Stream x)
		{
			using (XmlContentWriter xmlWriter = DocxWriteContext.CreateXmlWriter(x))
			{
				xmlWriter.StartElement(isHeader ? ResourceStrings.GetString(-1865001328) : ResourceStrings.GetString(-1865001300));
				MarkupHelpers.WriteNamespaces(xmlWriter, ResourceStrings.GetString(-1864995044));
				BlockWriter elementGenerator = new BlockWriter(this.WriteContext);
				elementGenerator.Write(xmlWriter, headerFooter.Blocks, partName);
				xmlWriter.EndElement();
			}
		}, true);
	}
}
