/*
 * Builds a GemBox DocumentModel from a tree of reader elements, up to a set number of paragraphs.
 * ImportNode walks the top-level children through ProcessChildren, which routes each block element
 * to the paragraph, table or bookmark readers; paragraphs then pass their inline children to the
 * run, hyperlink, field and form-field readers. Every reader writes through one DocumentWriter4
 * and one BlockContextTracker, which the constructor wires together, so each entered block
 * collection takes the content until it is exited. A remaining-block counter shared by all readers
 * enforces the free limit. A stack of per-row flags lets visible cell content override a row's
 * hidden format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Tables;
using GemBox.Document.Drawing;

// Converts a read document to GemBox.Document.DocumentModel.
internal abstract class ConverterBase2 : IResourceTable {

	// Fields.
	private readonly List<bool> rowHiddenFlags;
	/// <summary>
	/// Appended as an ordinary character wherever the matching element appears in a run.
	/// </summary>
	private readonly char nonBreakingHyphen;

	/// <summary>
	/// Source of the target model, the resource lookups (styles, numbering) and the shared bookmark
	/// map.
	/// </summary>
	protected readonly DocumentReadContext readContext;
	/// <summary>
	/// Counts down once per paragraph begun. The value -1 means "stop reading": every walk loop
	/// checks for it and breaks. When the trial path is taken it drops below -1, so it never equals
	/// 0 or -1 again.
	/// </summary>
	private int remainingBlocks;
	/// <summary>
	/// Receives all text, inlines, fields and paragraphs; it is built on blockTracker, so it works
	/// on the same entered collections as the converter.
	/// </summary>
	private readonly DocumentWriter4 writer;
	/// <summary>
	/// Holds the stack of block collections; ProcessChildren enters one when it creates a part and
	/// exits it afterwards.
	/// </summary>
	private readonly BlockContextTracker blockTracker;

	// Constructors.
	protected ConverterBase2(DocumentReadContext documentReader, int maxBlockComponentsToRead) {
		// One entry per table row being read, used as a stack: ReadTable pushes true (assume
		// hidden), AddCellEnd clears every entry when visible content appears, and ReadTable pops
		// its own entry when the row ends. Nested tables therefore also mark their enclosing rows
		// as visible.
		this.rowHiddenFlags = new List<bool>();
		this.nonBreakingHyphen = '‑'; // Represents a non-breaking hyphen.
		this.blockTracker = new BlockContextTracker();

		this.readContext = documentReader;
		this.remainingBlocks = maxBlockComponentsToRead;
		// The writer gets the same tracker instance the converter enters and exits blocks on.
		this.writer = new DocumentWriter4(documentReader.GetModel(), this.blockTracker);
	}

	// Properties.
	public DocumentModel Document {
		get { return this.readContext.GetModel(); }
	}

	// Methods.
	protected IDictionary<int, string> GetBookmarks() {
		// Id-to-name map shared across the whole read: bookmark starts add to it and bookmark ends
		// look names up in it.
		return this.readContext.GetListNames();
	}
	protected DocumentWriter4 GetWriter() {
		return this.writer;
	}
	protected BlockContextTracker GetBlockBuilder() {
		return this.blockTracker;
	}
	protected BlockCollection GetCurrentBlocks() {
		return this.blockTracker.GetCurrentBlocks();
	}
	public IDictionary<string, StyleDefinition2> GetFontEntries() {
		return this.readContext.GetStyleParts();
	}
	public IDictionary<string, byte[]> GetResourceBytes() {
		return this.readContext.GetEmbeddedFiles();
	}

	/// <summary>
	/// Entry point. OnStart runs first so a subclass can reset state. Top-level children go through
	/// ProcessChildren with no part factory, so blocks land in the current collection, and
	/// ShouldSkip decides for the matching elements whether to stop.
	/// </summary>
	public virtual void ImportNode(ElementReader2 fsBlock) {

		// Clears the previous data.
		this.OnStart();

		// Processes block components (usually reads sections).
		this.ProcessChildren(fsBlock, null, ResourceStrings.GetString(-1865404500), this.ShouldSkip);

		// Flushes the pending content and updates the fields.
		this.writer.FlushPendingToParagraph();
		// Runs only after the final flush, so the last pending paragraph's fields are included.
		this.writer.UpdateFields();
	}

	/// <summary>
	/// Hook called before reading and again each time an active section is closed after a
	/// paragraph.
	/// </summary>
	protected virtual void OnStart() {
	}

	/// <summary>
	/// Returning true makes ProcessChildren stop walking; the base never stops.
	/// </summary>
	protected virtual bool ShouldSkip(ElementReader2 componentToProcess) {
		return false;
	}

	/// <summary>
	/// Walks the children of fsBlock. Children named elementText go to elementAction, and a true
	/// return ends the walk. Every other child is a block component. When func is given, the target
	/// collection is created lazily: only the first block child calls func and enters it in the
	/// tracker, and it is exited once at the end. So an element with no block children creates
	/// nothing, which is what lets ProcessTextBox return null.
	/// </summary>
	protected void ProcessChildren(ElementReader2 fsBlock, Func<BlockCollection> func, string elementText, Func<ElementReader2, bool> elementAction) {

		// Initialization.
		bool callStartAction = false;

		// Reads the 'fsBlock'.
		foreach (ElementReader2 fs in fsBlock.WalkElements(DocumentPropertyMapper.ChildSelector)) {

			// Stops reading when the specified number of blocks is read.
			if (this.remainingBlocks == -1)
				break;

			// With a null elementText, only a child whose name is also null would reach
			// elementAction.
			if (fs.GetName() == elementText) {
				if (elementAction(fs))
					break;
			}
			else {
				// Creates new document part when the first nested element is a block level element.
				if (!callStartAction && func != null) {
					// Entered before the first block is processed, so that block and every later
					// one go into the new collection.
					this.blockTracker.EnterBlock(func());
					callStartAction = true;
				}

				// Adds block elements to the active document part collection.
				this.ProcessBlockComponentInner(fs);
			}
		}

		// Closes the active document part collection if some of the block elements were added.
		if (callStartAction)
			this.blockTracker.ExitBlock();
	}

	private void ProcessBlockComponentInner(ElementReader2 component) {

		string name = component.GetName();
		// Four kinds are handled here and any other name is ignored: a nested container (recursed
		// with the same skip rule), paragraphs, a table, and a bookmark-type element.
		if (name == ResourceStrings.GetString(-1864898083)) {

			// Reads the nested block components.
			this.ProcessChildren(component, null, ResourceStrings.GetString(-1865404500), this.ShouldSkip);
		}
		else if (name == ResourceStrings.GetString(-1865225343)) {

			// A true result from ReadParagraphs comes from the paragraph-properties read. It
			// closes the section only when one is active; otherwise the paragraph just ends.
			if (this.ReadParagraphs(component) && this.blockTracker.IsInSection()) {

				// Closes the active section.
				this.blockTracker.ExitBlock();

				// Starts anew since the active section was closed.
				this.OnStart();
			}
		}
		else if (name == ResourceStrings.GetString(-1865400192)) {
			this.ProcessTable(component);
		}
		else if (name == ResourceStrings.GetString(-1864907628)) {

			// Adds a bookmark.
			var inline = this.GetSpecialInlineElementToAdd(component);
			// The second argument is true only when the type attribute equals the start value
			// exactly. GetSpecialInlineElementToAdd lowercases it first, so the two comparisons
			// can differ on case.
			this.writer.AddInline(inline, component[ResourceStrings.GetString(-1865214328)] == ResourceStrings.GetString(-1864915965));
		}
	}

	private bool ReadParagraphs(ElementReader2 paragraphsComponent) {

		// Can return null; later steps then skip everything that needs a paragraph, and properties
		// are read into a detached one.
		Paragraph paragraph = this.writer.BeginParagraph();
		if (paragraph != null) {
			// Post-decrement: the paragraph that finds the counter at 0 triggers the limit. For
			// example, a limit of 2 lets paragraphs one and two through, and paragraph three finds
			// 0 and sets it to -1.
			if (this.remainingBlocks-- == 0) {
				switch (ComponentInfo.GetFreeLimitReachedAction(this.Document)) {
					// Leaves the counter at -1, which makes every walk loop stop at its next
					// check.
					case FreeLimitReachedAction.Stop:
						this.writer.EndParagraph();
						break;

					// A second decrement takes the counter to -2, so neither the limit test nor
					// the stop checks match again.
					case FreeLimitReachedAction.ContinueAsTrial:

						// Continues reading in trial mode.
						this.remainingBlocks--;
						this.writer.EnableRandomNoise();
						break;

					// Any other configured action aborts the whole import.
					default:
						throw new FreeLimitReachedException(ResourceStrings.GetString(-1865338726));
				}
			}
		}

		bool hasResult = false, hasContent = false;

		// Children named as paragraph properties are read into the paragraph; everything else is
		// inline content. If several such children appear, hasResult keeps the last one's result.
		this.ProcessChildBlockComponents(paragraphsComponent, null, ResourceStrings.GetString(-1865405800), component => {
			hasContent = true;
			hasResult = this.ReadParagraph(component, paragraph);
		});

		// A paragraph whose mark is not hidden counts as visible content for every enclosing table
		// row.
		if (paragraph != null && !paragraph.CharacterFormatForParagraphMark.Hidden)
			this.AddCellEnd();

		// Uses the default paragraph style when no paragraph properties were read.
		if (!hasContent && paragraph != null)
			paragraph.ParagraphFormat.Style = this.readContext.GetResources().GetParagraphStyle(null);

		// Closes paragraph.
		this.writer.EndParagraph();

		// A detached paragraph never reports a result, which keeps a section from closing without
		// a real paragraph and keeps the next check from dereferencing null.
		if (paragraph == null & hasResult)
			hasResult = false;

		// For a result paragraph with no inlines, the mark revision is dropped, and inside a table
		// with a conditional style the paragraph's own style is cleared.
		if (hasResult && paragraph.Inlines.Count == 0) {
			if (paragraph.MarkRevision != null)
				paragraph.MarkRevision = null;
			if (paragraph.ParentInfo.GetTableContext()?.ConditionalStyle != null)
				paragraph.ParagraphFormat.Style = null;
		}

		return hasResult;
	}
	private bool ReadParagraph(ElementReader2 component, Paragraph paragraphInfo) {

		bool foundCNFInfo = false;

		// Creates new paragraph when paragraph info is not used.
		if (paragraphInfo == null)
			paragraphInfo = new Paragraph(this.Document);

		var paragraphFormat = paragraphInfo.ParagraphFormat;
		CharacterFormat characterFormat;
		ListFormat listFormat;

		// The skip rule is passed to the property mapper only while a section is active; otherwise
		// null is passed.
		Func<ElementReader2, bool> conditionalFormatStyleCheck = this.blockTracker.IsInSection() ? new Func<ElementReader2, bool>(this.ShouldSkip) : null;
		string styleName;
		string characterStyleName;
		int? listLevelNumber;
		int? listId;
		// The mapper's true result is what ReadParagraph returns; the style, list and mark values
		// below are applied either way.
		if (DocumentPropertyMapper.ApplyParagraphFormat(component, paragraphFormat, conditionalFormatStyleCheck, out styleName, out listLevelNumber, out listId, out characterFormat, out characterStyleName))
			foundCNFInfo = true;

		{
			paragraphFormat.Style = this.readContext.GetResources().GetParagraphStyle(styleName);

			// Handles list info.
			if (listId != null || listLevelNumber != null) {
				listFormat = paragraphInfo.ListFormat;
				// A level number without a list id sets a null list but may still set the level.
				listFormat.SetList(listId != null ? this.readContext.GetNumbering().GetListStyle(listId.Value) : null);

				// Only valid list levels (0-8) are set.
				if (listLevelNumber != null && listLevelNumber.Value >= 0 && listLevelNumber.Value <= 8)
					listFormat.ListLevelNumber = listLevelNumber.Value;
			}

			// Handles paragraph mark info.
			if (characterFormat != null) {
				// The mark format is only assigned when the mapper produced one; its style is
				// resolved from the name read alongside it.
				characterFormat.Style = this.readContext.GetResources().GetCharacterStyle(characterStyleName);
				paragraphInfo.CharacterFormatForParagraphMark = characterFormat;
			}
		}

		return foundCNFInfo;
	}
	private void ProcessChildBlockComponents(ElementReader2 parent, InlineCollection inlineCollection, string elementText, Action<ElementReader2> blockElementAction) {

		// Opens the inline collection unless it belongs to a paragraph.
		bool useFieldElementResult = inlineCollection != null && !(inlineCollection.GetOwner().ElementType == ElementType.Paragraph);
		// Inline content is opened on the writer only for a collection whose owner is not a
		// paragraph, such as a hyperlink's display inlines or a field result. Paragraph content
		// goes straight to the writer's current paragraph.
		if (useFieldElementResult)
			this.writer.BeginInlineContent(inlineCollection);

		// Read components.
		foreach (ElementReader2 fs in parent.WalkElements(DocumentPropertyMapper.ChildSelector)) {
			// Matching children go to the callback; all others are read as inlines. The hyperlink
			// and field readers pass null here.
			if (fs.GetName() == elementText)
				blockElementAction(fs);
			else
				this.ProcessInlineComponent(fs);
		}

		if (useFieldElementResult)
			this.writer.EndInlineContent();
	}

	private void ProcessInlineComponent(ElementReader2 component) {

		string name = component.GetName();
		// Inline dispatch: runs, hyperlinks, bookmarks, fields and form fields; any other name is
		// ignored.
		if (name == ResourceStrings.GetString(-1865225269))
			this.ProcessInlineComponents(component, null);
		else if (name == ResourceStrings.GetString(-1865003011))
			this.ReadHyperlink(component);
		else if (name == ResourceStrings.GetString(-1864907628))
			this.writer.AddCurrentInline(this.GetSpecialInlineElementToAdd(component));
		else if (name == ResourceStrings.GetString(-1864989489))
			this.ReadField(component);
		else if (name == ResourceStrings.GetString(-1865398288))
			this.ReadFormField(component);
	}

	private void ProcessInlineComponents(ElementReader2 parent, CharacterFormat formatting) {

		// Initialization.
		bool isFirst = true;

		// Walks the run's children. Only the first child may be a formatting element, and no later
		// child is treated as one.
		using (SubtreeEnumerator components = parent.ReadNext().Items()) {
			while (components.MoveNext()) {
				ElementReader2 component = components.Current;

				// Reads character formatting once.
				if (isFirst) {
					isFirst = false;

					// When present, the formatting is read on top of the inherited one and the
					// parameter is replaced, so nested runs further down inherit the merged
					// result.
					if (component.GetName() == ResourceStrings.GetString(-1865397222)) {

						// Reads the (nested) character formatting.
						formatting = this.ReadCharacterFormat(component, formatting);
						// Skipping the rest of the first-child handling means a run that begins
						// with formatting does not mark table rows as visible here.
						this.writer.SetFormat(formatting);
						continue;
					}

					// Uses the default character style when no formatting is specified.
					CharacterStyle charStyle = this.readContext.GetResources().GetCharacterStyle(null);

					// Inherited formatting is kept as is; with none, a format holding only the
					// default character style is used, or null if there is no such style.
					CharacterFormat fromStyleNotFromReader = formatting;
					if (formatting is null) {
						if (charStyle != null)
							fromStyleNotFromReader = new CharacterFormat { Style = charStyle };
						else
							fromStyleNotFromReader = null;
					}

					this.writer.SetFormat(fromStyleNotFromReader);
					// Content without its own formatting element counts as visible content for the
					// enclosing rows.
					this.AddCellEnd();
				}

				string name = component.GetName();
				// Four text element names, including the literal "t", all become appended text; a
				// missing value appends an empty string.
				if (name == "t" || name == ResourceStrings.GetString(-1865398485) || name == ResourceStrings.GetString(-1865398499) || name == ResourceStrings.GetString(-1864992208)) {

					// Reads text as a Run element.
					this.writer.AppendText(component.ReadTextOrEmpty());
				}
				else if (name == ResourceStrings.GetString(-1865398515)) {
					this.writer.AppendSpecialCharacter(SpecialCharacterType.Tab);
				}
				else if (name == ResourceStrings.GetString(-1865314069)) {
					this.writer.AppendSpecialCharacter(SpecialCharacterType.CarriageReturn);
				}
				else if (name == ResourceStrings.GetString(-1865398413)) {
					this.writer.AppendSpecialCharacter(DocumentEnumConverter.ParseSpecialCharacterType(component[ResourceStrings.GetString(-1865214328)]));
				}
				else if (name == ResourceStrings.GetString(-1865398729)) {
					string fontName = component[ResourceStrings.GetString(-1865398723)];
					// Character code and font name are read from two attributes; the decoded text
					// is appended as a run in that font.
					this.writer.AppendRunWithFont(DocumentEnumConverter.DecodeCharacterCode(component[ResourceStrings.GetString(-1865398750)], fontName), fontName);
				}
				else if (name == ResourceStrings.GetString(-1865398761)) {
					// The factory gets this converter as the resource table and may return null,
					// in which case the child is skipped.
					var pictureElement = ObjectFactory4.CreateInline(component, this);
					if (pictureElement == null)
						continue;

					// Drawings take a clone of the run formatting so later changes to the shared
					// format do not reach them.
					if (pictureElement is DrawingElement drawingElement && formatting != null)
						drawingElement.CharacterFormat = formatting.Clone();

					// A hyperlink returned by the factory is opened and closed at once, so it
					// carries no further child content.
					if (pictureElement.ElementType == ElementType.Hyperlink) {
						this.writer.BeginHyperlink((Hyperlink) pictureElement);
						this.writer.EndHyperlink();
					}
					else
						this.writer.AddCurrentInline(pictureElement);
				}
				else if (name == ResourceStrings.GetString(-1865398406)) {
					this.writer.AppendChar(this.nonBreakingHyphen);
				}
				else if (name == "r") {
					// A nested run inherits the current, possibly merged, formatting.
					this.ProcessInlineComponents(component, formatting);
				}
				else if (name == ResourceStrings.GetString(-1865398288)) {
					this.ReadFormField(component);
				}
				else if (name == ResourceStrings.GetString(-1865413040)) {
					this.writer.AppendSpecialCharacter(SpecialCharacterType.Separator);
				}
				else if (name == ResourceStrings.GetString(-1865003011)) {
					this.ReadHyperlink(component);
				}
			}
		}
	}

	// Reads bookmark start and end components.
	private Inline GetSpecialInlineElementToAdd(ElementReader2 component) {

		// The type is lowercased before comparing; any type other than start or end yields null.
		string type = component[ResourceStrings.GetString(-1865214328)].ToLowerInvariant();
		if (type == ResourceStrings.GetString(-1864915965))
			return this.ReadBookmarkStart(component);
		if (type == ResourceStrings.GetString(-1864915847))
			return this.ReadBookmarkEnd(component);
		return null;
	}
	private BookmarkStart ReadBookmarkStart(ElementReader2 component) {

		// Skips bookmarks that already exist.
		int id = component.GetInt(ResourceStrings.GetString(-1865399963));
		string name = component[ResourceStrings.GetString(-1865257806)];

		// A start whose id is already known, or whose name equals one reserved value, yields null,
		// so duplicate ids keep the first name.
		if (this.GetBookmarks().ContainsKey(id) || name == ResourceStrings.GetString(-1864992368))
			return null;

		this.GetBookmarks().Add(id, name);
		return new BookmarkStart(this.Document, name);
	}
	private BookmarkEnd ReadBookmarkEnd(ElementReader2 component) {
		// An end is built only for an id recorded by an earlier start; an unknown id yields null.
		if (this.GetBookmarks().TryGetValue(component.GetInt(ResourceStrings.GetString(-1865399963)), out string value) == false)
			return null;

		return new BookmarkEnd(this.Document, value);
	}

	private void ReadHyperlink(ElementReader2 component) {

		string bookmarkName = component[ResourceStrings.GetString(-1864915887)];
		string address = component[ResourceStrings.GetString(-1864915902)];

		// An external address wins over a bookmark name. For example, an empty address with
		// bookmark "x" gives target "x" and IsBookmarkLink true.
		string addressValue = !string.IsNullOrEmpty(address) ? address : bookmarkName;
		if (!string.IsNullOrEmpty(addressValue)) {
			var hyperlink = new Hyperlink(this.Document, addressValue) {
				IsBookmarkLink = string.IsNullOrEmpty(address),
				ScreenTip = component[ResourceStrings.GetString(-1864915785)]
			};

			hyperlink.TargetFrame = component[ResourceStrings.GetString(-1865155978)];

			// Adds new element in preparation to add child elements.
			this.writer.BeginHyperlink(hyperlink);
			this.ProcessChildBlockComponents(component, hyperlink.DisplayInlines, null, null);

			this.writer.EndHyperlink();
		}
		else {
			// With neither target, the children are still read as ordinary inline content, just
			// without a hyperlink around them.
			this.ProcessChildBlockComponents(component, null, null, null);
		}
	}
	private void ReadField(ElementReader2 component) {

		// The field is built from its code text plus two flags read from attributes, each false
		// when absent.
		Field field = DocumentPropertyMapper.CreateField(
			this.Document,
			component[ResourceStrings.GetString(-1864992280)],
			component.GetBool(ResourceStrings.GetString(-1865398614), false),
			component.GetBool(ResourceStrings.GetString(-1865398626), false));

		// Adds a table of entries for the supported field types.
		if (TableOfEntries.SupportedFieldTypes.Contains(field.FieldType))
			this.blockTracker.GetCurrentBlocks().Add(new TableOfEntries(this.Document, field.FieldType, field.GetInstructionText()) {
				IsDirty = field.IsDirty,
				IsLocked = field.IsLocked
			});
		else {
			// Only field types that TableOfEntries does not support become inline fields;
			// supported types are added as a block holding the instruction text and the two flags.
			this.writer.AddCurrentInline(field);
		}

		// Child content is read into a separate collection owned by the field.
		var elementsToAdd = new InlineCollection(field);

		this.ProcessChildBlockComponents(component, elementsToAdd, null, null);
		// Deep clones of the collected inlines become the field's result elements.
		CollectionHelper.AddRange<Element>(field.ResultElements, elementsToAdd.Select<Inline, Element>(i => i.Clone(true)));
	}
	private void ReadFormField(ElementReader2 component) {

		string formFieldType = component[ResourceStrings.GetString(-1865398302)];
		// Form fields come in three parts, begin, separator and end, each mapped to its own writer
		// call; other type values are ignored.
		if (formFieldType == ResourceStrings.GetString(-1865398618)) {
			bool isDirty = component.GetBool(ResourceStrings.GetString(-1865398614), false);
			bool isLocked = component.GetBool(ResourceStrings.GetString(-1865398626), false);

			FormFieldData formFieldData = null;

			// The field code is all child text joined without separators; children "A" and "B"
			// give "AB".
			string fieldCode = string.Empty;
			using (SubtreeEnumerator children = component.ReadNext().Items()) {
				while (children.MoveNext()) {
					fieldCode += children.Current.ReadAllText();
				}
			}

			// The begin call gets null form-field data.
			this.writer.BeginField(isDirty, isLocked, formFieldData, fieldCode);
		}
		else if (formFieldType == ResourceStrings.GetString(-1865398320)) {
			this.writer.AddFieldSeparator();
		}
		else if (formFieldType == ResourceStrings.GetString(-1865398335)) {
			this.writer.EndField();
		}
	}

	private void ProcessTable(ElementReader2 component) {

		// Ends the current block before the table is added.
		this.writer.EndBlock();

		var table = new Table(this.Document, false);

		TableFormat tableFormat;

		string tableStyleName;
		// Tracks whether a table-properties element was seen, so the default table style applies
		// only when none was.
		bool hasTableStringFormatStyle = false;

		TableStyleOptions styleOptions;
		// Span state shared by every row of this table; ReadTable resets it after each row.
		var tableCellPropertiesProvider = new TableSpanTracker();
		using (SubtreeEnumerator components = component.ReadNext().Items()) {
			while (components.MoveNext()) {
				ElementReader2 component_ = components.Current;

				// Stops reading when the specified number of blocks is read.
				if (this.remainingBlocks == -1)
					break;

				string name = component_.GetName();
				if (name == ResourceStrings.GetString(-1865410492)) {

					// Reads the table formatting.
					hasTableStringFormatStyle = true;

					// A null format from the mapper keeps the table's own format, and the style
					// and options are still applied to it.
					tableFormat = DocumentPropertyMapper.ReadTableFormat(component_, false, out tableStyleName, out styleOptions);
					if (!(tableFormat is null))
						table.TableFormat = tableFormat;
					else
						tableFormat = table.TableFormat;
					// Style options are only set when the named style resolved to a table style.
					tableFormat.Style = this.readContext.GetResources().GetTableStyle(tableStyleName);
					if (tableFormat.Style != null)
						tableFormat.StyleOptions = styleOptions;
				}
				else if (name == ResourceStrings.GetString(-1865409228)) {

					// Reads the columns.
					using (SubtreeEnumerator columns = component_.ReadNext().Items()) {
						while (columns.MoveNext()) {
							ElementReader2 component_1 = columns.Current;
							if (component_1.GetName() == ResourceStrings.GetString(-1865409242))
								table.Columns.Add(DocumentPropertyMapper.ReadTableColumn(component_1));
						}
					}
				}
				else if (name == ResourceStrings.GetString(-1865400074)) {

					// Reads a row.
					this.ReadTable(component_, tableCellPropertiesProvider, table.Rows);
				}
				else if (name == ResourceStrings.GetString(-1864907628)) {

					// Adds the inline element.
					var inline = this.GetSpecialInlineElementToAdd(component_);

					// Bookmark starts are added directly. An end that the writer accepts while its
					// current paragraph is still unattached puts that paragraph into the last cell
					// of the last row, if both exist.
					if (component_[ResourceStrings.GetString(-1865214328)] == ResourceStrings.GetString(-1864915965))
						this.writer.AddInline(inline, true);
					else {
						if (this.writer.AddInline(inline, false) && this.writer.GetCurrentParagraph() != null) {
							if (this.writer.GetCurrentParagraph().Parent == null && table.Rows.Count > 0) {
								var row = table.Rows[table.Rows.Count - 1];
								if (row.Cells.Count > 0)
									row.Cells[row.Cells.Count - 1].Blocks.Add(this.writer.GetCurrentParagraph());
							}
						}
					}
				}
			}
		}

		// Table uses the default table style if no table formatting was read.
		if (hasTableStringFormatStyle == false)
			table.TableFormat.Style = this.readContext.GetResources().GetTableStyle(null);

		// Removes the trailing rows without cells.
		for (int i = table.Rows.Count - 1; i >= 0; i--) {
			// Trims only trailing empty rows: cell counts [2, 0, 0] remove the last two, while [0,
			// 2] keeps both.
			if (table.Rows[i].Cells.Count > 0)
				break;
			table.Rows.RemoveAt(i);
		}

		// The table is added after all rows are read and after the writer's block was ended at the
		// start.
		this.GetCurrentBlocks().Add(table);
	}
	private void ReadTable(ElementReader2 tableComponent, TableSpanTracker tableCellPropertiesProvider, TableRowCollection tableRowCollection) {

		var tableRow = new TableRow(this.Document);
		// Pushes this row's flag as hidden until some content in it proves visible.
		this.rowHiddenFlags.Add(true);

		using (SubtreeEnumerator components = tableComponent.ReadNext().Items()) {
			while (components.MoveNext()) {
				ElementReader2 component = components.Current;

				// Stops reading when the specified number of blocks is read.
				if (this.remainingBlocks == -1)
					break;

				string name = component.GetName();
				if (name == ResourceStrings.GetString(-1865409168)) {

					// Reads the row formatting.
					TableRowFormat tableRowFormat = DocumentPropertyMapper.ReadTableRowFormat(component);
					if (tableRowFormat is null) {
						continue;
					}
					tableRow.RowFormat = tableRowFormat;
				}
				else if (name == ResourceStrings.GetString(-1865409179)) {

					// Reads the row borders.
					TableBordersFormat tableRowBorders = DocumentPropertyMapper.ReadTableBorders(component);
					if (tableRowBorders is null) {
						continue;
					}
					tableRow.SetBorders(tableRowBorders);
				}
				else if (name == ResourceStrings.GetString(-1865400067)) {

					// Reads a cell.
					this.ReadTableCell(component, tableCellPropertiesProvider, tableRow.Cells);
				}
				else if (name == ResourceStrings.GetString(-1864907628)) {

					// Adds the inline element.
					var inline = this.GetSpecialInlineElementToAdd(component);

					if (component[ResourceStrings.GetString(-1865214328)] == ResourceStrings.GetString(-1864915965))
						this.writer.AddInline(inline, true);
					else {
						if (this.writer.AddInline(inline, false) && this.writer.GetCurrentParagraph() != null && this.writer.GetCurrentParagraph().Parent == null && tableRow.Cells.Count > 0)
							tableRow.Cells[tableRow.Cells.Count - 1].Blocks.Add(this.writer.GetCurrentParagraph());
					}
				}
			}
		}

		// Span state is reset after every row is read.
		tableCellPropertiesProvider.Reset();

		// The previous row end is closed.
		this.writer.FlushToCurrentParagraph();

		// Adds row.
		tableRowCollection.Add(tableRow);

		// The row stays visible if any of its content was not hidden.
		bool rowHiddenSet = this.rowHiddenFlags[this.rowHiddenFlags.Count - 1];

		// A row formatted as hidden is shown again when AddCellEnd ran for any of its content.
		if (tableRow.RowFormat.Hidden == true && rowHiddenSet == false)
			tableRow.RowFormat.Hidden = false;

		// Resets the flag for row's hidden state.
		this.rowHiddenFlags.RemoveAt(this.rowHiddenFlags.Count - 1);
	}
	private void ReadTableCell(ElementReader2 component, TableSpanTracker tableCellPropertiesProvider, TableCellCollection tableCellCollection) {

		// rowProperties stays default when the cell has no properties element, and that default is
		// what gets advanced.
		CellFormatSource rowProperties = default(CellFormatSource);
		// Cleared only when the tracker merged the cell, so Advance is not called a second time.
		bool addedCellProperties = true;
		TableCell cell = null;

		// Runs for the cell-properties child. When the tracker merges this cell into a span, it
		// advances and returns true, which stops ProcessChildren from reading the cell's content.
		// Otherwise a non-null format is set on the lazily created cell.
		Func<ElementReader2, bool> tryAddCell = componentCell => {
			TableCellFormat cellFormat = DocumentPropertyMapper.ReadTableCellFormat(componentCell, out rowProperties);

			// The factory passed in creates the cell only if the tracker calls it.
			if (tableCellPropertiesProvider.TryMergeCell(rowProperties, cellFormat, () => DocumentPropertyMapper.GetOrCreateTableCell(tableCellCollection, ref cell))) {
				tableCellPropertiesProvider.Advance(rowProperties);
				addedCellProperties = false;
				return true;
			}

			if (!(cellFormat is null))
				DocumentPropertyMapper.GetOrCreateTableCell(tableCellCollection, ref cell).CellFormat = cellFormat;

			return false;
		};

		// The cell is created on first need, either by a format or by the first block child. A
		// cell with neither stays null and nothing is added.
		this.ProcessChildren(component, () => DocumentPropertyMapper.GetOrCreateTableCell(tableCellCollection, ref cell).Blocks, ResourceStrings.GetString(-1865410416), tryAddCell);

		// Runs after all blocks are read, so it sees the true last block.
		this.RemoveTrailingEmptyParagraph(cell);

		// Adds row info to the table cell provider.
		if (addedCellProperties)
			tableCellPropertiesProvider.Advance(rowProperties);
	}
	/// <summary>
	/// Removes the last block only if it is an empty, default-formatted paragraph that stands alone
	/// or follows a non-paragraph. For example, [table, empty paragraph] drops the paragraph, while
	/// [paragraph, empty paragraph] keeps both.
	/// </summary>
	private void RemoveTrailingEmptyParagraph(TableCell a) {
		if (a != null && a.Blocks.Count > 0 && a.Blocks[a.Blocks.Count - 1].ElementType == ElementType.Paragraph) {
			if (a.Blocks.Count == 1 || a.Blocks[a.Blocks.Count - 2].ElementType != ElementType.Paragraph) {
				var paragraph = (Paragraph) a.Blocks[a.Blocks.Count - 1];
				if (paragraph.Inlines.Count == 0 && paragraph.IsDefaultFormatted(this.readContext.GetResources().GetParagraphStyle(null)))
					a.Blocks.RemoveAt(a.Blocks.Count - 1);
			}
		}
	}

	/// <summary>
	/// Reads only the first child with the content name. The text box is created lazily by
	/// ProcessChildren, so content without any block children returns null.
	/// </summary>
	public TextBox ProcessTextBox(ElementReader2 component) {

		TextBox textBox = null;
		using (SubtreeEnumerator components = component.ReadNext().Items()) {
			while (components.MoveNext()) {
				ElementReader2 component_ = components.Current;

				// Reads the first block content.
				if (component_.GetName() == ResourceStrings.GetString(-1865409037)) {
					// Breaking after the first match means later content elements are ignored.
					this.ProcessChildren(component_, () => (textBox = new TextBox(this.Document)).Blocks, null, null);
					break;
				}
			}
		}

		return textBox;
	}
	private CharacterFormat ReadCharacterFormat(ElementReader2 component, CharacterFormat nestedFormatting) {

		// Gets the character formatting.
		var nestedFormatting_ = DocumentPropertyMapper.ReadCharacterFormat(component, out string characterStyleName, nestedFormatting?.Clone());
		// The mapper works on a clone of the inherited format, so the parent's format is left
		// unchanged; the style is then resolved from the name read.
		nestedFormatting_.Style = this.readContext.GetResources().GetCharacterStyle(characterStyleName);

		return nestedFormatting_;
	}

	/// <summary>
	/// Marks every row currently being read, the innermost and all enclosing ones, as having
	/// visible content.
	/// </summary>
	private void AddCellEnd() {

		for (int i = 0; i < this.rowHiddenFlags.Count; i++)
			this.rowHiddenFlags[i] = false;
	}
}
