/*
 * Wraps a form field's annotation dictionary and resolves its entries through the chain of parent
 * field dictionaries. Reads go through FindEntry, which climbs parents until an entry is found.
 * Most writes go through GetWritableDictionary, which targets the parent when this field has no
 * partial name of its own. The full name is built by walking IOperationState parents, and renaming
 * removes the field from the field tree and reinserts it. The copy and inherit helpers move value,
 * flag and appearance entries between fields, documents and parent levels.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Annotations;

using static GemBox.Pdf.PdfObject;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents a base class for PDF form fields.
	/// </summary>
	public abstract partial class PdfField :
		PdfAnnotation,
		IOperationState, IPdfActionHolder
	{
		private protected PdfField(GemBox.Pdf.Objects.PdfDictionary dictionary) : base(dictionary) { }

		#region Attributes

		private static readonly PdfEntryDescriptor FieldTypeKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149076), PdfObjectType2.Name, 440, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

		/// <summary>
		/// Unlike the neighbouring descriptors, which are optional, the parent entry is declared
		/// with an indirect requirement.
		/// </summary>
		private static readonly PdfEntryDescriptor ParentKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149069), PdfObjectType2.Dictionary, 440, PdfVersion.PDF_1_0, PdfRequirement.Indirect, null);

		private static readonly PdfEntryDescriptor PartialNameKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417257), PdfObjectType2.String, 441, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

		private static readonly PdfEntryDescriptor TooltipKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149058), PdfObjectType2.String, 441, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

		private static readonly PdfEntryDescriptor FieldFlagsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149115), PdfObjectType2.Number, 441, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

		private static readonly PdfEntryDescriptor ValueKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417305), PdfObjectType2.Various, 441, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

		private static readonly PdfEntryDescriptor DefaultValueKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149100), PdfObjectType2.Various, 441, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

		private static readonly PdfEntryDescriptor AdditionalActionsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898418153), PdfObjectType2.Dictionary, 417, PdfVersion.PDF_1_1, PdfRequirement.Optional, null);

		private static readonly PdfEntryDescriptor FallbackAdditionalActionsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898153493), PdfObjectType2.Dictionary, 417, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);

		#endregion

		/// <summary>
		/// Created on first read of Actions and reused after that.
		/// </summary>
		private PdfFieldActionCollection? actions;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfInteractiveForm Form
		{
			get
			{
				// Yields null when the field sits neither under a parent field nor in the
				// document's field tree; the Name setter reads Form.Fields with no null check, so
				// renaming needs an attached field.
				return FindParentNode()?.GetInteractiveForm();
			}
		}

		/// <summary>
		/// True for a child that has a parent field but a null or empty partial name; such a field
		/// takes its name from its parent.
		/// </summary>
		internal bool UsesParentName() =>
			GetParentField() != null &&
			string.IsNullOrEmpty(PartialName);

		/// <summary>
		/// Value, default value, flags and field type are written here, so a nameless child stores
		/// them on the parent that owns the name.
		/// </summary>
		internal GemBox.Pdf.Objects.PdfDictionary GetWritableDictionary() =>
			!UsesParentName() ?
				AnnotationDictionary :
				GetParentField().GetDictionary();

		private protected override void InitializeWidget(PdfRectangle rectangle)
		{
			SetAnnotationType(PdfAnnotationType.Widget);
			SetRectangle(rectangle);

			// An empty rectangle leaves the print flag as it was; only a non-empty one turns
			// printing on.
			if (!rectangle.IsEmpty())
				Print = true;
		}

		/// <summary>
		/// Gets the PDF annotation type.
		/// Its value is always <c>Widget</c>.
		/// </summary>
		public sealed override PdfAnnotationType AnnotationType =>
			PdfAnnotationType.Widget;

		/// <summary>
		/// Gets the appearance of a field.
		/// </summary>
		public PdfFieldAppearance Appearance =>
			(PdfFieldAppearance)GetAppearance();

		/// <summary>
		/// Gets or sets the field name.
		/// </summary>
		/// <remarks>
		/// A hierarchical <see cref="Name"/> is composed of the partial names of all the fields in the
		/// hierarchy, separated by a PERIOD (2Eh, .).
		/// </remarks>
		/// <exception cref="System.InvalidOperationException"><paramref name="value"/> name must be unique and can be only used by field which is of the same type as the current field.</exception>
		public string Name
		{
			get
			{
				string fullName = GetFullName();

				return fullName;
			}
			set
			{
				// Assigning the current name does nothing; the type-conflict check runs before
				// removal, so if it throws the tree is left unchanged.
				if (value != Name)
				{
					var fields = Form.Fields;
					var field = this;
					var fieldType = field.FieldType;

					Form.Fields.ThrowIfFieldTypeConflicts(value,
						fieldType);
					// Removing first and then inserting under the new name places the field at the
					// tree position that the new name implies.
					fields.RemoveFieldFromTree(field);
					fields.InsertFieldIntoTree(field, value);
				}
			}
		}

		/// <summary>
		/// Sets the text that is displayed when the mouse pointer hovers over the form field.
		/// </summary>
		public string? Tooltip
		{
			set =>
				AnnotationDictionary.SetEntry(TooltipKey, GemBox.Pdf.Objects.PdfString.CreateOrNull(value));
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field is hidden.
		/// </summary>
		public bool Hidden
		{
			get
			{
				bool result = GetHidden();
				return result;
			}
			set =>
				SetHidden(value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field is printed.
		/// </summary>
		public bool Print
		{
			get
			{
				bool result = GetPrint();
				return result;
			}
			set =>
				SetPrint(value);
		}

		#region Value

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected virtual object? ValueObject
		{
			// The getter can return an entry inherited from an ancestor, while the setter writes
			// to the writable dictionary; a value that is not a PdfBasicObject fails the cast with
			// InvalidCastException.
			get =>
				this.FindEntry(ValueKey);
			set =>
				GetWritableDictionary().SetEntry(ValueKey,
					(GemBox.Pdf.Objects.PdfBasicObject?)value);
		}

		/// <summary>
		/// Gets or sets the current value of this field.
		/// </summary>
		public object? Value
		{
			get => ValueObject;
			set => ValueObject = value;
		}

		private protected virtual object? GetDefaultValueObject() =>
			this.FindEntry(DefaultValueKey);

		private protected virtual void SetDefaultValueObject(object? defaultValue) =>
			GetWritableDictionary().SetEntry(DefaultValueKey,
				(GemBox.Pdf.Objects.PdfBasicObject?)defaultValue);

		/// <summary>
		/// Gets or sets the value which this field should be set to when the form is reset.
		/// </summary>
		public object? DefaultValue
		{
			get => GetDefaultValueObject();
			set => SetDefaultValueObject(value);
		}

		#endregion

		/// <summary>
		/// Returns the parent field's kids when a parent exists, otherwise the form's field tree if
		/// it contains this field, otherwise null.
		/// </summary>
		internal FormFieldCollection? FindParentNode() =>
			GetParentField() is not null ?
				GetParentField().GetKids() :
				OwnerDocument?.Form is var form && form?.GetFieldTree().Contains(this) == true ?
					form.GetFieldTree() :
					null;

		internal void SetParentNode(FormFieldCollection? parent) =>
			SetParentDictionary(parent?.GetFormDictionary());

		private void SetParentDictionary(PdfFormField? parent) =>
			AnnotationDictionary.SetEntry(ParentKey, parent?.GetDictionary());

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string? PartialName
		{
			// Reads only this dictionary and is never inherited, which is what lets UsesParentName
			// tell nameless children apart.
			get =>
				((GemBox.Pdf.Objects.PdfString?)AnnotationDictionary.GetEntry(PartialNameKey))?.ToString();
			set =>
				AnnotationDictionary.SetEntry(PartialNameKey, GemBox.Pdf.Objects.PdfString.CreateOrNull(value));
		}

		#region Flags & Value

		private protected void SetFieldType(FormFieldType fieldType) =>
			GetWritableDictionary().SetEntry(FieldTypeKey, EnumHelper.ToPdfName<FormFieldType>(fieldType));

		/// <summary>
		/// Gets or sets a value indicating whether the field is read-only.
		/// </summary>
		public bool ReadOnly
		{
			// Flags are looked up through the parent chain, so a field whose own entry is missing
			// reports the read-only bit of the nearest ancestor that has flags.
			get =>
				EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.ReadOnly);
			set
			{
				// The form-field flag and the annotation's read-only state are set together so
				// that the two stay in step.
				SetFieldFlags(
					EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.ReadOnly,
						value));
				SetAnnotationReadOnly(value);
			}
		}

		internal FieldFlag GetFieldFlags()
		{
			var flags = (GemBox.Pdf.Objects.PdfInteger?)FindEntry(FieldFlagsKey);

			// A missing flags entry counts as no flags set.
			return flags is null ?
				FieldFlag.None :
				(FieldFlag)flags.Value;
		}

		/// <summary>
		/// When no flags are set, null is passed instead of the integer 0.
		/// </summary>
		internal void SetFieldFlags(FieldFlag flags) =>
			GetWritableDictionary().SetEntry(FieldFlagsKey,
				flags != 0 ?
					GemBox.Pdf.Objects.PdfInteger.Create((int)flags) :
					null);

		#endregion

		private protected GemBox.Pdf.Objects.PdfBasicObject? GetRawValue() =>
			FindEntry(ValueKey);

		private protected void SetRawValue(GemBox.Pdf.Objects.PdfBasicObject? value) =>
			GetWritableDictionary().SetEntry(ValueKey, value?.ResolveContainer());

		private protected GemBox.Pdf.Objects.PdfBasicObject? GetRawDefaultValue() =>
			FindEntry(DefaultValueKey);

		private protected void SetRawDefaultValue(GemBox.Pdf.Objects.PdfBasicObject? defaultValue) =>
			GetWritableDictionary().SetEntry(DefaultValueKey, defaultValue?.ResolveContainer());

		#region Action

		/// <summary>
		/// Gets the collection of actions which are stored in this field's additional-actions dictionary.
		/// </summary>
		public PdfFieldActionCollection Actions =>
			actions ??= new(this);

		#endregion

		#region IOperationState Members

		/// <summary>
		/// These members expose the field to shared tree code: its state is the parent collection,
		/// its key is the partial name, and it always reports itself as a field.
		/// </summary>
		FormFieldCollection? IOperationState.GetState() =>
			FindParentNode();

		// Use explicit interface implementation to avoid polluting the IntelliSense for PdfField.
		void IOperationState.SetState(FormFieldCollection? parent) =>
			SetParentNode(parent);

		string? IOperationState.GetKey() =>
			PartialName;

		bool IOperationState.IsField() =>
			true;

		GemBox.Pdf.Objects.PdfDictionary IOperationState.GetDictionary() =>
			AnnotationDictionary;

		#endregion

		#region IPdfActionHolder Members

		GemBox.Pdf.Objects.PdfDictionary? IPdfActionHolder.GetAdditionalActions()
		{
			// This field's own additional-actions entry wins; if it is absent, the nested actions
			// entry of the fallback dictionary is used, and if neither exists the result is null.
			var result = (GemBox.Pdf.Objects.PdfDictionary?)(
				AnnotationDictionary.GetEntry(AdditionalActionsKey)
				??
				((GemBox.Pdf.Objects.PdfDictionary?)AnnotationDictionary.GetEntry(FallbackAdditionalActionsKey))?.GetEntry(PdfActionDictionary.NestedActionsKey)
				);

			return result;
		}

		void IPdfActionHolder.SetAdditionalActions(GemBox.Pdf.Objects.PdfDictionary? additionalActions)
		{
			// Empty entries are removed after the new dictionary is stored, which also covers the
			// case where null was passed.
			AnnotationDictionary.SetEntry(AdditionalActionsKey, additionalActions?.GetWritable(false));
			PdfActionDictionary.RemoveEmptyEntries(AnnotationDictionary);
		}
		#endregion

		#region ToString

		public override string ToString() =>
			$"{FieldType}{ResourceStrings.ResolveString(1898149093)}{Name}{ResourceStrings.ResolveString(1898149150)}{Value ?? string.Empty}";

		#endregion

		internal GemBox.Pdf.Objects.PdfIndirectObject? GetValueReference() =>
			GetWritableDictionary().GetOrCreateIndirect(ValueKey.GetPdfName());

		internal virtual void CopyFrom(PdfField source)
		{
			var document = OwnerDocument;
			// When copying across documents, the source-to-target mapping is registered before any
			// cloning so that cloned objects resolve against this document.
			if (!ReferenceEquals(document, source.OwnerDocument))
				document.Cloner.AddSourceMapping(source.Source, Source);

			CopyFieldValues(source);

			// Metadata is always cloned through the cloner, even within one document, and flags
			// are copied last, after the values.
			var metadata = (GemBox.Pdf.Objects.PdfStream?)source.GetDictionary().GetEntry(PdfObject.MetadataEntry);
			if (metadata is not null)
				AnnotationDictionary.SetEntry(PdfObject.MetadataEntry, document.Cloner.CloneObject(metadata));

			SetFieldFlags(source.GetFieldFlags());
		}

		internal virtual void CopyFieldValues(PdfField source)
		{
			var document = OwnerDocument;
			// Within one document the raw objects are passed straight to the setters; across
			// documents only containers are cloned, and plain values are reused as they are.
			if (ReferenceEquals(document, source.OwnerDocument))
			{
				SetRawValue(source.GetRawValue());
				SetRawDefaultValue(source.GetRawDefaultValue());
				return;
			}

			var value = source.GetRawValue();
			SetRawValue(value?.IsContainer() == true ?
				((GemBox.Pdf.Objects.PdfBasicContainer)value).Clone(document.Cloner.CloneObject) :
				value);
			value = source.GetRawDefaultValue();
			SetRawDefaultValue(value?.IsContainer() == true ?
				((GemBox.Pdf.Objects.PdfBasicContainer)value).Clone(document.Cloner.CloneObject) :
				value);
		}

		internal virtual void OnCopyCompleted(PdfField source) { }

		/// <summary>
		/// The base set is six keys: field type, flags, value, default value, appearance state name
		/// and rotation. Overrides can change it, and the inherit, clear and move helpers all use
		/// it.
		/// </summary>
		private protected virtual IEnumerable<PdfEntryDescriptor> GetInheritableKeys()
		{
			yield return FieldTypeKey;

			yield return FieldFlagsKey;
			yield return ValueKey;
			yield return DefaultValueKey;

			yield return GemBox.Pdf.Annotations.PdfAppearance.StateNameKey;
			yield return GemBox.Pdf.Annotations.PdfAppearance.RotationKey;
		}

		internal void InheritInheritableEntries()
		{
			foreach (var key in GetInheritableKeys())
				InheritEntry(key);
		}

		private void InheritEntry(PdfEntryDescriptor key)
		{
			// Only a key that is absent from this dictionary is filled in, so FindEntry returns an
			// ancestor's value. Plain values are stored as they are, while containers are stored
			// through GetWritable(true).
			if (GetDictionary().GetEntry(key) is null)
			{
				var value = FindEntry(key);
				if (value is not null)
					GetDictionary().SetEntry(key, value.IsValue() ? value : ((GemBox.Pdf.Objects.PdfBasicContainer)value).GetWritable(true));
			}
		}

		private static GemBox.Pdf.Objects.PdfBasicObject? FindEntry(GemBox.Pdf.Objects.PdfDictionary dictionary, PdfEntryDescriptor key)
		{
			var result = dictionary.GetEntry(key);
			// Climbs one parent per pass and stops at the first dictionary that holds the key. For
			// example, if the kid and its parent both lack the value but the grandparent has it,
			// the grandparent's value is returned. The result is null once no further parent is
			// found.
			while (result is null)
			{
				dictionary = PdfFormField.GetParentDictionary(dictionary, true, out _);
				if (dictionary is null) break;

				result = dictionary.GetEntry(key);
			}

			return result;
		}

		internal GemBox.Pdf.Objects.PdfBasicObject? FindEntry(PdfEntryDescriptor key) =>
			FindEntry(GetDictionary(), key);

		/// <summary>
		/// Nulls every inheritable key on this dictionary; after that, reads resolve through the
		/// parents.
		/// </summary>
		internal void ClearInheritableEntries()
		{
			foreach (var key in GetInheritableKeys())
				ClearEntry(key);
		}

		private void ClearEntry(PdfEntryDescriptor key) =>
			GetDictionary().SetEntry(key, null);

		internal void MoveInheritableEntriesToParent()
		{
			foreach (var key in GetInheritableKeys())
				MoveEntryToParent(key);
		}

		private void MoveEntryToParent(PdfEntryDescriptor key)
		{
			// The value is nulled here and then overwrites any existing entry on the parent. This
			// needs a parent field, because GetParentField() is dereferenced directly.
			var value = GetDictionary().GetEntry(key);
			if (value is not null)
			{
				GetDictionary().SetEntry(key, null);
				GetParentField().GetDictionary().SetEntry(key, value.ResolveContainer());
			}
		}

		private string GetFullName()
		{
			var result = new System.Text.StringBuilder();

			// Climbs from this field through each parent collection's form dictionary and skips
			// empty keys, so nameless levels add nothing to the name. The first key found is
			// inserted as it is, and each higher key is prepended using the resolved format with
			// '.' as an argument.
			for (var node = (IOperationState?)this; node is not null; node = node.GetState()?.GetFormDictionary())
				if (!string.IsNullOrEmpty(node.GetKey()))
					result.Insert(0, result.Length == 0 ?
						node.GetKey() :
						string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898332858), node.GetKey(), '.'));

			return result.ToString();
		}

		/// <summary>
		/// A static form of the inherited lookup that starts from any dictionary, so a field's type
		/// can be found before a PdfField instance exists.
		/// </summary>
		internal static GemBox.Pdf.Objects.PdfName? FindFieldType(GemBox.Pdf.Objects.PdfDictionary? dictionary) =>
			(GemBox.Pdf.Objects.PdfName?)FindEntry(dictionary, FieldTypeKey);
	}
}
