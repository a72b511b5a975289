/*
 * Base for writing a form's field values to a stream: Create picks the FDF or XFDF subclass, and
 * shared static helpers decide which field objects carry a value worth exporting. A group counts
 * as one terminal field when it has at least two children, all terminal and unnamed; its first
 * child then supplies the field type and value.
 */
using System.IO;
using System.Linq;
using GemBox.Pdf.Forms.IO;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    internal abstract class PdfFormDataExporter
    {
        /// <summary>
        /// Written for check boxes and radio buttons that have no value.
        /// </summary>
        internal const string OffValue = "Off";

        protected readonly PdfInteractiveForm form;
        protected readonly Stream stream;

        public abstract void ExportData();

        internal PdfFormDataExporter(PdfInteractiveForm form, Stream stream)
        {
            this.form = form;
            this.stream = stream;
        }

        internal static PdfFormDataExporter Create(PdfInteractiveForm form, Stream stream, PdfFormDataFormat format)
        {
            switch (format)
            {
                case PdfFormDataFormat.FDF:
                    return new PdfFormDataFdfExporter(form, stream);
                case PdfFormDataFormat.XFDF:
                    return new PdfFormDataXfdfExporter(form, stream);
                default:
                    // Any format other than FDF or XFDF throws ArgumentException.
                    throw new System.ArgumentException($"PDF interactive form can be exported to either {nameof(PdfFormDataFormat.FDF)} or {nameof(PdfFormDataFormat.XFDF)} file format.", nameof(format));
            }
        }

        /// <summary>
        /// True means skip. terminalField is set for a terminal field or a terminal-like group, and
        /// is null for an ordinary group, which is never skipped here.
        /// </summary>
        internal static bool IsNotExportableTerminalField(IPdfFieldObject fieldObject, out PdfField terminalField)
        {
            PdfField field;

            if (fieldObject.IsTerminal)
            {
                terminalField = field = (PdfField) fieldObject;
                return IsNotExportableTerminalField(field);
            }

            var fieldGroup = (PdfFieldGroup) fieldObject;
            if (IsFieldGroupTerminal(fieldGroup))
            {
                terminalField = field = (PdfField) fieldGroup.FieldObjects[0];
                return IsNotExportableTerminalField(field);
            }

            terminalField = null;
            return false;
        }

        private static bool IsFieldGroupTerminal(PdfFieldGroup fieldGroup)
        {
            PdfFieldObjectCollection fieldObjects = fieldGroup.FieldObjects;

            // Fewer than two children means an ordinary group, even if its only child is an
            // unnamed terminal field.
            if (fieldObjects.Count < 2)
                return false;

            foreach (var item in fieldObjects)
            {
                if (!item.IsTerminal)
                    return false;

                // A named child is a real subfield, so the group stays an ordinary group.
                if (!string.IsNullOrEmpty(item.PartialName))
                    return false;
            }

            return true;
        }

        private static bool IsNotExportableTerminalField(PdfField terminalField)
        {
            switch (terminalField.FieldType)
            {
                // Toggle fields are always exported, even without a value.
                case PdfFieldType.CheckBox:
                case PdfFieldType.RadioButton:
                    return false;
                case PdfFieldType.Text:
                case PdfFieldType.ListBox:
                case PdfFieldType.Dropdown:
                    // Text and choice fields are skipped only when their value is null; every
                    // other field type is always skipped.
                    return terminalField.Value == null;
            }

            return true;
        }
    }
}
