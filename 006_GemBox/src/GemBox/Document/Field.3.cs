using GemBox.Document.CustomMarkups;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a generic field.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This element can have complex content which can be inspected using the <see cref="ElementCollection.Elements"/>.
	/// </para>
	/// </remarks>
	// Schema: CT_SimpleField
	// Schema: CT_FldChar
	// Schema: CT_Text
	public sealed class Field : Inline, IContentElement, IHasBackground
	{
		FormFieldData? formData;
		CharacterFormatAttributes characterFormat;
		bool isDirtyInternal;
		WasReferenceInternal? wasReferenceInternal;
		bool isDirty;
		bool isLocked;
		string? alternativeTextInternal;

		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class, for the specified document, field type and collection of instruction inlines.
		/// </summary>
		public Field(DocumentModel document, FieldType fieldType) : base(document)
		{
			InstructionInlines = new InlineCollection(this);
			ResultInlines = new InlineCollection(this);
			// The field gets a copy, so changes to its formatting never alter the document
			// default.
			characterFormat = document.DefaultCharacterFormat.Clone();
			FieldType = fieldType;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class, for the specified document, field type and collections of instruction and result content.
		/// </summary>
		// Reference: M:Word.Document.Fields.Add(Word.Range,System.Object,System.Object,System.Object)
		public Field(DocumentModel document, FieldType fieldType, IEnumerable<Inline> instructionInlines, IEnumerable<Inline> resultInlines) : this(document, fieldType)
		{
			Utility.Assert.IsNotNull(instructionInlines, nameof(instructionInlines));
			Utility.Assert.IsNotNull(resultInlines, nameof(resultInlines));

			foreach (Inline item in instructionInlines)
				InstructionInlines.Add(item);
			foreach (Inline item in resultInlines)
				ResultInlines.Add(item);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class, for the specified document, field type and collections of instruction and result content.
		/// </summary>
		// Reference: M:Word.Document.Fields.Add(Word.Range,System.Object,System.Object,System.Object)
		public Field(DocumentModel document, FieldType fieldType, IEnumerable<Inline> instructionInlines, params Inline[] resultInlines) :
			this(document, fieldType, instructionInlines, (IEnumerable<Inline>)resultInlines)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class, for the specified document, field type and collections of instruction and result content.
		/// </summary>
		// Reference: M:Word.Document.Fields.Add(Word.Range,System.Object,System.Object,System.Object)
		public Field(DocumentModel document, FieldType fieldType, params Inline[] instructionInlines) : this(document, fieldType, instructionInlines, System.Array.Empty<Inline>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class, for the specified document, field type, instruction text and result content.
		/// </summary>
		// Reference: M:Word.Document.Fields.Add(Word.Range,System.Object,System.Object,System.Object)
		public Field(DocumentModel document, FieldType fieldType, string instructionText, IEnumerable<Inline> resultInlines) :
			this(document, fieldType, Run.Create(document, instructionText, null, null), resultInlines)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class, for the specified document, field type, instruction text and result content.
		/// </summary>
		// Reference: M:Word.Document.Fields.Add(Word.Range,System.Object,System.Object,System.Object)
		public Field(DocumentModel document, FieldType fieldType, string instructionText, params Inline[] resultInlines) :
			this(document, fieldType, instructionText, (IEnumerable<Inline>)resultInlines)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class, for the specified document, field type, instruction text and result text.
		/// </summary>
		// Reference: M:Word.Document.Fields.Add(Word.Range,System.Object,System.Object,System.Object)
		public Field(DocumentModel document, FieldType fieldType, string instructionText, string resultText) :
			this(document, fieldType, instructionText, new Run(document, resultText))
		{
		}

		/// <summary>
		/// Only the field type, parsed instruction data and a copy of the form data come from the
		/// source. Both inline collections start empty here.
		/// </summary>
		Field(DocumentModel document, Field source) : this(document, source.FieldType)
		{
			SetWasReferenceInternal(source.WasReferenceInternal);
			// Form data is copied only if the source already created it; otherwise FormData
			// creates it on first access.
			if (source.formData != null)
				formData = source.formData.Clone();
		}

		internal bool IsDirtyInternal => isDirtyInternal;

		internal void SetIsDirtyInternal(bool value) => isDirtyInternal = value;

		internal WasReferenceInternal? WasReferenceInternal => wasReferenceInternal;

		private void SetWasReferenceInternal(WasReferenceInternal? value) => wasReferenceInternal = value;

		/// <summary>
		/// Gets or sets a value indicating whether the formatting of the field result content is not up-to-date.
		/// </summary>
		/// <remarks>
		/// This property is loaded/saved only for DOCX file format.
		/// </remarks>
		// OOXML: w:fldChar/@w:dirty
		// Reference: M:Word.FormField.RecalculateField
		public bool IsDirty
		{
			get => isDirty;
			set => isDirty = value;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field result is protected from being changed.
		/// </summary>
		/// <remarks>
		/// This property is loaded/saved only for DOCX file format.
		/// </remarks>
		// OOXML: w:fldChar/@w:fldLock
		// Reference: M:Word.FormField.Lock
		public bool IsLocked
		{
			get => isLocked;
			set => isLocked = value;
		}

		internal string? AlternativeTextInternal => alternativeTextInternal;

		internal void SetAlternativeTextInternal(string? value) => alternativeTextInternal = value;

		/// <summary>
		/// Gets the <see cref="ElementType.Field"/> value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType => ElementType.Field;

		/// <summary>
		/// Gets the <see cref="DocumentModel"/> instance, that owns this element.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document => characterFormat.Document;

		/// <summary>
		/// Gets or sets the character formatting of this element.
		/// </summary>
		/// <remarks>
		/// If value is set to <see langword="null"/>, the default character formatting of <see cref="Field.Document"/> will be used.
		/// </remarks>
		public CharacterFormat CharacterFormat
		{
			// Each get returns a new wrapper over this field's attributes.
			get => new CharacterFormat(this);
			[param: AllowNull]
			set
			{
				if (value == null)
				{
					// Null resets the field to a fresh copy of the document defaults.
					characterFormat = this.Document.DefaultCharacterFormat.Clone();
					return;
				}

				value.Set(this, ref characterFormat);
			}
		}

		/// <summary>
		/// Gets type of the field.
		/// </summary>
		public FieldType FieldType { get; }

		/// <summary>
		/// Gets collection of inline elements that specify field instruction.
		/// </summary>
		public InlineCollection InstructionInlines { get; }

		/// <summary>
		/// Gets collection of inline elements that specify field result content, which is generated after field is calculated and is displayed in the document.
		/// </summary>
		public InlineCollection ResultInlines { get; }

		internal InlineCollection GetResultInlines(MailMerge mailMerge)
		{
			// Only LISTNUM fields have a computed list item. If none can be computed, the stored
			// result is used.
			if (this.FieldType != FieldType.ListNum)
				return ResultInlines;

			var item = mailMerge.GetOrCalculateListItem(this);
			return item == null ? ResultInlines : item.Inlines;
		}

		/// <summary>
		/// Gets a list item of this field, of type <see cref="FieldType.ListNum"/>, or <see langword="null"/>.
		/// </summary>
		public ListItem? ListItem
		{
			get
			{
				var mailMerge = this.Document.MailMergeInternal;
				return mailMerge == null || this.FieldType != FieldType.ListNum ? null : mailMerge.GetOrCalculateListItem(this);
			}
		}

		/// <summary>
		/// Gets data of a form field, when applicable.
		/// </summary>
		public FormFieldData? FormData
		{
			get
			{
				// A null result is not cached, so every later access calls CreateFor again.
				if (formData == null)
					formData = FormFieldData.CreateFor(this);

				return formData;
			}
		}

		internal void SetFormData(FormFieldData formData)
		{
			this.formData = formData;
			// The back-reference ties the form data to this field. Passing null clears only this
			// side.
			if (formData != null)
				formData.Field = this;
		}

		/// <summary>
		/// Unlike FormData, this does not create form data lazily.
		/// </summary>
		internal bool HasFormData => formData != null && formData.HasFormData;

		internal bool IsFormField => FormFieldData.CanHaveFormData(FieldType);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, @"{0},{1}{{{2}}}", base.DebuggerDisplay, FieldType, StringUtility.GetDocumentContent(InstructionInlines.Content.ToString()));
			}
		}

		/// <summary>
		/// Updates instruction data.
		/// </summary>
		internal void UpdateInstructionData()
		{
			// The instruction text is parsed again, so call this after InstructionInlines changes.
			SetWasReferenceInternal(WasReferenceInternal.Parse(GetInstructionText()));
		}

		/// <summary>
		/// Removes instruction data.
		/// </summary>
		internal void RemoveInstructionData()
		{
			SetWasReferenceInternal(null);
		}

		/// <summary>
		/// Gets the instruction text.
		/// </summary>
		public string GetInstructionText()
		{
			var result = new StringBuilder();
			AppendTexts(result, this.InstructionInlines);
			// Trim drops surrounding whitespace, including newlines from leading or trailing
			// breaks, e.g. " MERGEFIELD Name " gives "MERGEFIELD Name".
			return result.ToString().Trim();
		}

		static void AppendTexts(StringBuilder result, IEnumerable<Inline> inlines)
		{
			foreach (var inline in inlines)
			{
				switch (inline.ElementType)
				{
					case ElementType.Run:
						result.Append(((Run)inline).Text);
						break;

					case ElementType.SpecialCharacter:
						switch (((SpecialCharacter)inline).CharacterType)
						{
							case SpecialCharacterType.LineBreak:
							case SpecialCharacterType.ClearedLineBreak:
								// Line breaks and carriage returns both become
								// Environment.NewLine.
								result.AppendLine();
								break;

							case SpecialCharacterType.Tab:
								result.Append('\t');
								break;

							case SpecialCharacterType.CarriageReturn:
								result.AppendLine();
								break;
						}

						break;

					case ElementType.InlineContentControl:
						AppendTexts(result, ((InlineContentControl)inline).Inlines);
						break;

					case ElementType.AlignmentTab:
						result.Append('\t');
						break;

					case ElementType.Field:
						var field = (Field)inline;
						// A nested merge field adds its merge content and a fixed-result field
						// adds its result. Other nested fields add nothing.
						if (FieldTypeUtility.IsMergeField(field.FieldType))
						{
							AppendTexts(result, FieldTypeUtility.GetMergeFieldContent(field)!);
						}
						else if (FieldTypeUtility.IsFieldWithFixedResult(field.FieldType) && field.ResultInlines != null)
						{
							AppendTexts(result, field.ResultInlines);
						}
						break;

					case ElementType.BookmarkStart:
					case ElementType.BookmarkEnd:
						break;

					default:
						// Any other inline type, such as a picture, shape, hyperlink or note,
						// empties the shared builder, so the instruction text is given up rather
						// than returned partly.
						result.Length = 0;
						return;
				}
			}
		}

		/// <summary>
		/// Updates field's result content as if field was updated from Microsoft Word.
		/// </summary>
		public void Update()
		{
			// Only merge fields are refreshed; for any other field type Update leaves the result
			// as it is.
			if (FieldTypeUtility.IsMergeField(this.FieldType))
			{
				// Obtain result inlines.
				var oldResultInlines = System.Linq.Enumerable.ToArray(FieldTypeUtility.GetMergeFieldContent(this)!);

				// Refresh result inlines.
				var resultInlines = ResultInlines;
				resultInlines.Clear();
				foreach (var inline in oldResultInlines)
				{
					// An inline still attached to another collection is detached first, so Add
					// receives an inline with no parent.
					if (inline.ParentCollection != null)
						inline.SetParentCollection(null);

					resultInlines.Add(inline);
				}
			}
		}

		/// <summary>
		/// Returns a deep copy of the current <see cref="Field"/> object, containing clones of child <see cref="Element"/> instances.
		/// </summary>
		/// <param name="cloneResult">
		/// Indicates whether <see cref="ResultInlines"/> should be cloned (deep copied) as well.
		/// Instruction content is always cloned so if result is not needed this can be set to <see langword="false"/> for better cloning performance.
		/// </param>
		public new Field Clone(bool cloneResult)
		{
			return (Field)base.Clone(cloneResult);
		}

		// Base method overrides.

		internal override Element CloneCore(DocumentModel target)
		{
			return new Field(target, this) { Revision = Revision?.Clone() };
		}

		internal override void Accept(InlineVisitor visitor)
		{
			visitor.VisitField(this);
		}

		internal override IEnumerable<ElementType> GetSubtreeElementTypes(ElementCollection container)
		{
			if (ReferenceEquals(container, this.InstructionInlines))
			{
				yield return ElementType.Run;
				yield return ElementType.SpecialCharacter;
				yield return ElementType.Hyperlink;
				yield return ElementType.Field;
				yield return ElementType.PreservedInline;
				yield return ElementType.BookmarkStart;
				yield return ElementType.BookmarkEnd;
				yield return ElementType.Shape;
				yield return ElementType.TextBox;
				yield return ElementType.Picture;
				yield return ElementType.InlineContentControl;
				yield return ElementType.CommentStart;
				yield return ElementType.CommentEnd;
				yield return ElementType.MoveRangeSeparator;
				yield return ElementType.AlignmentTab;
				yield return ElementType.Note;
			}
			else if (ReferenceEquals(container, this.ResultInlines) || ReferenceEquals(container?.GetOwningField(), this))
			{
				yield return ElementType.Run;
				yield return ElementType.SpecialCharacter;
				yield return ElementType.Shape;
				yield return ElementType.Group;
				yield return ElementType.TextBox;
				yield return ElementType.Picture;
				yield return ElementType.Hyperlink;
				yield return ElementType.Field;
				yield return ElementType.BookmarkStart;
				yield return ElementType.BookmarkEnd;
				yield return ElementType.PreservedInline;
				yield return ElementType.InlineContentControl;
				yield return ElementType.Chart;
				yield return ElementType.CommentStart;
				yield return ElementType.CommentEnd;
				yield return ElementType.MoveRangeSeparator;
				yield return ElementType.AlignmentTab;
				yield return ElementType.Note;
			}
		}

		internal void SetResultText(string text)
		{
			// The format is read before Clear because it is taken from the current result runs;
			// clearing first would lose the preserved formatting.
			var format = GetResultCharacterFormat();
			ResultInlines.Clear();
			foreach (var inline in Run.Create(this.Document, text, format, null))
				ResultInlines.Add(inline);
		}

		internal CharacterFormat GetResultCharacterFormat()
		{
			// Parsed instruction data decides when it exists; otherwise the switches are read
			// again from the instruction text.
			return GetResultCharacterFormat(WasReferenceInternal != null ? WasReferenceInternal.PreserveFormatting : HasPreserveFormattingSwitch());
		}

		internal CharacterFormat GetResultCharacterFormat(bool preserveFormatting)
		{
			if (preserveFormatting)
			{
				var mergeFieldStartSkipped = false;
				for (int i = 0; i < ResultInlines.Count; i++)
				{
					if (ResultInlines[i] is Run run)
					{
						// For MERGEFIELD results, the first run ending in '«' is passed over once,
						// so the format comes from the run after the opening marker.
						if (!mergeFieldStartSkipped && this.FieldType == FieldType.MergeField && run.Text.EndsWith('«'))
						{
							mergeFieldStartSkipped = true;
						}
						else
						{
							var format = run.CharacterFormat.Clone(true);
							// The run's formatting is kept, but the language always comes from the
							// field.
							format.Language = this.CharacterFormat.Language;
							return format;
						}
					}
				}
			}

			// This is the fallback when formatting is not preserved or no suitable run exists.
			return this.CharacterFormat.Clone(true);
		}

		internal bool HasPreserveFormattingSwitch()
		{
			foreach (var fieldSwitch in FieldSwitch.Parse(GetInstructionText()))
			{
				// The argument is compared ignoring case.
				if (fieldSwitch.Type == FieldSwitchType.General && string.Equals(fieldSwitch.Argument, FieldSwitch.PreserveFormattingArgument, System.StringComparison.OrdinalIgnoreCase))
					return true;
			}

			return false;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content
		{
			get
			{
				// Only the result is exposed as content; instruction inlines are not.
				yield return ResultInlines;
			}
		}

		// Attribute access

		bool IAttributeReader<CharacterFormatAttributes>.TryGetAttribute<T>(System.Func<CharacterFormatAttributes, T> selector, out T value)
		{
			return AttributeLookup.TryGetValue(this, selector, out value);
		}

		CharacterFormatAttributes IAttributeOwner<CharacterFormatAttributes>.GetAttributes() => characterFormat;

		void IAttributeOwner<CharacterFormatAttributes>.SetAttributes(CharacterFormatAttributes value)
		{
			// Null resets the field to a copy of the document defaults.
			characterFormat = value ?? this.Document.DefaultCharacterFormat.Clone();
		}

		IAttributeSource<CharacterFormatAttributes> IAttributeOwner<CharacterFormatAttributes>.GetParentAttributes() => characterFormat.Document.DefaultCharacterFormat.AsSource();

		// IHasBackground

		Color IHasBackground.GetBackground() => CharacterFormat.BackgroundColor;
	}
}
