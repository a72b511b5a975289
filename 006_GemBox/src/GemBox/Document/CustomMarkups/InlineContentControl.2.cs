/*
 * An inline content control: a run-level element that holds a collection of inlines together with
 * a properties object. Constructors set the control type and can add starting inlines. The copying
 * constructor clones the unique id and the properties and binds them to the new control. The
 * content-support members give the child element types allowed in Inlines and expose Inlines as
 * the only content collection. The host members let the properties object read the content as a
 * range and write it as plain text through the first Run.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Document.CustomMarkups
{
	/// <inheritdoc cref="ContentControl"/>
	public class InlineContentControl : Inline, IContentElement, IContentControl, IContentControlHost
	{
		internal InlineContentControl(DocumentModel document) : base(document)
		{
			// Both objects take this control as owner, so inlines added later and the properties
			// object refer back to it.
			this.Inlines = new InlineCollection(this);
			this.Properties = new ContentControlProperties(this);
		}

		/// <inheritdoc cref="ContentControl(DocumentModel,ContentControlType)"/>
		public InlineContentControl(DocumentModel document, ContentControlType contentControlType) : this(document) =>
			SetContentControlType(contentControlType);

		/// <inheritdoc cref="ContentControl(DocumentModel,ContentControlType,IEnumerable{BlockElement})"/>
		public InlineContentControl(DocumentModel document, ContentControlType contentControlType, IEnumerable<Inline> items) : this(document, contentControlType)
		{
			// A null sequence throws before any inline is added; otherwise the items are added in
			// enumeration order.
			Guard.IfNull(items, nameof(items));

			foreach (Inline item in items)
				this.Inlines.Add(item);
		}

		/// <inheritdoc cref="ContentControl(DocumentModel,ContentControlType,BlockElement[])"/>
		public InlineContentControl(DocumentModel document, ContentControlType contentControlType, params Inline[] items) : this(document, contentControlType, (IEnumerable<Inline>)items)
		{
		}

		/// <summary>
		/// Used by CreateCopy; it copies the type, id and properties, but not the inlines, so
		/// Inlines starts empty here.
		/// </summary>
		internal InlineContentControl(DocumentModel document, InlineContentControl source) : this(document, source.ContentControlType)
		{
			// A source without an id leaves the copy without one.
			this.SetUniqueId(source.GetUniqueId()?.Clone());

			ContentControlProperties properties = source.Properties.Clone();
			// The cloned properties still point at the source element; rebinding makes Update and
			// UpdateSource act on this control instead.
			properties.Element = this;
			this.Properties = properties;
		}

		/// <inheritdoc cref="ContentControl.Properties"/>
		public ContentControlProperties Properties { get; set; }

		/// <inheritdoc cref="ContentControl.Inlines"/>
		public InlineCollection Inlines { get; }

		/// <inheritdoc cref="ContentControl.ContentControlType"/>
		public ContentControlType ContentControlType { get; private set; }

		internal void SetContentControlType(ContentControlType contentControlType) =>
			this.ContentControlType = contentControlType;

		/// <inheritdoc cref="GemBox.Document.Element.ElementType"/>
		public override ElementType ElementType => ElementType.InlineContentControl;

		/// <inheritdoc cref="ContentControl.Update"/>
		public void Update() => this.Properties.UpdateCore();

		/// <inheritdoc cref="ContentControl.UpdateSource"/>
		public void UpdateSource() => this.Properties.UpdateSourceCore();

		#region Cloning & Import implementation
		/// <inheritdoc/>
		internal override Element CreateCopy(DocumentModel document) =>
			new InlineContentControl(document, this);
		#endregion

		#region Content support

		/// <inheritdoc/>
		internal override void Accept(IElementVisitor visitor) =>
			visitor.Visit(this);

		/// <inheritdoc/>
		internal override IEnumerable<ElementType> GetChildElementTypes(ElementCollection collection)
		{
			// The collection argument is not consulted, since Inlines is the only child
			// collection; InlineContentControl is listed, so controls can nest.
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
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content
		{
			get
			{
				yield return this.Inlines;
			}
		}

		#endregion

		#region IContentControlHost implementation

		object IContentControlHost.GetInternalContent() => this.GetContentRange();

		void IContentControlHost.SetInternalContent(string text, CharacterFormat characterFormatFromElement, bool initialText) =>
			SetRunText(text, characterFormatFromElement, this.Inlines, initialText);

		/// <summary>
		/// The format is cloned so the run never shares the caller's instance. When no Run exists,
		/// a new one is appended with the text and that format, even if keepFormatting is true.
		/// Otherwise only the first Run's text changes and every other inline stays as it is.
		/// </summary>
		internal static void SetRunText(string text, CharacterFormat characterFormatFromElement, InlineCollection inlines, bool keepFormatting)
		{
			CharacterFormat characterFormat = characterFormatFromElement?.Clone();

			Run run = (Run)inlines.FirstOrDefault(i => i is Run);

			if (run == null)
			{
				inlines.Add(new Run(inlines.Owner.Document, text) { CharacterFormat = characterFormat });
				return;
			}

			run.Text = text;

			// For example, when the host passes initialText as true, the existing run keeps its
			// own formatting and only its text is replaced.
			if (!keepFormatting)
				run.CharacterFormat = characterFormat;
		}

		/// <summary>
		/// Non-breaking spaces are removed before comparing, so content "a", non-breaking space,
		/// "b" equals "ab".
		/// </summary>
		bool IContentControlHost.IsInternalContentEqual(string newText) =>
			this.Inlines.Content.ToString().Replace(ControlChar.NonBreakingSpace, string.Empty) == newText;

		/// <summary>
		/// Counts inlines rather than text, so a control holding one empty Run is not empty.
		/// </summary>
		bool IContentControlHost.IsInternalContentEmpty() => this.Inlines.Count == 0;

		#endregion
	}
}
