/*
 * Turns child elements read from an XmlElementReader into GemBox Document blocks and inlines.
 * StyleResolver2 is the shared context: it supplies the document, the style tables and the current
 * list style. EnumerateFieldElements dispatches on each child content name and yields the result
 * wrapped for the caller, and CreateTableOfEntries calls back into it for nested content.
 * CreateParagraph applies a looked-up style, reads inlines, folds paragraph formatting into each
 * run, and may move a leading span of text into a floating text box. CreateNumberedParagraph wraps
 * CreateParagraph and adds list numbering.
 */
using GemBox.Document;
using System.Collections.Generic;
using System.Linq;

internal static class ParagraphFactory
{
    /// <summary>
    /// Moves the first frame.nmg() characters of run text into a new paragraph inside a text box,
    /// and puts that box at the front of the paragraph. For runs "abc" and "defg" with nmg() = 5,
    /// the box gets "abc" and "de", and the paragraph keeps the box followed by "fg".
    /// </summary>
    private static void InsertFrame(StyleResolver2 context, Paragraph paragraph, FrameSpec frame)
    {
      int index = 0;
      int length = 0;
      int previousLength = 0;
      // Non-Run inlines add no length but still count in index, so any that come before the
      // boundary move into the box with the text. When the loop ends, index points at the run that
      // reached or crossed the boundary, and previousLength is the text length before that run.
      while (length < frame.nmg())
      {
        while (paragraph.Inlines.Count > index && paragraph.Inlines[index].ElementType != ElementType.Run)
          ++index;
        if (paragraph.Inlines.Count <= index)
          break;
        previousLength = length;
        length += ((Run) paragraph.Inlines[index]).Text.Length;
        if (length < frame.nmg())
          ++index;
      }
      // The box is a 72 by 72 point inline layout with square wrapping and column span
      // frame.nme(). Its fill is cleared so only the text shows.
      Paragraph framedParagraph = new Paragraph(context.bycj());
      DocumentModel document = context.bycj();
      InlineLayout layout = Layout.Inline(72.0, 72.0, LengthUnit.Point);
      FloatingTableProperties properties = new FloatingTableProperties();
      properties.SetDescription(BitOps.baya<TextWrappingStyle>(TextWrappingStyle.Square));
      properties.SetColumnSpan(frame.nme());
      properties.SetTitle(ResourceStrings.GetString(-1864973282));
      TextBox textBox = new TextBox(document, layout, properties, new Block[] { framedParagraph });
      textBox.Outline.Fill.SetEmpty();
      // Each removal shifts the list, so taking element 0 index times moves the first index
      // inlines in their original order.
      for (int i = 0; i < index; ++i)
      {
        Inline inline = paragraph.Inlines[0];
        paragraph.Inlines.RemoveAt(0);
        framedParagraph.Inlines.Add(inline);
      }
      // When the boundary falls exactly at the end of a run, that run moves whole and nothing is
      // split. When nmg() is zero, the loop is skipped, length equals it, and the first inline
      // moves.
      if (length == frame.nmg())
      {
        Inline inline = paragraph.Inlines[0];
        paragraph.Inlines.RemoveAt(0);
        framedParagraph.Inlines.Add(inline);
      }
      else
      {
        Run run = paragraph.Inlines[0] as Run;
        if (run != null)
        {
          // With previousLength 3 and nmg() 5, the split falls at 2. Both halves copy the original
          // run's text style so they look the same.
          int splitIndex = frame.nmg() - previousLength;
          Run head = new Run(context.bycj());
          Run tail = new Run(context.bycj());
          head.CharacterFormat.cjjw(run.CharacterFormat.cjju());
          tail.CharacterFormat.cjjw(run.CharacterFormat.cjju());
          head.Text = run.Text.Substring(0, splitIndex);
          tail.Text = run.Text.Substring(splitIndex);
          paragraph.Inlines[0] = tail;
          framedParagraph.Inlines.Add(head);
        }
      }
      paragraph.Inlines.Insert(0, textBox);
    }

    /// <summary>
    /// Builds a TOC field and fills its entries from the field elements of each matching child,
    /// reading them from the same reader.
    /// </summary>
    private static TableOfEntries CreateTableOfEntries(XmlElementReader reader, StyleResolver2 context)
    {
      TableOfEntries tableOfEntries = new TableOfEntries(context.bycj(), FieldType.TOC);
      foreach (string name in reader.GetChildContents())
      {
        if (name == ResourceStrings.GetString(-1864973309))
        {
          foreach (Block block in EnumerateFieldElements(reader, context).Select(state => state.GetBlock()))
            tableOfEntries.Entries.Add(block);
        }
      }
      return tableOfEntries;
    }

    public static Paragraph CreateParagraph(
      XmlElementReader reader,
      StyleResolver2 context,
      bool keepOutlineLevel,
      out int? index)
    {
      Paragraph paragraph = new Paragraph(context.bycj());
      index = new int?();
      FrameSpec? frame = new FrameSpec?();
      // If the style attribute appears more than once, the last matching lookup wins. Other
      // attributes are only passed to Touch.
      foreach (KeyValuePair<string, string> attribute in reader.GetAttributes())
      {
        if (attribute.Key == ResourceStrings.GetString(-1864973187))
        {
          Block2 style;
          // A matching style starts a story on the context before the inlines are read, so the
          // inline reading below sees that state. index stays null unless a style matches.
          if (context.GetTableStyles().TryGetValue(attribute.Value, out style))
          {
            context.BeginStory(style.bhve());
            index = style.ygj();
            paragraph.ParagraphFormat.cmbx(style.ygh());
            paragraph.CharacterFormatForParagraphMark.cjjw(style.ygf());
            if (!keepOutlineLevel)
              paragraph.ParagraphFormat.OutlineLevel = OutlineLevel.BodyText;
          }
          FrameSpec frameSpec;
          // The same style name can also select a frame spec, and that frame is applied only after
          // all inlines exist.
          if (context.GetParagraphStyles().TryGetValue(attribute.Value, out frameSpec))
            frame = new FrameSpec?(frameSpec);
        }
        else
          DocumentExtensions6.Touch(attribute.Key);
      }
      foreach (ElementWrapper element in InlineReaders.ReadInlines(reader, context))
      {
        if (element.bhew() == null)
          DocumentExtensions6.AppendText((IList<Inline>) paragraph.Inlines, element.bhev(), context.bycj());
        else
          DocumentExtensions6.AppendInline((IList<Inline>) paragraph.Inlines, element.bhew());
      }
      // Each run gets its own cloned format before the paragraph's text style is merged in, so the
      // merge changes only this run. Emboss is filled from the paragraph format only where the run
      // leaves it unset.
      foreach (Run run in paragraph.Inlines.OfType<Run>())
      {
        run.CharacterFormat = run.CharacterFormat.Clone();
        run.CharacterFormat.cjju().MergeFrom(((IFormatHolder<TextStyle>) paragraph).__na66ab98c497f131c39aa3b0e());
        TextStyle textStyle = run.CharacterFormat.cjju();
        if (!textStyle.GetEmboss().HasValue)
          textStyle.SetEmboss(paragraph.ParagraphFormat.cmbv().aooy());
      }
      if (frame.HasValue)
        InsertFrame(context, paragraph, frame.Value);
      return paragraph;
    }

    public static Paragraph CreateNumberedParagraph(
      XmlElementReader reader,
      StyleResolver2 context,
      out int? index)
    {
      OutlineLevel? outlineLevel2 = new OutlineLevel?();
      foreach (KeyValuePair<string, string> attribute in reader.GetAttributes())
      {
        // An explicit outline level overrides whatever the style set. To keep that style level,
        // keepOutlineLevel is passed as true below.
        if (attribute.Key == ResourceStrings.GetString(-1864973225))
          outlineLevel2 = new OutlineLevel?(DocumentConverters.ParseOutlineLevel(attribute.Value));
        else
          DocumentExtensions6.Touch(attribute.Key);
      }
      Paragraph paragraph = CreateParagraph(reader, context, true, out index);
      if (outlineLevel2.HasValue)
        paragraph.ParagraphFormat.OutlineLevel = outlineLevel2.Value;
      if (context.CurrentListStyle != null)
      {
        OutlineLevel? outlineLevel1 = outlineLevel2;
        OutlineLevel outlineLevel = OutlineLevel.BodyText;
        // Numbering is skipped when the attribute asks for body text or the paragraph is at body
        // text level. Otherwise
        // the paragraph's current outline level picks the list level, so Level1 maps to list level
        // 0.
        if (!(outlineLevel1.GetValueOrDefault() == outlineLevel & outlineLevel1.HasValue) && paragraph.ParagraphFormat.OutlineLevel != outlineLevel)
        {
          // levelIndex indexes ListLevelFormats, so the current list style must have a format at
          // that level.
          int levelIndex = (int) paragraph.ParagraphFormat.OutlineLevel - 1;
          ListLevelFormat listLevelFormat = context.CurrentListStyle.ListLevelFormats[levelIndex];
          paragraph.ListFormat = new ListFormat()
          {
            Style = context.CurrentListStyle,
            ListLevelNumber = levelIndex
          };
          // Only these two parts of the list level's paragraph format are copied onto the
          // paragraph.
          paragraph.ParagraphFormat.cmcc(listLevelFormat.ParagraphFormat.cmcb());
          paragraph.ParagraphFormat.cmca(listLevelFormat.ParagraphFormat.cmbz());
        }
      }
      return paragraph;
    }

    /// <summary>
    /// The method is lazy, so the reader advances and context changes happen only as the caller
    /// enumerates. Unknown names are skipped without output.
    /// </summary>
    public static IEnumerable<BlockState> EnumerateFieldElements(
      XmlElementReader reader,
      StyleResolver2 context)
    {
      foreach (string name in reader.GetChildContents())
      {
        if (name == null)
          continue;
        int? index;
        if (name == ResourceStrings.GetString(-1864972825))
        {
          BlockState state = new BlockState(CreateNumberedParagraph(reader, context, out index));
          state.SetIndex(index);
          yield return state;
        }
        else if (name == ResourceStrings.GetString(-1864972822))
        {
          // Plain paragraphs pass keepOutlineLevel false, so a matched style resets their outline
          // level to body text.
          BlockState state = new BlockState(CreateParagraph(reader, context, false, out index));
          state.SetIndex(index);
          yield return state;
        }
        else if (name == ResourceStrings.GetString(-1864972835))
        {
          // A paragraph sequence can yield several paragraphs for one child.
          foreach (Paragraph paragraph in ParagraphSequence.bndu(reader, context))
            yield return DocumentConverters.ToBlockContainer(paragraph);
        }
        else if (name == ResourceStrings.GetString(-1864972902))
          yield return DocumentConverters.ToBlockContainer((Inline) ShapeFactory.CreatePicture(reader, context));
        else if (name == ResourceStrings.GetString(-1864972919))
          yield return DocumentConverters.ToBlockContainer((Block) TableBuilder.BuildTable(reader, context));
        else if (name == ResourceStrings.GetString(-1864972851))
          SectionComposer.AppendContinuousSection(reader, context);
        else if (name == ResourceStrings.GetString(-1864972873))
          yield return DocumentConverters.ToBlockContainer((Inline) ShapeFactory.CreateLineShape(reader, context));
        else if (name == ResourceStrings.GetString(-1864972894))
          yield return DocumentConverters.ToBlockContainer((Inline) ShapeFactory.CreateShape(reader, context));
        else if (name == ResourceStrings.GetString(-1864973254))
          yield return DocumentConverters.ToBlockContainer(CreateTableOfEntries(reader, context));
      }
    }
}
