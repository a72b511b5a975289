/*
 * Reads a styles part of a document package into a StyleRegistry and applies its defaults to the
 * DocumentModel. Load picks the part name, and when the part is read, a fresh loader walks its
 * root element. Document-default children set the model's default character and paragraph formats,
 * one child kind sets the resource registry's label, and style children go to ReadStyle. After the
 * walk, Transform links the collected styles to the model and hands over the default character,
 * paragraph and table styles. When the read callback never runs, Load returns an empty registry.
 */
using System;
using System.IO;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class DocumentStylesLoader
{
    private readonly DocumentPartLoader reader;
    /// <summary>
    /// Filled by ReadStyle while the part is read; Load returns this instance.
    /// </summary>
    private readonly StyleRegistry styles = new StyleRegistry();

    private DocumentStylesLoader(DocumentPartLoader reader)
    {
        this.reader = reader;
    }

    private ResourceRegistry GetResourceRegistry()
    {
        return (ResourceRegistry)reader.GetDocumentModel().cjzm();
    }

    public static StyleRegistry Load(DocumentPartLoader reader)
    {
        // Uses the name that brdm returns for the two candidates, or a fixed fallback name when it
        // returns null.
        string entryName = reader.GetPackageParts().brdm(new string[] { ResourceStrings.GetString(-1865394849), PackagePartNames.zrb.nse() }) ?? ResourceStrings.GetString(-1865001031);

        StyleRegistry result = null;
        // result stays null unless this callback runs, which is what lets the final ?? yield an
        // empty registry.
        reader.TryReadPart(entryName, delegate(Stream stream)
        {
            DocumentStylesLoader transformer = new DocumentStylesLoader(reader);

            ElementReader2.ReadWith(stream, delegate(ElementReader2 root)
            {
                transformer.Transform(root);
            });

            result = transformer.styles;
        });

        return result ?? new StyleRegistry();
    }

    private void Transform(ElementReader2 root)
    {
        // A root with any other name throws InvalidOperationException, with a message built from
        // the expected and the actual element names.
        if(root.GetName() != ResourceStrings.GetString(-1865394802))
            throw new InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865394802), root.GetName()));

        foreach(ElementReader2 node in root.ReadNext())
        {
            string name = node.GetName();

            if(name == ResourceStrings.GetString(-1865410179))
            {
                ReadOfficeStyles(node);
            }
            else if(name == ResourceStrings.GetString(-1865021453))
            {
                ResourceRegistry registry = GetResourceRegistry();

                // Without a resource registry, the label text is ignored.
                if(registry != null)
                    registry.SetLabel(node.ReadAllText());
            }
            else if(name == ResourceStrings.GetString(-1865410237))
            {
                ReadStyle(node);
            }
        }

        // Runs only after every child has been read, so linking and the defaults below see all
        // styles from the part.
        styles.LinkStyles(reader.GetDocumentModel());
        reader.GetDocumentModel().cjzt().bxxt(styles.GetDefaultCharacterStyle());
        reader.GetDocumentModel().cjzt().bxxu(styles.GetDefaultParagraphStyle());
        reader.GetDocumentModel().cjzt().bxxv(styles.GetDefaultTableStyle());
        reader.GetExternalLinks().auzw(reader.GetDocumentModel().Styles);
    }

    private void ReadOfficeStyles(ElementReader2 defaults)
    {
        ParagraphProperties paragraphStyle = null;

        foreach(ElementReader2 node in defaults.ReadNext())
        {
            string name = node.GetName();

            // Without this child, DefaultCharacterFormat keeps its previous value.
            if(name == ResourceStrings.GetString(-1865410522))
                reader.GetDocumentModel().DefaultCharacterFormat = new CharacterFormat(ReadCharacterDefaults(node));
            else if(name == ResourceStrings.GetString(-1865410539))
                paragraphStyle = ReadParagraphDefaults(node);
        }

        DocumentModel document = reader.GetDocumentModel();

        // Used only when no paragraph-defaults child exists; a child that is present but lacks
        // properties yields empty ParagraphProperties instead. The fallback is space after 8 and
        // line spacing 1.08 as a multiple.
        if(paragraphStyle == null)
        {
            paragraphStyle = new ParagraphProperties();
            paragraphStyle.SetSpaceAfter(8.0);
            paragraphStyle.SetLineSpacing(1.08);
            paragraphStyle.SetLineSpacingRule(LineSpacingRule.Multiple);
        }

        document.DefaultParagraphFormat = new ParagraphFormat(paragraphStyle);
    }

    private TextStyle ReadCharacterDefaults(ElementReader2 styleDefaults)
    {
        foreach(ElementReader2 node in styleDefaults.ReadNext())
        {
            if(node.GetName() == ResourceStrings.GetString(-1865397222))
            {
                HtmlStyleConverter.CellReadResult readResult;
                // Only the first matching child is used, and the read result is dropped.
                return HtmlStyleConverter.ReadRunProperties(node, reader.ImageIndexMap, out readResult);
            }
        }

        return new TextStyle();
    }

    private ParagraphProperties ReadParagraphDefaults(ElementReader2 internalStyles)
    {
        foreach(ElementReader2 node in internalStyles.ReadNext())
        {
            if(node.GetName() == ResourceStrings.GetString(-1865405800))
                return HtmlStyleConverter.ReadStyleProperties(node, reader.ImageIndexMap);
        }

        return new ParagraphProperties();
    }

    private TableStyleFormat ReadTableStyleFormat(ElementReader2 node)
    {
        // The format type comes from an attribute of node, and an unknown value throws.
        TableStyleFormat tableStyleFormat = new TableStyleFormat(GetTableStyleFormatType(node[ResourceStrings.GetString(-1865214328)]));

        foreach(ElementReader2 subNode in node.ReadNext())
        {
            string name = subNode.GetName();

            // Paragraph properties are applied into the existing format, so repeated children
            // accumulate. The other child kinds replace their whole format, so the last one wins.
            if(name == ResourceStrings.GetString(-1865405800))
            {
                HtmlStyleConverter.ApplyStyle(subNode, tableStyleFormat.ParagraphFormat, reader.ImageIndexMap);
            }
            else if(name == ResourceStrings.GetString(-1865397222))
            {
                tableStyleFormat.CharacterFormat = HtmlStyleConverter.ReadCharacterFormatFrom(subNode, reader.ImageIndexMap);
            }
            else if(name == ResourceStrings.GetString(-1865410492))
            {
                // The ?. passes null when reader has no ImageIndexMap.
                tableStyleFormat.TableFormat = HtmlStyleConverter.ReadTableFormat(subNode, true, reader.ImageIndexMap?.cbyg());
            }
            else if(name == ResourceStrings.GetString(-1865409168))
            {
                TableRowFormat rowFormat;
                // Only the return value is kept; rowFormat is discarded.
                tableStyleFormat.RowFormat = HtmlStyleConverter.cweq(subNode, out rowFormat);
            }
            else if(name == ResourceStrings.GetString(-1865410416))
            {
                tableStyleFormat.CellFormat = HtmlStyleConverter.ReadTableCellFormat(subNode, reader.ImageIndexMap?.cbyg());
            }
        }

        return tableStyleFormat;
    }

    private static StyleType GetStyleType(string family)
    {
        if(family == ResourceStrings.GetString(-1865003916))
            return StyleType.Character;

        if(family == ResourceStrings.GetString(-1865304010) || family == ResourceStrings.GetString(-1865394589))
            return StyleType.List;

        // A missing family attribute (null) is treated as a paragraph style.
        if(family == ResourceStrings.GetString(-1865266258) || family == null)
            return StyleType.Paragraph;

        if(family == ResourceStrings.GetString(-1865410443))
            return StyleType.Table;

        // Any unrecognized family throws the not-supported exception from DocumentEnumMapper.
        throw DocumentEnumMapper.CreateNotSupportedException<StyleType>(family);
    }

    private static TableStyleFormatType GetTableStyleFormatType(string key)
    {
        if(key == ResourceStrings.GetString(-1865021503))
            return TableStyleFormatType.WholeTable;
        if(key == ResourceStrings.GetString(-1865019187))
            return TableStyleFormatType.FirstRow;
        if(key == ResourceStrings.GetString(-1865017555))
            return TableStyleFormatType.LastRow;
        if(key == ResourceStrings.GetString(-1865021904))
            return TableStyleFormatType.FirstColumn;
        if(key == ResourceStrings.GetString(-1865021919))
            return TableStyleFormatType.LastColumn;
        if(key == ResourceStrings.GetString(-1865021933))
            return TableStyleFormatType.OddBandedColumns;
        if(key == ResourceStrings.GetString(-1865021837))
            return TableStyleFormatType.EvenBandedColumns;
        if(key == ResourceStrings.GetString(-1865021949))
            return TableStyleFormatType.OddBandedRows;
        if(key == ResourceStrings.GetString(-1865021853))
            return TableStyleFormatType.EvenBandedRows;
        if(key == ResourceStrings.GetString(-1865021869))
            return TableStyleFormatType.TopRightCell;
        if(key == ResourceStrings.GetString(-1865021882))
            return TableStyleFormatType.TopLeftCell;
        if(key == ResourceStrings.GetString(-1865021879))
            return TableStyleFormatType.BottomRightCell;
        if(key == ResourceStrings.GetString(-1865021764))
            return TableStyleFormatType.BottomLeftCell;

        // Thirteen keys are recognized, and any other key throws.
        throw DocumentEnumMapper.CreateNotSupportedException<TableStyleFormatType>(key);
    }
}
