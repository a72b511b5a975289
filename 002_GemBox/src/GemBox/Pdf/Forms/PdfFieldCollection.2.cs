using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents collection of <see cref="PdfField">fields</see>.
	/// </summary>
	[ComVisible(false)]
	public sealed partial class PdfFieldCollection : PdfCollection<PdfField>
	{
		internal PdfFieldCollection(PdfInteractiveForm formProperties) : base(null)
		{
			this.formProperties = formProperties;
		}

		internal PdfInteractiveForm Unsafe_GetFormProperties()
		{
			return this.formProperties;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override PdfBasicCollection Source
		{
			get { throw new NotSupportedException(); }
		}

		private FieldNodeCollection Unsafe_GetFormFields()
		{
			return this.Unsafe_GetFormProperties().Unsafe_GetFormFields();
		}

		private PdfDocument Unsafe_GetDocument()
		{
			return this.Unsafe_GetFormProperties().Unsafe_GetDocument();
		}

		/// <summary>
		/// Gets or sets the name of a new <see cref="PdfRadioButtonField">radio button field</see>.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string NewRadioButtonName
		{
			get { return this.newRadioButtonName; }
			set { this.newRadioButtonName = value; }
		}

		/// <summary>
		/// Gets the <see cref="PdfField"/> with the specified name.
		/// If such a field does not exist, returns <b>null</b>.
		/// </summary>
		/// <param name="fieldName">The name of the field to get.</param>
		/// <returns>The <see cref="PdfField"/> with the specified name.</returns>
		public PdfField this[string fieldName]
		{
			get
			{
				foreach (PdfField field in this)
				{
					if (field.Name == fieldName)
						return field;
				}

				return null;
			}
		}

		/// <summary>
		/// Refreshes collection. This includes adding all fields from <see cref="PdfDocument.Pages"/> collection
		/// to this collection and removing all deleted fields.
		/// </summary>
		public void Refresh()
		{
			// Stays null until the first widget with an indirect field object is found. A null
			// value after the page loop means no page carries such a widget, and the branch below
			// clears the root field list instead of pruning it.
			PdfArray fieldsWithWidgets = null;

			// Search for fields directly added to the pages.
			// We must do this since fields can exist in the page's annotations, but not be added to the collection.
			foreach (PdfPage page in this.Unsafe_GetDocument().Pages)
			{
				foreach (PdfAnnotation annotation in page.Annotations)
				{
					if (annotation == null)
						continue;

					// Annotations read from a page may not know their page yet. This assigns it so
					// later removal through field.Page can find the right annotation list.
					if (annotation.Page == null)
						annotation.Page = page;

					if (annotation.AnnotationType != PdfAnnotationType.Widget)
						continue;

					// Only widgets whose field is stored as an indirect object can be referenced
					// from the root field array. Direct-only fields are skipped.
					PdfIndirectObject fieldIndirect = ((PdfField)annotation).Unsafe_GetFieldInfo().Unsafe_GetInstance().Indirect;
					if (fieldIndirect == null)
						continue;

					// The root array is fetched lazily, so a document with no qualifying widgets
					// does not get an AcroForm entry created for it by this method.
					if (fieldsWithWidgets == null)
						fieldsWithWidgets = this.Unsafe_GetFieldsWithWidgets();

					// The Contains check prevents duplicate references when the same field is
					// reached from several widgets or pages.
					if (!fieldsWithWidgets.Contains(fieldIndirect))
						fieldsWithWidgets.Add(fieldIndirect);
				}
			}

			// Removing deleted fields.
			if (fieldsWithWidgets == null)
			{
				this.Unsafe_ClearFieldsWithWidgets();
			}
			else
			{
				// Walks the root field array and drops each direct field dictionary whose partial
				// name is also carried by an indirect-object entry in the same array. Only direct
				// dictionaries are ever removed, so indirect entries always survive.
				for (var index = 0; index < fieldsWithWidgets.Count; index++)
				{
					PdfBasicObject field = fieldsWithWidgets[index];
					if (field.ObjectType == PdfBasicObjectType.Dictionary)
					{
						string fieldName = FieldNodeCollection.GetPartialName((PdfDictionary)field).GetText();

						// Ignore the field if the IndirectObject version of it exists.
						bool removeField = false;
						// Scanning is quadratic in the number of root entries, since every direct
						// dictionary compares its name against every entry in the array.
						foreach (PdfBasicObject possibleField in fieldsWithWidgets)
						{
							if (possibleField.ObjectType == PdfBasicObjectType.IndirectObject)
							{
								PdfDictionary fieldDictionary = ((PdfIndirectObject)possibleField).Value as PdfDictionary;
								if (fieldDictionary != null && FieldNodeCollection.GetPartialName(fieldDictionary).GetText() == fieldName)
								{
									removeField = true;
									break;
								}
							}
						}

						if (removeField)
						{
							// Stepping the index back after RemoveAt keeps the element that slid
							// into this slot from being skipped. For example, removing item 2 of 5
							// moves old item 3 to index 2, which is examined next.
							fieldsWithWidgets.RemoveAt(index);
							index -= 1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the root Fields array of the catalog's AcroForm entry and creates or repairs
		/// whatever is missing along the way. It never returns null, and a Fields value that is not
		/// an array is replaced with a new empty array.
		/// </summary>
		private PdfArray Unsafe_GetFieldsWithWidgets()
		{
			PdfArray fieldsWithWidgets;
			PdfDictionary documentCatalog = this.Unsafe_GetDocument().Unsafe_GetCatalog();

			PdfBasicObject acroForm;
			if (documentCatalog.TryGetValue(PdfDocument.AcroFormKey.ToPdfName(), out acroForm))
			{
				acroForm = acroForm.IndirectToDirect();
				// An AcroForm stored as a stream is replaced in the catalog by a direct copy of
				// its dictionary without the stream-specific keys, so the rest of the method only
				// deals with a dictionary.
				if (acroForm.ObjectType == PdfBasicObjectType.Stream)
					documentCatalog[PdfDocument.AcroFormKey.ToPdfName()] = acroForm = ((PdfStream)acroForm).Dictionary.ToDirect((PdfIndirectObject x) => x, (PdfName name) => !PdfStream.GetStreamKeys().Any(key => key.ToPdfName().Equals(name)));

				if (acroForm.ObjectType == PdfBasicObjectType.Dictionary)
				{
					PdfDictionary acroFormedDictionary = (PdfDictionary)acroForm;

					PdfBasicObject fieldsArray;
					if (acroFormedDictionary.TryGetValue(PdfInteractiveForm.FieldsKey.ToPdfName(), out fieldsArray))
					{
						fieldsArray = fieldsArray.IndirectToDirect();
						if (fieldsArray.ObjectType == PdfBasicObjectType.Array)
							fieldsWithWidgets = (PdfArray)fieldsArray;
						else
							acroFormedDictionary[PdfInteractiveForm.FieldsKey.ToPdfName()] = fieldsWithWidgets = PdfArray.Create();
					}
					else
					{
						acroFormedDictionary.Add(PdfInteractiveForm.FieldsKey.ToPdfName(), fieldsWithWidgets = PdfArray.Create());
					}
				}
				else
				{
					// An AcroForm value that is neither a dictionary nor a stream is discarded and
					// replaced with a fresh dictionary holding only an empty Fields array.
					var fieldsDictionary = PdfDictionary.Create(1);
					fieldsDictionary.Add(PdfInteractiveForm.FieldsKey.ToPdfName(), fieldsWithWidgets = PdfArray.Create());

					documentCatalog[PdfDocument.AcroFormKey.ToPdfName()] = fieldsDictionary;
				}
			}
			else
			{
				var fields = PdfDictionary.Create(1);
				fields.Add(PdfInteractiveForm.FieldsKey.ToPdfName(), fieldsWithWidgets = PdfArray.Create());

				documentCatalog.Add(PdfDocument.AcroFormKey.ToPdfName(), fields);
			}

			return fieldsWithWidgets;
		}

		/// <summary>
		/// Applies the same normalisation as Unsafe_GetFieldsWithWidgets but never creates an
		/// AcroForm entry. An existing Fields array is left untouched, and an AcroForm that is not
		/// a dictionary is removed from the catalog.
		/// </summary>
		private void Unsafe_ClearFieldsWithWidgets()
		{
			PdfDictionary documentCatalog = this.Unsafe_GetDocument().Unsafe_GetCatalog();

			PdfBasicObject acroForm;
			if (documentCatalog.TryGetValue(PdfDocument.AcroFormKey.ToPdfName(), out acroForm))
			{
				acroForm = acroForm.IndirectToDirect();
				if (acroForm.ObjectType == PdfBasicObjectType.Stream)
					documentCatalog[PdfDocument.AcroFormKey.ToPdfName()] = acroForm = ((PdfStream)acroForm).Dictionary.ToDirect(
						(PdfIndirectObject x) => x, 
						(PdfName name) => !PdfStream.GetStreamKeys().Any(key => key.ToPdfName().Equals(name)));

				if (acroForm.ObjectType == PdfBasicObjectType.Dictionary)
				{
					PdfDictionary acroFormedDictionary = (PdfDictionary)acroForm;
					
					PdfBasicObject fieldsArray;
					if (acroFormedDictionary.TryGetValue(PdfInteractiveForm.FieldsKey.ToPdfName(), out fieldsArray))
					{
						fieldsArray = fieldsArray.IndirectToDirect();
						if (fieldsArray.ObjectType != PdfBasicObjectType.Array)
							acroFormedDictionary[PdfInteractiveForm.FieldsKey.ToPdfName()] = PdfArray.Create();
					}
					else
					{
						acroFormedDictionary.Add(PdfInteractiveForm.FieldsKey.ToPdfName(), PdfArray.Create());
					}
				}
				else
				{
					documentCatalog.Remove(PdfDocument.AcroFormKey.ToPdfName());
				}
			}
		}

		/// <summary>
		/// Adds a new <see cref="PdfSignatureField"/> with default name on the first <see cref="PdfDocument.Pages">page</see>.
		/// </summary>
		/// <returns>The added <see cref="PdfSignatureField"/>.</returns>
		public PdfSignatureField AddSignature()
		{
			// Pages[0] throws if the document has no pages. The widget gets a zero-size rectangle
			// at the origin.
			return this.AddSignature(this.Unsafe_GetDocument().Pages[0], 0.0, 0.0, 0.0, 0.0);
		}

		/// <summary>
		/// Adds a new <see cref="PdfSignatureField"/> with default name on the specified <i>page</i> at the specified location.
		/// </summary>
		/// <param name="page">The <see cref="PdfPage"/> to add a new field to.</param>
		/// <param name="left">The left <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="bottom">The bottom <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="width">The width of a new field annotation widget.</param>
		/// <param name="height">The height of a new field annotation widget.</param>
		/// <returns>The added <see cref="PdfSignatureField"/>.</returns>
		/// <exception cref="ArgumentNullException"><i>page</i> is <b>null</b>.</exception>
		public PdfSignatureField AddSignature(PdfPage page, double left, double bottom, double width, double height)
		{
			return this.Unsafe_AddSignature(FieldTree.GetNextFieldName(this.Unsafe_GetFormFields(), StringTable.Get(-491383984), null), page, left, bottom, width, height);
		}

		/// <summary>
		/// Every Unsafe_Add method follows the same order. The name is validated first, then the
		/// widget goes onto the page, then into the field tree, and only then is it initialised and
		/// styled. The page-null check comes after name validation, so a name conflict is reported
		/// before a null page.
		/// </summary>
		internal PdfSignatureField Unsafe_AddSignature(string fullName, PdfPage page, double left, double bottom, double width, double height)
		{
			this.Unsafe_ThrowIfNotSameFieldType(fullName, PdfFieldType.Signature);
			if (page == null)
				throw new ArgumentNullException("page");

			var field = PdfSignatureField.Unsafe_Create(
				PdfRectangle.FromLBWH(
					left,
					bottom,
					new PdfSize(width, height)));

			// The widget joins the page annotations before it enters the tree, so the field
			// already has its page when it is initialised.
			page.Annotations.Add(field);

			this.Unsafe_AddField(field, fullName);
			field.Unsafe_Initialize(null);

			PdfSignatureAppearance appearance = field.Appearance;
			// The appearance changes are grouped between BeginInit and EndInit so they are applied
			// together.
			appearance.BeginInit();
			appearance.FontSize = 10;
			appearance.EndInit();

			return field;
		}

		/// <summary>
		/// Adds a new <see cref="PdfButtonField"/> with default name on the specified <i>page</i> at the specified location.
		/// </summary>
		/// <param name="page">The <see cref="PdfPage"/> to add a new field to.</param>
		/// <param name="left">The left <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="bottom">The bottom <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="width">The width of a new field annotation widget.</param>
		/// <param name="height">The height of a new field annotation widget.</param>
		/// <returns>The added <see cref="PdfButtonField"/>.</returns>
		/// <exception cref="ArgumentNullException"><i>page</i> is <b>null</b>.</exception>
		public PdfButtonField AddButton(PdfPage page, double left, double bottom, double width, double height)
		{
			return this.Unsafe_AddButton(FieldTree.GetNextFieldName(this.Unsafe_GetFormFields(), StringTable.Get(-491733603), null), page, left, bottom, width, height);
		}

		internal PdfButtonField Unsafe_AddButton(string fullName, PdfPage page, double left, double bottom, double width, double height)
		{
			this.Unsafe_ThrowIfNotSameFieldType(fullName, PdfFieldType.Button);
			if (page == null)
				throw new ArgumentNullException("page");

			var field = PdfButtonField.Unsafe_Create(
				PdfRectangle.FromLBWH(
					left,
					bottom,
					new PdfSize(width, height)));

			page.Annotations.Add(field);

			this.Unsafe_AddField(field, fullName);
			field.Unsafe_Initialize(null);

			PdfButtonAppearance appearance = field.Appearance;
			appearance.BeginInit();
			appearance.Unsafe_SetFont(new PdfFont(12.0, PdfFonts.Unsafe_GetFontFamily(StringTable.Get(-491260110))));
			appearance.BackgroundColor = PdfColor.FromGray(0.75);
			appearance.EndInit();

			return field;
		}

		/// <summary>
		/// Adds a new <see cref="PdfCheckBoxField"/> with default name on the specified <i>page</i> at the specified location.
		/// </summary>
		/// <param name="page">The <see cref="PdfPage"/> to add a new field to.</param>
		/// <param name="left">The left <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="bottom">The bottom <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="width">The width of a new field annotation widget.</param>
		/// <param name="height">The height of a new field annotation widget.</param>
		/// <returns>The added <see cref="PdfCheckBoxField"/>.</returns>
		/// <exception cref="ArgumentNullException"><i>page</i> is <b>null</b>.</exception>
		public PdfCheckBoxField AddCheckBox(PdfPage page, double left, double bottom, double width, double height)
		{
			return this.Unsafe_AddCheckBox(FieldTree.GetNextFieldName(this.Unsafe_GetFormFields(), StringTable.Get(-491733618), null), page, left, bottom, width, height);
		}

		internal PdfCheckBoxField Unsafe_AddCheckBox(string fullName, PdfPage page, double left, double bottom, double width, double height)
		{
			this.Unsafe_ThrowIfNotSameFieldType(fullName, PdfFieldType.CheckBox);
			if (page == null)
				throw new ArgumentNullException("page");

			var field = PdfCheckBoxField.Unsafe_Create(
				PdfRectangle.FromLBWH(
					left,
					bottom,
					new PdfSize(width, height)));

			page.Annotations.Add(field);
			this.Unsafe_AddField(field, fullName);
			field.Unsafe_Initialize(null);

			PdfToggleButtonAppearance appearance = field.Appearance;
			appearance.BeginInit();
			appearance.BorderColor = PdfColors.Black;
			appearance.BackgroundColor = PdfColors.White;
			appearance.EndInit();

			// State is set after EndInit, so it works with the styled appearance.
			field.Appearance.State = PdfToggleButtonAppearance.DefaultState;
			field.Unsafe_SetExportValue(PdfCheckBoxField.DefaultExportValue);

			return field;
		}

		/// <summary>
		/// Adds a new <see cref="PdfRadioButtonField"/> with default name and no <see cref="PdfField.ExportValue">export value</see>
		/// on the specified <i>page</i> at the specified location.
		/// </summary>
		/// <param name="page">The <see cref="PdfPage"/> to add a new field to.</param>
		/// <param name="left">The left <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="bottom">The bottom <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="width">The width of a new field annotation widget.</param>
		/// <param name="height">The height of a new field annotation widget.</param>
		/// <returns>The added <see cref="PdfRadioButtonField"/>.</returns>
		/// <exception cref="ArgumentNullException"><i>page</i> is <b>null</b>.</exception>
		public PdfRadioButtonField AddRadioButton(PdfPage page, double left, double bottom, double width, double height)
		{
			// The first generated radio name is stored in NewRadioButtonName and reused
			// afterwards. Repeated calls therefore add buttons to one group until a caller sets
			// the property to another name or to null.
			return this.Unsafe_AddRadioButton(this.NewRadioButtonName ?? (this.NewRadioButtonName = FieldTree.GetNextFieldName(this.Unsafe_GetFormFields(), StringTable.Get(-491748546), null)), page, left, bottom, width, height);
		}

		internal PdfRadioButtonField Unsafe_AddRadioButton(string fullName, PdfPage page, double left, double bottom, double width, double height)
		{
			this.Unsafe_ThrowIfNotSameFieldType(fullName, PdfFieldType.RadioButton);
			if (page == null)
				throw new ArgumentNullException("page");

			var field = PdfRadioButtonField.Unsafe_Create(
				PdfRectangle.FromLBWH(
					left,
					bottom,
					new PdfSize(width, height)));

			page.Annotations.Add(field);
			// The export value is chosen before this button is added to the tree, so the search
			// only sees the buttons already in the group.
			string exportValue = this.Unsafe_FindUniqueRadioButtonExportValue(fullName);

			this.Unsafe_AddField(field, fullName);
			field.Unsafe_Initialize(null);

			PdfToggleButtonAppearance appearance = field.Appearance;
			appearance.BeginInit();
			appearance.BorderColor = PdfColors.Black;
			appearance.BorderStyle = PdfBorderStyle.Inset;
			appearance.BackgroundColor = PdfColors.White;
			appearance.EndInit();

			field.Appearance.State = PdfToggleButtonAppearance.DefaultState;
			// Each radio button in a group gets its own export value, unlike check boxes, which
			// all share DefaultExportValue.
			field.Unsafe_SetExportValue(PdfName.Create(exportValue));

			return field;
		}

		/// <summary>
		/// Adds a new <see cref="PdfTextField"/> with default name on the specified <i>page</i> at the specified location.
		/// </summary>
		/// <param name="page">The <see cref="PdfPage"/> to add a new field to.</param>
		/// <param name="left">The left <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="bottom">The bottom <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="width">The width of a new field annotation widget.</param>
		/// <param name="height">The height of a new field annotation widget.</param>
		/// <returns>The added <see cref="PdfTextField"/>.</returns>
		/// <exception cref="ArgumentNullException"><i>page</i> is <b>null</b>.</exception>
		public PdfTextField AddText(PdfPage page, double left, double bottom, double width, double height)
		{
			return this.Unsafe_AddText(FieldTree.GetNextFieldName(this.Unsafe_GetFormFields(), StringTable.Get(-491733570), null), page, left, bottom, width, height);
		}

		internal PdfTextField Unsafe_AddText(string fullName, PdfPage page, double left, double bottom, double width, double height)
		{
			this.Unsafe_ThrowIfNotSameFieldType(fullName, PdfFieldType.Text);
			if (page == null)
				throw new ArgumentNullException("page");

			var field = PdfTextField.Unsafe_Create(
				PdfRectangle.FromLBWH(
					left,
					bottom,
					new PdfSize(width, height)));

			page.Annotations.Add(field);

			this.Unsafe_AddField(field, fullName);
			field.Unsafe_Initialize(null);

			PdfVariableTextAppearance appearance = field.Appearance;
			appearance.BeginInit();
			appearance.FontSize = 12;
			appearance.EndInit();

			return field;
		}

		/// <summary>
		/// Adds a new <see cref="PdfListBoxField"/> with default name on the specified <i>page</i> at the specified location.
		/// </summary>
		/// <param name="page">The <see cref="PdfPage"/> to add a new field to.</param>
		/// <param name="left">The left <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="bottom">The bottom <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="width">The width of a new field annotation widget.</param>
		/// <param name="height">The height of a new field annotation widget.</param>
		/// <returns>The added <see cref="PdfListBoxField"/>.</returns>
		/// <exception cref="ArgumentNullException"><i>page</i> is <b>null</b>.</exception>
		public PdfListBoxField AddListBox(PdfPage page, double left, double bottom, double width, double height)
		{
			return this.Unsafe_AddListBox(FieldTree.GetNextFieldName(this.Unsafe_GetFormFields(), StringTable.Get(-491733595), null), page, left, bottom, width, height);
		}

		internal PdfListBoxField Unsafe_AddListBox(string fullName, PdfPage page, double left, double bottom, double width, double height)
		{
			this.Unsafe_ThrowIfNotSameFieldType(fullName, PdfFieldType.ListBox);
			if (page == null)
				throw new ArgumentNullException("page");

			var field = PdfListBoxField.Unsafe_Create(
				PdfRectangle.FromLBWH(
					left,
					bottom,
					new PdfSize(width, height)));

			page.Annotations.Add(field);

			this.Unsafe_AddField(field, fullName);
			field.Unsafe_Initialize(null);

			PdfVariableTextAppearance appearance = field.Appearance;
			appearance.BeginInit();
			appearance.FontSize = 12;
			appearance.EndInit();

			return field;
		}

		/// <summary>
		/// Adds a new <see cref="PdfDropdownField"/> with default name on the specified <i>page</i> at the specified location.
		/// A dropdown field is a combination of a text box and list box, allowing the user to select one of the predefined options.
		/// </summary>
		/// <param name="page">The <see cref="PdfPage"/> to add a new field to.</param>
		/// <param name="left">The left <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="bottom">The bottom <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="width">The width of a new field annotation widget.</param>
		/// <param name="height">The height of a new field annotation widget.</param>
		/// <returns>The added <see cref="PdfDropdownField"/>.</returns>
		/// <exception cref="ArgumentNullException"><i>page</i> is <b>null</b>.</exception>
		public PdfDropdownField AddDropdown(PdfPage page, double left, double bottom, double width, double height)
		{
			return this.Unsafe_AddDropdown(FieldTree.GetNextFieldName(this.Unsafe_GetFormFields(), StringTable.Get(-491733676), null), page, left, bottom, width, height);
		}

		internal PdfDropdownField Unsafe_AddDropdown(string fullName, PdfPage page, double left, double bottom, double width, double height)
		{
			this.Unsafe_ThrowIfNotSameFieldType(fullName, PdfFieldType.Dropdown);
			if (page == null)
				throw new ArgumentNullException("page");

			var field = PdfDropdownField.Unsafe_Create(
				PdfRectangle.FromLBWH(
					left,
					bottom,
					new PdfSize(width, height)));

			page.Annotations.Add(field);

			this.Unsafe_AddField(field, fullName);
			field.Unsafe_Initialize(null);

			PdfVariableTextAppearance appearance = field.Appearance;
			appearance.BeginInit();
			appearance.FontSize = 12;
			appearance.EndInit();

			return field;
		}

		/// <summary>
		/// Adds a new <see cref="PdfButtonField"/> with default name and JavaScript action for adding image to the PDF form
		/// on the specified <i>page</i> at the specified location.
		/// </summary>
		/// <param name="page">The <see cref="PdfPage"/> to add a new field to.</param>
		/// <param name="left">The left <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="bottom">The bottom <see cref="RectangleF">rectangle</see> coordinate of a new field annotation widget.</param>
		/// <param name="width">The width of a new field annotation widget.</param>
		/// <param name="height">The height of a new field annotation widget.</param>
		/// <returns>The added <see cref="PdfButtonField"/>.</returns>
		/// <exception cref="ArgumentNullException"><i>page</i> is <b>null</b>.</exception>
		public PdfButtonField AddImage(PdfPage page, double left, double bottom, double width, double height)
		{
			return this.Unsafe_AddImage(FieldTree.GetNextFieldName(this.Unsafe_GetFormFields(), StringTable.Get(-491733689), StringTable.Get(-491733645)), page, left, bottom, width, height);
		}

		internal PdfButtonField Unsafe_AddImage(string fullName, PdfPage page, double left, double bottom, double width, double height)
		{
			this.Unsafe_ThrowIfNotSameFieldType(fullName, PdfFieldType.Button);
			if (page == null)
				throw new ArgumentNullException("page");

			var field = PdfButtonField.Unsafe_Create(
				PdfRectangle.FromLBWH(
					left,
					bottom,
					new PdfSize(width, height)));

			page.Annotations.Add(field);

			this.Unsafe_AddField(field, fullName);
			field.Unsafe_Initialize(null);

			// The click action runs a JavaScript call that lets the user pick an icon image for
			// the button. It is added after initialisation, once the field is in the tree.
			field.Actions.AddRunJavaScript("event.target.buttonImportIcon();");

			PdfButtonAppearance appearance = field.Appearance;
			appearance.BeginInit();
			appearance.Unsafe_SetFont(new PdfFont(12.0, PdfFonts.Unsafe_GetFontFamily(StringTable.Get(-491260110))));
			appearance.BackgroundColor = PdfColors.White;
			appearance.BorderColor = PdfColor.FromGray(0.75293);
			// IconOnly hides the caption, so the button shows only the chosen image.
			appearance.LabelPlacement = PdfTextPlacement.IconOnly;
			appearance.EndInit();

			return field;
		}

		/// <summary>
		/// Gets the enumerator for all <see cref="PdfField">fields</see> in this collection.
		/// </summary>
		/// <returns>The <see cref="PdfField"/> enumerator.</returns>
		public PdfFieldCollection.Enumerator GetEnumerator()
		{
			return new PdfFieldCollection.Enumerator(this);
		}

		/// <summary>
		/// The count is not cached. Every call walks the whole field tree, so Count, the indexer
		/// and IndexOf each cost time linear in the number of fields.
		/// </summary>
		private protected override int GetCount()
		{
			int num = 0;
			PdfFieldCollection.Enumerator enumerator = new PdfFieldCollection.Enumerator(this);
			while (enumerator.MoveNext())
				++num;

			return num;
		}

		private protected override PdfBasicObject ItemToObject(PdfField item)
		{
			throw new NotSupportedException();
		}

		private protected override PdfField ObjectToItem(PdfBasicObject obj)
		{
			throw new NotSupportedException();
		}

		/// <exception cref="ArgumentOutOfRangeException"><i>index</i> is less than 0 or is greater than or equal to <see cref="PdfCollection{T}.Count"/> of this instance.</exception>
		private protected override PdfField GetItem(int index)
		{
			// GetCount runs a second time only to build the error message.
			if (index < 0 || index >= this.GetCount())
				throw new ArgumentOutOfRangeException("index", index, ArgumentMessages.OutOfRange(0, this.GetCount() - 1));

			int counter = 0;
			PdfFieldCollection.Enumerator enumerator = new PdfFieldCollection.Enumerator(this);
			while (enumerator.MoveNext())
			{
				if (counter++ == index)
					return enumerator.Current;
			}

			// Never reached after the range check, unless the tree changes during the walk.
			return null;
		}

		private protected override void InsertItem(int index, PdfField item)
		{
			throw new NotSupportedException();
		}

		private protected override void SetItem(int index, PdfField item)
		{
			throw new NotSupportedException();
		}

		/// <exception cref="ArgumentOutOfRangeException"><i>index</i> is less than 0 or is greater than or equal to <see cref="PdfCollection{T}.Count"/> of this instance.</exception>
		private protected override void RemoveItem(int index)
		{
			if (index < 0 || index >= this.GetCount())
				throw new ArgumentOutOfRangeException("index", index, ArgumentMessages.OutOfRange(0, this.GetCount() - 1));

			// The widget is taken off its page before the node is detached from the tree, since
			// removing it from the tree may change the parent and name lookups.
			var field = GetItem(index);
			Unsafe_RemoveFromPage(field);
			this.Unsafe_RemoveFromTree(field);
		}

		private protected override void ClearItems()
		{
			// Clearing the tree afterwards avoids changing it while the enumerator walks it.
			// Signature flags are reset because no signature fields remain.
			foreach (PdfField field in this)
			{
				Unsafe_RemoveFromPage(field);
			}
			this.Unsafe_GetFormProperties().Unsafe_GetFormFields().Clear();
			this.Unsafe_GetFormProperties().Unsafe_SetSignatureFlags(SignatureFlags.None);
		}

		private protected override int IndexOfItem(PdfField item)
		{
			PdfFieldCollection.Enumerator enumerator = new PdfFieldCollection.Enumerator(this);
			int index = 0;
			while (enumerator.MoveNext())
			{
				// The comparison uses reference equality, so only this exact field instance
				// matches, not another field with the same name.
				if ((object)enumerator.Current == (object)item)
					return index;
				index++;
			}

			return -1;
		}

		private protected override IEnumerator<PdfField> GetItemEnumerator()
		{
			return this.GetEnumerator();
		}

		private static void Unsafe_OnRemoving(PdfField field)
		{
		}

		private static void Unsafe_RemoveFromPage(PdfField field)
		{
			if (field.Page != null)
				field.Page.Annotations.Remove(field);
		}

		/// <summary>
		/// Detaches a terminal field from its parent's children and then tidies the tree. If
		/// another field with the same partial name is the only child left under a parent, it takes
		/// the parent's place and its node data. Otherwise, empty ancestor nodes are pruned
		/// upwards.
		/// </summary>
		internal void Unsafe_RemoveFromTree(PdfField field)
		{
			string fieldName = field.Name;
			FieldNode fieldNode = field.Unsafe_GetParent();

			//Remove node from parent's children.
			field.Unsafe_GetOwnerCollection().Remove(field);

			// This looks up by partial name across the whole tree, not just among siblings, so it
			// finds the first field in depth-first order that carries the same name.
			PdfField siblingWithName = this[fieldName];
			if (siblingWithName != null)
			{
				if (siblingWithName.Unsafe_GetParent() != null && siblingWithName.Unsafe_GetOwnerCollection().Count == 1)
				{
					FieldNode siblingParentNode = siblingWithName.Unsafe_GetParent();
					FieldNodeCollection grandSiblingChildren = siblingParentNode.GetOwnerCollection();

					//Remove node from parent's children.
					siblingWithName.Unsafe_GetOwnerCollection().Remove(siblingWithName);

					//Replace parent node with sibling node.
					grandSiblingChildren.Remove(siblingParentNode);
					grandSiblingChildren.Add(siblingWithName);
					// The collapsed field takes over the parent's node data so that its name and
					// inherited values are kept. The parent's data is then cleared, so the removed
					// node no longer shares it.
					siblingWithName.Unsafe_NodeData = siblingParentNode.GetNodeData();

					siblingParentNode.SetNodeData(null);
				}
			}
			else
			{
				// Climbs from the removed field's parent and deletes each ancestor that became
				// childless. It stops at the first node that still has kids or has no owning
				// collection.
				while (fieldNode != null && fieldNode.GetOwnerCollection() != null && fieldNode.GetKids().Count == 0)
				{
					FieldNode parentFieldNode = fieldNode.GetParent();
					fieldNode.GetOwnerCollection().Remove(fieldNode);

					fieldNode = parentFieldNode;
				}
			}

			// Removing a signature may change whether the form must stay read-only, so that state
			// is recomputed.
			if (field.FieldType == PdfFieldType.Signature)
				this.Unsafe_GetFormProperties().Unsafe_RefreshFormReadonliness();
		}

		internal void Unsafe_ThrowIfNotSameFieldType(string fullName, PdfFieldType fieldType)
		{
			Exception ex;
			if (this.Unsafe_TryGetAddFieldError(fullName, fieldType, out ex))
				throw ex;
		}

		/// <summary>
		/// Returns true with an exception when fullName cannot be used for a field of fieldType.
		/// This happens when a field of that name has a different type, or when the dotted path
		/// runs through an existing terminal field or ends on an existing node. An existing field
		/// of the same type is not an error, so the new widget joins it.
		/// </summary>
		internal bool Unsafe_TryGetAddFieldError(string fullName, PdfFieldType fieldType, out Exception ex)
		{
			PdfField field = this[fullName];
			if (field != null)
			{
				if (field.FieldType != fieldType)
				{
					ex = new InvalidOperationException(FieldMessages.TypeConflict(field.FieldType, fullName, fieldType));
					return true;
				}
			}
			else
			{
				ex = PdfFieldCollection.Unsafe_GetPathError(this.Unsafe_GetFormFields(), fullName);
				return ex != null;
			}

			ex = null;
			return false;
		}

		/// <summary>
		/// Walks one dotted segment at a time. For example, "a.b.c" checks "a" at the root, then
		/// "b" among a's kids, then "c". A segment that is not found ends the walk with no error,
		/// since the rest of the path can still be created.
		/// </summary>
		private static Exception Unsafe_GetPathError(FieldNodeCollection fields, string fullName)
		{
			var dotIndex = fullName.IndexOf('.');
			string currFieldName = (dotIndex < 0) ? fullName : fullName.Substring(0, dotIndex);
			FieldTreeItem currField = fields[currFieldName];
			if (currField != null)
			{
				// The last segment names an existing non-field node, so a field cannot be created
				// there.
				if (dotIndex < 0)
					return new InvalidOperationException();

				FieldNode currFieldNode = currField as FieldNode;
				if (currFieldNode == null || PdfField.Unsafe_GetTerminalField(currFieldNode.Unsafe_GetInstance()) != null)
					return new InvalidOperationException();

				return PdfFieldCollection.Unsafe_GetPathError(currFieldNode.GetKids(), fullName.Substring(dotIndex + 1));
			}

			return null;
		}

		private FieldNodeCollection Unsafe_GetParentFields(string fullName, out string partName)
		{
			string parentName;
			partName = PdfFieldCollection.Unsafe_SplitFullName(fullName, out parentName);
			if (parentName == null)
				return this.Unsafe_GetFormFields();

			return FieldTree.GetNonterminalNodeByFullName(this.Unsafe_GetFormFields(), parentName).GetKids();
		}

		/// <summary>
		/// Splits at the last dot. For example, "a.b.c" gives the parent "a.b" and returns "c". A
		/// name without a dot gives a null parent.
		/// </summary>
		private static string Unsafe_SplitFullName(string fullName, out string parentName)
		{
			int lastDotIndex = fullName.LastIndexOf('.');
			if (lastDotIndex < 0)
			{
				// There is no parent name in the specified full name.
				parentName = null;
				return fullName;
			}

			parentName = fullName.Substring(0, lastDotIndex);
			return fullName.Substring(lastDotIndex + 1);
		}

		/// <summary>
		/// Matches the partial name of every terminal field in the tree. More than one field may
		/// share it, for example radio buttons in one group.
		/// </summary>
		internal IEnumerable<PdfField> Unsafe_GetFieldsByName(string partialName)
		{
			foreach (PdfField field in this)
			{
				if (field.Name == partialName)
					yield return field;
			}
		}

		internal IEnumerable<TField> Unsafe_GetFieldsByName<TField>(string partialName) where TField : PdfField
		{
			foreach (PdfField field in this)
			{
				// The direct cast throws InvalidCastException when a field with this name is not a
				// TField.
				if (field.Name == partialName)
					yield return (TField)field;
			}
		}

		public partial struct Enumerator : IDisposable, IEnumerator<PdfField>
		{
			/// <summary>
			/// Iterates depth-first, in order, over terminal fields only. Intermediate nodes are
			/// expanded and never returned.
			/// </summary>
			internal Enumerator(PdfFieldCollection collection)
			{
				this.collection = collection;
				this.stack = new Stack<FieldTreeItem>();
				this.current = null;
				PushFields(collection.Unsafe_GetFormProperties().Unsafe_GetFormFields());
			}

			public PdfField Current
			{
				get { return this.current; }
			}

			public bool MoveNext()
			{
				// A node with no kids contributes nothing and the loop moves on. An empty tree
				// ends with current set to null.
				while (stack.Count > 0)
				{
					FieldTreeItem fieldNodeOrField = stack.Pop();
					if (fieldNodeOrField.IsField())
					{
						this.current = (PdfField)fieldNodeOrField;
						return true;
					}

					PushFields(((FieldNode)fieldNodeOrField).GetKids());
				} 
				
				this.current = null;
				return false;
			}

			public void Dispose()
			{
			}

			private void PushFields(FieldNodeCollection fields)
			{
				if (fields != null)
				{
					// Children are pushed from last to first, so the first child is popped first
					// and document order is kept. Null entries are skipped.
					for (int index = fields.Count - 1; index >= 0; index--)
					{
						FieldTreeItem item = fields[index];
						if (item != null)
							this.stack.Push(item);
					}
				}
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current
			{
				get { return this.current; }
			}

			void IEnumerator.Reset()
			{
				this.current = null;
				this.stack.Clear();
				this.PushFields(this.collection.Unsafe_GetFormProperties().Unsafe_GetFormFields());
			}
		}
	}
}
