/*
 * Writes form data as FDF. It builds a catalog whose FDF entry holds a Fields array mirroring the
 * form's field tree, then FdfFileWriteBuilder serializes it. Each exported object becomes a
 * dictionary with its partial name plus either a V value or a nested Kids array. The entry infos
 * are those of PdfFormDataFdfImporter, so reading and writing use the same keys.
 */
using System.IO;
using System.Linq;
using GemBox.Pdf.Forms.IO;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfFormDataFdfExporter : PdfFormDataExporter
    {
        internal PdfFormDataFdfExporter(PdfInteractiveForm form, Stream stream)
            : base(form, stream)
        {
        }

        public override void ExportData()
        {
            // The whole object graph is built in memory before anything is written to the stream.
            var fdfFileWriteBuilder = new FdfFileWriteBuilder(this.CreateCatalogDictionary(), this.stream);
            fdfFileWriteBuilder.Build();
        }

        private PdfDictionary CreateCatalogDictionary()
        {
            var dictionary = PdfDictionary.Create();

            dictionary.SetTypeValue(PdfObjectType.Catalog, true, PdfObjectType.Catalog);
            dictionary[PdfFormDataFdfImporter.Catalog_FDFEntryInfo] = this.CreateFDFDictionary();

            return dictionary;
        }

        private PdfDictionary CreateFDFDictionary()
        {
            var dictionary = PdfDictionary.Create();

            dictionary[PdfFormDataFdfImporter.FDF_FieldsEntryInfo] = CreateFieldsArray(this.form.FieldObjects);

            return dictionary;
        }

        private static PdfArray CreateFieldsArray(PdfFieldObjectCollection fieldObjects)
        {
            var array = PdfArray.Create();

            foreach (var fieldObject in fieldObjects)
            {
                var fieldDictionary = CreateFieldDictionary(fieldObject);

                // Skipped fields leave no entry; a group whose children are all skipped is still
                // written, with an empty Kids array.
                if (fieldDictionary != null)
                    array.InsertValue(array.Count, PdfFormDataFdfImporter.FieldArray_ItemInfo, fieldDictionary);
            }

            return array;
        }

        private static PdfDictionary CreateFieldDictionary(IPdfFieldObject fieldObject)
        {
            if (IsNotExportableTerminalField(fieldObject, out var terminalField))
                return null;

            var dictionary = PdfDictionary.Create();

            // For a terminal-like group this is the group's own name, while the value comes from
            // its first child.
            dictionary[PdfFormDataFdfImporter.Field_TEntryInfo] = PdfString.Create(fieldObject.PartialName);

            if (terminalField != null)
            {
                // Terminal fields and terminal-like groups get a value and never Kids.
                dictionary[PdfFormDataFdfImporter.Field_VEntryInfo] = CreateFieldValue(terminalField);
            }
            else
            {
                dictionary[PdfFormDataFdfImporter.Field_KidsEntryInfo] = CreateFieldsArray(((PdfFieldGroup) fieldObject).FieldObjects);
            }

            return dictionary;
        }

        private static PdfBasicObject CreateFieldValue(PdfField field)
        {
            switch (field.FieldType)
            {
                case PdfFieldType.CheckBox:
                case PdfFieldType.RadioButton:
                    // A toggle field with a null value is written as Off, so it is never left out.
                    return PdfString.Create(((PdfToggleButtonField) field).Value ?? OffValue);
                case PdfFieldType.Text:
                    return PdfString.Create(((PdfTextField) field).Value);
                case PdfFieldType.ListBox:
                    // A single selection is written as a string, several selections as an array of
                    // strings.
                    switch (((PdfListBoxField) field).Value)
                    {
                        case string value:
                            return PdfString.Create(value);
                        case string[] values:
                            return PdfArray.Create(values.Select(item => PdfString.Create(item)));
                    }
                    // Any other list box value falls through, so V is set to null.
                    break;
                case PdfFieldType.Dropdown:
                    return PdfString.Create(((PdfDropdownField) field).Value);
            }

            return null;
        }
    }
}
