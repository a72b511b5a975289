/*
 * Fills interactive PDF form fields from an XML data stream. Apply parses DataStream and gives the
 * root to ReadRoot, which keeps only the children whose zoj() attribute value matches one resource
 * string. ReadFields then passes each child that matches a second string to ReadField.
 * SetFieldValue turns a list of strings into the value each field type takes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GemBox.Pdf.Forms;

internal sealed partial class PdfFormFiller : FormDataHandler
{
	internal PdfFormFiller(
		PdfInteractiveForm form,
		Stream stream)
		: base(form, stream)
	{
	}

	public override void Apply()
		=> XmlNodeReader.Read(this.DataStream, new Action<XmlNodeReader>(this.OnRead), null, null);

	private void OnRead(
		XmlNodeReader node)
		=> this.ReadRoot(node);

	private void ReadRoot(
		XmlNodeReader node)
	{
		using (ObjectEnumerator children = node.GetChildren())
		{
			while (children.MoveNext())
			{
				XmlNodeReader child = children.Current;
				if (child.GetAttributes().zoj() == ResourceStrings.ResolveString(1898146530))
					this.ReadFields(child);
			}
		}
	}

	private void ReadFields(
		XmlNodeReader node)
	{
		using (ObjectEnumerator children = node.GetChildren())
		{
			while (children.MoveNext())
			{
				XmlNodeReader child = children.Current;
				if (child.GetAttributes().zoj() == ResourceStrings.ResolveString(1898146330))
					this.ReadField(child, null);
			}
		}
	}

	/// <summary>
	/// An empty list clears the field, and single-value fields take the first entry and ignore the
	/// rest. Field types not listed here are left unchanged.
	/// </summary>
	private static void SetFieldValue(
		PdfField field,
		List<string> values)
	{
		switch (field.FieldType)
		{
			case PdfFieldType.CheckBox:
			case PdfFieldType.RadioButton:
				string value = values.Count > 0 ? values[0] : null;
				((PdfToggleButtonField)field).Value = value != ResourceStrings.ResolveString(1898146448) ? value : null;
				return;
			case PdfFieldType.Text:
				((PdfTextField)field).Value = values.Count > 0 ? values[0] : null;
				return;
			case PdfFieldType.ListBox:
				// One value is set as a string, several as an array, and none as null.
				switch (values.Count)
				{
					case 0:
						((PdfListBoxField)field).Value = null;
						return;
					case 1:
						((PdfListBoxField)field).Value = values[0];
						return;
					default:
						((PdfListBoxField)field).Value = values.ToArray();
						return;
				}
			case PdfFieldType.Dropdown:
				((PdfDropdownField)field).Value = values.Count > 0 ? values[0] : null;
				return;
			default:
				return;
		}
	}
}
