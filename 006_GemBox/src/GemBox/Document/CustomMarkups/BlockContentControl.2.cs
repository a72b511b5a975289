using DM = GemBox.Document.DocumentModel;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace GemBox.Document.CustomMarkups
{
    /// <summary>
    /// Represents a block-level content control.
    /// </summary>
    public partial class BlockContentControl : Block, IContentElement, IContentControl, IContentControlHost
    {
        /// <summary>
        /// Every public constructor runs this one, so Blocks and Properties are always non-null and
        /// owned by this control.
        /// </summary>
        internal BlockContentControl(DocumentModel document) : base(document)
        {
            bbfb = new BlockCollection(this);
            bbfc = new ContentControlProperties(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockContentControl"/> class.
        /// </summary>
        /// <param name="document">The document the block content control belongs to.</param>
        /// <param name="contentControlType">The type of content control.</param>
        public BlockContentControl(DocumentModel document, ContentControlType contentControlType) : this(document)
            => SetControlType(contentControlType);

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockContentControl"/> class.
        /// </summary>
        /// <param name="document">The document the block content control belongs to.</param>
        /// <param name="contentControlType">The type of content control.</param>
        /// <param name="items">The set of blocks that represents the content of this block content control.</param>
        public BlockContentControl(DocumentModel document, ContentControlType contentControlType, IEnumerable<Block> items) : this(document, contentControlType)
        {
            ArgumentChecks.arje(items, ResourceStrings.hug(-1415278121));

            // Blocks are added in enumeration order.
            foreach (var item in items)
                bbfb.Add(item);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockContentControl"/> class.
        /// </summary>
        /// <param name="document">The document the block content control belongs to.</param>
        /// <param name="contentControlType">The type of content control.</param>
        /// <param name="items">The set of blocks that represents the content of this block content control.</param>
        public BlockContentControl(DocumentModel document, ContentControlType contentControlType, params Block[] items)
            : this(document, contentControlType, (IEnumerable<Block>)items)
        {
        }

        internal object GetUserData() => bbfd;
        internal void SetUserData(object value) => bbfd = value;
        public ContentControlProperties Properties => bbfc;
        internal void SetContentProperties(ContentControlProperties value) => bbfc = value;
        public BlockCollection Blocks => bbfb;
        public ContentControlType ContentControlType => bbfe;
        internal void SetControlType(ContentControlType value) => bbfe = value;

        public override ElementType ElementType => GemBox.Document.ElementType.BlockContentControl;

        public void Update() => bbfc.bbhc();

        public void UpdateSource() => bbfc.bbhd();

        /// <summary>
        /// Builds a control of the same type, then replaces its default properties with bbhe's
        /// result. Child blocks are not added here.
        /// </summary>
        internal override Element CreateCopy(DM document)
        {
            var blockContentControl = new BlockContentControl(document, ContentControlType);
            var contentControlProperties = Properties.bbhe();
            // The copied properties are pointed at the new control so they refer to it and not to
            // the source.
            contentControlProperties.bfdr = blockContentControl;
            blockContentControl.SetContentProperties(contentControlProperties);

            return blockContentControl;
        }

        internal override void Accept(ElementVisitor visitor) => visitor.__ncc1b6367a31d5f0b95cba339(this);

        /// <summary>
        /// The same four child types are allowed whatever collection is passed.
        /// </summary>
        internal override IEnumerable<ElementType> GetChildElementTypes(ElementCollection collection)
        {
            yield return GemBox.Document.ElementType.Paragraph;
            yield return GemBox.Document.ElementType.Table;
            yield return GemBox.Document.ElementType.TableOfEntries;
            yield return GemBox.Document.ElementType.BlockContentControl;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IEnumerable<ElementCollection> IContentElement.Content
        {
            get
            {
                yield return Blocks;
            }
        }

        object IContentControlHost.__ne3895569edc14160b0173ba2() => GetUserData();

        void IContentControlHost.__ne3895569edc14160b0173ba2(string text, CharacterFormat formatting, bool markAsShowingPlaceholderText)
        {
            // Only the first Paragraph counts. Tables and other blocks before it are skipped.
            var paragraph = (Paragraph)Blocks.FirstOrDefault(b => b is Paragraph);

            // With no paragraph, a new one is appended at the end of Blocks, so the text always
            // has a target.
            if (paragraph == null)
            {
                paragraph = new Paragraph(Document);
                Blocks.Add(paragraph);
            }

            InlineContentControl.bbhm(text, formatting, paragraph.Inlines, markAsShowingPlaceholderText);
        }

        bool IContentControlHost.__ne3895569edc14160b0173ba2(string text)
        {
            var paragraph = (Paragraph)Blocks.FirstOrDefault(b => b is Paragraph);

            // Unlike the setter above, this check never creates a paragraph. Without one it
            // returns false.
            if (paragraph == null)
                return false;

            // Ordinal comparison of the first paragraph's text, with every occurrence of one
            // resource string removed.
            return paragraph.Content.ToString().Replace(ResourceStrings.hug(-1415208532), string.Empty) == text;
        }

        /// <summary>
        /// Empty only when there are no blocks at all. A blank paragraph still counts as content.
        /// </summary>
        bool IContentControlHost.__n474653995147ab24c39d233f() => Blocks.Count == 0;
    }
}
