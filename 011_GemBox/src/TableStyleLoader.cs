/*
 * Reads a table style list into the presentation's TableStyles collection. The internal reader
 * first scans the root attributes for a GUID naming the default style, then turns each matching
 * child into a TableStyle through ReadTableStyle, and finally sets Default to the loaded style
 * with that GUID. ReadTableStyle sends each child by local name either to the background reader or
 * to one of thirteen part styles, whose readers split further into text, font, cell and border
 * readers. These write straight into objects reached from the TableStyle being built. Child
 * elements count only when ajop of their name equals one fixed decoded string shared by every
 * reader here, and attributes only when ajop is null.
 */
using System;
using GemBox.Presentation.Tables;

internal sealed partial class TableStyleLoader : ParseContext
{
    public TableStyleLoader(PartContext presentation, PartReference xmlPart) : base(presentation, xmlPart)
    {
        // Styles returns this same collection object, and each style read below is added to it
        // directly, so results are visible through the presentation as soon as they are read.
        this.asvn = presentation.awnz().TableStyles;
    }

    public override object Styles => this.asvn;

    protected override void ReadElement(RenderContext element)
    {
        this.ReadPresentationXmlInternal(element);
    }

    private void ReadPresentationXmlInternal(RenderContext element)
    {
        // Stays null when the root has no matching attribute, and then Default is left as it was.
        Guid? defaultStyleId = null;

        // Disposed in finally so the enumerator is released even when new Guid throws
        // FormatException on a malformed value.
        AttributeEnumerator attributes = element.nxv().qay();
        try
        {
            while (attributes.MoveNext())
            {
                XmlAttribute attribute = attributes.Current;
                QualifiedName name = attribute.almg();

                // If the matching attribute appears more than once, the last value overwrites the
                // earlier ones.
                if (name.ajop() == null && name.ajoo() == StringDecoder.bfzi(-757156610))
                    defaultStyleId = new Guid(attribute.almh());
            }
        }
        finally
        {
            attributes.Dispose();
        }

        // The using block disposes the child enumerator even when reading one style throws, for
        // instance on a missing id.
        using (ChildElementEnumerator children = element.nyd())
        {
            while (children.MoveNext())
            {
                RenderContext subElement = children.Current;
                QualifiedName name = subElement.nxt();

                // Each matching child becomes one TableStyle appended in document order; children
                // with other names are skipped.
                if (name.ajop() == StringDecoder.bfzi(-757427862) && name.ajoo() == StringDecoder.bfzi(-757156604))
                    this.asvn.Add(ReadTableStyle(subElement, this));
            }
        }

        // Find default table style by its GUID.
        if (defaultStyleId.HasValue)
        {
            // Linear search in collection order; the first style whose cepr value equals the GUID
            // becomes Default, so with duplicate ids the earlier style wins, and with no match
            // Default keeps its prior value.
            foreach (TableStyle tableStyle in this.asvn)
                if (tableStyle.cepr() == defaultStyleId.Value)
                {
                    this.asvn.Default = tableStyle;
                    break;
                }
        }
    }

    /// <summary>
    /// Reads the id and name attributes, creates the TableStyle from them, then fills its
    /// background and part styles from the child elements; unknown children are ignored.
    /// </summary>
    public static TableStyle ReadTableStyle(RenderContext element, ParseContext context)
    {
        Guid? id = null;
        string styleName = null;

        AttributeEnumerator attributes = element.nxv().qay();
        try
        {
            while (attributes.MoveNext())
            {
                XmlAttribute attribute = attributes.Current;
                QualifiedName name = attribute.almg();

                if (name.ajop() == null)
                {
                    string localName = name.ajoo();

                    // With repeated attributes the last value of each wins; a malformed id throws
                    // from new Guid after the finally block has disposed the enumerator.
                    if (localName == StringDecoder.bfzi(-757156587))
                        id = new Guid(attribute.almh());
                    else if (localName == StringDecoder.bfzi(-757156569))
                        styleName = attribute.almh();
                }
            }
        }
        finally
        {
            attributes.Dispose();
        }

        // The id attribute is required: when none was seen, id.Value throws
        // InvalidOperationException, while a missing name only leaves styleName null.
        var tableStyle = new TableStyle(id.Value, styleName);

        using (ChildElementEnumerator children = element.nyd())
        {
            while (children.MoveNext())
            {
                RenderContext subElement = children.Current;
                QualifiedName name = subElement.nxt();

                if (name.ajop() == StringDecoder.bfzi(-757427862))
                {
                    string localName = name.ajoo();

                    // One name goes to the background reader; each of the thirteen others picks a
                    // TablePartStyle through the indexer by type, so a repeated element of the
                    // same kind is read again into the part the indexer returns for that type.
                    if (localName == StringDecoder.bfzi(-757156440))
                        ReadTableBackgroundInternal(subElement, tableStyle.Background, context);
                    else if (localName == StringDecoder.bfzi(-757156553))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.WholeTable], context);
                    else if (localName == StringDecoder.bfzi(-757156544))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.OddBandedRows], context);
                    else if (localName == StringDecoder.bfzi(-757156525))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.EvenBandedRows], context);
                    else if (localName == StringDecoder.bfzi(-757156514))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.OddBandedColumns], context);
                    else if (localName == StringDecoder.bfzi(-757156503))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.EvenBandedColumns], context);
                    else if (localName == StringDecoder.bfzi(-757156726))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.LastColumn], context);
                    else if (localName == StringDecoder.bfzi(-757156753))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.FirstColumn], context);
                    else if (localName == StringDecoder.bfzi(-757156744))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.LastRow], context);
                    else if (localName == StringDecoder.bfzi(-757156462))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.BottomRightCell], context);
                    else if (localName == StringDecoder.bfzi(-757156451))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.BottomLeftCell], context);
                    else if (localName == StringDecoder.bfzi(-757156770))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.FirstRow], context);
                    else if (localName == StringDecoder.bfzi(-757156492))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.TopRightCell], context);
                    else if (localName == StringDecoder.bfzi(-757156473))
                        ReadTablePartStyleInternal(subElement, tableStyle[TablePartStyleType.TopLeftCell], context);
                }
            }
        }

        return tableStyle;
    }

    /// <summary>
    /// Reads the background's children: the fill element through ReadFillStyleInternal and
    /// gtp.bkkr, two elements through csy.ajsd into ceit and ceiv, and one element through
    /// context.vuo into ceir; unmatched children are skipped.
    /// </summary>
    private static void ReadTableBackgroundInternal(RenderContext element, TableBackground tableBackground, ParseContext context)
    {
        using (ChildElementEnumerator children = element.nyd())
        {
            while (children.MoveNext())
            {
                RenderContext subElement = children.Current;

                if (subElement.nxt().ajop() == StringDecoder.bfzi(-757427862))
                {
                    string localName = subElement.nxt().ajoo();

                    if (localName == StringDecoder.bfzi(-757506438))
                        gtp.bkkr<BlipFill>(tableBackground, ReadFillStyleInternal(subElement, context));
                    else if (localName == StringDecoder.bfzi(-757156676))
                        tableBackground.ceit(csy.ajsd(subElement));
                    else if (localName == StringDecoder.bfzi(-757512521))
                    {
                        // When vun returns false, this child is skipped whole and ceir is not
                        // called.
                        if (context.vun())
                            tableBackground.ceir(context.vuo(subElement, true));
                    }
                    else if (localName == StringDecoder.bfzi(-757156658))
                        tableBackground.ceiv(csy.ajsd(subElement));
                }
            }
        }
    }

    /// <summary>
    /// The result comes from the last child whose local name is one of the six accepted names,
    /// since each match overwrites the previous one; with no match null is returned and handed on
    /// to gtp.bkkr as is.
    /// </summary>
    private static BlipFill ReadFillStyleInternal(RenderContext element, ParseContext context)
    {
        BlipFill fillStyle = null;

        using (ChildElementEnumerator children = element.nyd())
        {
            while (children.MoveNext())
            {
                RenderContext subElement = children.Current;
                QualifiedName name = subElement.nxt();

                if (name.ajop() == StringDecoder.bfzi(-757427862))
                {
                    string localName = name.ajoo();

                    if (localName == StringDecoder.bfzi(-757510740) ||
                        localName == StringDecoder.bfzi(-757513730) ||
                        localName == StringDecoder.bfzi(-757511364) ||
                        localName == StringDecoder.bfzi(-757511532) ||
                        localName == StringDecoder.bfzi(-757511606) ||
                        localName == StringDecoder.bfzi(-757157386))
                        fillStyle = csy.ajqy(subElement, context);
                }
            }
        }

        return fillStyle;
    }

    /// <summary>
    /// A part style has two kinds of children: the text part is read into tablePartStyle.Text, and
    /// the cell part is read against the whole part style, which owns the borders, fill and line
    /// format.
    /// </summary>
    private static void ReadTablePartStyleInternal(RenderContext element, TablePartStyle tablePartStyle, ParseContext context)
    {
        using (ChildElementEnumerator children = element.nyd())
        {
            while (children.MoveNext())
            {
                RenderContext subElement = children.Current;

                if (subElement.nxt().ajop() == StringDecoder.bfzi(-757427862))
                {
                    string localName = subElement.nxt().ajoo();

                    if (localName == StringDecoder.bfzi(-757156410))
                        ReadTablePartTextStyleInternal(subElement, tablePartStyle.Text);
                    else if (localName == StringDecoder.bfzi(-757156428))
                        ReadTablePartCellStyleInternal(subElement, tablePartStyle, context);
                }
            }
        }
    }

    /// <summary>
    /// Attributes are read first and then child elements, each enumerator disposed on its own even
    /// if reading throws.
    /// </summary>
    private static void ReadTablePartTextStyleInternal(RenderContext element, TablePartTextStyle tablePartTextStyle)
    {
        AttributeEnumerator attributes = element.nxv().qay();
        try
        {
            while (attributes.MoveNext())
            {
                XmlAttribute attribute = attributes.Current;
                QualifiedName name = attribute.almg();

                if (name.ajop() == null)
                {
                    string localName = name.ajoo();

                    // Bold and Italic become true only when the value equals one fixed decoded
                    // string; any other value sets them false, and an absent attribute leaves them
                    // as they were.
                    if (localName == StringDecoder.bfzi(-757378747))
                        tablePartTextStyle.Bold = attribute.almh() == StringDecoder.bfzi(-757342335);
                    else if (localName == StringDecoder.bfzi(-757378691))
                        tablePartTextStyle.Italic = attribute.almh() == StringDecoder.bfzi(-757342335);
                }
            }
        }
        finally
        {
            attributes.Dispose();
        }

        // Children are matched by local name under the same ajop check as the other readers;
        // unknown names are ignored.
        using (ChildElementEnumerator children = element.nyd())
        {
            while (children.MoveNext())
            {
                RenderContext element2 = children.Current;
                QualifiedName name = element2.nxt();

                if (name.ajop() == StringDecoder.bfzi(-757427862))
                {
                    string localName = name.ajoo();

                    // The font child goes to ReadTablePartFontInternal, one child sets cepb
                    // through csy.ajse, and six different names are each read by their own csy
                    // routine, ajsi to ajsn, with every result passed to the same ceoz call.
                    if (localName == StringDecoder.bfzi(-757471936))
                        ReadTablePartFontInternal(element2, tablePartTextStyle);
                    else if (localName == StringDecoder.bfzi(-757156642))
                        tablePartTextStyle.cepb(csy.ajse(element2));
                    else if (localName == StringDecoder.bfzi(-757157702))
                        tablePartTextStyle.ceoz(csy.ajsi(element2));
                    else if (localName == StringDecoder.bfzi(-757512690))
                        tablePartTextStyle.ceoz(csy.ajsj(element2));
                    else if (localName == StringDecoder.bfzi(-757157685))
                        tablePartTextStyle.ceoz(csy.ajsk(element2));
                    else if (localName == StringDecoder.bfzi(-757157674))
                        tablePartTextStyle.ceoz(csy.ajsl(element2));
                    else if (localName == StringDecoder.bfzi(-757512418))
                        tablePartTextStyle.ceoz(csy.ajsm(element2));
                    else if (localName == StringDecoder.bfzi(-757157663))
                        tablePartTextStyle.ceoz(csy.ajsn(element2));
                }
            }
        }
    }

    /// <summary>
    /// Up to three child elements are read with the same csy.ajrq routine, and each result goes to
    /// a different setter: ceot, ceov or ceox.
    /// </summary>
    private static void ReadTablePartFontInternal(RenderContext element, TablePartTextStyle tablePartTextStyle)
    {
        using (ChildElementEnumerator children = element.nyd())
        {
            while (children.MoveNext())
            {
                RenderContext element2 = children.Current;

                if (element2.nxt().ajop() == StringDecoder.bfzi(-757427862))
                {
                    string localName = element2.nxt().ajoo();

                    if (localName == StringDecoder.bfzi(-757512447))
                        tablePartTextStyle.ceot(csy.ajrq(element2));
                    else if (localName == StringDecoder.bfzi(-757513175))
                        tablePartTextStyle.ceov(csy.ajrq(element2));
                    else if (localName == StringDecoder.bfzi(-757513168))
                        tablePartTextStyle.ceox(csy.ajrq(element2));
                }
            }
        }
    }

    private static void ReadTablePartCellStyleInternal(RenderContext element, TablePartStyle tablePartStyle, ParseContext context)
    {
        // The LineFormat is created only when vun returns true, and both later uses of lineFormat
        // sit behind the same vun check, so it is touched only when that check passes.
        LineFormat lineFormat = context.vun() ? new LineFormat() : null;

        using (ChildElementEnumerator children = element.nyd())
        {
            while (children.MoveNext())
            {
                RenderContext subElement = children.Current;
                QualifiedName name = subElement.nxt();

                if (name.ajop() == StringDecoder.bfzi(-757427862))
                {
                    string localName = name.ajoo();

                    // Borders are read into tablePartStyle.Borders; the fill goes through the same
                    // ReadFillStyleInternal and gtp.bkkr path as the table background, here with
                    // the part style as the target.
                    if (localName == StringDecoder.bfzi(-757156394))
                        ReadTablePartBorderStyleInternal(subElement, tablePartStyle.Borders);
                    else if (localName == StringDecoder.bfzi(-757506438))
                        gtp.bkkr<BlipFill>(tablePartStyle, ReadFillStyleInternal(subElement, context));
                    else if (localName == StringDecoder.bfzi(-757156676))
                        tablePartStyle.cent(csy.ajsd(subElement));
                    else if (localName == StringDecoder.bfzi(-757157809))
                    {
                        // vuo receives the new LineFormat, the element's own decoded name and
                        // false, and fills the format from this element.
                        if (context.vun())
                            context.vuo(subElement, lineFormat, StringDecoder.bfzi(-757157809), false);
                    }
                }
            }
        }

        // The filled LineFormat is attached through cenv only when bvdt returns true for it; the
        // && also keeps bvdt from being called on null when vun is false.
        if (context.vun() && lineFormat.bvdt())
            tablePartStyle.cenv(lineFormat);
    }

    /// <summary>
    /// Maps each of eight border element names to one TableCellBorderType and reads that child with
    /// the three-argument overload; unknown names are skipped.
    /// </summary>
    private static void ReadTablePartBorderStyleInternal(RenderContext element, TablePartBorderStyle tablePartBorderStyle)
    {
        using (ChildElementEnumerator children = element.nyd())
        {
            while (children.MoveNext())
            {
                RenderContext subElement = children.Current;
                QualifiedName name = subElement.nxt();

                if (name.ajop() == StringDecoder.bfzi(-757427862))
                {
                    string localName = name.ajoo();

                    if (localName == StringDecoder.bfzi(-757171719))
                        ReadTablePartBorderStyleInternal(subElement, tablePartBorderStyle, TableCellBorderType.Left);
                    else if (localName == StringDecoder.bfzi(-757172223))
                        ReadTablePartBorderStyleInternal(subElement, tablePartBorderStyle, TableCellBorderType.Right);
                    else if (localName == StringDecoder.bfzi(-757170682))
                        ReadTablePartBorderStyleInternal(subElement, tablePartBorderStyle, TableCellBorderType.Top);
                    else if (localName == StringDecoder.bfzi(-757170676))
                        ReadTablePartBorderStyleInternal(subElement, tablePartBorderStyle, TableCellBorderType.Bottom);
                    else if (localName == StringDecoder.bfzi(-757156382))
                        ReadTablePartBorderStyleInternal(subElement, tablePartBorderStyle, TableCellBorderType.InsideHorizontal);
                    else if (localName == StringDecoder.bfzi(-757156372))
                        ReadTablePartBorderStyleInternal(subElement, tablePartBorderStyle, TableCellBorderType.InsideVertical);
                    else if (localName == StringDecoder.bfzi(-757156354))
                        ReadTablePartBorderStyleInternal(subElement, tablePartBorderStyle, TableCellBorderType.DiagonalDown);
                    else if (localName == StringDecoder.bfzi(-757155318))
                        ReadTablePartBorderStyleInternal(subElement, tablePartBorderStyle, TableCellBorderType.DiagonalUp);
                }
            }
        }
    }

    /// <summary>
    /// Writes one border slot: cemu receives the border type with the csy.ajrd result, while the
    /// csy.ajsd result goes into the array from cemq at index (int)border, so a border value past
    /// that array's end would throw IndexOutOfRangeException.
    /// </summary>
    private static void ReadTablePartBorderStyleInternal(RenderContext element, TablePartBorderStyle tablePartBorderStyle, TableCellBorderType border)
    {
        using (ChildElementEnumerator children = element.nyd())
        {
            while (children.MoveNext())
            {
                RenderContext subElement = children.Current;

                if (subElement.nxt().ajop() == StringDecoder.bfzi(-757427862))
                {
                    string localName = subElement.nxt().ajoo();

                    if (localName == StringDecoder.bfzi(-757484590))
                        tablePartBorderStyle.cemu(border, csy.ajrd(subElement));
                    else if (localName == StringDecoder.bfzi(-757156688))
                        tablePartBorderStyle.cemq()[(int)border] = csy.ajsd(subElement);
                }
            }
        }
    }
}
