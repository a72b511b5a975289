/*
 * Reads form data from a stream and writes it into the fields of a PdfInteractiveForm. Apply
 * builds an evu over DataStream, runs antm on it, and then hands the dictionary reached through
 * antl().aige() to ParseDictionary. SetFieldValue converts a parsed PDF object into the value type
 * that each kind of field expects. The static descriptors pair each entry name, taken from a
 * resource string, with its expected object type, a number, a PDF version and whether the entry is
 * required.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox.Pdf;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

internal sealed partial class InteractiveFormParser : FormDataHandler
{
    internal InteractiveFormParser(PdfInteractiveForm form, Stream source) : base(form, source) { }

    internal static readonly PdfEntryDescriptor DAEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898146442), PdfObjectType2.Dictionary, 541, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

    internal static readonly PdfEntryDescriptor FieldsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149349), PdfObjectType2.Array, 542, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    internal static readonly PdfEntryDescriptor AnnotationsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149285), PdfObjectType2.Array, 544, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    internal static readonly PdfEntryDescriptor DefaultAppearanceEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417257), PdfObjectType2.String, 544, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

    internal static readonly PdfEntryDescriptor FlagsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417305), PdfObjectType2.Various, 544, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    /// <summary>
    /// Describes an array element rather than a named entry: a required dictionary.
    /// </summary>
    internal static readonly ArrayElementInfo ResourcesEntry = new ArrayElementInfo(PdfObjectType2.Dictionary, 440, PdfRequirement.Required, null);

    public override void Apply()
    {
        var document = new evu(DataStream);
        document.antm();

        ParseDictionary(document.antl().aige().bqoi.__n17d49bbb1a02a9cf498fd3c7());
    }

    /// <summary>
    /// Only the five field kinds listed here get a value, and any other FieldType leaves the field
    /// unchanged. A non-null value of an unexpected PDF type makes the casts throw
    /// InvalidCastException, while a null value passes through the null-conditional calls and
    /// clears the field.
    /// </summary>
    static void SetFieldValue(PdfField field, PdfBasicObject value)
    {
        string val;
        switch (field.FieldType)
        {
            case PdfFieldType.CheckBox:
            case PdfFieldType.RadioButton:
                // A value equal to the resolved resource string is stored as null rather than as
                // that text, and a null value also gives null.
                val = ((PdfString)value)?.ToString();
                ((PdfToggleButtonField)field).Value = val == ResourceStrings.ResolveString(1898146448) ? null : val;
                break;

            case PdfFieldType.Text:
                ((PdfTextField)field).Value = ((PdfString)value)?.ToString();
                break;

            case PdfFieldType.ListBox:
                switch (value)
                {
                    case PdfString stringValue:
                        ((PdfListBoxField)field).Value = stringValue.ToString();
                        break;

                    // Multiple selections arrive as an array, and each element must be a PdfString
                    // or the cast throws.
                    case PdfArray arrayValue:
                        ((PdfListBoxField)field).Value = arrayValue.Select(v => ((PdfString)v).ToString()).ToArray();
                        break;

                    // Any other object, including null, clears the selection.
                    default:
                        ((PdfListBoxField)field).Value = null;
                        break;
                }

                break;

            case PdfFieldType.Dropdown:
                ((PdfDropdownField)field).Value = ((PdfString)value)?.ToString();
                break;
        }
    }
}
