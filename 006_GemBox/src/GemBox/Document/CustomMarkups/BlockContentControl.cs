using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Document.CustomMarkups;

namespace GemBox.Document.CustomMarkups
{
	/// <summary>
	/// Represents a block content control element within the document.
	/// </summary>
	public partial class BlockContentControl : Block, IContentElement, IContentControl, IMarkupContentControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BlockContentControl"/> class.
		/// </summary>
		/// <param name="document"><see cref="DocumentModel" /> this instance belongs to.</param>
		internal BlockContentControl(DocumentModel document) : base(document)
		{
			// Both collections are created here, so every public constructor starts with empty
			// blocks and fresh properties.
			blocks = new BlockCollection(this);
			properties = new ContentControlProperties(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BlockContentControl"/> class.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="contentControlType">Type of the content control.</param>
		/// <example>
		/// The following example shows how to create a <see cref="BlockContentControl"/> element within a <see cref="DocumentModel"/>.
		/// <code>
		/// // Create a new empty document.
		/// var document = new DocumentModel();
		///
		/// // Create a block content control that uses a Company element bound to an XML binding.
		/// var blockContentControl = new BlockContentControl(document, ContentControlType.BlockContent);
		/// blockContentControl.Properties.XmlMappingBinding = new XmlMappingBinding("/root/company:Company", "http://www.contoso.com/root");
		///
		/// // Insert the block content control at the beginning of the document main text.
		/// document.Content.Start.Insert(blockContentControl);
		///
		/// // Create XML parts in the content control and update content control's content.
		/// blockContentControl.Update();
		///
		/// // Save document as DOCX.
		/// document.Save("BlockContentControl.docx");
		/// </code>
		/// </example>
		public BlockContentControl(DocumentModel document, ContentControlType contentControlType) : this(document)
		{
			SetControlType(contentControlType);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BlockContentControl"/> class.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="contentControlType">Type of the content control.</param>
		/// <param name="items">Blocks of the content control.</param>
		public BlockContentControl(DocumentModel document, ContentControlType contentControlType, IEnumerable<Block> items) : this(document, contentControlType)
		{
			// Null is rejected before enumeration. Items are added one by one, so if one is
			// rejected the earlier ones stay in the control.
			ArgumentValidator.ThrowIfNull(items, ResourceStrings.GetString(-1865332260));
			foreach (var item in items)
				blocks.Add(item);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BlockContentControl"/> class.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="contentControlType">Type of the content control.</param>
		/// <param name="items">Blocks of the content control.</param>
		public BlockContentControl(DocumentModel document, ContentControlType contentControlType, params Block[] items)
			: this(document, contentControlType, (IEnumerable<Block>)items)
		{
		}

		internal object? GetContentData() => xmlBindingStoreItem;

		internal void SetContentData(object? a) => xmlBindingStoreItem = a;

		/// <summary>
		/// Gets the content control properties.
		/// </summary>
		/// <value>Content Control properties.</value>
		public ContentControlProperties Properties => properties;

		internal void SetProperties(ContentControlProperties properties) => this.properties = properties;

		/// <summary>
		/// Gets the blocks of the block content control.
		/// </summary>
		/// <value>Blocks collection.</value>
		public BlockCollection Blocks => blocks;

		/// <summary>
		/// Gets the type of the block content control.
		/// </summary>
		/// <value>Type of the content control.</value>
		public ContentControlType ContentControlType => contentControlType;

		internal void SetControlType(ContentControlType a) => contentControlType = a;

		/// <summary>
		/// Gets the <see cref="ElementType" /> of the <see cref="BlockContentControl" />.
		/// </summary>
		/// <value><see cref="ElementType.BlockContentControl"/>.</value>
		public override ElementType ElementType => ElementType.BlockContentControl;

		/// <summary>
		/// Updates the content of the block content control.
		/// </summary>
		public void Update() => properties.Update();

		/// <summary>
		/// Updates the source of the block content control from its content.
		/// </summary>
		public void UpdateSource() => properties.UpdateSource();

		internal override Element CreateCopy(DocumentModel document)
		{
			// The copy keeps the type and a clone of the properties. Blocks and the stored tag
			// data are not copied here. The properties the constructor just created are thrown
			// away.
			var contentControl = new BlockContentControl(document, ContentControlType);
			var contentControlProperties = Properties.Clone();
			// The clone is pointed at the new control before it is attached, so it does not refer
			// to the source control.
			contentControlProperties.content = contentControl;
			contentControl.SetProperties(contentControlProperties);
			return contentControl;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Fixed list, whatever the collection passed in. Nested block content controls are
		/// allowed.
		/// </summary>
		internal override IEnumerable<ElementType> GetChildElementTypes(ElementCollection c)
		{
			yield return ElementType.Paragraph;
			yield return ElementType.Table;
			yield return ElementType.TableOfEntries;
			yield return ElementType.BlockContentControl;
		}

		/// <summary>
		/// Each access returns a new one-element array.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content => new[] { blocks };

		object? IMarkupContentControl.GetTag() => GetContentData();

		void IMarkupContentControl.SetText(string text, CharacterFormat? format, bool partial)
		{
			// Only the first paragraph receives text; any later paragraphs are left as they are.
			// If there is none, an empty one is added first so the text has a place to go.
			var paragraph = (Paragraph?)blocks.FirstOrDefault(x => x is Paragraph);

			if (paragraph == null)
			{
				paragraph = new Paragraph(Document);
				blocks.Add(paragraph);
			}

			InlineContentControl.SetRunText(text, format, paragraph.Inlines, partial);
		}

		bool IMarkupContentControl.Contains(string value)
		{
			// This is an exact match on the first paragraph's whole text after a resource string
			// is removed, not a substring test. With no paragraph it is always false.
			var paragraph = (Paragraph?)blocks.FirstOrDefault(x => x is Paragraph);

			if (paragraph == null)
				return false;

			return paragraph.Content.ToString().Replace(ResourceStrings.GetString(-1865297230), string.Empty) == value;
		}

		/// <summary>
		/// A control with no blocks counts as locked.
		/// </summary>
		bool IMarkupContentControl.IsLocked() => blocks.Count == 0;

		BlockCollection blocks;
		ContentControlProperties properties;
		object? xmlBindingStoreItem;
		ContentControlType contentControlType;
	}
}
