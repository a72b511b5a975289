/// <summary>
/// Writes a form's field values to a stream as a small standalone document: a catalog holding a
/// form dictionary whose field array mirrors the form's field tree. The tree is built recursively.
/// Each node becomes a dictionary holding its key and either a value or a nested field array for
/// its kids. The finished catalog goes to a document writer.
/// </summary>
internal sealed class PdfFormFieldsWriter : FormDataExporter
{
    internal PdfFormFieldsWriter(GemBox.Pdf.Forms.PdfInteractiveForm form, System.IO.Stream stream) : base(form, stream) { }
    public override void Import()
    {
        var writer = new FormDataDocumentWriter(CreateCatalog(), stream);
        writer.Write();
    }
    private GemBox.Pdf.Objects.PdfDictionary CreateCatalog()
    {
        var catalog = GemBox.Pdf.Objects.PdfDictionary.Create();
        GemBox.Pdf.Objects.PdfObjectExtensions.SetFlagEntry(catalog, PdfObjectType.Catalog, true, PdfObjectType.Catalog);
        catalog.SetEntry(InteractiveFormParser.DAEntry, CreateFormDictionary());
        return catalog;
    }
    private GemBox.Pdf.Objects.PdfDictionary CreateFormDictionary()
    {
        var dictionary = GemBox.Pdf.Objects.PdfDictionary.Create();
        dictionary.SetEntry(InteractiveFormParser.FieldsEntry, CreateFieldArray(form.GetFieldTree()));
        return dictionary;
    }
    private static GemBox.Pdf.Objects.PdfArray CreateFieldArray(FormFieldCollection fields)
    {
        var array = GemBox.Pdf.Objects.PdfArray.Create();
        foreach (IOperationState field in fields)
        {
            var entry = CreateFieldDictionary(field);
            if (entry != null)
            {
                // Nodes that produced no dictionary are skipped, so the array holds only the
                // written fields.
                array.InsertResolvedItem(array.Count, InteractiveFormParser.ResourcesEntry, entry);
            }
        }
        return array;
    }
    private static GemBox.Pdf.Objects.PdfDictionary CreateFieldDictionary(IOperationState node)
    {
        // A node for which TryGetRootField returns true is left out of its parent's array;
        // otherwise a non-null formField supplies a value, and a null one means the node's kids
        // are written recursively.
        if (TryGetRootField(node, out var formField))
        {
            return null;
        }
        var dictionary = GemBox.Pdf.Objects.PdfDictionary.Create();
        dictionary.SetEntry(InteractiveFormParser.DefaultAppearanceEntry, GemBox.Pdf.Objects.PdfString.Create(node.GetKey()));
        if (formField != null)
        {
            dictionary.SetEntry(InteractiveFormParser.FlagsEntry, CreateFieldValue(formField));
        }
        else
        {
            // Casts any node without a form field to PdfFormField; a node of another type throws
            // InvalidCastException here.
            dictionary.SetEntry(InteractiveFormParser.AnnotationsEntry, CreateFieldArray(((PdfFormField)node).GetKids()));
        }
        return dictionary;
    }
    private static GemBox.Pdf.Objects.PdfBasicObject CreateFieldValue(GemBox.Pdf.Forms.PdfField field)
    {
        switch (field.FieldType)
        {
            case GemBox.Pdf.Forms.PdfFieldType.CheckBox:
            case GemBox.Pdf.Forms.PdfFieldType.RadioButton:
                // A toggle field with no value is written with a fixed fallback string instead of
                // null.
                return GemBox.Pdf.Objects.PdfString.Create(((GemBox.Pdf.Forms.PdfToggleButtonField)field).Value ?? ResourceStrings.ResolveString(1898146448));
            case GemBox.Pdf.Forms.PdfFieldType.Text:
                return GemBox.Pdf.Objects.PdfString.Create(((GemBox.Pdf.Forms.PdfTextField)field).Value);
            case GemBox.Pdf.Forms.PdfFieldType.ListBox:
                // A single selection becomes one string, several selections become an array of
                // strings, and any other value, including null, gives null.
                switch (((GemBox.Pdf.Forms.PdfListBoxField)field).Value)
                {
                    case string s:
                        return GemBox.Pdf.Objects.PdfString.Create(s);
                    case string[] sa:
                        return GemBox.Pdf.Objects.PdfArray.Create(System.Linq.Enumerable.Select(sa, s => GemBox.Pdf.Objects.PdfString.Create(s)));
                    default:
                        return null;
                }
            case GemBox.Pdf.Forms.PdfFieldType.Dropdown:
                return GemBox.Pdf.Objects.PdfString.Create(((GemBox.Pdf.Forms.PdfDropdownField)field).Value);
            // Field types not listed above produce null.
            default: return null;
        }
    }
}
