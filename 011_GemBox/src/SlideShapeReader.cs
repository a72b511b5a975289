/*
 * Reads a slide shape part into a SelectListComparer store. ReadPart optionally creates an
 * attribute collector, walks the source's sections and extension children, and adds the collector
 * to the store only if it kept anything. Each extension child's Scale() text is parsed twice, once
 * feeding CallbackCDW and once CallbackStandard. CallbackStandard dispatches matching children to
 * TransactionExpansion or AliasStructureDataStateSection. CreateForm assembles a DrawingValues
 * from a child's format, position and helper elements.
 */
using System;
using System.IO;

internal sealed class SlideShapeReader : SelectList
{
    private readonly SelectListComparer shapeStore;
    private XmlAttributes unknownAttributes;

    public SlideShapeReader(JsonComparer context, PackagePart part) : base(context, part)
    {
        shapeStore = new SelectListComparer();
    }

    public SelectListComparer GetShapes()
    {
        return shapeStore;
    }

    protected override ChoiceCache GetShapeStore() => GetShapes();

    protected override bool IsTextOnly()
    {
        return false;
    }

    protected override void ReadPart(Shape source)
    {
        // The collector is created only when unknown content is preserved; CallbackCDW hands this
        // field to AppendCore during the walk.
        if(PreservesUnknown()) {
            unknownAttributes = new XmlAttributes();
        }

        JsonObject(source);
        // Added after the walk so it holds everything that both callback passes collected.
        if(unknownAttributes != null && unknownAttributes.CanSanitizeAny()) {
            GetShapes().AddTextKey(unknownAttributes);
        }
    }

    private void JsonObject(Shape shape)
    {
        ShapeEnumerator sections = shape.ShapeList().Sections();

        try {
            while (sections.MoveNext()) {
                ShapeItem current = sections.Current;
                // Only items whose RemoveBitmap() is null and whose RemovePickers() matches the
                // lookup string register their ShapeHelper.
                if(current.RenderApplyEntry().RemoveBitmap() == null) {
                    if(current.RenderApplyEntry().RemovePickers() == StringLookup.Get(-1326012307)) {
                        GetShapes().AddAttributeValuesSupport(current.ShapeHelper());
                    }
                }
            }
        }
        finally {
            sections.Dispose();
        }

        using (ShapeCollection shapes = shape.ExtensionProps()) {
            while (shapes.MoveNext()) {
                Shape shape2 = shapes.Current;
                String value = shape2.Scale();

                // Each pass gets a fresh StringReader because one pass consumes its reader;
                // IndexSign is cloned separately for each pass and may be null.
                Shape.AppendPrefix(new StringReader(value), CallbackCDW, shape2.IndexSign()?.Clone(), null);
                Shape.AppendPrefix(new StringReader(value), CallbackStandard, shape2.IndexSign()?.Clone(), null);
            }
        }
    }

    private void AliasStructureDataStateSection(Shape source)
    {
        using ShapeCollection enumerator = source.ExtensionProps();

        while (enumerator.MoveNext()) {
            Shape current = enumerator.Current;
            // Children are filtered by the same RemoveBitmap lookup used in CreateForm and
            // CallbackStandard, then dispatched by RemovePickers to one of three store methods,
            // each receiving its own CreateForm result.
            if(current.Alias().RemoveBitmap() == StringLookup.Get(-1325973273)) {
                String name = current.Alias().RemovePickers();
                if(name == StringLookup.Get(-1326223112)) {
                    GetShapes().AddLibraryValuesSettings(CreateForm(current));
                }
                else if(name == StringLookup.Get(-1326223124)) {
                    GetShapes().AddMarkElement(CreateForm(current));
                }
                else if(name == StringLookup.Get(-1326221552)) {
                    GetShapes().AddTextState(CreateForm(current));
                }
            }
        }
    }

    private DrawingValues CreateForm(Shape shape)
    {
        GemBox.Presentation.ShapeFormatData format = null;
        IListHolder<GemBox.Presentation.TextParagraphFormatData> positions = null;
        MarkHelper helper = null;
        using (ShapeCollection enumerator = shape.ExtensionProps()) {
            while (enumerator.MoveNext()) {
                Shape current = enumerator.Current;
                if(current.Alias().RemoveBitmap() == StringLookup.Get(-1325973273)) {
                    String name = current.Alias().RemovePickers();
                    if(name == StringLookup.Get(-1326161633)) {
                        // ShapeInformation assigns format through an out parameter, so a TextBox
                        // set by an earlier sibling is replaced; the order of children therefore
                        // matters.
                        SelectList.ShapeInformation(current, this, out _, out _, out _, out _, out format, out _);
                    }
                    else if(name == StringLookup.Get(-1326146318)) {
                        format ??= new GemBox.Presentation.ShapeFormatData();
                        format.TextBox = SelectList.SideSettings(current, null, true, PreservesUnknown());
                    }
                    else if(name == StringLookup.Get(-1326146329)) {
                        positions = SelectList.MetersCounter(current, this);
                    }
                    else if(name == StringLookup.Get(-1326154111)) {
                        helper = SelectList.DatabaseString(current);
                    }
                }
            }
        }

        IObjectHandle handle = ((IObjectWithHandle)GetPresentationDocument()).GetHandle();
        // A position list forces a format to exist and sets its TextList; mapping with the
        // document handle is skipped when positions report OutOfRange.
        if(positions != null) {
            format ??= new GemBox.Presentation.ShapeFormatData();
            format.TextList = IListHolder<GemBox.Presentation.TextParagraphFormatData>.Declaration;
            if(!positions.OutOfRange()) {
                positions.MappingLength(handle);
            }
        }

        DrawingValues values = new DrawingValues();
        // Positions and helper stay null when no matching child was found.
        values.SetFormat(((IObjectWithHandle)GetPresentationDocument()).GetHandle().FormatNullable(format));
        values.SetPositions(positions);
        values.SetHelper(helper);
        return values;
    }

    private void CallbackCDW(Shape codes)
    {
        AppendCore(codes, unknownAttributes, true);
    }

    private void CallbackStandard(Shape position)
    {
        // Children outside the shared RemoveBitmap lookup are ignored; otherwise the RemovePickers
        // value selects one handler, and unmatched names do nothing.
        if(position.Alias().RemoveBitmap() != StringLookup.Get(-1325973273)) {
            return;
        }

        String name = position.Alias().RemovePickers();
        if(name == StringLookup.Get(-1326148338)) {
            TransactionExpansion(position);
        }
        else if(name == StringLookup.Get(-1326223252)) {
            AliasStructureDataStateSection(position);
        }
    }
}
