/*
 * Exports a form document's field values as an FDF-style dictionary tree and writes it to the
 * output stream. Render builds a root dictionary flagged as a catalog, nests a dictionary holding
 * the field array under it, and hands the root to a renderer. Fields are walked recursively: a
 * form field becomes a name and value entry, while any other element is treated as a parent whose
 * kids are exported the same way.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class ControlTreeExporter : DocumentExporter
{
	internal ControlTreeExporter(FdfDocument document, Stream stream)
		: base(document, stream)
	{
	}

	public override void Render()
	{
		var renderer = new Renderer(this.CreateRoot(), this.OutputStream);
		renderer.Write();
	}

	private PdfDictionary CreateRoot()
	{
		var root = PdfDictionary.Create();
		AnnotationExtensions.SetFlagValue(root, AccessFlags.Catalog, true, AccessFlags.Catalog);
		root.SetInheritableValue(FormFieldBinder.DictionaryField, this.CreateFdf());
		return root;
	}

	private PdfDictionary CreateFdf()
	{
		var fdf = PdfDictionary.Create();
		fdf.SetInheritableValue(FormFieldBinder.OptionalArrayField, CreateFields(this.Document.GetFieldCollection()));
		return fdf;
	}

	private static PdfArray CreateFields(OwnedItemCollection3 fields)
	{
		var array = PdfArray.Create();
		// Elements that ShouldSkip rejects come back null and are left out, so the array can be
		// shorter than the collection. Each kept dictionary is appended at the end, which keeps
		// the original order.
		using (EntryCollectionBase<Element2>.SequenceEnumerator enumerator = fields.GetItemEnumerator())
		{
			while (enumerator.MoveNext())
			{
				var dictionary = CreateField(enumerator.Current);
				if (dictionary != null)
					array.Insert(array.Count, FormFieldBinder.DictionaryDescriptor, dictionary);
			}
		}
		return array;
	}

	private static PdfDictionary CreateField(Element2 element)
	{
		FormFieldBase formField;
		if (ShouldSkip(element, out formField))
			return null;

		var dictionary = PdfDictionary.Create();
		dictionary.SetInheritableValue(FormFieldBinder.StringField, ByteSequence.Parse(element.GetName()));
		// When there is no form field, the element is cast to PdfFormField and its kids are
		// exported recursively under the array entry.
		if (formField != null)
			dictionary.SetInheritableValue(FormFieldBinder.VariousField, FormFieldValue(formField));
		else
			dictionary.SetInheritableValue(FormFieldBinder.ArrayField, CreateFields(((PdfFormField)element).GetKids()));
		return dictionary;
	}

	private static Operand FormFieldValue(FormFieldBase formField)
	{
		switch (formField.GetFieldReference())
		{
			case ControlKind.CheckBox:
			case ControlKind.RadioButton:
				// Check boxes and radio buttons fall back to a fixed resource string when they
				// carry no value text.
				return ByteSequence.Parse(((ButtonField)formField).ValueText ?? ResourceStrings.GetString(-1864715938));
			case ControlKind.Text:
				return ByteSequence.Parse(((TextControl)formField).GetText());
			case ControlKind.ListBox:
				// A list box value is exported as a single string or as an array of strings. Any
				// other value type yields null.
				var item = ((ListBoxControl)formField).GetValue();
				var text = item as string;
				if (text != null)
					return ByteSequence.Parse(text);
				var items = item as string[];
				if (items != null)
					return PdfArray.Create<ByteSequence>(items.Select(t => ByteSequence.Parse(t)));
				return null;
			case ControlKind.Dropdown:
				return ByteSequence.Parse(((DropdownControl)formField).GetText());
			default:
				return null;
		}
	}
}
