/*
 * Reads a worksheet's legacy VML drawing part and turns its shapes into form controls, pictures,
 * image references and cell anchors, or, for the header/footer variant, into header/footer images.
 * The two static entry points build a reader with a DrawingKind and start processing through the
 * inherited adcp. ReadRootNodes walks the root's children and sends shape elements to ReadShape.
 * ReadShape sorts each shape into the shared DrawingResults and sets lastShapeRead. ReadRootNodes
 * checks that flag right after each shape to decide whether to keep the raw markup in nameFilter,
 * which ApplyShapes later hands to the worksheet.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using GemBox.Spreadsheet;

/// <summary>
/// Each instance reads one drawing part for one worksheet; its fields hold the per-part state that
/// ReadShape and ReadRootNodes share.
/// </summary>
internal sealed class VmlDrawingReader : DocumentProcessor {
    private readonly ExcelWorksheet worksheet;
    private readonly DrawingKind kind;
    /// <summary>
    /// Set by every ReadShape run that reaches its end or an early return, and read by
    /// ReadRootNodes right after parsing a shape. True means the shape became a result, so its raw
    /// text need not be kept.
    /// </summary>
    private bool lastShapeRead;
    /// <summary>
    /// Collects a pattern and the included and excluded markup strings, only when adco() is true.
    /// GetShapes exposes it and ApplyShapes passes it on.
    /// </summary>
    private readonly NameFilter nameFilter = new NameFilter();
    private readonly DrawingResults results = new DrawingResults();
    private VmlDrawingReader(string path, PackageLoadContext context, ExcelWorksheet worksheet, DrawingKind kind) : base(path, context) {
        this.worksheet = worksheet;
        this.kind = kind;
    }
    /// <summary>
    /// Reads the main legacy drawing part and returns everything collected. The caller owns the
    /// returned DrawingResults.
    /// </summary>
    public static DrawingResults LoadDrawing(string path, PackageLoadContext context, ExcelWorksheet worksheet) {
        VmlDrawingReader reader = new VmlDrawingReader(path, context, worksheet, DrawingKind.LegacyDrawing);
        // The stream factory is cached in a static field on first use, so later readers reuse the
        // same delegate.
        reader.adcp(ReaderFactories.StreamReaderFactory ?? (ReaderFactories.StreamReaderFactory = CreateStreamReader));
        return reader.results;
    }
    /// <summary>
    /// Reads the header/footer drawing part. ReadPicture writes images straight into
    /// worksheet.HeadersFooters, so nothing is returned.
    /// </summary>
    public static void LoadHeaderFooter(string path, PackageLoadContext context, ExcelWorksheet worksheet) {
        VmlDrawingReader reader = new VmlDrawingReader(path, context, worksheet, DrawingKind.LegacyDrawingHF);
        reader.adcp();
    }
    protected override bool CanReadControls() {
        return true;
    }
    protected override UniqueItemSet GetShapes() {
        return nameFilter;
    }
    protected override void ReadParts(XElementHandle element) {
        // For header/footer parts, when the package keeps streams in memory, the entry named from
        // adci() through FieldNameResolver.bpfu is removed before the nodes are read.
        if (kind == DrawingKind.LegacyDrawingHF && adck().GetKeepStreamsInMemory()) {
            adck().RemoveEntry(FieldNameResolver.bpfu(adci()));
        }
        ReadRootNodes(element);
    }
    /// <summary>
    /// Only the main drawing passes the collected names on. The cast throws if worksheet.csbb is
    /// not a RenderState2.
    /// </summary>
    protected override void ApplyShapes() {
        if (kind == DrawingKind.LegacyDrawing) {
            ((RenderState2)awlh_csbb()).SetAlignment(nameFilter);
        }
    }
    private object awlh_csbb() {
        return worksheet.csbb;
    }
    /// <summary>
    /// Dispatches each top-level child by local name: pattern nodes, included-name nodes, and shape
    /// nodes. Nodes matching none of these are skipped.
    /// </summary>
    private void ReadRootNodes(XElementHandle element) {
        NodeEnumerator nodes = element.TakeNodes().blqj();
        try {
            while (nodes.MoveNext()) {
                XElementHandle node = nodes.Current;
                string name = node.GetLocalName();
                if (name == StringTable.GetLabel(-535074675) || name == StringTable.GetLabel(-535074625)) {
                    // The text is converted through adcr with the string reader factory and
                    // becomes the filter's pattern; a later matching node replaces an earlier one.
                    if (adco()) {
                        nameFilter.SetPattern(adcr(node.TakeText(), ReaderFactories.StringReaderFactory ?? (ReaderFactories.StringReaderFactory = CreateStringReader)));
                    }
                } else {
                    if (name == StringTable.GetLabel(-535074653) || name == StringTable.GetLabel(-535074603)) {
                        if (kind == DrawingKind.LegacyDrawing) {
                            // Nodes whose id attribute equals either of the two listed labels are
                            // not kept as included names.
                            if (adco() && node[StringTable.GetLabel(-535811653)] != StringTable.GetLabel(-535074573) && node[StringTable.GetLabel(-535811653)] != StringTable.GetLabel(-535074587)) {
                                nameFilter.AddIncludedName(adcr(node.TakeText(), ReaderFactories.StringReaderFactory ?? (ReaderFactories.StringReaderFactory = CreateStringReader)));
                            }
                        }
                    } else {
                        if (name == StringTable.GetLabel(-535074619) || name == StringTable.GetLabel(-535083414)) {
                            switch (kind) {
                                case DrawingKind.LegacyDrawing:
                                {
                                    string text = node.TakeText();
                                    // The shape's markup is parsed again as a standalone XML
                                    // fragment and handed to ReadShape. ReadShape must finish
                                    // before the lastShapeRead check below.
                                    XElementHandle.Load(text, ReaderFactories.StringReaderFactory ?? (ReaderFactories.StringReaderFactory = CreateStringReader), new System.Action<XElementHandle>(ReadShape));
                                    // Shapes that ReadShape did not turn into a result keep their
                                    // raw markup as an excluded name, so it is not lost.
                                    if (adco() && !lastShapeRead) {
                                        nameFilter.AddExcludedName(adcr(text, ReaderFactories.StringReaderFactory ?? (ReaderFactories.StringReaderFactory = CreateStringReader)));
                                    }
                                    break;
                                }
                                case DrawingKind.LegacyDrawingHF:
                                {
                                    // Header/footer shapes are read in place without reparsing.
                                    // lastShapeRead is not consulted for this kind.
                                    ReadShape(node);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        } finally {
            nodes.Dispose();
        }
    }
    /// <summary>
    /// Classifies one shape. It first gathers attributes and child nodes, then picks a single
    /// outcome in this order: cell anchor, image info, picture, form control. Without client data
    /// (always the case for header/footer parts) it stops after the child loop. ReadPicture's
    /// header/footer side effect has already happened by then.
    /// </summary>
    private void ReadShape(XElementHandle element) {
        string shapeId = element[StringTable.GetLabel(-535811653)];
        string title = element[StringTable.GetLabel(-535074793)];
        string style = element[StringTable.GetLabel(-535819276)];
        // The style flag is true when the style contains the listed label as an ordinal substring.
        // It is later OR'd with the client-data flag.
        bool moveWithCells = style != null && !(style.IndexOf(StringTable.GetLabel(-535074812), System.StringComparison.Ordinal) == -1);
        ControlDescriptor descriptor = null;
        GemBox.Spreadsheet.Drawing.TextBox textBox = null;
        ExcelPicture picture = null;
        PropertyBag properties = new PropertyBag();
        XmlReaderWrapper.AttributeEnumerator attributes = element.Attributes2().cevb();
        try {
            while (attributes.MoveNext()) {
                System.Collections.Generic.KeyValuePair<string, string> attribute = attributes.Current;
                string key = attribute.Key;
                // Every attribute except the id and two other keys is stored with a fixed prefix.
                // These are attached to the result later only when adco() is true.
                if ((key != StringTable.GetLabel(-535811653) && key != StringTable.GetLabel(-535819296)) && key != StringTable.GetLabel(-535074793)) {
                    properties[StringTable.GetLabel(-535074771) + attribute.Key] = attribute.Value;
                }
            }
        } finally {
            attributes.Dispose();
        }
        NodeEnumerator nodes = element.TakeNodes().blqj();
        try {
            while (nodes.MoveNext()) {
                XElementHandle node = nodes.Current;
                string name = node.GetLocalName();
                if (name == StringTable.GetLabel(-535074731)) {
                    // Client data is only interpreted for the main drawing. In header/footer parts
                    // the descriptor stays null.
                    if (kind == DrawingKind.LegacyDrawing) {
                        descriptor = ReadClientData(node);
                    }
                } else {
                    if (name == StringTable.GetLabel(-535074696) || name == StringTable.GetLabel(-535074712)) {
                        picture = ReadPicture(node, shapeId, style);
                    } else {
                        if (name == StringTable.GetLabel(-535073894)) {
                            textBox = ReadTextBox(node);
                        } else {
                            // Unrecognised children are kept by prefixed local name with their
                            // text content.
                            properties[StringTable.GetLabel(-535073910) + node.GetLocalName()] = node.TakeText();
                        }
                    }
                }
            }
        } finally {
            nodes.Dispose();
        }
        // A shape without client data, or with client data lacking an anchor (ReadClientData
        // returns null then), produces no result.
        if (descriptor == null) {
            lastShapeRead = false;
            return;
        }
        lastShapeRead = true;
        moveWithCells = moveWithCells || descriptor.GetMoveWithCells();
        // For this kind the shape only records a cell anchor. The key comes from row and column,
        // and a shape missing either is dropped. Two such shapes on the same cell make
        // Dictionary.Add throw.
        if (descriptor.GetKind() == StringTable.GetLabel(-535073872)) {
            if (descriptor.GetRow().HasValue && descriptor.GetColumn().HasValue) {
                results.GetShapeMap().AddAnchor(CellRange.RowColumnToPosition(descriptor.GetRow().Value, descriptor.GetColumn().Value), moveWithCells, descriptor.GetPosition());
            }
            return;
        }
        // A selected image with a non-empty target is recorded as an ImageInfo instead of a
        // control. Image is null unless one of the image nodes appeared.
        if ((descriptor.Image?.IsSelected() ?? false) && !string.IsNullOrEmpty(descriptor.Image.Target)) {
            descriptor.Image.SetImageRef(NormalizeImageRef(shapeId));
            descriptor.Image.SetAltText(title);
            results.GetImageInfos().Add(descriptor.Image);
            return;
        }
        // A picture-kind shape becomes an ExcelPicture only when IsReferencedPicture is false.
        // Otherwise it falls through and is read as a form control.
        if (descriptor.GetKind()?.ToLowerInvariant() == StringTable.GetLabel(-535716427) && !IsReferencedPicture(descriptor, shapeId, title)) {
            // A missing picture element clears the flag so the raw markup is preserved by the
            // caller.
            if (picture == null) {
                lastShapeRead = false;
                return;
            }
            picture.crfb(descriptor.GetPosition());
            picture.crry(NormalizePictureName(shapeId));
            picture.derg = title == null ? null : NormalizePictureName(title);
            if (adco()) {
                picture.deqr = properties;
            }
            results.GetPictures().Add(picture);
            return;
        }
        // Every remaining kind becomes a form control built from the descriptor's kind, position
        // and FormControlState.
        GemBox.Spreadsheet.Drawing.ExcelFormControl control = DrawingXmlConverter.CreateFormControl(descriptor.GetKind());
        control.depv = shapeId;
        control.cqlp(title);
        control.depu = descriptor.GetProperties();
        control.crfb(descriptor.GetPosition());
        if (textBox != null) {
            control.depw = textBox;
        }
        if (adco()) {
            control.deqr = properties;
        }
        results.GetFormControls().Add(control);
        // Unknown control kinds still count as unread, so their raw markup is also kept as an
        // excluded name.
        lastShapeRead = !(control is UnknownFormControl);
    }
    /// <summary>
    /// Returns true when the state's Enabled is true. Otherwise it returns whether the worksheet's
    /// known picture names contain the normalised title, or the shape id when there is no title. A
    /// null Enabled counts as false, and a worksheet without an entry uses an empty set.
    /// </summary>
    private bool IsReferencedPicture(ControlDescriptor descriptor, string shapeId, string title) {
        System.Collections.Generic.ISet<string> names;
        if (!adck().GetWorksheetPictureNames().TryGetValue(worksheet, out System.Collections.Generic.ISet<string> found)) {
            System.Collections.Generic.ISet<string> empty = new System.Collections.Generic.HashSet<string>();
            names = empty;
        } else {
            names = found;
        }
        if (descriptor.GetProperties().GetEnabled() ?? false) {
            return true;
        }
        return names.Contains(NormalizePictureName(title ?? shapeId));
    }
    /// <summary>
    /// Replaces every occurrence of one fixed label in the id with another. The id must not be
    /// null.
    /// </summary>
    private static string NormalizeImageRef(string shapeId) {
        return shapeId.Replace(StringTable.GetLabel(-535073877), StringTable.GetLabel(-535622646));
    }
    /// <summary>
    /// Trims the name, drops a leading '#' when StringHelper.cuzz reports it, then removes eight
    /// characters for each of two prefixes. The prefix checks run in sequence, so one name can lose
    /// both.
    /// </summary>
    private static string NormalizePictureName(string name) {
        name = name.Trim();
        if (StringHelper.cuzz(name, '#')) {
            name = name.Substring(1);
        }
        if (name.StartsWith(StringTable.GetLabel(-535513292), System.StringComparison.Ordinal)) {
            name = name.Substring(8);
        }
        if (name.StartsWith(StringTable.GetLabel(-535513098), System.StringComparison.Ordinal)) {
            name = name.Substring(8);
        }
        return name;
    }
    /// <summary>
    /// Builds a descriptor from a client-data element. Move and size default to true and are
    /// cleared only by nodes whose value reads as true. Border display starts on. Returns null when
    /// no anchor node was seen, and the rest of the parsed data is discarded then.
    /// </summary>
    private ControlDescriptor ReadClientData(XElementHandle element) {
        ControlBuilder builder = new ControlBuilder();
        builder.Descriptor = new ControlDescriptor();
        string[] anchor = null;
        bool moveWithCells = true;
        bool sizeWithCells = true;
        builder.Descriptor.SetKind(element[StringTable.GetLabel(-535073831)]);
        FormControlState state = new FormControlState();
        state.SetShowBorder(true);
        // Image-related nodes create the ImageInfo lazily through this delegate, so
        // Descriptor.Image stays null when neither appears.
        System.Action ensureImage = new System.Action(builder.EnsureImage);
        PropertyBag unknownValues = new PropertyBag();
        NodeEnumerator nodes = element.TakeNodes().blqj();
        try {
            while (nodes.MoveNext()) {
                XElementHandle node = nodes.Current;
                string name = node.GetLocalName();
                if (name == StringTable.GetLabel(-535073846)) {
                    if (SpreadsheetFormatter.cjuw(node.TakeValue(), true)) {
                        moveWithCells = false;
                    }
                } else if (name == StringTable.GetLabel(-535073808)) {
                    if (SpreadsheetFormatter.cjuw(node.TakeValue(), true)) {
                        sizeWithCells = false;
                    }
                } else if (name == StringTable.GetLabel(-535073818)) {
                    // The anchor list is split on commas without trimming entries.
                    // CreatePosition's int.Parse tolerates the surrounding whitespace.
                    anchor = node.TakeValue().Trim().Split(new char[] {','});
                } else if (name == StringTable.GetLabel(-535074014)) {
                    // Convert.ToInt32 throws on non-numeric text, unlike the TryParse nodes below,
                    // which leave the value unset.
                    builder.Descriptor.SetRow(new int?(System.Convert.ToInt32(node.TakeValue(), CultureInfo.InvariantCulture)));
                } else if (name == StringTable.GetLabel(-535074027)) {
                    builder.Descriptor.SetColumn(new int?(System.Convert.ToInt32(node.TakeValue(), CultureInfo.InvariantCulture)));
                } else if (name == StringTable.GetLabel(-535074150)) {
                    builder.Descriptor.SetMoveWithCells(true);
                } else if (name == StringTable.GetLabel(-535074044)) {
                    ensureImage.Invoke();
                    builder.Descriptor.Image.SetSelected(SpreadsheetFormatter.cjuw(node.TakeValue(), true));
                } else if (name == StringTable.GetLabel(-535074134)) {
                    ensureImage.Invoke();
                    builder.Descriptor.Image.Target = node.TakeValue();
                } else if (name == StringTable.GetLabel(-535074085)) {
                    state.SetLocked(new bool?(SpreadsheetFormatter.cjuw(node.TakeValue(), true)));
                } else if (name == StringTable.GetLabel(-535074100)) {
                    state.SetVisible(new bool?(SpreadsheetFormatter.cjuw(node.TakeValue(), true)));
                } else if (name == StringTable.GetLabel(-535074304)) {
                    CellRow range = CellRow.Parse(worksheet.Parent, node.TakeValue(), worksheet);
                    // Only the first parsed range is used; an empty result leaves the source
                    // unset.
                    if (range.Size() > 0) {
                        state.SetRangeSource(range[0]);
                    }
                } else if (name == StringTable.GetLabel(-535074051)) {
                    CellRow cell = CellRow.Parse(worksheet.Parent, node.TakeValue(), worksheet);
                    if (cell.Size() > 0) {
                        state.SetAnchorCell(cell[0].__n9b13897ef8d34a8fc225eb88()?[0, 0]);
                    }
                } else if (name == StringTable.GetLabel(-535074254)) {
                    if (int.TryParse(node.TakeValue(), out int rowIndex)) {
                        state.SetRowIndex(new int?(rowIndex));
                    }
                } else if (name == StringTable.GetLabel(-535073954)) {
                    if (int.TryParse(node.TakeValue(), out int columnIndex)) {
                        state.SetColumnIndex(new int?(columnIndex));
                    }
                } else if (name == StringTable.GetLabel(-535074066)) {
                    System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
                    string[] parts = node.TakeValue().Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
                    foreach (string part in parts) {
                        if (int.TryParse(part.Trim(), out int index)) {
                            indices.Add(index);
                        }
                    }
                    state.SetIndices(indices);
                } else if (name == StringTable.GetLabel(-535074273) || name == StringTable.GetLabel(-535074268)) {
                    if (SpreadsheetFormatter.cjuw(node.TakeValue(), true)) {
                        state.SetShowBorder(false);
                    }
                } else if (name == StringTable.GetLabel(-535074166)) {
                    if (int.TryParse(node.TakeValue(), out int autoSize)) {
                        // Example mapping: 1 gives true, 2 gives null, and any other integer such
                        // as 0 or 5 gives false. Non-integer text leaves AutoSize untouched.
                        switch (autoSize) {
                            case 1:
                            {
                                state.SetAutoSize(new bool?(true));
                                break;
                            }
                            case 2:
                            {
                                state.SetAutoSize(default(System.Nullable<bool>));
                                break;
                            }
                            default:
                            {
                                state.SetAutoSize(new bool?(false));
                                break;
                            }
                        }
                    }
                } else if (name == StringTable.GetLabel(-535073974)) {
                    if (int.TryParse(node.TakeValue(), out int width)) {
                        state.SetWidth(new int?(width));
                    }
                } else if (name == StringTable.GetLabel(-535073978)) {
                    if (int.TryParse(node.TakeValue(), out int height)) {
                        state.SetHeight(new int?(height));
                    }
                } else if (name == StringTable.GetLabel(-535073934)) {
                    if (int.TryParse(node.TakeValue(), out int offsetX)) {
                        state.SetOffsetX(new int?(offsetX));
                    }
                } else if (name == StringTable.GetLabel(-535073938)) {
                    if (int.TryParse(node.TakeValue(), out int zIndex)) {
                        state.SetZIndex(new int?(zIndex));
                    }
                } else if (name == StringTable.GetLabel(-535074184)) {
                    if (int.TryParse(node.TakeValue(), out int offsetY)) {
                        state.SetOffsetY(new int?(offsetY));
                    }
                } else if (name == StringTable.GetLabel(-535074118)) {
                    state.SetSelectionType(new GemBox.Spreadsheet.Drawing.FormControlSelectionType?(DrawingXmlConverter.azjc(node.TakeValue())));
                } else if (name == StringTable.GetLabel(-535074218)) {
                    state.Label = node.TakeValue();
                } else if (name == StringTable.GetLabel(-535074187)) {
                    state.SetHorizontalAlignment(DrawingXmlConverter.ParseHorizontalAlignment(node.TakeValue()));
                } else if (name == StringTable.GetLabel(-535073384)) {
                    state.SetVerticalAlignment(new GemBox.Spreadsheet.Drawing.VerticalAlignment?(DrawingXmlConverter.ParseVerticalAlignment(node.TakeValue())));
                } else if (name == StringTable.GetLabel(-535073351)) {
                    if (bool.TryParse(node.TakeValue(), out bool printable)) {
                        state.SetPrintable(new bool?(printable));
                    }
                } else if (name == StringTable.GetLabel(-535073997)) {
                    // Enabled is false only when the text parses as false. For example, "False"
                    // gives false, while "True", "abc" or empty text give true. The
                    // non-short-circuit | lets TryParse run and assign enabled in every case.
                    state.SetEnabled(new bool?(!bool.TryParse(node.TakeValue(), out bool enabled) | enabled));
                } else if (name != StringTable.GetLabel(-535073397)) {
                    unknownValues[name] = node.TakeText();
                }
            }
        } finally {
            nodes.Dispose();
        }
        if (anchor == null) {
            return null;
        }
        if (adco()) {
            state.SetValue(unknownValues);
        }
        builder.Descriptor.SetPosition(CreatePosition(anchor, moveWithCells, sizeWithCells));
        builder.Descriptor.SetProperties(state);
        return builder.Descriptor;
    }
    /// <summary>
    /// The anchor holds eight integers: from column, column offset, row, row offset, then the same
    /// four for the end cell. Example "2, 15, 3, 10, 4, 20, 8, 5" starts at column 2, row 3 with
    /// offsets 15 and 10 and ends at column 4, row 8 with offsets 20 and 5. Fewer than eight
    /// entries throws IndexOutOfRangeException, and non-integer text throws FormatException.
    /// </summary>
    private ExcelDrawingPosition CreatePosition(string[] anchor, bool move, bool size) {
        // Offsets are converted with LengthUnitConverter.ToBaseUnits before being stored in the
        // anchor cells.
        AnchorCell from = new AnchorCell(new ExcelColumn(worksheet, int.Parse(anchor[0], CultureInfo.InvariantCulture)), new ExcelRow(worksheet, int.Parse(anchor[2], CultureInfo.InvariantCulture)), LengthUnitConverter.ToBaseUnits(int.Parse(anchor[1], CultureInfo.InvariantCulture)), LengthUnitConverter.ToBaseUnits(int.Parse(anchor[3], CultureInfo.InvariantCulture)));
        AnchorCell to = new AnchorCell(new ExcelColumn(worksheet, int.Parse(anchor[4], CultureInfo.InvariantCulture)), new ExcelRow(worksheet, int.Parse(anchor[6], CultureInfo.InvariantCulture)), LengthUnitConverter.ToBaseUnits(int.Parse(anchor[5], CultureInfo.InvariantCulture)), LengthUnitConverter.ToBaseUnits(int.Parse(anchor[7], CultureInfo.InvariantCulture)));
        AnchorCell.coem(from, to);
        PositioningMode mode;
        // Moving and sizing gives MoveAndSize, moving alone gives Move, and anything else gives
        // FreeFloating, including size without move.
        if (move & size) {
            mode = PositioningMode.MoveAndSize;
        } else {
            if (move) {
                mode = PositioningMode.Move;
            } else {
                mode = PositioningMode.FreeFloating;
            }
        }
        ExcelDrawingPosition position = new ExcelDrawingPosition(worksheet, from, to){Mode = mode};
        return position;
    }
    /// <summary>
    /// Creates the text box from the element's text. Internal margins are set only when the margin
    /// attribute is non-empty, and all four sides come from one ParseMargins call.
    /// </summary>
    private static GemBox.Spreadsheet.Drawing.TextBox ReadTextBox(XElementHandle element) {
        string margins = element[StringTable.GetLabel(-535366542)];
        GemBox.Spreadsheet.Drawing.TextBox textBox = TextBoxBuilder.Create(element.TakeText());
        if (!string.IsNullOrEmpty(margins)) {
            GemBox.Spreadsheet.Drawing.Length left, top, right, bottom;
            SpreadsheetFormatter.ParseMargins(margins, out left, out top, out right, out bottom);
            textBox.Format.InternalMarginLeft = left;
            textBox.Format.InternalMarginTop = top;
            textBox.Format.InternalMarginRight = right;
            textBox.Format.InternalMarginBottom = bottom;
        }
        return textBox;
    }
    private ExcelPicture ReadPicture(XElementHandle element, string shapeId, string style) {
        // Ids shorter than two characters are rejected because GetHeaderFooterSection reads
        // shapeId[0], shapeId[1] and Substring(2).
        if (string.IsNullOrEmpty(shapeId) || shapeId.Length < 2 || string.IsNullOrEmpty(style)) {
            return null;
        }
        ParseStyleSize(style, out int width, out int height);
        // The picture stream is looked up through adcm() by the first of two attributes, falling
        // back to the second when the first is null.
        System.IO.MemoryStream stream = adck().GetPictureStream(adcm()[element[StringTable.GetLabel(-535073363)] ?? element[StringTable.GetLabel(-535084551)]], out ExcelPictureFormat format);
        if (kind == DrawingKind.LegacyDrawingHF) {
            // Header/footer images are written into the section chosen by the shape id, sized from
            // the style. The returned picture is then unused, because ReadShape has no descriptor
            // in this mode.
            GetHeaderFooterSection(shapeId, worksheet.HeadersFooters).cspn(stream, format, width, height);
        }
        return new ExcelPicture(IPictureSource.awdg(stream, null, ExcelObjectSourceType.Embed), format);
    }
    /// <summary>
    /// Splitting on both ';' and ':' makes keys and values alternate. For example "a:1;b:2;" gives
    /// ["a","1","b","2",""], so keys sit at even indices. A trailing empty entry is skipped by the
    /// Length - 1 bound. Unmatched keys leave width or height at 0.
    /// </summary>
    private static void ParseStyleSize(string style, out int width, out int height) {
        width = height = 0;
        // The pairing holds only while no key or value contains either separator.
        string[] parts = style.Split(new char[] {';', ':'});
        for (int i = 0; i < parts.Length - 1; i += 2) {
            string key = parts[i].Trim();
            if (key == StringTable.GetLabel(-535607400)) {
                width = ParseLength(parts[i + 1]);
            } else {
                if (key == StringTable.GetLabel(-535607404)) {
                    height = ParseLength(parts[i + 1]);
                }
            }
        }
    }
    /// <summary>
    /// The first character picks the section ('L' left, 'R' right, anything else center), and the
    /// second picks header for 'H' or footer otherwise. The remainder selects the first or even
    /// page only when that page is enabled; otherwise the default page is used.
    /// </summary>
    private static GemBox.Spreadsheet.HeaderFooterSection GetHeaderFooterSection(string shapeId, GemBox.Spreadsheet.SheetHeaderFooter headersFooters) {
        GemBox.Spreadsheet.HeaderFooterPage page;
        string pageKind = shapeId.Substring(2);
        if (pageKind == StringTable.GetLabel(-535073319) && headersFooters.HasFirstPage) {
            page = headersFooters.FirstPage;
        } else {
            if (pageKind == StringTable.GetLabel(-535529686) && headersFooters.HasEvenPage) {
                page = headersFooters.EvenPage;
            } else {
                page = headersFooters.DefaultPage;
            }
        }
        GemBox.Spreadsheet.HeaderFooter headerFooter = shapeId[1] == 'H' ? page.Header : page.Footer;
        switch (shapeId[0]) {
            case 'L':
            {
                return headerFooter.LeftSection;
            }
            case 'R':
            {
                return headerFooter.RightSection;
            }
            default:
            {
                return headerFooter.CenterSection;
            }
        }
    }
    /// <summary>
    /// Converts a CSS-like length to whole pixels. A trailing two-letter suffix is stripped and
    /// mapped to a unit; an unrecognised suffix is still stripped and the number is read as pixels.
    /// Text of length two or less keeps any letters, fails to parse, and yields 0.
    /// </summary>
    private static int ParseLength(string text) {
        string number = text;
        GemBox.Spreadsheet.LengthUnit unit = GemBox.Spreadsheet.LengthUnit.Pixel;
        if (text.Length > 2 && char.IsLetter(text, text.Length - 1) && char.IsLetter(text, text.Length - 2)) {
            number = text.Remove(text.Length - 2);
            string suffix = text.Substring(text.Length - 2, 2);
            if (suffix == StringTable.GetLabel(-535810400)) {
                unit = LengthUnit.Point;
            } else {
                if (suffix == StringTable.GetLabel(-535810334)) {
                    unit = LengthUnit.Inch;
                } else {
                    if (suffix == StringTable.GetLabel(-535805265)) {
                        unit = LengthUnit.Centimeter;
                    } else {
                        if (suffix == StringTable.GetLabel(-535800041)) {
                            unit = LengthUnit.Millimeter;
                        }
                    }
                }
            }
        }
        if (!double.TryParse(number, NumberStyles.Number, CultureInfo.InvariantCulture, out double value)) {
            return 0;
        }
        // Math.Round uses banker's rounding, so 2.5 pixels becomes 2 and 3.5 becomes 4.
        return (int)System.Math.Round(GemBox.Spreadsheet.LengthUnitConverter.Convert(value, unit, GemBox.Spreadsheet.LengthUnit.Pixel));
    }
    private static XmlReaderWrapper CreateStreamReader(System.IO.Stream stream) {
        // Namespaces = false makes the reader treat prefixed names as plain names, and XmlResolver
        // = null stops external resources from being fetched. The text passes through
        // LineBreakTagReader before XML parsing.
        return new XmlReaderWrapper(new XmlTextReader(new LineBreakTagReader(new StreamReader(stream))){Namespaces = false, XmlResolver = null});
    }
    private static XmlReaderWrapper CreateStringReader(string text) {
        return new XmlReaderWrapper(new XmlTextReader(new LineBreakTagReader(new StringReader(text))){Namespaces = false, XmlResolver = null});
    }
    /// <summary>
    /// Holds the descriptor being built so EnsureImage can be bound as a delegate that mutates it.
    /// </summary>
    private sealed class ControlBuilder {
        public ControlDescriptor Descriptor;
        public ControlBuilder() {
        }
        internal void EnsureImage() {
            if (Descriptor.Image == null) {
                Descriptor.Image = new ImageInfo();
            }
        }
    }
    /// <summary>
    /// Holds an image reference read from client data. Target comes from the XML, while ImageRef
    /// and AltText are filled in by ReadShape.
    /// </summary>
    internal sealed class ImageInfo {
        private bool selected;
        private string target;
        private string imageRef;
        private string altText;
        public ImageInfo() {
        }
        public bool IsSelected() {
            return selected;
        }
        public void SetSelected(bool value) {
            selected = value;
        }
        public string Target {
            get {
                return target;
            }
            set {
                target = value;
            }
        }
        public string GetImageRef() {
            return imageRef;
        }
        public void SetImageRef(string value) {
            imageRef = value;
        }
        public string GetAltText() {
            return altText;
        }
        public void SetAltText(string value) {
            altText = value;
        }
    }
    [System.Reflection.DefaultMember("Item")]
    internal sealed class AnchorMap {
        private readonly System.Collections.Generic.Dictionary<string, AnchoredShape> anchors = new System.Collections.Generic.Dictionary<string, AnchoredShape>();
        public AnchorMap() {
        }
        public AnchoredShape FindAnchor(string position) {
            if (!anchors.TryGetValue(position, out AnchoredShape shape)) {
                return null;
            }
            return shape;
        }
        public void AddAnchor(string position, bool moveWithCells, ExcelDrawingPosition drawingPosition) {
            AddAnchor(position, new AnchoredShape(moveWithCells, drawingPosition));
        }
        public void AddAnchor(string position, AnchoredShape shape) {
            anchors.Add(position, shape);
        }
    }
    /// <summary>
    /// Mutable record filled by ReadClientData and read once by ReadShape. Row and column stay null
    /// unless their nodes appeared.
    /// </summary>
    private sealed class ControlDescriptor {
        private string kind;
        private int? row;
        private int? column;
        private bool moveWithCells;
        private ExcelDrawingPosition position;
        private FormControlState properties;
        private ImageInfo image;
        public ControlDescriptor() {
        }
        public string GetKind() {
            return kind;
        }
        public void SetKind(string value) {
            kind = value;
        }
        public int? GetRow() {
            return row;
        }
        public void SetRow(int? value) {
            row = value;
        }
        public int? GetColumn() {
            return column;
        }
        public void SetColumn(int? value) {
            column = value;
        }
        public bool GetMoveWithCells() {
            return moveWithCells;
        }
        public void SetMoveWithCells(bool value) {
            moveWithCells = value;
        }
        public ExcelDrawingPosition GetPosition() {
            return position;
        }
        public void SetPosition(ExcelDrawingPosition value) {
            position = value;
        }
        public FormControlState GetProperties() {
            return properties;
        }
        public void SetProperties(FormControlState value) {
            properties = value;
        }
        public ImageInfo Image {
            get {
                return image;
            }
            set {
                image = value;
            }
        }
    }
    /// <summary>
    /// Four collections created once per reader and filled by ReadShape. The same instance is
    /// returned from LoadDrawing.
    /// </summary>
    internal sealed class DrawingResults {
        private readonly AnchorMap shapeMap;
        private readonly System.Collections.Generic.IList<GemBox.Spreadsheet.Drawing.ExcelFormControl> formControls;
        private readonly System.Collections.Generic.IList<ExcelPicture> pictures;
        private readonly System.Collections.Generic.IList<ImageInfo> imageInfos;
        public DrawingResults() {
            shapeMap = new AnchorMap();
            formControls = new System.Collections.Generic.List<GemBox.Spreadsheet.Drawing.ExcelFormControl>();
            pictures = new System.Collections.Generic.List<ExcelPicture>();
            imageInfos = new System.Collections.Generic.List<ImageInfo>();
        }
        internal AnchorMap GetShapeMap() {
            return shapeMap;
        }
        internal System.Collections.Generic.IList<GemBox.Spreadsheet.Drawing.ExcelFormControl> GetFormControls() {
            return formControls;
        }
        internal System.Collections.Generic.IList<ExcelPicture> GetPictures() {
            return pictures;
        }
        internal System.Collections.Generic.IList<ImageInfo> GetImageInfos() {
            return imageInfos;
        }
    }
    /// <summary>
    /// Immutable once constructed, since both setters are private.
    /// </summary>
    internal sealed class AnchoredShape {
        private bool moveWithCells;
        private ExcelDrawingPosition position;
        public AnchoredShape(bool moveWithCells, ExcelDrawingPosition position) {
            SetMoveWithCells(moveWithCells);
            SetPosition(position);
        }
        public bool GetMoveWithCells() {
            return moveWithCells;
        }
        private void SetMoveWithCells(bool value) {
            moveWithCells = value;
        }
        public ExcelDrawingPosition GetPosition() {
            return position;
        }
        private void SetPosition(ExcelDrawingPosition value) {
            position = value;
        }
    }
    /// <summary>
    /// Delegates shared by all readers and assigned on first use. Concurrent first uses may each
    /// assign an equivalent delegate.
    /// </summary>
    private static class ReaderFactories {
        public static System.Func<System.IO.Stream, XmlReaderWrapper> StreamReaderFactory;
        public static System.Func<string, XmlReaderWrapper> StringReaderFactory;
    }
    private enum DrawingKind : int {
        LegacyDrawing = 0,
        LegacyDrawingHF = 1,
    }
}
