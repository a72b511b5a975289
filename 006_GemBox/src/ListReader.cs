/*
 * Reads one styles element into a fresh PartRegistry and applies the result to the document model.
 * ReadXml creates a new reader for each call, so the registry field holds only the results of that
 * one read. ReadElement checks the root name and walks the child elements: one kind sets the
 * resource label and another is passed to ReadDocDefaults. It then hands the registry's results to
 * the model and numbering, and sets the model's default paragraph and character formats. The
 * Create* helpers build paragraph, character, list and table styles from optional parts.
 */
using System;
using System.Collections.Generic;

using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class ListReader
{
    #region Fields

    readonly DocumentReadContext context;
    readonly PartRegistry registry = new PartRegistry();

    #endregion

    #region Constructor

    ListReader(DocumentReadContext context)
    {
        this.context = context;
    }

    #endregion

    #region Properties

    ResourceRegistry Resources
    {
        // The cast result may be null; ReadElement skips the label when it is.
        get { return (ResourceRegistry)this.context.GetModel().cjzm(); }
    }
    #endregion

    #region Methods

    internal static PartRegistry ReadXml(DocumentReadContext context, ElementReader2 styleNode)
    {
        ListReader reader = new ListReader(context);
        reader.ReadElement(styleNode);

        return reader.registry;
    }

    void ReadElement(ElementReader2 styleNode)
    {
        // Fails fast, reporting the expected and actual names, when the root element is of the
        // wrong kind.
        if (styleNode.GetName() != ResourceStrings.GetString(-1865394802))
        {
            throw new InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865394802), styleNode.GetName()));
        }

        ResourceRegistry resources;

        // The finally block disposes this enumerator even if reading a child throws.
        SubtreeEnumerator children = styleNode.ReadNext().usb();
        try
        {
            while (children.MoveNext())
            {
                ElementReader2 xmlNode = children.Current;
                string elementName = xmlNode.GetName();

                if (elementName == ResourceStrings.GetString(-1865021453))
                {
                    // Read again for each matching child; when it is null, that child is skipped
                    // instead of failing.
                    resources = this.Resources;
                    if (resources == null)
                        continue;

                    resources.SetLabel(xmlNode.ReadAllText());
                }
                else if (elementName == ResourceStrings.GetString(-1865410237))
                {
                    this.ReadDocDefaults(xmlNode);
                }
            }
        }
        finally
        {
            children.Dispose();
        }

        // These calls run only after every child has been read, so they see the complete registry
        // contents.
        registry.cdyr(context.GetModel());
        context.GetModel().cjzt().bxxt(registry.cdyh());
        context.GetModel().cjzt().bxxu(registry.cdyf());
        context.GetModel().cjzt().bxxv(registry.cdyj());
        context.GetNumbering().bvgt(context.GetModel().Styles);

        // When the registry holds a defaults part, the model's defaults are built from copies made
        // by Clone rather than from the registry's own objects.
        if (registry.cdyf() != null)
        {
            context.GetModel().DefaultParagraphFormat = new ParagraphFormat(registry.cdyf().ParagraphFormat.cmbv().Clone());

            // The font set is applied before the character format is cloned, so the model's
            // default includes it.
            if (context.GetFontsData().HasValue)
            {
                registry.cdyf().CharacterFormat.cjju().SetFontSet(context.GetFontsData());
            }

            context.GetModel().DefaultCharacterFormat = new CharacterFormat(registry.cdyf().CharacterFormat.cjju().Clone());
        }
        else
        {
            // Without a defaults part, the paragraph default uses 8.0 space after and a Multiple
            // line spacing of 1.08; the character default is left as it was.
            DocumentModel model = context.GetModel();
            ParagraphProperties defaultParagraphFormat = new ParagraphProperties();
            defaultParagraphFormat.SetSpaceAfter(8.0);
            defaultParagraphFormat.SetLineSpacing(1.08);
            defaultParagraphFormat.SetLineSpacingRule(LineSpacingRule.Multiple);

            model.DefaultParagraphFormat = new ParagraphFormat(defaultParagraphFormat);
        }
    }

    /// <summary>
    /// A null format argument leaves that part of the new style at its default.
    /// </summary>
    ParagraphStyle CreateParagraphStyle(string name, ParagraphProperties paragraphFormat,
        TextStyle characterFormat, int? listLevelNumber, int? listId)
    {
        ParagraphStyle style = new ParagraphStyle(name);

        if (paragraphFormat != null)
        {
            style.ParagraphFormat = new ParagraphFormat(paragraphFormat);
        }
        if (characterFormat != null)
        {
            style.CharacterFormat = new CharacterFormat(characterFormat);
        }
        // The list format is changed only when an id or a level is given. A level with no id still
        // calls clht, with null.
        if (listId.HasValue || listLevelNumber.HasValue)
        {
            ListFormat listFormat = style.ListFormat;

            listFormat.clht(listId.HasValue ? this.context.GetNumbering().bvgs(listId.Value) : null);

            // Levels outside 0..8 are dropped without error; for example, 9 or -1 leaves
            // ListLevelNumber unchanged.
            if (listLevelNumber.HasValue && listLevelNumber.Value >= 0 && listLevelNumber.Value <= 8)
                listFormat.ListLevelNumber = listLevelNumber.Value;
        }

        return style;
    }

    static CharacterStyle CreateCharacterStyle(string name, TextStyle characterFormat)
    {
        CharacterStyle style = new CharacterStyle(name);

        if (characterFormat != null)
        {
            style.CharacterFormat = new CharacterFormat(characterFormat);
        }

        return style;
    }

    /// <summary>
    /// An existing list style is reused only if its name is null or equals previousName. For
    /// example, a found style named "A" with previousName "B" is replaced by a new ListStyle.
    /// Either way the result is renamed to name.
    /// </summary>
    ListStyle CreateListStyle(string name, string previousName,
        bool? keepPreviousStyleName, int? sourceListId)
    {
        ListStyle listStyle = null;

        if (sourceListId.HasValue)
        {
            // A source list id takes priority over keepPreviousStyleName. An id with no match
            // yields null, which leads to a new style.
            listStyle = this.context.GetNumbering().bvgs(sourceListId.Value)?.aush;
        }
        else if (keepPreviousStyleName == true)
        {
            listStyle = this.context.GetModel().Styles.cmqe;
        }

        if (listStyle == null || (listStyle.Name != null && listStyle.Name != previousName))
            listStyle = new ListStyle();

        listStyle.Name = name;

        return listStyle;
    }

    /// <summary>
    /// Null arguments are skipped. Any conditional formats are appended in list order.
    /// </summary>
    static TableStyle CreateTableStyle(string name,
        ParagraphProperties pFormat, TextStyle cFormat,
        TableFormat tableFormat, TableRowFormat rowFormat,
        TableCellFormat cellFormat, IList<TableStyleFormat> cndFormats)
    {
        TableStyle style = new TableStyle(name);

        if (pFormat != null)
        {
            style.ParagraphFormat = new ParagraphFormat(pFormat);
        }
        if (cFormat != null)
        {
            style.CharacterFormat = new CharacterFormat(cFormat);
        }

        if (tableFormat != null)
        {
            style.TableFormat = tableFormat;
        }
        if (rowFormat != null)
        {
            style.RowFormat = rowFormat;
        }
        if (cellFormat != null)
        {
            style.CellFormat = cellFormat;
        }

        if (cndFormats != null)
        {
            foreach (TableStyleFormat cnd in cndFormats)
            {
                style.ConditionalFormats.Add(cnd);
            }
        }

        return style;
    }

    #endregion
}
