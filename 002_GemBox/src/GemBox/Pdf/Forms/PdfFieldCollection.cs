using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms;

/// <summary>
/// Represents document form field collection.
/// </summary>
[ComVisible(false)]
public sealed partial class PdfFieldCollection : PdfCollection<PdfField>
{
	private readonly PdfInteractiveForm interactiveForm;
	private string newRadioButtonName;

	/// <summary>
	/// The base receives null because the items come from walking the field tree; the source-based
	/// operations throw instead.
	/// </summary>
	internal PdfFieldCollection(PdfInteractiveForm interactiveForm)
		: base(null) =>
		this.interactiveForm = interactiveForm;


	internal PdfInteractiveForm GetInteractiveForm() => this.interactiveForm;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override PdfBasicCollection Source
	{
		get { throw new NotSupportedException(); }
	}

	private FormFieldCollection Root => this.GetInteractiveForm().GetFieldTree();

	private PdfDocument Document => this.GetInteractiveForm().GetDocument();

	/// <summary>
	/// Gets or sets field name used for a newly added radio button group.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string NewRadioButtonName
	{
		get => this.newRadioButtonName;
		set => this.newRadioButtonName = value;
	}

	/// <summary>
	/// Gets the form field with the specified name.
	/// </summary>
	/// <param name="fieldName">Form field name.</param>
	/// <returns>Form field with the specified name or null if the form field with that name isn't found.</returns>
	public PdfField this[string fieldName]
	{
		get
		{
			// Fields are matched by their name in document tree order, and the first widget found
			// wins.
			foreach (var field in this)
				if (field.Name == fieldName)
					return field;

			return null;
		}
	}

	/// <summary>
	/// Adds widgets which are on the document pages to the form fields and removes duplicated field dictionaries.
	/// </summary>
	public void Refresh()
	{
		// Cache of data.
		PdfArray fields = null;

		// Go through all document pages to find widget annotations.
		foreach (PdfPage page in this.Document.Pages)
		{
			foreach (PdfAnnotation annotation in page.Annotations)
			{
				if (annotation != null)
				{
					// Make sure page isn't null.
					if (annotation.Page == null)
						annotation.Page = page;

					if (annotation.AnnotationType == PdfAnnotationType.Widget)
					{
						// Only widgets whose field dictionary is indirect can be listed by
						// reference; direct ones are left where they are.
						PdfIndirectObject fieldIndirect = ((PdfField)annotation).GetFormField().GetDictionary().Indirect;

						if (fieldIndirect != null)
						{
							// Lazy initialize fields.
							if (fields == null)
								fields = this.GetFields();

							// Add field if it doesn't exist in the collection.
							if (!fields.Contains(fieldIndirect))
								fields.Add(fieldIndirect);
						}
					}
				}
			}
		}

		// No widgets found, so only normalize the form entry of the catalog.
		if (fields == null)
		{
			this.RemoveFieldsFromCatalog();

			return;
		}

		// Remove direct field dictionaries which are duplicated by indirect ones.
		for (int i = 0; i < fields.Count; i++)
		{
			PdfBasicObject current = fields[i];

			if (current.ObjectType == PdfBasicObjectType.Dictionary)
			{
				var identifier = FormFieldCollection.GetIdentifierName((PdfDictionary)current).GetKey();

				bool exists = false;

				// The scan compares against every entry, indirect ones included, so a direct
				// dictionary is dropped only when an indirect field carries the same identifier;
				// two direct duplicates with no indirect match are both kept.
				foreach (var f in fields)
				{
					if (f.ObjectType == PdfBasicObjectType.IndirectObject
						&& ((PdfIndirectObject)f).Value is PdfDictionary dictionary
						&& FormFieldCollection.GetIdentifierName(dictionary).GetKey() == identifier)
					{
						exists = true;
						break;
					}
				}

				if (exists)
				{
					// Stepping the index back after removal keeps the next element from being
					// skipped, since the array shifts left by one.
					fields.RemoveAt(i);
					i -= 1;
				}
			}
		}
	}

	private PdfArray GetFields()
	{
		PdfDictionary catalog = this.Document.GetCatalog();
		PdfArray fields;

		if (catalog.TryGetValue(PdfDocument.AcroFormKey.GetPdfName(), out var acroformObject))
		{
			acroformObject = acroformObject.ResolveDirect();

			// A stream in place of the form dictionary is replaced by a copy of its dictionary
			// without the stream-specific entries, so the rest of the code can treat it as a plain
			// dictionary. Indirect references inside it are kept as the same objects.
			if (acroformObject.ObjectType == PdfBasicObjectType.Stream)
				acroformObject = catalog[PdfDocument.AcroFormKey.GetPdfName()] = ((PdfStream)acroformObject).Dictionary.CloneInternal(
					indirect => indirect,
					name => !PdfStream.GetStreamEntries().Any(entry => entry.GetPdfName().Equals(name)));

			if (acroformObject.ObjectType == PdfBasicObjectType.Dictionary)
			{
				var acroform = (PdfDictionary)acroformObject;

				if (acroform.TryGetValue(PdfInteractiveForm.FieldsKey.GetPdfName(), out var fieldsObject))
				{
					fieldsObject = fieldsObject.ResolveDirect();

					// A fields entry of any other type is overwritten with a new empty array,
					// discarding that value.
					if (fieldsObject.ObjectType == PdfBasicObjectType.Array)
						fields = (PdfArray)fieldsObject;
					else
						acroform[PdfInteractiveForm.FieldsKey.GetPdfName()] = fields = PdfArray.Create();
				}
				else
				{
					acroform.Add(PdfInteractiveForm.FieldsKey.GetPdfName(), fields = PdfArray.Create());
				}
			}
			else
			{
				var acroform = PdfDictionary.Create(1);
				acroform.Add(PdfInteractiveForm.FieldsKey.GetPdfName(), fields = PdfArray.Create());
				catalog[PdfDocument.AcroFormKey.GetPdfName()] = acroform;
			}
		}
		else
		{
			var acroform = PdfDictionary.Create(1);
			acroform.Add(PdfInteractiveForm.FieldsKey.GetPdfName(), fields = PdfArray.Create());
			catalog.Add(PdfDocument.AcroFormKey.GetPdfName(), acroform);
		}

		return fields;
	}

	private void RemoveFieldsFromCatalog()
	{
		PdfDictionary catalog = this.Document.GetCatalog();

		if (catalog.TryGetValue(PdfDocument.AcroFormKey.GetPdfName(), out var acroformObject))
		{
			acroformObject = acroformObject.ResolveDirect();

			if (acroformObject.ObjectType == PdfBasicObjectType.Stream)
				acroformObject = catalog[PdfDocument.AcroFormKey.GetPdfName()] = ((PdfStream)acroformObject).Dictionary.CloneInternal(
					indirect => indirect,
					name => !PdfStream.GetStreamEntries().Any(entry => entry.GetPdfName().Equals(name)));

			if (acroformObject.ObjectType == PdfBasicObjectType.Dictionary)
			{
				var acroform = (PdfDictionary)acroformObject;

				if (acroform.TryGetValue(PdfInteractiveForm.FieldsKey.GetPdfName(), out var fieldsObject))
				{
					fieldsObject = fieldsObject.ResolveDirect();

					if (fieldsObject.ObjectType != PdfBasicObjectType.Array)
						acroform[PdfInteractiveForm.FieldsKey.GetPdfName()] = PdfArray.Create();
				}
				else
				{
					acroform.Add(PdfInteractiveForm.FieldsKey.GetPdfName(), PdfArray.Create());
				}
			}
			else
			{
				catalog.Remove(PdfDocument.AcroFormKey.GetPdfName());
			}
		}
	}

	/// <summary>
	/// Adds an empty signature to the specified position of this page.
	/// </summary>
	/// <returns>Signature that was added to the document.</returns>
	public PdfSignatureField AddSignature() =>
		this.AddSignature(this.Document.Pages[0], 0d, 0d, 0d, 0d);

	/// <summary>
	/// Adds an empty signature to the specified position of this page.
	/// </summary>
	/// <param name="page">Page to which to add the signature.</param>
	/// <param name="left"> The widget annotation rectangle's left-most value.</param>
	/// <param name="bottom"> The widget annotation rectangle's bottom-most value.</param>
	/// <param name="width">The widget annotation rectangle's width.</param>
	/// <param name="height">The widget annotation rectangle's height.</param>
	/// <returns>Signature that was added to the document.</returns>
	public PdfSignatureField AddSignature(PdfPage page, double left, double bottom, double width, double height)
	{
		return this.AddSignatureField(FormFieldExtensions.GenerateUniqueName(this.Root, "Signature", null), page, left, bottom, width, height);
	}

	internal PdfSignatureField AddSignatureField(string fieldName, PdfPage page, double left, double bottom, double width, double height)
	{
		// The conflict check runs before anything is added, so a failing name leaves the page and
		// the field tree unchanged.
		this.ThrowIfFieldTypeConflicts(fieldName, PdfFieldType.Signature);
		Guard.ThrowIfNull(page, "page");

		var signatureField = PdfSignatureField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
		// The widget joins the page annotations before the field tree; if the name is then
		// rejected, the widget stays on the page.
		page.Annotations.Add(signatureField);
		this.AddField(signatureField, fieldName);
		// Appearance streams are reset after the field is named and placed, and the appearance is
		// set between BeginInit and EndInit so it is rebuilt once rather than after each property.
		signatureField.ResetAppearanceStreams(null);

		var appearance = signatureField.Appearance;
		appearance.BeginInit();
		appearance.FontSize = 10;
		appearance.EndInit();

		return signatureField;
	}

	/// <summary>
	/// Adds a new pushbutton to the specified position of this page.
	/// </summary>
	/// <param name="page">Page to which to add the pushbutton.</param>
	/// <param name="left">The widget annotation rectangle's left-most value.</param>
	/// <param name="bottom">The widget annotation rectangle's bottom-most value.</param>
	/// <param name="width">The widget annotation rectangle's width.</param>
	/// <param name="height">The widget annotation rectangle's height.</param>
	/// <returns>Pushbutton that was added to the document.</returns>
	public PdfButtonField AddButton(PdfPage page, double left, double bottom, double width, double height)
	{
		return this.AddButtonField(FormFieldExtensions.GenerateUniqueName(this.Root, "Button", null), page, left, bottom, width, height);
	}

	internal PdfButtonField AddButtonField(string fieldName, PdfPage page, double left, double bottom, double width, double height)
	{
		this.ThrowIfFieldTypeConflicts(fieldName, PdfFieldType.Button);
		Guard.ThrowIfNull(page, "page");

		var buttonField = PdfButtonField.CreateButton(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
		page.Annotations.Add(buttonField);
		this.AddField(buttonField, fieldName);
		buttonField.ResetAppearanceStreams(null);

		var appearance = buttonField.Appearance;
		appearance.BeginInit();
		appearance.SetLabelFont(new PdfFont(12, PdfFonts.GetFaceByName("Helvetica")));
		appearance.BackgroundColor = PdfColor.FromGray(0.75);
		appearance.EndInit();

		return buttonField;
	}

	/// <summary>
	/// Adds a new checkbox to the specified position of this page.
	/// </summary>
	/// <param name="page">Page to which to add the checkbox.</param>
	/// <param name="left">The widget annotation rectangle's left-most value.</param>
	/// <param name="bottom">The widget annotation rectangle's bottom-most value.</param>
	/// <param name="width">The widget annotation rectangle's width.</param>
	/// <param name="height">The widget annotation rectangle's height.</param>
	/// <returns>Checkbox that was added to the document.</returns>
	public PdfCheckBoxField AddCheckBox(PdfPage page, double left, double bottom, double width, double height)
	{
		return this.AddCheckBoxField(FormFieldExtensions.GenerateUniqueName(this.Root, "CheckBox", null), page, left, bottom, width, height);
	}

	internal PdfCheckBoxField AddCheckBoxField(string fieldName, PdfPage page, double left, double bottom, double width, double height)
	{
		this.ThrowIfFieldTypeConflicts(fieldName, PdfFieldType.CheckBox);
		Guard.ThrowIfNull(page, "page");

		var checkBoxField = PdfCheckBoxField.CreateCheckBox(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
		page.Annotations.Add(checkBoxField);
		this.AddField(checkBoxField, fieldName);
		checkBoxField.ResetAppearanceStreams(null);

		PdfToggleButtonAppearance appearance = checkBoxField.Appearance;
		appearance.BeginInit();
		appearance.BorderColor = PdfColors.Black;
		appearance.BackgroundColor = PdfColors.White;
		appearance.EndInit();
		checkBoxField.Appearance.State = PdfToggleButtonAppearance.OffState;
		checkBoxField.SetCurrentValue(PdfCheckBoxField.OnValue);

		return checkBoxField;
	}

	/// <summary>
	/// Adds a new radio button to the specified position of this page.
	/// The radio button has a unique on value and default value is set to off.
	/// </summary>
	/// <param name="page">Page to which to add the radio button.</param>
	/// <param name="left"> The widget annotation rectangle's left-most value.</param>
	/// <param name="bottom"> The widget annotation rectangle's bottom-most value.</param>
	/// <param name="width">The widget annotation rectangle's width.</param>
	/// <param name="height">The widget annotation rectangle's height.</param>
	/// <returns>Radio button that was added to the document.</returns>
	public PdfRadioButtonField AddRadioButton(PdfPage page, double left, double bottom, double width, double height)
	{
		// The group name is generated once and then remembered, so every later call adds a button
		// to the same group until the property is set to another value or to null.
		string name = this.newRadioButtonName != null
			? this.newRadioButtonName
			: (this.newRadioButtonName = FormFieldExtensions.GenerateUniqueName(this.Root, "RadioButton", null));

		return this.AddRadioButtonField(name, page, left, bottom, width, height);
	}

	internal PdfRadioButtonField AddRadioButtonField(string fieldName, PdfPage page, double left, double bottom, double width, double height)
	{
		this.ThrowIfFieldTypeConflicts(fieldName, PdfFieldType.RadioButton);
		Guard.ThrowIfNull(page, "page");

		var radioButtonField = PdfRadioButtonField.CreateRadioButton(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
		page.Annotations.Add(radioButtonField);
		// The unique kid name must be reserved before the widget joins the field, so the new
		// button gets its own on value, distinct from the other buttons in the group.
		string value = this.AddUniqueKidsName(fieldName);
		this.AddField(radioButtonField, fieldName);
		radioButtonField.ResetAppearanceStreams(null);

		PdfToggleButtonAppearance appearance = radioButtonField.Appearance;
		appearance.BeginInit();
		appearance.BorderColor = PdfColors.Black;
		appearance.BorderStyle = PdfBorderStyle.Inset;
		appearance.BackgroundColor = PdfColors.White;
		appearance.EndInit();
		// The check box and radio button start in the off state while their on value is set, so
		// they appear unselected until a user picks them.
		radioButtonField.Appearance.State = PdfToggleButtonAppearance.OffState;
		radioButtonField.SetCurrentValue(PdfName.Create(value));

		return radioButtonField;
	}

	/// <summary>
	/// Adds a new text field to the specified position of this page.
	/// </summary>
	/// <param name="page">Page to which to add the text field.</param>
	/// <param name="left">The widget annotation rectangle's left-most value.</param>
	/// <param name="bottom">The widget annotation rectangle's bottom-most value.</param>
	/// <param name="width">The widget annotation rectangle's width.</param>
	/// <param name="height">The widget annotation rectangle's height.</param>
	/// <returns>Text field that was added to the document.</returns>
	public PdfTextField AddText(PdfPage page, double left, double bottom, double width, double height)
	{
		return this.AddTextField(FormFieldExtensions.GenerateUniqueName(this.Root, "TextBox", null), page, left, bottom, width, height);
	}

	internal PdfTextField AddTextField(string fieldName, PdfPage page, double left, double bottom, double width, double height)
	{
		this.ThrowIfFieldTypeConflicts(fieldName, PdfFieldType.Text);
		Guard.ThrowIfNull(page, "page");

		var textField = PdfTextField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
		page.Annotations.Add(textField);
		this.AddField(textField, fieldName);
		textField.ResetAppearanceStreams(null);

		PdfVariableTextAppearance appearance = textField.Appearance;
		appearance.BeginInit();
		appearance.FontSize = 12;
		appearance.EndInit();

		return textField;
	}

	/// <summary>
	/// Adds a new listbox to the specified position of this page.
	/// </summary>
	/// <param name="page">Page to which to add the listbox.</param>
	/// <param name="left">The widget annotation rectangle's left-most value.</param>
	/// <param name="bottom">The widget annotation rectangle's bottom-most value.</param>
	/// <param name="width">The widget annotation rectangle's width.</param>
	/// <param name="height">The widget annotation rectangle's height.</param>
	/// <returns>Listbox that was added to the document.</returns>
	public PdfListBoxField AddListBox(PdfPage page, double left, double bottom, double width, double height)
	{
		return this.AddListBoxField(FormFieldExtensions.GenerateUniqueName(this.Root, "ListBox", null), page, left, bottom, width, height);
	}

	internal PdfListBoxField AddListBoxField(string fieldName, PdfPage page, double left, double bottom, double width, double height)
	{
		this.ThrowIfFieldTypeConflicts(fieldName, PdfFieldType.ListBox);
		Guard.ThrowIfNull(page, "page");

		var listBoxField = PdfListBoxField.CreateListBox(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
		page.Annotations.Add(listBoxField);
		this.AddField(listBoxField, fieldName);
		listBoxField.ResetAppearanceStreams(null);

		PdfVariableTextAppearance appearance = listBoxField.Appearance;
		appearance.BeginInit();
		appearance.FontSize = 12;
		appearance.EndInit();

		return listBoxField;
	}

	/// <summary>
	/// Adds a new dropdown to the specified position of this page.
	/// </summary>
	/// <param name="page">Page to which to add the dropdown.</param>
	/// <param name="left">The widget annotation rectangle's left-most value.</param>
	/// <param name="bottom">The widget annotation rectangle's bottom-most value.</param>
	/// <param name="width">The widget annotation rectangle's width.</param>
	/// <param name="height">The widget annotation rectangle's height.</param>
	/// <returns>Dropdown that was added to the document.</returns>
	public PdfDropdownField AddDropdown(PdfPage page, double left, double bottom, double width, double height)
	{
		return this.AddDropdownField(FormFieldExtensions.GenerateUniqueName(this.Root, "DropDown", null), page, left, bottom, width, height);
	}

	internal PdfDropdownField AddDropdownField(string fieldName, PdfPage page, double left, double bottom, double width, double height)
	{
		this.ThrowIfFieldTypeConflicts(fieldName, PdfFieldType.Dropdown);
		Guard.ThrowIfNull(page, "page");

		var dropdownField = PdfDropdownField.CreateDropdown(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
		page.Annotations.Add(dropdownField);
		this.AddField(dropdownField, fieldName);
		dropdownField.ResetAppearanceStreams(null);

		PdfVariableTextAppearance appearance = dropdownField.Appearance;
		appearance.BeginInit();
		appearance.FontSize = 12;
		appearance.EndInit();

		return dropdownField;
	}


	/// <summary>
	/// Adds an image placeholder to the specified position of this page.
	/// </summary>
	/// <param name="page">Page to which to add the image placeholder.</param>
	/// <param name="left">The widget annotation rectangle's left-most value.</param>
	/// <param name="bottom">The widget annotation rectangle's bottom-most value.</param>
	/// <param name="width">The widget annotation rectangle's width.</param>
	/// <param name="height">The widget annotation rectangle's height.</param>
	/// <returns>Image placeholder that was added to the document.</returns>
	public PdfButtonField AddImage(PdfPage page, double left, double bottom, double width, double height)
	{
		// Names starting with "SignatureImageStamp" are passed to the generator together with the
		// base name; how the generator uses it is not shown here.
		return this.AddImageField(FormFieldExtensions.GenerateUniqueName(this.Root, "ImageField", "SignatureImageStamp"), page, left, bottom, width, height);
	}

	internal PdfButtonField AddImageField(string fieldName, PdfPage page, double left, double bottom, double width, double height)
	{
		this.ThrowIfFieldTypeConflicts(fieldName, PdfFieldType.Button);
		Guard.ThrowIfNull(page, "page");

		var button = PdfButtonField.CreateButton(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
		page.Annotations.Add(button);
		this.AddField(button, fieldName);
		button.ResetAppearanceStreams(null);

		// The button runs a script that lets the viewer pick an image icon for it; the label
		// placement keeps only the icon visible.
		button.Actions.AddRunJavaScript("event.target.buttonImportIcon();");

		var appearance = button.Appearance;
		appearance.BeginInit();
		appearance.SetLabelFont(new PdfFont(12, PdfFonts.GetFaceByName("Helvetica")));
		appearance.BackgroundColor = PdfColors.White;
		appearance.BorderColor = PdfColor.FromGray(0.75293);
		appearance.LabelPlacement = PdfTextPlacement.IconOnly;
		appearance.EndInit();

		return button;
	}

	internal IEnumerable<PdfField> GetNamedFields(string fieldName)
	{
		foreach (var field in this)
			if (field.Name == fieldName)
				yield return field;
	}

	internal IEnumerable<TField> GetNamedFields<TField>(string fieldName) where TField : PdfField
	{
		foreach (var field in this)
			if (field.Name == fieldName)
				yield return (TField)field;
	}

	/// <summary>
	/// Returns an enumerator that iterates through the collection.
	/// </summary>
	/// <returns>Enumerator that iterates through the collection.</returns>
	public new Enumerator GetEnumerator() => new(this);

	[SpecialName]
	private protected override int GetCount()
	{
		var enumerator = new Enumerator(this);
		var count = 0;

		while (enumerator.MoveNext())
			count++;

		return count;
	}

	private protected override PdfBasicObject ConvertToObject(PdfField item) =>
		throw new NotSupportedException();

	private protected override PdfField ConvertFromObject(PdfBasicObject item) =>
		throw new NotSupportedException();

	private protected override PdfField GetItemAt(int index)
	{
		// Every count and index lookup walks the whole tree, so an indexed loop over this
		// collection costs quadratic time; foreach should be preferred.
		if (index < 0 || index >= this.GetCount())
			throw new ArgumentOutOfRangeException(nameof(index), index, FormatHelpers.FormatPairValues(0, this.GetCount() - 1));

		var enumerator = new Enumerator(this);
		var itemIndex = 0;

		while (enumerator.MoveNext())
		{
			if (itemIndex++ == index)
				return enumerator.Current;
		}

		return null;
	}

	private protected override void InsertItem(int index, PdfField item) =>
		throw new NotSupportedException();

	private protected override void SetItem(int index, PdfField item) =>
		throw new NotSupportedException();

	private protected override void RemoveItemAt(int index)
	{
		if (index < 0 || index >= this.GetCount())
			throw new ArgumentOutOfRangeException(nameof(index), index, FormatHelpers.FormatPairValues(0, this.GetCount() - 1));

		var item = this.GetItemAt(index);
		DisconnectField(item);
		// The widget is first removed from its page and then from the field tree; the tree step
		// still needs the field's name and parent, so the field must not be cleared in between.
		this.RemoveFieldFromTree(item);
	}

	private protected override void ClearItems()
	{
		foreach (var field in this)
			DisconnectField(field);

		// All widgets are detached from their pages before the root list is emptied, because the
		// list is no longer walkable afterwards. Signature flags are reset since no signature
		// fields remain.
		this.Root.Clear();
		this.GetInteractiveForm().SetSigFlags(CrossRefFlags.None);
	}

	private protected override int IndexOfItem(PdfField item)
	{
		var enumerator = new Enumerator(this);
		int itemIndex = 0;

		while (enumerator.MoveNext())
		{
			if (ReferenceEquals(enumerator.Current, item))
				return itemIndex;

			itemIndex++;
		}

		return -1;
	}

	#region IEnumerable

	private protected override IEnumerator<PdfField> GetItemEnumerator() => this.GetEnumerator();

	#endregion

	private static void DisconnectField(PdfField field)
	{
		PdfPage page = field.Page;

		if (page is not null)
			page.Annotations.Remove(field);
	}

	internal void RemoveFieldFromTree(PdfField field)
	{
		string fieldName = field.Name;
		PdfFormField parentNode = field.GetParentNode();
		field.FindParentNode().Remove(field);

		// If another widget shares the name and is now its parent's only kid, the parent is
		// collapsed: the widget takes the parent's place and partial name, so the fully qualified
		// name stays the same.
		PdfField otherField = this[fieldName];
		if (otherField is not null)
		{
			if (otherField.GetParentNode() != null
				&& otherField.FindParentNode().Count == 1)
			{
				PdfFormField otherFieldParentNode = otherField.GetParentNode();
				FormFieldCollection parent = otherFieldParentNode.ResolveFieldList();

				otherField.FindParentNode().Remove(otherField);
				parent.Remove(otherFieldParentNode);
				parent.Add(otherField);
				otherField.PartialName = otherFieldParentNode.GetFieldName();
				otherFieldParentNode.SetFieldName(null);
			}
		}
		else
		{
			// When no widget with that name remains, empty ancestors are pruned upward until one
			// still has kids or has no list to leave.
			while (parentNode is not null
				&& parentNode.ResolveFieldList() is not null
				&& parentNode.GetKids().Count == 0)
			{
				var parent = parentNode.GetParentNode();
				parentNode.ResolveFieldList().Remove(parentNode);
				parentNode = parent;
			}
		}

		// Signature flags are recomputed only when a signature is removed, since only those fields
		// affect them.
		if (field.FieldType == PdfFieldType.Signature)
			this.GetInteractiveForm().UpdateSigFlags();
	}

	internal void ThrowIfFieldTypeConflicts(string fieldName, PdfFieldType fieldType)
	{
		if (this.TryValidateField(fieldName, fieldType, out Exception ex))
			throw ex;
	}

	/// <summary>
	/// This returns true when the name cannot be used. A name already used by a field of the same
	/// type is allowed, which adds another widget to that field. A new name must not clash with any
	/// existing node.
	/// </summary>
	internal bool TryValidateField(string fieldName, PdfFieldType fieldType, out Exception ex)
	{
		PdfField existingField = this[fieldName];

		if (existingField is not null)
		{
			PdfFieldType existingFieldType = existingField.FieldType;

			if (existingFieldType != fieldType)
			{
				ex = new InvalidOperationException(MessageFormatter.FormatDetail(existingFieldType, fieldName, fieldType));
				return true;
			}
		}
		else
		{
			ex = ValidateUnique(this.Root, fieldName);
			return ex != null;
		}

		ex = null;
		return false;
	}

	/// <summary>
	/// The name is matched one dotted part at a time. Each part before the last must be a plain
	/// node and not a terminal field. For example, "a.b" fails if "a" is a field, and also fails if
	/// "a" holds a "b". An exception is returned rather than thrown.
	/// </summary>
	private static Exception ValidateUnique(FormFieldCollection formFieldDictionary, string name)
	{
		int dotIndex = name.IndexOf('.');

		string identifier = dotIndex < 0 ? name : name.Substring(0, dotIndex);

		IOperationState existing = formFieldDictionary[identifier];

		if (existing != null)
		{
			if (dotIndex >= 0)
			{
				if (existing is not PdfFormField node
					|| PdfField.FindFieldType(node.GetDictionary()) is not null)
					return new InvalidOperationException(); // Exists, but node must exist and cannot be a field.

				return ValidateUnique(node.GetKids(), name.Substring(dotIndex + 1));

			}
			else
			{
				return new InvalidOperationException(); // Must be unique.
			}
		}

		return null;
	}

	/// <summary>
	/// This splits at the last dot and creates any missing parent nodes, so "a.b.c" yields "c"
	/// under the kids of "a.b"; a name without a dot goes to the root.
	/// </summary>
	private FormFieldCollection GetParentNode(string name, out string partialName)
	{
		partialName = this.GetLocalName(name, out string parentName);

		if (parentName is null)
			return this.Root;

		return FormFieldExtensions.GetOrCreateField(this.Root, parentName).GetKids();
	}

	private string GetLocalName(string name, out string parentName)
	{
		int index = name.LastIndexOf('.');

		if (index >= 0)
		{
			parentName = name.Substring(0, index);
			return name.Substring(index + 1);
		}
		else
		{
			parentName = null;
			return name;
		}
	}

	/// <summary>
	/// Provides an enumerator to iterate through the PdfFieldCollection.
	/// </summary>
	public struct Enumerator : IEnumerator<PdfField>
	{
		private readonly PdfFieldCollection owner;
		private readonly Stack<IOperationState> pending;
		private PdfField current;

		internal Enumerator(PdfFieldCollection formFields)
		{
			this.owner = formFields;
			this.pending = new Stack<IOperationState>();
			this.current = null;
			this.AddNodes(this.owner.GetInteractiveForm().GetFieldTree());
		}

		/// <summary>
		/// Returns widget from the PdfFieldCollection.
		/// </summary>
		public PdfField Current => this.current;

		/// <summary>
		/// Advances the enumerator to the next element of the PdfFormFields.
		/// </summary>
		/// <returns>True if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.</returns>
		public bool MoveNext()
		{
			// Only widgets are returned; any other node is expanded in place, so a field with no
			// widgets is never yielded and every index in this collection counts widgets, not
			// field names.
			while (this.pending.Count > 0)
			{
				IOperationState node = this.pending.Pop();

				if (node.IsWidget())
				{
					this.current = (PdfField)node;

					return true;
				}
				else
				{
					this.AddNodes(((PdfFormField)node).GetKids());
				}
			}

			this.current = default;
			return false;
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Null kid lists and null entries are skipped, so a damaged tree with holes yields fewer
		/// fields instead of throwing.
		/// </summary>
		private void AddNodes(FormFieldCollection kids)
		{
			if (kids is not null)
			{
				// Kids are pushed last-to-first so the stack pops them in document order, giving a
				// depth-first, pre-order walk where a node's kids come before its later siblings.
				for (int i = kids.Count - 1; i >= 0; i--)
				{
					var node = kids[i];

					if (node is not null)
						this.pending.Push(node);
				}
			}
		}

		#region IEnumerator

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current => this.current;

		/// <summary>
		/// Reset rebuilds the stack from the current tree, so it reflects any changes made since
		/// the enumerator was created.
		/// </summary>
		void IEnumerator.Reset()
		{
			this.current = null;
			this.pending.Clear();

			this.AddNodes(this.owner.GetInteractiveForm().GetFieldTree());
		}

		#endregion
	}
}
