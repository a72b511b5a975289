namespace GemBox.Pdf.Forms
{
	using GemBox.Pdf.Actions;
	using GemBox.Pdf.Annotations;
	using GemBox.Pdf.Objects;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Globalization;
	using System.Text;

	/// <summary>
	/// Represents the field of the PDF document.
	/// </summary>
	public abstract partial class PdfField : PdfAnnotation, IFieldNode, ILegacyAppearanceDictionaryContainer
	{
		#region Static members

		#region Inheritable properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly InheritablePropertyInfo FieldTypeInfo = new InheritablePropertyInfo("FT", PdfObjectType.Name, 440, PdfVersion.PDF_1_0, PdfObjectRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly InheritablePropertyInfo ParentInfo = new InheritablePropertyInfo("Parent", PdfObjectType.Dictionary, 440, PdfVersion.PDF_1_0, PdfObjectRequirement.Indirect, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly InheritablePropertyInfo PartialNameInfo = new InheritablePropertyInfo(StringTable.Get(977119683), PdfObjectType.String, 441, PdfVersion.PDF_1_0, PdfObjectRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly InheritablePropertyInfo TooltipInfo = new InheritablePropertyInfo("TU", PdfObjectType.String, 441, PdfVersion.PDF_1_3, PdfObjectRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly InheritablePropertyInfo FlagsInfo = new InheritablePropertyInfo("Ff", PdfObjectType.Number, 441, PdfVersion.PDF_1_0, PdfObjectRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly InheritablePropertyInfo ValueInfo = new InheritablePropertyInfo("V", PdfObjectType.Various, 441, PdfVersion.PDF_1_0, PdfObjectRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly InheritablePropertyInfo DefaultValueInfo = new InheritablePropertyInfo("DV", PdfObjectType.Various, 441, PdfVersion.PDF_1_0, PdfObjectRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly InheritablePropertyInfo LegacyAppearanceInfo = new InheritablePropertyInfo("MK", PdfObjectType.Dictionary, 417, PdfVersion.PDF_1_1, PdfObjectRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly InheritablePropertyInfo LegacyFieldInfo = new InheritablePropertyInfo("FF", PdfObjectType.Dictionary, 417, PdfVersion.PDF_1_2, PdfObjectRequirement.Optional, null);

		#endregion

		#region Methods

		internal static PdfName GetChoiceTypeOrNull(PdfDictionary fieldDictionary) =>
			(PdfName)GetInheritableProperty(fieldDictionary, FieldTypeInfo);

		#endregion

		#endregion

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfFieldActionCollection actions;

		#endregion

		#region Constructors

		private protected PdfField(PdfDictionary fieldDictionary)
			: base(fieldDictionary)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the type of the field.
		/// </summary>
		public abstract PdfFieldType FieldType { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfInteractiveForm PdfInteractiveForm => this.GetFormFieldNode()?.GetPdfInteractiveForm();

		/// <summary>
		/// A widget-only annotation has a parent and no partial name of its own, so it shares its
		/// parent's field dictionary.
		/// </summary>
		internal bool IsWidgetOnly() => this.GetParentNode() != null && string.IsNullOrEmpty(this.PartialName);

		/// <summary>
		/// Field-level entries (value, default value, type, flags) are written here so that a
		/// widget-only annotation updates its parent field rather than itself.
		/// </summary>
		internal PdfDictionary GetFieldDictionary()
		{
			if (!this.IsWidgetOnly())
			{
				return this.Dictionary;
			}

			return this.GetParentNode().GetDictionary();
		}

		#region Annotation

		private protected override void OnAnnotationFirstCreated(PdfRectangle rectangle)
		{
			this.SetAnnotationType(PdfAnnotationType.Widget);
			this.SetRectangle(rectangle);

			// Setting to true as a special case because otherwise a classic PDF field won't be visible by default.
			if (!rectangle.IsEmpty())
			{
				this.Print = true;
			}
		}

		/// <inheritdoc/>
		public sealed override PdfAnnotationType AnnotationType => PdfAnnotationType.Widget;

		/// <summary>
		/// Gets the <see cref="PdfFieldAppearance" /> that can be used to edit this field's appearance.
		/// </summary>
		/// <value>
		/// The <see cref="PdfFieldAppearance" /> instance.
		/// </value>
		public PdfFieldAppearance Appearance => (PdfFieldAppearance)this.GetAppearance();

		#endregion

		/// <summary>
		/// Gets or sets the name of the field.
		/// </summary>
		/// <value>
		/// The name is a text string that identifies the field among all the fields in
		/// the <see cref="PdfInteractiveForm" />. The name may be hierarchical and consist
		/// of multiple parts separated by periods.
		/// In that case, the name of the field itself is produced by concatenating the
		/// individual part names with the period separators.
		/// The partial name specified by this property is concatenated to the name of any parent field to obtain the name of this field.
		/// If the parent's name is <c>Personal.Information</c>, and the partial name specified by this property
		/// is <c>FirstName</c>, then this field's name will be <c>Personal.Information.FirstName</c>.
		/// </value>
		public string Name
		{
			get => this.GetFullyQualifiedName();

			set
			{
				// Renaming is skipped when the name is unchanged, so an unchanged name is not
				// re-checked against existing fields.
				if (value != this.Name)
				{
					// Requires the field to belong to an interactive form; otherwise the form is
					// null here.
					var fields = this.PdfInteractiveForm.Fields;
					var field = this;
					// The check runs before removal so a rejected name leaves the field in the
					// form under its old name.
					fields.CheckCanAdd(value, field.FieldType);

					fields.RemoveNoChecks(field);
					fields.AddFieldNoChecks(field, value);
				}
			}
		}

		/// <summary>
		/// Sets the text tooltip.
		/// </summary>
		/// <value>
		/// The tooltip is independent of the field value
		/// and is defined as specified for the alternate name.
		/// In particular, the string must be encoded as text string.
		/// </value>
		public string Tooltip
		{
			set => this.Dictionary.SetOrRemove(TooltipInfo, PdfString.Create(value));
		}

		/// <summary>
		/// Gets or sets a value indicating whether this field is hidden.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is hidden; otherwise, <c>false</c>.
		/// </value>
		public bool Hidden
		{
			get => this.GetHidden();
			set => this.SetHidden(value);
		}
		/// <summary>
		/// Gets or sets a value indicating whether this field will be printed.
		/// </summary>
		/// <value>
		///   <c>true</c> if this field will be printed; otherwise, <c>false</c>.
		/// </value>
		public bool Print
		{
			get => this.GetPrint();
			set => this.SetPrint(value);
		}

		#region Value

		/// <summary>
		/// Use <see cref="Value"/> instead.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected virtual object ValueInternal
		{
			get => this.GetInheritableProperty(ValueInfo);
			// Writes go to the field dictionary, while reads may come from an ancestor, so a read
			// after a write can differ from the inherited value.
			set => this.GetFieldDictionary().SetOrRemove(ValueInfo, (PdfBasicObject)value);
		}

		/// <summary>
		/// Gets or sets a field value, which is a data that is to be
		/// used in determining field's appearance states and define the field's current value.
		/// </summary>
		public object Value
		{
			get => this.ValueInternal;
			set => this.ValueInternal = value;
		}

		/// <summary>
		/// Use <see cref="DefaultValue"/> instead.
		/// </summary>
		private protected virtual object GetDefaultValueInternal() => this.GetInheritableProperty(DefaultValueInfo);

		/// <summary>
		/// Use <see cref="DefaultValue"/> instead.
		/// </summary>
		private protected virtual void SetDefaultValueInternal(object value) =>
			this.GetFieldDictionary().SetOrRemove(DefaultValueInfo, (PdfBasicObject)value);

		/// <summary>
		/// Gets or sets a default field value, which should be restored when a form is reset.
		/// </summary>
		public object DefaultValue
		{
			get => this.GetDefaultValueInternal();
			set => this.SetDefaultValueInternal(value);
		}

		#endregion

		internal PdfFormFieldNode GetFormFieldNode()
		{
			// A field with a parent takes its form node from that parent; only a root field is
			// looked up in the document's field tree.
			if (this.GetParentNode() != null)
			{
				return this.GetParentNode().GetFormFieldNode();
			}

			var form = this.PdfDocument?.Form;
			if (form != null && form.GetFieldTree().Contains(this))
			{
				return form.GetFieldTree();
			}

			return null;
		}

		internal void SetFormFieldNode(PdfFormFieldNode node) => this.SetParentNode(node?.GetTreeNode());

		private void SetParentNode(FieldTreeNode parent) =>
			this.Dictionary.SetOrRemove(ParentInfo, parent?.GetDictionary());

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string PartialName
		{
			get => ((PdfString)this.Dictionary.Get(PartialNameInfo))?.ToString();
			set => this.Dictionary.SetOrRemove(PartialNameInfo, PdfString.Create(value));
		}

		private protected void SetFieldType(FieldTypeKind fieldType) =>
			this.GetFieldDictionary().SetOrRemove(FieldTypeInfo, EnumConverter.ToPdfName<FieldTypeKind>(fieldType));

		/// <summary>
		/// Gets or sets a value indicating whether a field is read-only.
		/// When set to <c>true</c>, the field value is not changed by user
		/// interaction.
		/// </summary>
		public bool ReadOnly
		{
			get => this.GetFlags().HasFlag(FieldFlags.ReadOnly);
			set
			{
				// Setting read-only also sets or clears the annotation's read-only flag with the same value.
				this.SetFlags(this.GetFlags().SetFlag(FieldFlags.ReadOnly, value));
				this.SetAnnotationReadOnly(value);
			}
		}

		/// <summary>
		/// A missing flags entry anywhere up the chain yields no flags set.
		/// </summary>
		internal FieldFlags GetFlags() => (PdfInteger)this.GetInheritableProperty(FlagsInfo) is { } flags
			? (FieldFlags)flags.Value
			: default;
		/// <summary>
		/// Zero flags remove the entry instead of writing an explicit zero.
		/// </summary>
		internal void SetFlags(FieldFlags flags) => this.GetFieldDictionary().SetOrRemove(FlagsInfo,
			flags != default ? PdfInteger.Create((int)flags) : null);

		#region Value

		private protected PdfBasicObject GetValueProtected() => this.GetInheritableProperty(ValueInfo);

		/// <summary>
		/// The value is cloned so the stored object is not shared with the caller or the source
		/// field.
		/// </summary>
		private protected void SetValueProtected(PdfBasicObject value) =>
			this.GetFieldDictionary().SetOrRemove(ValueInfo, value?.Clone());

		private protected PdfBasicObject GetDefaultValueProtected() => this.GetInheritableProperty(DefaultValueInfo);
		private protected void SetDefaultValueProtected(PdfBasicObject value) =>
			this.GetFieldDictionary().SetOrRemove(DefaultValueInfo, value?.Clone());

		#endregion

		/// <summary>
		/// Gets the field's actions.
		/// </summary>
		/// <value>
		/// The field's action collection.
		/// </value>
		public PdfFieldActionCollection Actions => this.actions ?? (this.actions = new PdfFieldActionCollection(this));

		#endregion

		#region PdfFormFieldNode

		PdfFormFieldNode IFieldNode.GetParent() => this.GetFormFieldNode();
		void IFieldNode.SetParent(PdfFormFieldNode parent) => this.SetFormFieldNode(parent);
		string IFieldNode.GetPartialName() => this.PartialName;
		bool IFieldNode.IsField() => true;
		PdfDictionary IFieldNode.GetDictionary() => this.Dictionary;
		PdfDictionary ILegacyAppearanceDictionaryContainer.GetLegacyAppearanceDictionaryOrNull()
		{
			// Prefers the direct legacy appearance entry and falls back to the one nested in the
			// legacy field dictionary.
			return (PdfDictionary)(this.Dictionary.Get(LegacyAppearanceInfo) ?? ((PdfDictionary)this.Dictionary.Get(LegacyFieldInfo))?.Get(ActionDictionaryInfo.AppearanceTypeInfo));
		}
		void ILegacyAppearanceDictionaryContainer.SetLegacyAppearanceDictionaryOrNull(PdfDictionary value)
		{
			// The stored dictionary is made direct; cached captions are then dropped so they are
			// rebuilt from the new dictionary.
			this.Dictionary.SetOrRemove(LegacyAppearanceInfo, value?.ToDirect(false));
			ActionDictionaryInfo.RemoveCachedCaptions(this.Dictionary);
		}

		#endregion

		/// <inheritdoc/>
		public override string ToString() => this.FieldType + " (Name: " + this.Name + ", Value: '" + (this.Value ?? string.Empty);

		internal PdfIndirectObject GetIndirectValueObject() => this.GetFieldDictionary().GetRecursiveOrThrow(ValueInfo.GetKey());

		/// <summary>
		/// Copies content from another field, possibly from another document.
		/// </summary>
		internal virtual void Clone(PdfField field)
		{
			var document = this.PdfDocument;

			// For a cross-document copy, the digester is keyed to the source so copied objects are
			// brought into this document.
			if (document != field.PdfDocument)
			{
				document.PdfObjectDigester.SetDigestKey(field.Source, this.Source);
			}

			this.ShallowClone(field);

			// Clone the Appearance Stream if defined and existing.
			if ((PdfStream)field.GetDictionary().Get(PdfObject.AppearanceStreamInfo) is { } stream)
			{
				// The appearance stream goes through the digester so this document gets its own
				// copy.
				this.Dictionary.SetOrRemove(PdfObject.AppearanceStreamInfo, document.PdfObjectDigester.Digest(stream));
			}

			// Flags are copied after the values because the shallow clone does not include them.
			this.SetFlags(field.GetFlags());
		}

		internal virtual void ShallowClone(PdfField field)
		{
			var document = this.PdfDocument;

			if (document == field.PdfDocument)
			{
				this.SetValueProtected(field.GetValueProtected());
				this.SetDefaultValueProtected(field.GetDefaultValueProtected());
			}
			else
			{
				// Containers from another document are cloned through the digester so their
				// references resolve in this document; simple values are copied directly.
				var value = field.GetValueProtected();
				this.SetValueProtected(value != null && value.IsContainer()
					? ((PdfBasicContainer)value).Clone(document.PdfObjectDigester.Digest)
					: value);

				value = field.GetDefaultValueProtected();
				this.SetDefaultValueProtected(value != null && value.IsContainer()
					? ((PdfBasicContainer)value).Clone(document.PdfObjectDigester.Digest)
					: value);
			}
		}

		/// <param name="field">Field from which data will be read when cloning.</param>
		internal virtual void CloneImpl(PdfField field)
		{
		}

		/// <summary>
		/// Lists the entries that are inherited, removed or promoted together; overrides can add
		/// type-specific entries.
		/// </summary>
		private protected virtual IEnumerable<InheritablePropertyInfo> GetInheritableFieldsInfo()
		{
			yield return FieldTypeInfo;
			yield return FlagsInfo;
			yield return ValueInfo;
			yield return DefaultValueInfo;
			yield return PdfAppearance.BackgroundColorInfo;
			yield return PdfAppearance.BorderColorInfo;
		}

		internal void InitializeInheritableFields()
		{
			foreach (var inheritableFieldInfo in this.GetInheritableFieldsInfo())
			{
				this.InitializePropertyIfMissing(inheritableFieldInfo);
			}
		}

		#region Value

		/// <summary>
		/// Only copies an inherited value down when this dictionary lacks its own entry, so
		/// explicit local values are never overwritten.
		/// </summary>
		private void InitializePropertyIfMissing(InheritablePropertyInfo info)
		{
			if (this.GetDictionary().Get(info) is null)
			{
				var value = this.GetInheritableProperty(info);
				if (value != null)
				{
					// Indirect containers are converted to direct copies so this dictionary holds
					// its own value instead of sharing the ancestor's object.
					this.GetDictionary().SetOrRemove(info, value.IsDirect()
						? value
						: ((PdfBasicContainer)value).ToDirect(true));
				}
			}
		}

		private static PdfBasicObject GetInheritableProperty(PdfDictionary dictionary, InheritablePropertyInfo info)
		{
			var value = dictionary.Get(info);

			// Walks up the parent chain until a dictionary defines the entry; returns null when no
			// ancestor defines it.
			while (value is null && FieldTreeNode.GetParentDictionary(dictionary, true, out _) is { } parent)
			{
				value = (dictionary = parent).Get(info);
			}

			return value;
		}

		/// <summary>
		/// Looks for the inheritable property in the dictionary or inside its parents.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <returns>The value.</returns>
		internal PdfBasicObject GetInheritableProperty(InheritablePropertyInfo info) =>
			GetInheritableProperty(this.GetDictionary(), info);

		internal void RemoveInheritableFields()
		{
			foreach (var inheritableFieldInfo in this.GetInheritableFieldsInfo())
			{
				this.RemoveProperty(inheritableFieldInfo);
			}
		}

		private void RemoveProperty(InheritablePropertyInfo info) =>
			this.GetDictionary().SetOrRemove(info, null);

		internal void PromoteInheritableFields()
		{
			foreach (var inheritableFieldInfo in this.GetInheritableFieldsInfo())
			{
				this.PromoteInheritableProperty(inheritableFieldInfo);
			}
		}

		/// <summary>
		/// Moves a locally defined entry up to the parent node; the parent gets a clone, so the two
		/// dictionaries do not share the object.
		/// </summary>
		private void PromoteInheritableProperty(InheritablePropertyInfo info)
		{
			var value = this.GetDictionary().Get(info);
			if (value != null)
			{
				this.GetDictionary().SetOrRemove(info, null);
				// Requires a parent node; a field without one would fail here.
				this.GetParentNode().GetDictionary().SetOrRemove(info, value.Clone());
			}
		}

		#endregion

		/// <summary>
		/// Builds the full name from this node up to the root, prepending each non-empty partial
		/// name, so nodes without a partial name add no extra separator.
		/// </summary>
		private string GetFullyQualifiedName()
		{
			var builder = new StringBuilder();

			IFieldNode node = this;
			FieldTreeNode parent;
			for (; node != null; node = parent)
			{
				if (!string.IsNullOrEmpty(node.GetPartialName()))
				{
					builder.Insert(0, builder.Length == 0
						? node.GetPartialName()
						: string.Format(CultureInfo.InvariantCulture, StringTable.Get(976853018), node.GetPartialName(), '.'));
				}

				parent = node.GetParent()?.GetTreeNode();
			}

			return builder.ToString();
		}
	}
}
