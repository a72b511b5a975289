/*
 * Writes a document model's body as HTML elements through an XmlContentWriter and hands block
 * content to an HtmlDocumentWriter. The constructor derives a paragraph limit and passes it on.
 * Write then emits a header, each section with its note numbering applied first, the collected
 * footnotes and endnotes, and a footer, in that order. One NoteNumbering2 instance is shared with
 * the content writer: section settings go into it before each section, and the note marks it
 * gathers are read back in ConvertNotes.
 */
using GemBox.Document;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#nullable disable
internal sealed class HtmlBodyWriter
{
  private readonly XmlContentWriter writer;
  private readonly DocumentModel document;
  private readonly HtmlSaveOptions options;
  private readonly HtmlDocumentWriter contentConverter;
  private readonly NoteNumbering2 noteSettingsConverter;
  /// <summary>
  /// Set only by Truncate, when the limit is passed and the action is ContinueAsTrial. When set, it
  /// replaces the document's own header in ConvertHeaderFooter.
  /// </summary>
  private HeaderFooter firstPageHeaderFooter;

  public HtmlBodyWriter(
    XmlContentWriter writer,
    Func<ImageDescriptor, string> resourceUri,
    DocumentModel document,
    HtmlSaveOptions options,
    Dictionary<Stream, ImageDescriptor> resourceStreams,
    bool disposeStreams,
    bool writeImageAsBase64)
  {
    this.writer = writer;
    this.document = document;
    this.options = options;
    // The limit starts as cjyg - cjyh - 130 and drops to 20 when cjyi does not equal cjyg * 47 +
    // cjyh * 59. A negative limit becomes int.MaxValue; any other limit goes through Truncate.
    int maxParagraphs = this.document.cjyg - this.document.cjyh - 130;
    if (document.cjyi != document.cjyg * 47 + document.cjyh * 59)
      maxParagraphs = 20;
    int maxLength = maxParagraphs < 0 ? int.MaxValue : this.Truncate(maxParagraphs);
    this.noteSettingsConverter = new NoteNumbering2();
    this.contentConverter = new HtmlDocumentWriter(writer, resourceUri, document, options, resourceStreams, maxLength, disposeStreams, writeImageAsBase64, this.noteSettingsConverter);
  }

  public void Write()
  {
    // The header comes before every section. Notes come after all sections, so the marks gathered
    // while writing the sections are complete.
    this.ConvertHeaderFooter();
    foreach (Section section in this.document.Sections)
    {
      this.WriteNoteNumbering(section);
      this.ConvertSection(section);
    }
    this.ConvertNotes();
    this.ConvertFooter();
  }

  private void ConvertHeaderFooter()
  {
    // The generated header is written without a wrapping element, unlike the document's own
    // header.
    if (this.firstPageHeaderFooter != null)
    {
      this.contentConverter.WriteBlocks(this.firstPageHeaderFooter.Blocks, false, true);
    }
    else
    {
      // Only the first section's default header is used. The result is null when there are no
      // sections, no headers or footers, or no default header.
      BlockCollection blockCollection = this.GetHeaderBlocks();
      if (blockCollection == null)
        return;
      this.writer.StartElement(ResourceStrings.GetString(-1865396223));
      this.contentConverter.WriteBlocks(blockCollection, false, true);
      this.writer.EndElement();
    }
  }

  private BlockCollection GetHeaderBlocks()
  {
    return this.document.Sections.Count <= 0 || this.document.Sections[0].HeadersFooters.Count <= 0 || this.document.Sections[0].HeadersFooters[HeaderFooterType.HeaderDefault] == null ? (BlockCollection) null : this.document.Sections[0].HeadersFooters[HeaderFooterType.HeaderDefault].Blocks;
  }

  private void ConvertFooter()
  {
    // The footer comes from the last section's default footer. With no sections, LastOrDefault
    // gives null and nothing is written.
    BlockCollection blockCollection = this.GetFooterBlocks();
    if (blockCollection == null)
      return;
    this.writer.StartElement(ResourceStrings.GetString(-1865395632));
    this.contentConverter.WriteBlocks(blockCollection, false, true);
    this.writer.EndElement();
  }

  private BlockCollection GetFooterBlocks()
  {
    return this.document.Sections.LastOrDefault<Section>()?.HeadersFooters[HeaderFooterType.FooterDefault]?.Blocks;
  }

  private void ConvertSection(Section section)
  {
    // The element name depends on UseSemanticElements. The non-semantic name is the same resource
    // string used for the notes container.
    this.writer.StartElement(this.options.UseSemanticElements ? ResourceStrings.GetString(-1865263874) : ResourceStrings.GetString(-1865338980));
    this.contentConverter.WriteBlocks(section.Blocks, false, false);
    this.writer.EndElement();
  }

  private void WriteNoteNumbering(Section section)
  {
    // Both settings are replaced before every section. The first section in its parent collection
    // resets both counters to StartAt. Later sections reset only the counters whose numbering is
    // RestartEachSection, so continuous numbering carries on across sections.
    this.noteSettingsConverter.SetFootnoteSettings(section.FootnoteSettings);
    this.noteSettingsConverter.SetEndnoteSettings(section.EndnoteSettings);
    if (dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(section).IndexOf(section) == 0)
    {
      this.noteSettingsConverter.SetFootnoteCounter(this.noteSettingsConverter.GetFootnoteSettings().StartAt);
      this.noteSettingsConverter.SetEndnoteCounter(this.noteSettingsConverter.GetEndnoteSettings().StartAt);
    }
    else
    {
      if (this.noteSettingsConverter.GetFootnoteSettings().Numbering == NoteNumbering.RestartEachSection)
        this.noteSettingsConverter.SetFootnoteCounter(this.noteSettingsConverter.GetFootnoteSettings().StartAt);
      if (this.noteSettingsConverter.GetEndnoteSettings().Numbering != NoteNumbering.RestartEachSection)
        return;
      this.noteSettingsConverter.SetEndnoteCounter(this.noteSettingsConverter.GetEndnoteSettings().StartAt);
    }
  }

  private void ConvertNotes()
  {
    // Nothing is written when neither footnote nor endnote marks were recorded.
    if (!this.noteSettingsConverter.HasFootnoteMarks() && !this.noteSettingsConverter.HasEndnoteMarks())
      return;
    this.writer.StartElement(this.options.UseSemanticElements ? ResourceStrings.GetString(-1865338903) : ResourceStrings.GetString(-1865338980));
    if (this.noteSettingsConverter.HasFootnoteMarks())
    {
      // The same raw content precedes each group. SetCurrentMark sets the mark for the note whose
      // blocks are written next.
      this.writer.WriteRawContent(ResourceStrings.GetString(-1865338915));
      foreach (KeyValuePair<Note, string> keyValuePair in this.noteSettingsConverter.FootnoteMarks)
      {
        this.noteSettingsConverter.SetCurrentMark(keyValuePair.Value);
        this.contentConverter.WriteBlocks(keyValuePair.Key.Blocks, false, false);
      }
    }
    if (this.noteSettingsConverter.HasEndnoteMarks())
    {
      this.writer.WriteRawContent(ResourceStrings.GetString(-1865338915));
      foreach (KeyValuePair<Note, string> keyValuePair in this.noteSettingsConverter.EndnoteMarks)
      {
        this.noteSettingsConverter.SetCurrentMark(keyValuePair.Value);
        this.contentConverter.WriteBlocks(keyValuePair.Key.Blocks, false, false);
      }
    }
    this.writer.EndElement();
  }

  private int Truncate(int maxLength)
  {
    // Counts paragraphs across the whole document, including nested ones. On the first paragraph
    // past the limit, ComponentInfo.cjql picks the action: Stop keeps the limit, ContinueAsTrial
    // builds the replacement header and returns int.MaxValue, and any other action throws
    // FreeLimitReachedException. Example: with a limit of 20 and 25 paragraphs, the 21st triggers
    // the action, and Stop returns 20.
    int parNo = 0;
    foreach (Element childElement in this.document.GetChildElements(true, new ElementType[1]
    {
      ElementType.Paragraph
    }))
    {
      if (++parNo > maxLength)
      {
        FreeLimitReachedAction action = ComponentInfo.cjql(this.document);
        if (action == FreeLimitReachedAction.Stop)
          break;
        if (action == FreeLimitReachedAction.ContinueAsTrial)
        {
          this.firstPageHeaderFooter = this.GetFirstPageHeaderFooter();
          break;
        }
        throw new FreeLimitReachedException(ResourceStrings.GetString(-1865338726));
      }
    }
    return this.firstPageHeaderFooter == null ? maxLength : int.MaxValue;
  }

  private HeaderFooter GetFirstPageHeaderFooter()
  {
    // Plain runs use bold red 12-point text and hyperlink text uses blue, single-underlined
    // 12-point text. Later inlines get a Clone, so no two inlines share one format object.
    CharacterFormat cf = new CharacterFormat()
    {
      Bold = true,
      FontColor = Color.Red,
      Size = 12.0
    };
    CharacterFormat characterFormat = new CharacterFormat()
    {
      FontColor = new Color((byte) 0, (byte) 0, byte.MaxValue),
      UnderlineStyle = UnderlineType.Single,
      Size = 12.0
    };
    // Builds one centered paragraph of runs, two hyperlinks and a line break. Each text is joined
    // by bowg from resource strings.
    return new HeaderFooter(this.document, HeaderFooterType.HeaderDefault, new Block[1]
    {
      new Paragraph(this.document, new Inline[7]
      {
        new Run(this.document, StringJoiner2.bowg(new string[4]
        {
          ResourceStrings.GetString(-1865339360),
          ResourceStrings.GetString(-1865339370),
          ResourceStrings.GetString(-1865339368),
          ResourceStrings.GetString(-1865339273)
        }))
        {
          CharacterFormat = cf
        },
        new Hyperlink(this.document, StringJoiner2.bowg(new string[6]
        {
          ResourceStrings.GetString(-1865339294),
          ResourceStrings.GetString(-1865339310),
          ResourceStrings.GetString(-1865339323),
          ResourceStrings.GetString(-1865339318),
          ResourceStrings.GetString(-1865339220),
          ResourceStrings.GetString(-1865339233)
        }), new Inline[1]
        {
          new Run(this.document, StringJoiner2.bowg(new string[3]
          {
            ResourceStrings.GetString(-1865329535),
            ResourceStrings.GetString(-1865339259),
            ResourceStrings.GetString(-1865339255)
          }))
          {
            CharacterFormat = characterFormat
          }
        }),
        new Run(this.document, StringJoiner2.bowg(new string[2]
        {
          ResourceStrings.GetString(-1865339138),
          ResourceStrings.GetString(-1865339170)
        }))
        {
          CharacterFormat = cf.Clone()
        },
        new SpecialCharacter(this.document, SpecialCharacterType.LineBreak),
        new Run(this.document, StringJoiner2.bowg(new string[3]
        {
          ResourceStrings.GetString(-1865339198),
          ResourceStrings.GetString(-1865339596),
          ResourceStrings.GetString(-1865339614)
        }))
        {
          CharacterFormat = cf.Clone()
        },
        new Hyperlink(this.document, StringJoiner2.bowg(new string[4]
        {
          ResourceStrings.GetString(-1865339294),
          ResourceStrings.GetString(-1865339310),
          ResourceStrings.GetString(-1865339626),
          ResourceStrings.GetString(-1865339533)
        }), new Inline[1]
        {
          new Run(this.document, StringJoiner2.bowg(new string[4]
          {
            ResourceStrings.GetString(-1865339545),
            ResourceStrings.GetString(-1865339540),
            ResourceStrings.GetString(-1865339558),
            ResourceStrings.GetString(-1865339255)
          }))
          {
            CharacterFormat = characterFormat.Clone()
          }
        }),
        new Run(this.document, ResourceStrings.GetString(-1865223385))
        {
          CharacterFormat = cf.Clone()
        }
      })
      {
        ParagraphFormat = new ParagraphFormat()
        {
          Alignment = HorizontalAlignment.Center
        }
      }
    });
  }
}
