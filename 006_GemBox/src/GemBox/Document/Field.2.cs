using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a field, which resembles a building block in a document that can contain text, graphics, and other content.
	/// The field dynamically displays the field result, as a snapshot of the field evaluation.
	/// </summary>
	public sealed class Field : Inline, IContentElement, IColoredElement
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the Field class.
		/// </summary>
		/// <param name="document">Owning document</param>
		/// <param name="fieldType">Field type.</param>
		public Field(DocumentModel document, FieldType fieldType)
			: base(document)
		{
			this.fieldType = fieldType;
			this.instructionInlines = new InlineCollection(this);
			this.resultInlines = new InlineCollection(this);
			this.characterFormat = document.GetFormatStore().CreateDefaultFormat();
		}


		/// <summary>
		/// Initializes a new instance of the Field class.
		/// </summary>
		/// <param name="document">Owning document</param>
		/// <param name="fieldType">Field type.</param>
		/// <param name="instructionInlines">Collection of new instruction elements.</param>
		/// <param name="resultInlines">Collection of new result elements.</param>
		/// <exception cref="ArgumentNullException"><paramref name="instructionInlines"/> or <paramref name="resultInlines"/> is <see langword="null"/>.</exception>
		public Field(DocumentModel document, FieldType fieldType, IEnumerable<Inline> instructionInlines, IEnumerable<Inline> resultInlines)
			: this(document, fieldType)
		{
			// Checked after the chained constructor has run. Inlines are added in enumeration
			// order.
			ArgumentChecks.VerifyNotNull(instructionInlines, "instructionInlines");
			ArgumentChecks.VerifyNotNull(resultInlines, "resultInlines");

			foreach (Inline inline in instructionInlines)
				this.instructionInlines.Add(inline);

			foreach (Inline inline in resultInlines)
				this.resultInlines.Add(inline);
		}

		/// <summary>
		/// Initializes a new instance of the Field class.
		/// </summary>
		/// <param name="document">Owning document</param>
		/// <param name="fieldType">Field type.</param>
		/// <param name="instructionInlines">Collection of new instruction elements.</param>
		/// <param name="resultInlines">Array of new result elements.</param>
		/// <exception cref="ArgumentNullException"><paramref name="instructionInlines"/> or <paramref name="resultInlines"/> is <see langword="null"/>.</exception>
		public Field(DocumentModel document, FieldType fieldType, IEnumerable<Inline> instructionInlines, params Inline[] resultInlines)
			: this(document, fieldType, instructionInlines, (IEnumerable<Inline>)resultInlines)
		{ }

		/// <summary>
		/// Initializes a new instance of the Field class.
		/// </summary>
		/// <param name="document">Owning document</param>
		/// <param name="fieldType">Field type.</param>
		/// <param name="instructionInlines">Array of new instruction elements.</param>
		/// <exception cref="ArgumentNullException"><paramref name="instructionInlines"/> is <see langword="null"/>.</exception>
		public Field(DocumentModel document, FieldType fieldType, params Inline[] instructionInlines)
			: this(document, fieldType, instructionInlines, Array.Empty<Inline>())
		{ }

		/// <summary>
		/// Initializes a new instance of the Field class.
		/// </summary>
		/// <param name="document">Owning document</param>
		/// <param name="fieldType">Field type.</param>
		/// <param name="instructionText">Text of field instruction inline.</param>
		/// <param name="resultInlines">Collection of new result elements.</param>
		/// <exception cref="ArgumentNullException"><paramref name="instructionText"/> or <paramref name="resultInlines"/> is <see langword="null"/>.</exception>
		public Field(DocumentModel document, FieldType fieldType, string instructionText, IEnumerable<Inline> resultInlines)
			: this(document, fieldType, Run.CreateRuns(document, instructionText, characterFormat: null, instructionInlines: null), resultInlines)
		{ }

		/// <summary>
		/// Initializes a new instance of the Field class.
		/// </summary>
		/// <param name="document">Owning document</param>
		/// <param name="fieldType">Field type.</param>
		/// <param name="instructionText">Text of field instruction inline.</param>
		/// <param name="resultInlines">Array of new result elements.</param>
		/// <exception cref="ArgumentNullException"><paramref name="instructionText"/> or <paramref name="resultInlines"/> is <see langword="null"/>.</exception>
		public Field(DocumentModel document, FieldType fieldType, string instructionText, params Inline[] resultInlines)
			: this(document, fieldType, instructionText, (IEnumerable<Inline>)resultInlines)
		{ }

		/// <summary>
		/// Initializes a new instance of the Field class.
		/// </summary>
		/// <param name="document">Owning document</param>
		/// <param name="fieldType">Field type.</param>
		/// <param name="instructionText">Text of field instruction inline.</param>
		/// <param name="resultText">Text of field result inline.</param>
		/// <exception cref="ArgumentNullException"><paramref name="instructionText"/> or <paramref name="resultText"/> is <see langword="null"/>.</exception>
		public Field(DocumentModel document, FieldType fieldType, string instructionText, string resultText)
			: this(document, fieldType, instructionText, new Inline[] { new Run(document, resultText) })
		{ }


		/// <summary>
		/// Used by CloneForDocument. It copies the field code and a clone of the form data. The
		/// instruction and result inlines are not copied here, and the character format starts as
		/// the document default.
		/// </summary>
		private Field(DocumentModel document, Field copyFrom) : this(document, copyFrom.fieldType)
		{
			this.SetFieldCode(copyFrom.GetFieldCode());

			if (copyFrom.formData != null)
				this.formData = copyFrom.formData.Clone();
		}

		#endregion

		#region Properties

		internal bool IsUpdatable() => isUpdatable;
		internal void SetUpdatable(bool value) => isUpdatable = value;
		internal FieldCode? GetFieldCode() => fieldCode;
		private void SetFieldCode(FieldCode? value) => fieldCode = value;

		/// <summary>
		/// Gets or sets a value that indicates whether the field result should be recalculated at the next opportunity.
		/// </summary>
		public bool IsDirty { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether the field should be ingnored during field updates (<see cref="DocumentModel.UpdateFields"/>).
		/// </summary>
		public bool IsLocked { get; set; }

		internal string? GetInstructionSource() => instructionSource;
		internal void SetInstructionSource(string? value) => instructionSource = value;

		/// <summary> Gets <see cref="ElementType.Field"/>. </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType => ElementType.Field;

		/// <summary>
		/// The document follows the current character format owner.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document => characterFormat.GetDocument();

		/// <summary>
		/// Gets or sets the field character format.
		/// </summary>
		/// <exception cref="ArgumentValidationException">Value cannot be null when setting.</exception>
		public CharacterFormat CharacterFormat
		{
			// Each read returns a new wrapper over this field. Null resets to the document
			// default. Any other value is copied into this field's own format rather than shared.
			get { return new CharacterFormat((IFormatHost<FormatOwner>)this); }
			[param: AllowNull]
			set
			{
				if (value == null)
					this.characterFormat = this.Document.GetFormatStore().CreateDefaultFormat();
				else
					value.Copy(this, ref this.characterFormat);
			}
		}

		/// <summary>
		/// Gets the type of the field.
		/// </summary>
		public FieldType FieldType
		{
			get { return fieldType; }
		}

		/// <summary>
		/// Gets the collection of instruction elements.
		/// </summary>
		public InlineCollection InstructionInlines
		{
			get { return instructionInlines; }
		}

		/// <summary>
		/// Gets the collection of result elements.
		/// </summary>
		public InlineCollection ResultInlines
		{
			get { return resultInlines; }
		}

		/// <summary>
		/// Only a ListNum field with a registered list item swaps in that item's inlines. Otherwise
		/// the field's own results are returned.
		/// </summary>
		internal InlineCollection GetResultInlinesForList(ListRegistry limits)
		{
			if (this.FieldType != FieldType.ListNum)
				return this.resultInlines;

			var listItem = limits.GetListItem(this);

			if (listItem == null)
				return this.resultInlines;

			return listItem.Inlines!;
		}

		/// <summary>
		/// Null when the document has no markup limits, the field is not ListNum, or no list item
		/// is registered.
		/// </summary>
		public ListItem ListItem
		{
			get
			{
				var limits = this.Document.markupLimits;

				if (limits != null && this.fieldType == FieldType.ListNum)
					return limits.GetListItem(this);

				return null;
			}
		}

		/// <summary>
		/// Gets the specified form field data.
		/// </summary>
		public FormFieldData FormData
		{
			get
			{
				// A null from TryCreateFormData is not cached, so the next read tries again.
				if (this.formData == null)
					this.formData = (FormFieldData.TryCreateFormData(this));

				return this.formData;
			}
		}

		internal void SetFormData(FormFieldData? value)
		{
			this.formData = value;

			if (value != null)
				value.Field = this;
		}

		/// <summary>
		/// Requires both stored data and IsFormField. Reading FormData does not count until data is
		/// stored.
		/// </summary>
		internal bool HasFormData()
			=> this.formData != null && this.formData.IsFormField();

		internal bool IsFormFieldType()
			=> FormFieldData.IsFormFieldType(this.FieldType);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
			=> string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, FieldType={1}, InstructionInlines={2}", base.DebuggerDisplay, this.FieldType, TextUtils.NormalizeWhiteSpaces(this.InstructionInlines.Content.ToString()));

		#endregion

		#region Methods

		internal void UpdateFieldCode()
		{
			this.SetFieldCode(FieldCode.Parse(this.GetInstructionText()));
		}

		internal void ClearFieldCode()
		{
			this.SetFieldCode(null);
		}

		// Public Methods

		/// <summary>
		/// Gets text of the field instruction.
		/// </summary>
		/// <returns>Text of the field instruction.</returns>
		public string GetInstructionText()
		{
			StringBuilder sb = new StringBuilder();
			AppendInstructionText(sb, this.instructionInlines);
			// Trimming drops leading and trailing whitespace and newlines. An empty or cleared
			// instruction gives an empty string.
			return sb.ToString().Trim();
		}

		/// <summary>
		/// Updates the result of the field.
		/// </summary>
		public void Update()
		{
			// Unsupported field types leave the result unchanged.
			if (FieldResultRules.IsSupproted(this.FieldType))
			{
				// The nested inlines are materialised before Clear so the sequence is not
				// enumerated while this field's results change.
				var inlines = FieldResultRules.GetNestedFieldInlines(this).ToArray();
				this.ResultInlines.Clear();

				foreach (Inline inline in inlines)
				{
					// Each inline is detached from its current collection first, so it is moved
					// into the results rather than left attached elsewhere.
					if (inline.ParentCollection != null)
						inline.ParentCollection = null;

					this.ResultInlines.Add(inline);
				}
			}
		}

		// Clone methods -----------------------------------------------------------------

		/// <summary>
		/// Creates a new field that is a copy of the current instance.
		/// </summary>
		/// <param name="cloneResult">
		/// Specifies whether to clone result element in addition to cloning this element.
		/// </param>
		/// <returns>A field that is a copy of this instance.</returns>
		public new Field Clone(bool cloneResult)
		{
			return (Field)base.Clone(cloneResult);
		}

		/// <summary>
		/// The format is read before Clear because it is taken from the existing result runs.
		/// </summary>
		internal void SetResultText(string resultText)
		{
			CharacterFormat characterFormat = this.GetResultCharacterFormat();
			this.resultInlines.Clear();

			foreach (Inline inline in Run.CreateRuns(this.Document, resultText, characterFormat, instructionInlines: null))
				this.resultInlines.Add(inline);
		}

		/// <summary>
		/// A parsed field code decides whether a general format switch is present. Without one, the
		/// instruction text is parsed again on each call.
		/// </summary>
		internal CharacterFormat GetResultCharacterFormat()
		{
			return GetResultFormat(this.GetFieldCode() != null ? this.GetFieldCode().HasGeneralFormat() : this.HasGeneralFormat());
		}

		/// <summary>
		/// When useResultFormat is set, the format comes from the first Run in the result. For
		/// MergeField, a first run starting with « (U+00AB) is skipped once, so runs "«", "Name",
		/// "»" take their format from "Name". The language always comes from the field's own
		/// format. With no usable run, the field's format is cloned.
		/// </summary>
		internal CharacterFormat GetResultFormat(bool useResultFormat)
		{
			if (useResultFormat)
			{
				bool skipCharacterFormat = false;
				for (int i = 0; i < this.resultInlines.Count; i++)
				{
					if (this.resultInlines[i] is Run run)
					{
						if (!skipCharacterFormat && this.fieldType == FieldType.MergeField && StringHelper.StartsWith(run.Text, '\u00AB'))
						{
							skipCharacterFormat = true;
						}
						else
						{
							var characterFormat = run.CharacterFormat.Clone(true);
							characterFormat.Language = this.CharacterFormat.Language;
							return characterFormat;
						}
					}
				}
			}

			return this.CharacterFormat.Clone(true);
		}

		internal bool HasGeneralFormat()
		{
			foreach (FieldSwitch fieldSwitch in FieldSwitch.ParseInstructionText(this.GetInstructionText()))
			{
				if (fieldSwitch.GetElementType() == SwitchCategory.General && string.Equals(fieldSwitch.GetSwitchName(), "MERGEFORMAT", StringComparison.OrdinalIgnoreCase))
					return true;
			}

			return false;
		}

		// Explicitly implemented interface members

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content
		{
			// Only the result is exposed as content; instruction inlines are not.
			get { yield return this.resultInlines; }
		}

		bool IFormatSelector<FormatOwner>.GetParentProperties<T>(Func<FormatOwner, T> getter, out T property) => SelectorHelper<T>.GetParentProperties<T>(this, getter, out property);
		FormatOwner IFormatAccessor<FormatOwner>.GetParent() => characterFormat;
		/// <summary>
		/// A null parent falls back to a default format, so characterFormat is never left null.
		/// </summary>
		void IFormatAccessor<FormatOwner>.SetParent(FormatOwner parent) => this.characterFormat = parent ?? this.Document.GetFormatStore().CreateDefaultFormat();
		FormatCollection<FormatOwner> IFormatAccessor<FormatOwner>.GetParentProvider() => characterFormat.GetDocument().GetFormatStore().GetFormats();
		#endregion

		#region Fields

		private readonly FieldType fieldType;
		private readonly InlineCollection instructionInlines;
		private readonly InlineCollection resultInlines;
		private FormFieldData? formData;
		private FormatOwner characterFormat;
		private bool isUpdatable;
		private FieldCode? fieldCode;
		private string? instructionSource;
		#endregion

		// internal members: -----------------------------------------------------------------

		#region Explicit Interface Implementation

		Color IColoredElement.GetBackgroundColor()
		{
			return this.CharacterFormat.BackgroundColor;
		}
		#endregion

		#region Methods

		internal override Element CloneForDocument(DocumentModel document) => new Field(document, this) { Revision = this.Revision?.Clone() };

		internal override void AcceptVisitor(ElementVisitor visitor)
		{
			visitor.VisitField(this);
		}

		/// <summary>
		/// Instruction and result collections accept different types. Only instructions take
		/// OleObject, and only results take Group and Chart. Other collections owned by this field
		/// get the result list, and unrelated ones get none.
		/// </summary>
		internal override IEnumerable<ElementType> GetElementTypes(ElementCollection collection)
		{
			if (ReferenceEquals(collection, instructionInlines))
			{
				yield return ElementType.Run;
				yield return ElementType.SpecialCharacter;
				yield return ElementType.Hyperlink;
				yield return ElementType.Field;
				yield return ElementType.PreservedInline;
				yield return ElementType.BookmarkStart;
				yield return ElementType.BookmarkEnd;
				yield return ElementType.Shape;
				yield return ElementType.OleObject;
				yield return ElementType.TextBox;
				yield return ElementType.Picture;
				yield return ElementType.InlineContentControl;
				yield return ElementType.CommentStart;
				yield return ElementType.CommentEnd;
				yield return ElementType.MoveRangeSeparator;
				yield return ElementType.AlignmentTab;
				yield return ElementType.Note;
			}
			else if (ReferenceEquals(collection, resultInlines) || ReferenceEquals(collection?.GetOwnerElement(), this))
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

		/// <summary>
		/// Flattens inlines into text. Line breaks and carriage returns become newlines, tabs and
		/// alignment tabs become '\t', and content controls are walked recursively. Any other
		/// element type, for example a Hyperlink or Shape, empties the shared builder and ends this
		/// call. Inside a nested call, the enclosing loops keep appending after that point.
		/// </summary>
		private static void AppendInstructionText(StringBuilder sb, IEnumerable<Inline> inlines)
		{
			foreach (Inline inline in inlines)
			{
				switch (inline.ElementType)
				{
					case ElementType.Run:
						sb.Append(((Run)inline).Text);
						break;

					case ElementType.SpecialCharacter:
						// Other special character types add nothing.
						switch (((SpecialCharacter)inline).CharacterType)
						{
							case SpecialCharacterType.LineBreak:
							case SpecialCharacterType.ClearedLineBreak:
							case SpecialCharacterType.CarriageReturn:
								sb.AppendLine();
								break;
							case SpecialCharacterType.Tab:
								sb.Append('\t');
								break;
						}
						break;

					case ElementType.InlineContentControl:
						AppendInstructionText(sb, ((GemBox.Document.CustomMarkups.InlineContentControl)inline).Inlines);
						break;

					case ElementType.AlignmentTab:
						sb.Append('\t');
						break;

					// A nested field adds its evaluated nested inlines when its type is supported,
					// its result when the type uses the result as instruction, and nothing
					// otherwise.
					case ElementType.Field:
						Field field = (Field)inline;

						if (FieldResultRules.IsSupproted(field.FieldType))
						{
							AppendInstructionText(sb, FieldResultRules.GetNestedFieldInlines(field));
						}
						else if (FieldResultRules.UsesResultAsInstruction(field.FieldType) && field.ResultInlines != null)
						{
							// If Field has result element, use it.
							AppendInstructionText(sb, field.ResultInlines);
						}
						break;

					case ElementType.BookmarkStart:
					case ElementType.BookmarkEnd:
						break;

					default:
						sb.Length = 0;
						return;
				}
			}
		}

		#endregion
	}
}
