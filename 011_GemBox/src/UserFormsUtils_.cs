/*
 * Serializes form field values into a PDF object tree and hands that tree, with the output stream,
 * to an ExportRunner. The tree is a catalog dictionary holding a form dictionary, whose entry is
 * an array built from the source's fields. Each field becomes a dictionary holding its key as a
 * string plus either its value or, for a group, a nested array built by the same recursion.
 */
using System.IO;
using System.Linq;
using System.Text;

internal sealed class FormFieldExporter : FormDataWriter
{
    internal FormFieldExporter(AcroFormField a, Stream b) : base(a, b)
    {
    }

    public override void Write()
    {
        ExportRunner a = new ExportRunner(this.CreateCatalog(), this.output);
        a.aqov();
    }

    private PdfDictionary CreateCatalog()
    {
        PdfDictionary a = PdfDictionary.bika();
        PdfObjectHelper.aolz(a, PdfObjectType2.Catalog, true, PdfObjectType2.Catalog);
        a.bikz(NodeNames.camm, this.CreateForm());
        return a;
    }

    private PdfDictionary CreateForm()
    {
        PdfDictionary a = PdfDictionary.bika();
        a.bikz(NodeNames.camn, CreateFieldArray(this.source.GetDictionaryView()));
        return a;
    }

    private static PdfArray CreateFieldArray(OwnedItemCollection2 a)
    {
        // Fields for which CreateField returns null are skipped, and the rest are appended at the
        // current count.
        PdfArray b = PdfArray.bbxq();

        using (var c = a.bcng())
        {
            while (c.MoveNext())
            {
                PdfDictionary d = CreateField(c.Current);

                if (d != null)
                    b.bbyi(b.Count, NodeNames.camr, d);
            }
        }

        return b;
    }

    private static PdfDictionary CreateField(IBindingSource a)
    {
        FieldSnapshot c;
        // When TryGetField reports true, the field is left out. Otherwise c decides the shape: a
        // snapshot gives a value entry, and null means the source is a ParentGroup whose children
        // are recursed into.
        if (FormDataWriter.TryGetField(a, out c))
            return null;
        PdfDictionary b = PdfDictionary.bika();
        b.bikz(NodeNames.camp, PdfString.brfa(a.GetKey()));

        if (c != null)
            b.bikz(NodeNames.camq, CreateFieldValue(c));
        else
            b.bikz(NodeNames.camo, CreateFieldArray(((ParentGroup)a).bjpg()));

        return b;
    }

    private static PdfValue CreateFieldValue(FieldSnapshot a)
    {
        ControlKind b = a.GetFieldType();

        switch (b)
        {
            case ControlKind.CheckBox:
            case ControlKind.RadioButton:
                // A check box or radio button with no value falls back to a fixed string-table
                // entry.
                return PdfString.brfa(((CheckControl)a).cfjx ?? StringTable.bvwc(-1061104602));
            case ControlKind.Text:
                return PdfString.brfa(((TextField2)a).GetText());
            case ControlKind.ListBox:
                var c = ((ListBoxControl)a).ReadSelection();

                // A single selection becomes a PDF string and a multiple selection becomes a
                // string array; any other result, including null, gives no value.
                switch (c)
                {
                    case string d:
                        return PdfString.brfa(d);
                    case string[] d:
                        return PdfArray.bbxq(d.Select(e => PdfString.brfa(e)));
                    default:
                        return null;
                }
            case ControlKind.Dropdown:
                return PdfString.brfa(((DropdownControl)a).buay());
            default:
                return null;
        }
    }
}
