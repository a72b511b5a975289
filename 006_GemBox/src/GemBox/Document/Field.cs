/*
 * A Word field is modelled as an inline element that owns two element collections: one holding the
 * instruction and one holding the displayed result. Alongside them it keeps direct character
 * formatting, optional form-field data and a cached parsed instruction. Every public constructor
 * chains into the primary one, and the text overloads turn strings into runs first. Instruction
 * text is built by walking the instruction elements recursively; parsing it caches a
 * FieldFormatter, which later decides where new result text takes its formatting from. Update
 * regenerates results for textual fields through FieldEvaluator, while SetResultText replaces
 * results with freshly created runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;


namespace GemBox.Document {

	/// <summary>
	/// Represents a Word field.
	/// </summary>
	public sealed partial class Field : Inline, IContentElement, IColorHolder {

		/// <summary>
		/// Primary constructor that every public overload reaches. Both collections are created
		/// empty with this field as owner, and formatting starts as the document's default
		/// character style.
		/// </summary>
		public Field(DocumentModel document, FieldType fieldType)
			: base(document)
		{
			_fieldType = fieldType;
			_instructionElements = new ElementCollection<Element>(this, null);
			_resultElements = new ElementCollection<Element>(this, null);

			// The Document property reads through _characterFormat, so this must be assigned
			// before anything asks for Document.
			_characterFormat = document.GetFormatDefaults().GetCharacterStyle();
		}


		public Field(DocumentModel document, FieldType fieldType, IEnumerable<Element> instructionElements, IEnumerable<Element> resultElements)
			: this(document, fieldType)
		{
			// Both sequences are checked before any element is added, so a null argument leaves
			// both collections empty.
			ArgumentValidator.ThrowIfNull(instructionElements, ResourceStrings.GetString(-1865333602));
			ArgumentValidator.ThrowIfNull(resultElements, ResourceStrings.GetString(-1865333516));

			foreach (Element element in instructionElements)
				this.InstructionElements.Add(element);

			foreach (Element element in resultElements)
				this.ResultElements.Add(element);
		}


		public Field(DocumentModel document, FieldType fieldType, IEnumerable<Element> instructionElements, params Element[] resultElements)
			: this(document, fieldType, instructionElements, (IEnumerable<Element>) resultElements) { }


		/// <summary>
		/// Only instruction elements are given here, and the result collection stays empty.
		/// </summary>
		public Field(DocumentModel document, FieldType fieldType, params Element[] instructionElements)
			: this(document, fieldType, (IEnumerable<Element>) instructionElements, Array.Empty<Element>()) { }


		/// <summary>
		/// The instruction string is split into inlines by Run.CreateInlines with no character
		/// format.
		/// </summary>
		public Field(DocumentModel document, FieldType fieldType, string instructionText, IEnumerable<Element> resultElements)
			: this(document, fieldType, Run.CreateInlines(document, instructionText, null, null), resultElements) { }


		public Field(DocumentModel document, FieldType fieldType, string instructionText, params Element[] resultElements)
			: this(document, fieldType, instructionText, resultElements as IEnumerable<Element>) { }


		/// <summary>
		/// The result string becomes a single Run.
		/// </summary>
		public Field(DocumentModel document, FieldType fieldType, string instructionText, string resultText)
			: this(document, fieldType, instructionText, new[] {new Run(document, resultText)}) { }


		/// <summary>
		/// Copy constructor used by CreateCopy; it does not copy collection contents itself. The
		/// parsed instruction and context are assigned as the same objects, but form data is cloned
		/// and rebound through SetFormData so that the copy owns its own instance.
		/// </summary>
		Field(DocumentModel oldDocument, Field oldField)
			: this(oldDocument, oldField._fieldType)
		{
			this.SetParsedInstruction(oldField.GetParsedInstruction());
			this.SetContext(oldField.GetContext());

			if (oldField._formFieldData != null)
				this.SetFormData(oldField._formFieldData.Clone());
		}


		internal FieldFormatter GetParsedInstruction() => _parsedInstruction;
		void SetParsedInstruction(FieldFormatter parsedInstruction) => _parsedInstruction = parsedInstruction;


		/// <summary>
		/// Gets or sets a value specifying whether the field result should be recalculated when the document is opened.
		/// </summary>
		public bool IsDirty {
			get { return _isDirty; }
			set { _isDirty = value; }
		}


		/// <summary>
		/// Gets or sets a value specifying whether the field result is locked.
		/// </summary>
		public bool IsLocked {
			get { return _isLocked; }
			set { _isLocked = value; }
		}


		internal string GetInstructionTextCache() => _instructionTextCache;
		internal void SetInstructionTextCache(string instructionTextCache) => _instructionTextCache = instructionTextCache;


		/// <summary>
		/// Gets the type of the document content element.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType => ElementType.Field;


		/// <summary>
		/// Gets the document to which the content element belongs to.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document => _characterFormat.GetDocument();


		/// <summary>
		/// Gets or sets the character formatting of an inline content element.
		/// </summary>
		public CharacterFormat CharacterFormat {
			get { return new CharacterFormat(this); }
			[param: AllowNull]
			set {
				// Setting to the null represents clearing the direct character formatting.
				if (value == null) {
					_characterFormat = this.Document.GetFormatDefaults().GetCharacterStyle();
					return;
				}

				value.AssignTo(this, ref _characterFormat);
			}
		}


		/// <summary>
		/// Gets the type of the field.
		/// </summary>
		public FieldType FieldType => _fieldType;


		/// <summary>
		/// Gets the collection of elements defining the field.
		/// </summary>
		public ElementCollection<Element> InstructionElements => _instructionElements;


		/// <summary>
		/// Gets the collection of elements containing the field result.
		/// </summary>
		public ElementCollection<Element> ResultElements => _resultElements;


		/// <summary>
		/// For a ListNum field that the map knows, the mapped list item's inlines stand in for the
		/// stored result; every other case returns ResultElements. The map is used without a null
		/// check, so a caller with a ListNum field must pass one.
		/// </summary>
		internal ElementCollection GetListAwareResultElements(ListItemMap listItemMap)
		{
			if (this.FieldType != FieldType.ListNum)
				return this.ResultElements;

			var listItem = listItemMap.GetItem(this);
			if (listItem == null)
				return this.ResultElements;

			return listItem.Inlines;
		}


		public ListItem ListItem {
			get {
				// Yields null unless the document has a list item map and this is a ListNum field.
				var listItemMap = this.Document.ListItemMap;
				if (listItemMap != null && _fieldType == FieldType.ListNum)
					return listItemMap.GetItem(this);

				return null;
			}
		}


		public FormFieldData FormData {
			get {
				// Form data is created on first read and cached, so later reads return the same
				// instance.
				if (_formFieldData == null)
					_formFieldData = FormFieldData.DoCreate(this);

				return _formFieldData;
			}
		}


		/// <summary>
		/// Stores the form data and points its Field back at this field; passing null just clears
		/// the reference.
		/// </summary>
		internal void SetFormData(FormFieldData formData)
		{
			_formFieldData = formData;

			if (formData != null)
				formData.Field = this;
		}


		/// <summary>
		/// Unlike FormData, this never triggers lazy creation: with no form data it is false.
		/// </summary>
		internal bool HasCheckedFormData() => _formFieldData != null && _formFieldData.DoHasSetData();
		internal bool IsFormField() => FormFieldData.DoIsFormField(this.FieldType);


		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay => string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865333521), base.DebuggerDisplay, this.FieldType, StringJoiner2.Shorten(InstructionElements.Content.ToString()));


		/// <summary>
		/// The cached parse is not refreshed automatically when instruction elements change, so
		/// this must be called again. Clearing the cache makes GetResultCharacterFormat fall back
		/// to HasGeneralFormatSwitch.
		/// </summary>
		internal void ParseInstructionText() => this.SetParsedInstruction(FieldFormatter.Parse(GetInstructionText()));
		internal void ClearParsedInstruction() => this.SetParsedInstruction(null);


		/// <summary>
		/// Collects text from the instruction elements and trims both ends; for example, runs "
		/// MERGEFIELD " and "Name " give "MERGEFIELD Name".
		/// </summary>
		public string GetInstructionText()
		{
			StringBuilder stringBuilder = new StringBuilder();
			DoGetInstructionText(stringBuilder, (IEnumerable<Element>) this.InstructionElements);
			return stringBuilder.ToString().Trim();
		}


		/// <summary>
		/// Dispatches on element kind. Sections and block content controls recurse into their
		/// blocks, and each paragraph emits '\n' before its inlines so that paragraph boundaries
		/// separate words. Any other block type contributes nothing.
		/// </summary>
		static void DoGetInstructionText(StringBuilder stringBuilder, IEnumerable<Element> elements)
		{
			foreach (Element element in elements) {
				switch (element) {
					case Inline inline:
						DoGetInstructionText(stringBuilder, inline);
						break;

					case Section section:
						DoGetInstructionText(stringBuilder, section.Blocks.Select(block => (Element) block));
						break;

					case Paragraph paragraph:
						stringBuilder.Append('\n');
						DoGetInstructionText(stringBuilder, (IEnumerable<Inline>) paragraph.Inlines);
						break;

					case GemBox.Document.CustomMarkups.BlockContentControl blockContentControl:
						DoGetInstructionText(stringBuilder, blockContentControl.Blocks.Select(block => (Element) block));
						break;
				}
			}
		}


		static void DoGetInstructionText(StringBuilder stringBuilder, IEnumerable<Inline> inlines)
		{
			foreach (Inline inline in inlines)
				DoGetInstructionText(stringBuilder, inline);
		}


		/// <summary>
		/// Handles one inline. Runs add their text, bookmarks add nothing, line breaks and carriage
		/// returns add Environment.NewLine, and tabs add '\t'; other special characters are
		/// ignored.
		/// </summary>
		static void DoGetInstructionText(StringBuilder stringBuilder, Inline element)
		{
			switch (element.ElementType) {
				case ElementType.Run:
					stringBuilder.Append(((Run) element).Text);
					break;

				case ElementType.BookmarkStart:
				case ElementType.BookmarkEnd:
					break;

				case ElementType.SpecialCharacter:
					switch (((SpecialCharacter) element).CharacterType) {
						case SpecialCharacterType.LineBreak:
						case SpecialCharacterType.ClearedLineBreak:
							stringBuilder.AppendLine();
							break;

						case SpecialCharacterType.Tab:
							stringBuilder.Append('\t');
							break;

						case SpecialCharacterType.CarriageReturn:
							stringBuilder.AppendLine();
							break;
					}
					break;

				case ElementType.InlineContentControl:
					DoGetInstructionText(stringBuilder, (IEnumerable<Inline>) ((GemBox.Document.CustomMarkups.InlineContentControl) element).Inlines);
					break;

				case ElementType.AlignmentTab:
					stringBuilder.Append('\t');
					break;

				// For a nested textual field, its evaluated elements are appended. For a nested
				// page field, its stored result is appended. Any other nested field adds nothing.
				case ElementType.Field:
					var field = (Field) element;

					if (FieldEvaluator.IsTextualField(field.FieldType)) {
						DoGetInstructionText(stringBuilder, FieldEvaluator.GetFieldElements(field));
						break;
					}

					if (FieldEvaluator.IsPageField(field.FieldType) && field.ResultElements != null)
						DoGetInstructionText(stringBuilder, (IEnumerable<Element>) field.ResultElements);

					break;

				// Any other inline type resets the builder's length to zero, discarding everything
				// gathered so far, including text from outer calls that share this builder. For
				// example, run "A", a picture, then run "B" yields "B".
				default:
					stringBuilder.Length = 0;
					break;
			}
		}


		/// <summary>
		/// Only textual fields are regenerated; other field types keep their existing result
		/// unchanged.
		/// </summary>
		public void Update()
		{
			if (!FieldEvaluator.IsTextualField(this.FieldType))
				return;

			// ToArray finishes evaluation before the result collection is cleared.
			var fieldResultElements = FieldEvaluator.GetFieldElements(this).ToArray();

			ResultElements.Clear();
			foreach (var element in fieldResultElements) {
				// Each element is detached from any previous parent collection before it is added
				// here.
				if (element.ParentCollection != null)
					element.ParentCollection = null;

				ResultElements.Add(element);
			}
		}


		/// <summary>
		/// Passes cloneResult through to the base clone and casts the returned copy back to Field.
		/// </summary>
		public Field Clone(bool cloneResult) => (Field) base.Clone(cloneResult);


		#region Members needed for the internal interface implementation

		internal override Element CreateCopy(DocumentModel document) => new Field(document, this);


		internal override void AcceptVisitor(ElementVisitor visitor) => visitor.Visit(this);


		/// <summary>
		/// Answers only for this field's own collections or for collections whose parent is this
		/// field, and yields nothing for any other. Block types such as Section, Paragraph and
		/// Table are allowed alongside inlines.
		/// </summary>
		internal override IEnumerable<ElementType> GetContainerTypes(ElementCollection siblingElements)
		{
			if (siblingElements != this.InstructionElements && siblingElements != this.ResultElements && siblingElements?.GetParent() != this)
				yield break;

			yield return ElementType.Section;
			yield return ElementType.Paragraph;
			yield return ElementType.TableOfEntries;
			yield return ElementType.Table;
			yield return ElementType.BookmarkStart;
			yield return ElementType.BookmarkEnd;
			yield return ElementType.Field;
			yield return ElementType.Hyperlink;
			yield return ElementType.Shape;
			yield return ElementType.Group;
			yield return ElementType.PreservedDrawingElement;
			yield return ElementType.TextBox;
			yield return ElementType.Picture;
			yield return ElementType.Run;
			yield return ElementType.SpecialCharacter;
			yield return ElementType.PreservedInline;
			yield return ElementType.Note;
			yield return ElementType.BlockContentControl;
			yield return ElementType.InlineContentControl;
			yield return ElementType.Chart;
			yield return ElementType.CommentStart;
			yield return ElementType.CommentEnd;
			yield return ElementType.MoveRangeSeparator;
			yield return ElementType.AlignmentTab;
			yield return ElementType.OleObject;
			yield return ElementType.EditableRangeStart;
			yield return ElementType.EditableRangeEnd;
		}


		internal void SetResultText(string newResultText)
		{
			// The format is captured before Clear because it may come from the first result run,
			// which Clear removes.
			var characterFormat = this.GetResultCharacterFormat();

			this.ResultElements.Clear();
			foreach (Inline element in Run.CreateInlines(this.Document, newResultText, characterFormat, null))
				this.ResultElements.Add(element);
		}


		/// <summary>
		/// If a parsed instruction is cached, its UsesInvariantCulture answer decides; otherwise
		/// the instruction text is reparsed to look for the general switch.
		/// </summary>
		internal CharacterFormat GetResultCharacterFormat() => GetResultCharacterFormat(GetParsedInstruction()?.UsesInvariantCulture() ?? HasGeneralFormatSwitch());
		/// <summary>
		/// When true, the first Run in the results supplies the format. For a MergeField, one
		/// leading run starting with '«' is skipped, so results "«", "Name", "»" use the "Name"
		/// run. With no qualifying Run, or when false, the field's own format is used.
		/// </summary>
		internal CharacterFormat GetResultCharacterFormat(bool useFirstResultRun)
		{
			if (useFirstResultRun) {
				bool hasFoundOpeningBracket = false;

				for (int i = 0; i < ResultElements.Count; i++) {
					var run = ResultElements[i] as Run;
					if (run == null)
						continue;

					if (!hasFoundOpeningBracket && _fieldType == FieldType.MergeField && StringExtensions.StartsWith(run.Text, '«')) {
						hasFoundOpeningBracket = true;
						continue;
					}

					return GetCharacterFormatForResult(run.CharacterFormat);
				}
			}

			return GetCharacterFormatForResult(this.CharacterFormat);
		}


		/// <summary>
		/// Returns a clone of the chosen format, but its Language is always taken from the field's
		/// own format.
		/// </summary>
		CharacterFormat GetCharacterFormatForResult(CharacterFormat fieldResultCharacterFormat)
		{
			var resultCharacterFormat = fieldResultCharacterFormat.Clone();
			resultCharacterFormat.Language = this.CharacterFormat.Language;
			return resultCharacterFormat;
		}
		
		
		/// <summary>
		/// Reparses the instruction text on each call and stops at the first general-kind part
		/// whose name matches the resource string, ignoring case.
		/// </summary>
		internal bool HasGeneralFormatSwitch()
		{
			foreach (FieldInstruction part in FieldInstruction.Parse(GetInstructionText())) {
				if (part.GetKind() == FieldKind.General && string.Equals(part.GetName(), ResourceStrings.GetString(-1865333541), StringComparison.OrdinalIgnoreCase))
					return true;
			}

			return false;
		}

		#endregion

		#region Members needed for the implementation of special interfaces

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content {
			// Only the result collection is exposed as content; instruction elements are not
			// included.
			get { yield return this.ResultElements; }
		}


		bool ITryConverter<TextStyle>.TryMap<U>(Func<TextStyle, U> mapping, out U value) => ElementFinder.Find(this, mapping, out value);


		TextStyle IFormatHolder<TextStyle>.GetItem() => _characterFormat;
		/// <summary>
		/// Assigning null restores the document default style, just as the CharacterFormat setter
		/// does.
		/// </summary>
		void IFormatHolder<TextStyle>.SetItem(TextStyle value) => _characterFormat = value ?? this.Document.GetFormatDefaults().GetCharacterStyle();
		StyleDescriptor<TextStyle> IFormatHolder<TextStyle>.GetDescriptor() => _characterFormat.GetDocument().GetFormatDefaults().GetCharacterStyleDescriptor();


		Color IColorHolder.GetColor() => this.CharacterFormat.BackgroundColor;

		#endregion

		#region Members needed for the binary compatibility

		[Obsolete("Use Field.InstructionElements instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public InlineCollection InstructionInlines => _instructionInlines ?? (_instructionInlines = new InlineCollection(this, this.InstructionElements));


		[Obsolete("Use Field.ResultElements instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public InlineCollection ResultInlines => _resultInlines ?? (_resultInlines = new InlineCollection(this, this.ResultElements));

		#endregion
	}
}
