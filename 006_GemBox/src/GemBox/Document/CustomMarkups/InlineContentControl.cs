using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Document.CustomMarkups;

namespace GemBox.Document.CustomMarkups
{
	/// <summary>
	/// Represents an inline content control element within the document.
	/// </summary>
	public class InlineContentControl : Inline, IContentElement, IContentControl, IMarkupContentControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InlineContentControl"/> class.
		/// </summary>
		/// <param name="document"><see cref="DocumentModel" /> this instance belongs to.</param>
		internal InlineContentControl(DocumentModel document) : base(document)
		{
			// Both collections are created here, so every public constructor starts with empty
			// inlines and fresh properties.
			inlines = new InlineCollection(this);
			properties = new ContentControlProperties(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InlineContentControl"/> class.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="contentControlType">Type of the content control.</param>
		/// <example>
		/// The following example shows how to create an <see cref="InlineContentControl"/> element within a <see cref="DocumentModel"/>.
		/// <code>
		/// // Create a new empty document.
		/// var document = new DocumentModel();
		///
		/// // Create a content control that uses a Company element bound to an XML binding and add it to a paragraph.
		/// var inlineContentControl = new InlineContentControl(document, ContentControlType.BlockContent);
		/// inlineContentControl.Properties.XmlMappingBinding = new XmlMappingBinding("/root/company:Company", "http://www.contoso.com/root");
		/// document.Content.End.LoadText("Company: ").Insert(inlineContentControl);
		///
		/// // Create XML parts in the content control and update content control's content.
		/// inlineContentControl.Update();
		///
		/// // Save document as DOCX.
		/// document.Save("InlineContentControl.docx");
		/// </code>
		/// </example>
		public InlineContentControl(DocumentModel document, ContentControlType contentControlType) : this(document)
		{
			SetControlType(contentControlType);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InlineContentControl"/> class.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="contentControlType">Type of the content control.</param>
		/// <param name="items">Inlines of the content control.</param>
		public InlineContentControl(DocumentModel document, ContentControlType contentControlType, IEnumerable<Inline> items) : this(document, contentControlType)
		{
			// Null is rejected before enumeration. Items are added one by one, so if one is
			// rejected the earlier ones stay in the control.
			ArgumentValidator.ThrowIfNull(items, ResourceStrings.GetString(-1865332260));
			foreach (var item in items)
				inlines.Add(item);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InlineContentControl"/> class.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="contentControlType">Type of the content control.</param>
		/// <param name="items">Inlines of the content control.</param>
		public InlineContentControl(DocumentModel document, ContentControlType contentControlType, params Inline[] items)
			: this(document, contentControlType, (IEnumerable<Inline>)items)
		{
		}

		/// <summary>
		/// Used by CreateCopy. The copy keeps the type, a clone of the custom data (null stays
		/// null) and a clone of the properties. Inlines are not copied here.
		/// </summary>
		internal InlineContentControl(DocumentModel document, InlineContentControl source) : this(document, source.ContentControlType)
		{
			SetCustomData(source.GetCustomData()?.Clone());
			var properties = source.Properties.Clone();
			// The Properties setter only stores the value, so the clone is pointed at this control
			// before it is assigned.
			properties.content = this;
			Properties = properties;
		}

		/// <summary>
		/// Gets the content control properties.
		/// </summary>
		/// <value>Content Control properties.</value>
		public ContentControlProperties Properties
		{
			get => properties;
			// Stores the value as given and does not change its content reference.
			set => properties = value;
		}

		/// <summary>
		/// Gets the inlines of the content control.
		/// </summary>
		/// <value>Inlines collection.</value>
		public InlineCollection Inlines => inlines;

		/// <summary>
		/// Gets the type of the content control.
		/// </summary>
		/// <value>Type of the content control.</value>
		public ContentControlType ContentControlType => contentControlType;

		internal void SetControlType(ContentControlType contentControlType) => this.contentControlType = contentControlType;

		/// <summary>
		/// Gets the <see cref="ElementType" /> of the <see cref="InlineContentControl" />.
		/// </summary>
		/// <value><see cref="ElementType.InlineContentControl"/>.</value>
		public override ElementType ElementType => ElementType.InlineContentControl;

		/// <summary>
		/// Updates the content of the inline content control.
		/// </summary>
		public void Update() => properties.Update();

		/// <summary>
		/// Updates the source of the inline content control from its content.
		/// </summary>
		public void UpdateSource() => properties.UpdateSource();

		internal override Element CreateCopy(DocumentModel document) => new InlineContentControl(document, this);

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Fixed list, whatever the collection passed in. Nested inline content controls and charts
		/// are allowed.
		/// </summary>
		internal override IEnumerable<ElementType> GetChildElementTypes(ElementCollection c)
		{
			yield return ElementType.Run;
			yield return ElementType.SpecialCharacter;
			yield return ElementType.Shape;
			yield return ElementType.OleObject;
			yield return ElementType.Group;
			yield return ElementType.TextBox;
			yield return ElementType.Picture;
			yield return ElementType.Field;
			yield return ElementType.Hyperlink;
			yield return ElementType.BookmarkStart;
			yield return ElementType.BookmarkEnd;
			yield return ElementType.PreservedInline;
			yield return ElementType.Note;
			yield return ElementType.InlineContentControl;
			yield return ElementType.Chart;
			yield return ElementType.CommentStart;
			yield return ElementType.CommentEnd;
			yield return ElementType.MoveRangeSeparator;
			yield return ElementType.AlignmentTab;
			yield return ElementType.EditableRangeStart;
			yield return ElementType.EditableRangeEnd;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content => new[] { inlines };

		object? IMarkupContentControl.GetTag() => GetTagData();

		void IMarkupContentControl.SetText(string text, CharacterFormat? format, bool partial)
		{
			SetRunText(text, format, inlines, partial);
		}

		/// <summary>
		/// The format is cloned so the run never shares the caller's instance. Only the first Run
		/// is rewritten; other runs and non-run inlines stay unchanged.
		/// </summary>
		internal static void SetRunText(string text, CharacterFormat? format, InlineCollection inlines, bool partial)
		{
			format = format?.Clone();
			var inline = (Run?)inlines.FirstOrDefault(x => x is Run);

			if (inline == null)
				inlines.Add(new Run(inlines.GetOwnerElement().Document, text) { CharacterFormat = format });
			else
			{
				inline.Text = text;

				// With partial, the existing run keeps its formatting and only its text changes.
				// Otherwise the format is replaced, and a null format clears it.
				if (!partial)
					inline.CharacterFormat = format;
			}
		}

		bool IMarkupContentControl.Contains(string value)
		{
			// This is an exact match on the text of all inlines after a resource string is
			// removed, not a substring test.
			return Inlines.Content.ToString().Replace(ResourceStrings.GetString(-1865297230), string.Empty) == value;
		}

		/// <summary>
		/// A control with no inlines counts as locked.
		/// </summary>
		bool IMarkupContentControl.IsLocked() => inlines.Count == 0;

		InlineCollection inlines;
		ContentControlProperties properties;
		ContentControlType contentControlType;
	}
}
