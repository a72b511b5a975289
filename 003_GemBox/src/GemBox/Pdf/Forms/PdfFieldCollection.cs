using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	using Enumerator = PdfFieldCollection.Enumerator;

	[ComVisible(false)]
	internal sealed class PdfFieldCollection : PdfCollection<PdfField>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string NewRadioButtonName { get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfInteractiveForm Form { get; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfFieldObjectCollection FieldObjects => Form.FieldObjects;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfDocument Document => Form.Document;

		internal PdfFieldCollection(PdfInteractiveForm form) : base(null)
		{
			Form = form;
		}

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override PdfBasicCollection Source => throw new NotSupportedException();

		/// <summary>
		/// Returns the first terminal field whose fully qualified name matches, or null when none
		/// does. Several widgets can share one name, and later ones are reached through
		/// GetAllFields.
		/// </summary>
		public PdfField this[string fieldName]
		{
			get
			{
				foreach (var field in this)
					if (field.Name == fieldName)
						return field;

				return null;
			}
		}

		#endregion

		#region Methods

		#region PdfCollection<PdfField>

		/// <summary>
		/// Makes sure every widget on every page has its root field listed in the AcroForm Fields
		/// array, and sets a missing annotation page back-reference on the way. The array is
		/// created lazily, so a document without widgets does not gain an AcroForm entry.
		/// </summary>
		public void Refresh()
		{
			PdfArray acroFormFieldsList = null;

			foreach (var page in Document.Pages)
				foreach (var annotation in page.Annotations)
					if (annotation != null)
					{
						if (annotation.Page == null)
							annotation.Page = page;

						if (annotation.AnnotationType == PdfAnnotationType.Widget)
						{
							var field = (PdfField)annotation;
							var fieldRootDictIndirectObject = field.GetRoot().Dictionary.Indirect;

							// fieldRootDictIndirectObject will be null only for currently added new annotation
							// that is added to page with annotations collection Add method.
							// In that case wait until the initialization is complete.
							if (fieldRootDictIndirectObject != null)
							{
								if (acroFormFieldsList == null)
									acroFormFieldsList = GetOrCreateAcroFormFields();

								// Activate field object because without it some old files cannot be read by Adobe PDF Reader.
								if (!acroFormFieldsList.Contains(fieldRootDictIndirectObject))
									acroFormFieldsList.Add(fieldRootDictIndirectObject);
							}
						}
					}

			// No widget was found, so only a malformed existing AcroForm entry is repaired and no
			// new one is created.
			if (acroFormFieldsList == null)
				FixAcroFormEntryIfNeeded();
		}

		/// <summary>
		/// Returns the AcroForm Fields array, creating the AcroForm dictionary or the Fields array
		/// when it is missing or of the wrong type. Any malformed value is replaced, not kept.
		/// </summary>
		private PdfArray GetOrCreateAcroFormFields()
		{
			PdfArray acroFormFieldsProposalList;
			var documentDict = Document.CatalogDictionary;
			PdfBasicObject acroFormDict;

			if (documentDict.TryGetValue(PdfDocument.AcroFormEntryInfo.Key, out acroFormDict))
			{
				acroFormDict = acroFormDict.Direct;
				if (acroFormDict.ObjectType == PdfBasicObjectType.Dictionary)
				{
					var dict = (PdfDictionary)acroFormDict;
					PdfBasicObject acroFormFieldsValue;
					if (dict.TryGetValue(PdfInteractiveForm.FieldsEntryInfo.Key, out acroFormFieldsValue))
					{
						acroFormFieldsValue = acroFormFieldsValue.Direct;
						if (acroFormFieldsValue.ObjectType == PdfBasicObjectType.Array)
							acroFormFieldsProposalList = (PdfArray)acroFormFieldsValue;
						else
							dict[PdfInteractiveForm.FieldsEntryInfo.Key] = acroFormFieldsProposalList = PdfArray.Create();
					}
					else
						dict.Add(PdfInteractiveForm.FieldsEntryInfo.Key, acroFormFieldsProposalList = PdfArray.Create());
				}
				else
				{
					var newDict = PdfDictionary.Create(1);
					newDict.Add(PdfInteractiveForm.FieldsEntryInfo.Key, acroFormFieldsProposalList = PdfArray.Create());
					documentDict[PdfDocument.AcroFormEntryInfo.Key] = newDict;
				}
			}
			else
			{
				var newDict = PdfDictionary.Create(1);
				newDict.Add(PdfInteractiveForm.FieldsEntryInfo.Key, acroFormFieldsProposalList = PdfArray.Create());
				documentDict.Add(PdfDocument.AcroFormEntryInfo.Key, newDict);
			}

			return acroFormFieldsProposalList;
		}

		/// <summary>
		/// Unlike GetOrCreateAcroFormFields, this never adds an AcroForm entry. A non-dictionary
		/// AcroForm is removed, and a missing or non-array Fields entry becomes an empty array.
		/// </summary>
		private void FixAcroFormEntryIfNeeded()
		{
			var documentDict = Document.CatalogDictionary;
			PdfBasicObject acroFormDict;
			if (documentDict.TryGetValue(PdfDocument.AcroFormEntryInfo.Key, out acroFormDict))
			{
				acroFormDict = acroFormDict.Direct;
				if (acroFormDict.ObjectType == PdfBasicObjectType.Dictionary)
				{
					var dict = (PdfDictionary)acroFormDict;
					PdfBasicObject acroFormFieldsValue;
					if (dict.TryGetValue(PdfInteractiveForm.FieldsEntryInfo.Key, out acroFormFieldsValue))
					{
						acroFormFieldsValue = acroFormFieldsValue.Direct;
						if (acroFormFieldsValue.ObjectType != PdfBasicObjectType.Array)
							dict[PdfInteractiveForm.FieldsEntryInfo.Key] = PdfArray.Create();
					}
					else
						dict.Add(PdfInteractiveForm.FieldsEntryInfo.Key, PdfArray.Create());
				}
				else
					documentDict.Remove(PdfDocument.AcroFormEntryInfo.Key);
			}
		}

		#endregion

		#region AddSignature

		public PdfSignatureField AddSignature()
		{
			// Places a zero-size signature on the first page, so the document needs at least one
			// page.
			return AddSignature(Document.Pages[0], 0, 0, 0, 0);
		}

		public PdfSignatureField AddSignature(PdfPage page, double left, double bottom, double width, double height)
		{
			return AddSignature(FieldObjects.GetNextUniquePartialName("Signature"), page, left, bottom, width, height);
		}

		internal PdfSignatureField AddSignature(string fieldName, PdfPage page, double left, double bottom, double width, double height)
		{
			ValidateNewFieldName(fieldName, PdfFieldType.Signature);

			var field = PdfSignatureField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));

			// The widget is added to the page before AddField so the field is attached to a page
			// when it joins the field tree.
			page.Annotations.Add(field);
			AddField(field, fieldName);

			// Appearance values are set between BeginInit and EndInit so they are applied together
			// after the field is in the tree.
			var appearance = field.Appearance;
			appearance.BeginInit();
			appearance.FontSize = 10;
			appearance.EndInit();

			return field;
		}

		#endregion

		#region AddButton

		public PdfButtonField AddButton(PdfPage page, double left, double bottom, double width, double height)
		{
			return AddButton(FieldObjects.GetNextUniquePartialName("Button"), page, left, bottom, width, height);
		}

		internal PdfButtonField AddButton(string fieldName, PdfPage page, double left, double bottom, double width, double height)
		{
			ValidateNewFieldName(fieldName, PdfFieldType.Button);

			var field = PdfButtonField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));

			page.Annotations.Add(field);
			AddField(field, fieldName);

			var appearance = field.Appearance;
			appearance.BeginInit();
			appearance.Font = new PdfFont(12, PdfFonts.GetStandardFontFace("Helvetica-Bold"));
			appearance.BackgroundColor = PdfColor.FromGray(0.75);
			appearance.EndInit();

			return field;
		}

		#endregion

		#region AddCheckBox

		public PdfCheckBoxField AddCheckBox(PdfPage page, double left, double bottom, double width, double height)
		{
			return AddCheckBox(FieldObjects.GetNextUniquePartialName("Check Box"), page, left, bottom, width, height);
		}

		internal PdfCheckBoxField AddCheckBox(string fieldName, PdfPage page, double left, double bottom, double width, double height)
		{
			ValidateNewFieldName(fieldName, PdfFieldType.CheckBox);

			var field = PdfCheckBoxField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));

			page.Annotations.Add(field);
			AddField(field, fieldName);

			var appearance = field.Appearance;
			appearance.BeginInit();
			appearance.BorderColor = PdfColors.Black;
			appearance.BackgroundColor = PdfColors.White;
			appearance.EndInit();

			// The new box starts unchecked, with YesState as the value it exports when checked.
			field.Appearance.State = PdfToggleButtonAppearance.DefaultOffState;
			field.AppearanceExportValue = PdfCheckBoxField.YesState;

			return field;
		}

		#endregion

		#region AddRadioButton

		public PdfRadioButtonField AddRadioButton(PdfPage page, double left, double bottom, double width, double height)
		{
			// Every call without a name reuses the same cached group name, so successive radio
			// buttons join one group until NewRadioButtonName is reset.
			return AddRadioButton(NewRadioButtonName ?? (NewRadioButtonName = FieldObjects.GetNextUniquePartialName("Group")), page, left, bottom, width, height);
		}

		internal PdfRadioButtonField AddRadioButton(string fieldName, PdfPage page, double left, double bottom, double width, double height)
		{
			ValidateNewFieldName(fieldName, PdfFieldType.RadioButton);

			var field = PdfRadioButtonField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));

			page.Annotations.Add(field);

			// The choice has to be worked out while the new button is not yet in the field tree,
			// or it would be counted among the existing group members.
			var choice = GetNextUniqueChoiceValue(fieldName); // Required to be before AddField.

			AddField(field, fieldName);

			var appearance = field.Appearance;
			appearance.BeginInit();
			appearance.BorderColor = PdfColors.Black;
			appearance.BorderStyle = PdfBorderStyle.Inset;
			appearance.BackgroundColor = PdfColors.White;
			appearance.EndInit();

			field.Appearance.State = PdfToggleButtonAppearance.DefaultOffState;
			// Each button in a group gets a distinct export value: the first is Choice1, the next
			// Choice2, and so on.
			field.AppearanceExportValue = PdfName.Create(choice);

			return field;
		}

		#endregion

		#region AddText

		public PdfTextField AddText(PdfPage page, double left, double bottom, double width, double height)
		{
			return AddText(FieldObjects.GetNextUniquePartialName("Text"), page, left, bottom, width, height);
		}

		internal PdfTextField AddText(string fieldName, PdfPage page, double left, double bottom, double width, double height)
		{
			ValidateNewFieldName(fieldName, PdfFieldType.Text);

			var field = PdfTextField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));

			page.Annotations.Add(field);
			AddField(field, fieldName);

			var appearance = field.Appearance;
			appearance.BeginInit();
			appearance.FontSize = 12;
			appearance.EndInit();

			return field;
		}

		#endregion

		#region AddListBox

		public PdfListBoxField AddListBox(PdfPage page, double left, double bottom, double width, double height)
		{
			return AddListBox(FieldObjects.GetNextUniquePartialName("List Box"), page, left, bottom, width, height);
		}

		internal PdfListBoxField AddListBox(string fieldName, PdfPage page, double left, double bottom, double width, double height)
		{
			ValidateNewFieldName(fieldName, PdfFieldType.ListBox);

			var field = PdfListBoxField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));

			page.Annotations.Add(field);
			AddField(field, fieldName);

			var appearance = field.Appearance;
			appearance.BeginInit();
			appearance.FontSize = 12;
			appearance.EndInit();

			return field;
		}

		#endregion

		#region AddDropdown

		public PdfDropdownField AddDropdown(PdfPage page, double left, double bottom, double width, double height)
		{
			return AddDropdown(FieldObjects.GetNextUniquePartialName("Dropdown"), page, left, bottom, width, height);
		}

		internal PdfDropdownField AddDropdown(string fieldName, PdfPage page, double left, double bottom, double width, double height)
		{
			ValidateNewFieldName(fieldName, PdfFieldType.Dropdown);

			var field = PdfDropdownField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));

			page.Annotations.Add(field);
			AddField(field, fieldName);

			var appearance = field.Appearance;
			appearance.BeginInit();
			appearance.FontSize = 12;
			appearance.EndInit();

			return field;
		}

		#endregion

		#region Enumerator

		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		#endregion

		#endregion

		#region PdfCollection

		/// <summary>
		/// Counts terminal fields by walking the whole tree, so calling it inside a loop makes the
		/// loop quadratic.
		/// </summary>
		private protected override int ItemCount
		{
			get
			{
				var enumerator = new Enumerator(this);

				int itemCount = 0;
				while (enumerator.MoveNext())
					itemCount++;

				return itemCount;
			}
		}

		private protected override PdfBasicObject ConvertBackItem(PdfField item)
		{
			throw new NotSupportedException();
		}

		private protected override PdfField ConvertItem(PdfBasicObject value)
		{
			throw new NotSupportedException();
		}

		private protected override PdfField GetItem(int index)
		{
			if (index < 0 || index >= ItemCount)
				throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, ItemCount - 1));

			var enumerator = new Enumerator(this);
			int curIndex = 0;
			while (enumerator.MoveNext())
				if (curIndex++ == index)
					return enumerator.Current;

			return null;
		}

		private protected override void SetItem(int index, PdfField item)
		{
			throw new NotSupportedException();
		}

		private protected override void InsertItem(int index, PdfField item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The widget is taken off its page first, then the field is removed from the tree and any
		/// group left with only one child is folded back.
		/// </summary>
		private protected override void RemoveItem(int index)
		{
			if (index < 0 || index >= ItemCount)
				throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, ItemCount - 1));

			var item = GetItem(index);

			DetachItem(item);
			RemoveField(item);
		}

		/// <summary>
		/// Only page widgets and the top-level field objects are cleared. The AcroForm Fields array
		/// is left as it is.
		/// </summary>
		private protected override void ClearItems()
		{
			foreach (var it in this)
				DetachItem(it);

			Form.FieldObjects.Clear();

			// Reset signature flags, because there are no more fields.
			Form.SignatureFlags = PdfSignatureFlags.None;
		}

		private protected override int IndexOfItem(PdfField item)
		{
			var enumerator = new Enumerator(this);
			int curIndex = 0;
			while (enumerator.MoveNext())
			{
				if (enumerator.Current == item)
					return curIndex;

				curIndex++;
			}

			return -1;
		}

		private protected override IEnumerator<PdfField> GetItemsEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		private void AttachItem(PdfField item)
		{
		}

		private void DetachItem(PdfField item)
		{
			item.Page?.Annotations.Remove(item);
		}

		/// <summary>
		/// Puts the field into the tree under a fully qualified name. A duplicate name makes the
		/// two fields siblings under a shared group, so both keep the same full name.
		/// </summary>
		internal void AddField(PdfField item, string fieldName)
		{
			var existingField = this[fieldName];

			// If there is an existing terminal field field with same fully qualified name but not the same partial name,
			// transform that field to a non-terminal field field, and make it the parent of the existing and the new field.
			if (existingField != null)
			{
				if (!string.IsNullOrEmpty(existingField.PartialName))
				{
					// The existing terminal field becomes the only child of a new group placed in
					// its slot. The group then holds the partial name, so the full name stays the
					// same.
					var fieldCollection = (PdfFieldObjectCollection)existingField.ParentCollection;
					var fieldIndex = fieldCollection.IndexOf(existingField);

					var field = PdfFieldGroup.Create();
					fieldCollection[fieldIndex] = field;
					field.FieldObjects.Add(existingField);

					// Assign the existing field partial name to that new non-terminal field,
					// only because link position API for PdfInteractiveForm relies on it.
					field.PartialName = existingField.PartialName;

					// Remove field PartialName to free up space.
					existingField.PartialName = null;

					// Inheritable values move up to the new group so that both siblings share
					// them.
					existingField.MoveInheritableValues();
				}

				// Need to clear before calling ParentCollection.Add, because inheritable values can be overwritten.
				item.PartialName = null;
				// The value is compared before the inheritable values are cleared, because
				// clearing changes what item.Value returns.
				bool sameFormFieldValue = object.Equals(item.Value, existingField.Value);
				item.ClearInheritableValues();
				existingField.ParentCollection.Add(item);

				// If there will be a little of a change try to optimize and avoid appearance refresh.
				// Because of that the appearance refresh after new field creation is done even when
				// field has the Value set.
				if (!sameFormFieldValue)
					item.Appearance.Refresh();
			}
			else
			{
				string itemsPartialName;
				var fieldCollection = GetOrCreateFieldParentCollection(fieldName, out itemsPartialName);

				item.PartialName = itemsPartialName;
				fieldCollection.Add(item);

				// A radio button whose own choice does not match the group value is cleared, so
				// only one button in the group shows as selected.
				if (item is PdfRadioButtonField radioButtonField && radioButtonField.Choice != radioButtonField.Value)
					item.Value = null;
			}

			// Adding of signature through Form.Fields.Add(PdfSignatureField field) does not set SignaturesExist flag,
			// so it needs to be set on each signature that is added, except when this method is called from removing.
			if (item.FieldType == PdfFieldType.Signature)
				Form.SignatureFlags |= PdfSignatureFlags.SignaturesExist;
		}

		/// <summary>
		/// Removes the field from the tree. If exactly one sibling with that name is left, the
		/// group that AddField created is folded back into a plain terminal field. If none is left,
		/// empty ancestor groups are pruned.
		/// </summary>
		internal void RemoveField(PdfField item)
		{
			var fieldName = item.Name;

			// When non-terminal field is added using Form.Fields.Add(field, fieldName) method
			// then that field also needs to be removed from Form.FieldObjects collection,
			// because that collection is not related to its page annotations collection in any manner.
			// Because of this, also remove/fix all non-terminal field objects that have only one field object left in them.

			var fieldGroup = item.Parent;
			item.ParentCollection.Remove(item);

			var remainingField = this[fieldName];
			if (remainingField != null)
			{
				// If there is only one left terminal field field with same PartialName which is not parent of any field,
				// then transform it back to terminal field. In other words:
				// If transformation to non-terminal was done during adding then transform it back when removed.
				if (remainingField.Parent != null && remainingField.ParentCollection.Count == 1)
				{
					var partialField = remainingField.Parent;
					var partialFieldCollection = partialField.ParentCollection;

					// Remove and add in reversed order for link position API to work properly.
					remainingField.ParentCollection.Remove(remainingField);
					partialFieldCollection.Remove(partialField);
					partialFieldCollection.Add(remainingField);

					// Since partial field has only one field,
					// assign that partial fields name to its single field and remove partial field name.
					remainingField.PartialName = partialField.PartialName;
					partialField.PartialName = null;
				}
			}
			else
			{
				// Remove/clear all group fields left empty with no fields.
				while (fieldGroup != null && fieldGroup.ParentCollection != null && fieldGroup.FieldObjects.Count == 0)
				{
					var parentFieldGroup = fieldGroup.Parent;
					fieldGroup.ParentCollection.Remove(fieldGroup);
					fieldGroup = parentFieldGroup;
				}
			}

			if (item.FieldType == PdfFieldType.Signature)
				Form.InvalidateSignatureFlags();
		}

		#region Field name validation

		/// <summary>
		/// Throws when the name belongs to a field of another type, or when it clashes with a path
		/// in the tree. Reusing a name of the same type is allowed and produces sibling widgets.
		/// </summary>
		internal void ValidateNewFieldName(string fieldName, PdfFieldType fieldType)
		{
			if (IsNewFieldNameInvalid(fieldName, fieldType, out var error))
				throw error;
		}

		internal bool IsNewFieldNameInvalid(string fieldName, PdfFieldType fieldType, out Exception error)
		{
			var existingField = this[fieldName];
			if (existingField != null)
			{
				// Allow adding if existing fields are same type.
				if (existingField.FieldType != fieldType)
				{
					error = new InvalidOperationException(Messages.InvalidFieldTypeOfNewFieldWithExistingName(existingField.FieldType, fieldName, fieldType));
					return true;
				}
			}
			else
			{
				error = ValidateNewFieldPartialNames(FieldObjects, fieldName);
				return error != null;
			}

			error = null;
			return false;
		}

		/// <summary>
		/// Walks the dotted name one segment at a time. For "a.b.c", segment "a" may only match a
		/// plain group, and that group's children are then checked against "b.c". A final segment
		/// that is already taken fails, and so does any middle segment that is not a plain group.
		/// </summary>
		private static Exception ValidateNewFieldPartialNames(PdfFieldObjectCollection fieldObjects, string fieldName)
		{
			// Add() method should fail if the fully qualified name of that field is the same
			// as the fully qualified name of an existing field.
			// NOTE: Node within field name cannot be both non-terminal and terminal,
			// because field name qualification based on partial names disallows
			// any path that has a terminal field in its middle, where non-terminal field should be.
			var nameIndex = fieldName.IndexOf('.');
			var partialName = nameIndex >= 0 ? fieldName.Substring(0, nameIndex) : fieldName;

			var field = fieldObjects[partialName];
			if (field != null)
			{
				// Fail if a part in the middle of the field name path is not a plain field group.
				if (nameIndex >= 0)
				{
					// A group that carries a field type entry cannot sit in the middle of a path.
					if (!(field is PdfFieldGroup fieldGroup) || PdfField.GetFieldObjectTypeEntry(fieldGroup.Dictionary) != null)
						return new InvalidOperationException();

					// Check the rest of the field name path.
					return ValidateNewFieldPartialNames(fieldGroup.FieldObjects, fieldName.Substring(nameIndex + 1));
				}

				return new InvalidOperationException();
			}

			return null;
		}

		#endregion

		#region Helpers

		// NOTE: Adding of signature through this method does not set SignaturesExist flag,
		// so it needs to be set on each signature field.
		private PdfFieldObjectCollection GetOrCreateFieldParentCollection(string fieldName, out string fieldPartialName)
		{
			// Resolve new field partial name and needed field group that it belongs to.
			// There is no restriction on creating non-terminal fields explicitly and assigning field objects to them.

			var fieldPartialNameIndex = fieldName.LastIndexOf('.');
			fieldPartialName = fieldPartialNameIndex >= 0 ? fieldName.Substring(fieldPartialNameIndex + 1) : fieldName;
			var fieldGroupName = fieldPartialNameIndex >= 0 ? fieldName.Substring(0, fieldPartialNameIndex) : null;
			var fieldObjectCollection = fieldGroupName != null ? FieldObjects.GetOrCreateFieldGroup(fieldGroupName).FieldObjects : FieldObjects;

			return fieldObjectCollection;
		}

		private static string GetFieldPartialName(string fieldName, out string fieldGroupName)
		{
			int fieldPartialNameIndex = fieldName.LastIndexOf('.');
			if (fieldPartialNameIndex >= 0)
			{
				fieldGroupName = fieldName.Substring(0, fieldPartialNameIndex);
				return fieldName.Substring(fieldPartialNameIndex + 1);
			}

			fieldGroupName = null;
			return fieldName;
		}
		#endregion

		#region GetAllFields

		internal IEnumerable<PdfField> GetAllFields(string fieldName)
		{
			using (var enumerator = GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					var field = enumerator.Current;

					if (string.Equals(field.Name, fieldName))
						yield return field;
				}
			}
		}

		internal IEnumerable<TField> GetAllFields<TField>(string fieldName) where TField : PdfField
		{
			using (var enumerator = GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					var field = enumerator.Current;

					if (string.Equals(field.Name, fieldName))
						yield return (TField)field;
				}
			}
		}

		/// <summary>
		/// Returns the lowest ChoiceN, counting from 1, that no radio button with this name uses
		/// yet. Gaps left by removed buttons are filled first.
		/// </summary>
		private string GetNextUniqueChoiceValue(string fieldName)
		{
			var radioButtons = new List<PdfRadioButtonField>(this.GetAllFields<PdfRadioButtonField>(fieldName));

			// Default choice names start from value 1.
			int nextChoiceNumber = 1;
			var choice = "Choice" + nextChoiceNumber;

			while (radioButtons.Any(f => f.Choice == choice))
				choice = "Choice" + (++nextChoiceNumber);

			return choice;
		}
		#endregion

		/// <summary>
		/// A depth-first walk that uses an explicit stack. Children are pushed in reverse so they
		/// pop in document order, and only terminal objects are yielded. Changing the tree during a
		/// walk is not guarded against.
		/// </summary>
		public struct Enumerator : IEnumerator<PdfField>
		{
			#region Fields

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfFieldCollection collection;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly Stack<IPdfFieldObject> fieldObjectStack;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PdfField current;

			#endregion

			internal Enumerator(PdfFieldCollection collection)
			{
				this.collection = collection;
				fieldObjectStack = new Stack<IPdfFieldObject>();
				current = null;
				// The enumerator is ready as soon as it is built, so a default-constructed
				// instance has no stack and cannot be used.
				FillStack(this.collection.Form.FieldObjects);
			}

			#region Properties

			public PdfField Current => current;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object System.Collections.IEnumerator.Current => current;

			#endregion

			#region Methods

			public bool MoveNext()
			{
				while (fieldObjectStack.Count > 0)
				{
					var fieldObject = fieldObjectStack.Pop();

					if (fieldObject.IsTerminal)
					{
						current = (PdfField)fieldObject;
						return true;
					}
					else
						FillStack(((PdfFieldGroup)fieldObject).FieldObjects);
				}

				current = null;
				return false;
			}

			public void Dispose()
			{
			}

			void System.Collections.IEnumerator.Reset()
			{
				current = null;
				fieldObjectStack.Clear();
				FillStack(collection.Form.FieldObjects);
			}

			private void FillStack(PdfFieldObjectCollection fieldObjects)
			{
				if (fieldObjects != null)
					for (int i = fieldObjects.Count - 1; i >= 0; i--)
						fieldObjectStack.Push(fieldObjects[i]);
			}

			#endregion
		}
	}
}
