/*
 * Note models a footnote or endnote inline whose body is a block collection and whose character
 * format lives in the cnmv field. The public constructors create the blocks, record the note type,
 * apply a reference style picked by NoteType, and make sure the first paragraph opens with a note
 * mark special character followed by a space run. The explicit interface members give the shared
 * formatting code read and replace access to cnmv. The private constructor serves cloning through
 * the Element override near the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document
{
    public sealed partial class Note : Inline, IContentElement
    {
        #region Constructors (6)

        // Private constructor for cloning.
        private Note(DocumentModel document, Note source) : base(document)
        {
            // Copies only the note type, custom mark and internal mark; the block collection it
            // creates starts empty.
            Guard.NotNull(source, nameof(source));

            this.cnmx = new BlockCollection(this);

            this.SetNoteType(source.NoteType);

            this.CustomMark = source.CustomMark;

            this.InternalMark = source.InternalMark;
        }

        /// <summary>
        /// When addFirstParagraph is false, no body is created here, so the
        /// IEnumerable&lt;Block&gt; constructor can add the caller's blocks and then insert a
        /// single mark itself.
        /// </summary>
        internal Note(DocumentModel document, NoteType noteType, bool addFirstParagraph) : base(document)
        {
            this.SetNoteType(noteType);

            this.cnmx = new BlockCollection(this);

            // cnmv must be set before this.Document is read, because the Document getter goes
            // through cnmv; the paragraph creation below depends on that.
            this.cnmv = document.clwo().batj();

            // NoteType.Footnote selects FootnoteReference; every other note type falls through to
            // EndnoteReference.
            this.CharacterFormat = new CharacterFormat()
            {
                Style = (CharacterStyle)StyleTemplates.abxm(noteType == NoteType.Footnote ?
                    StyleTemplateType.FootnoteReference : StyleTemplateType.EndnoteReference, document, false)
            };

            // The default body is one paragraph in the note text style, holding the mark and a
            // single space run.
            if (addFirstParagraph)
                this.Blocks.Add(CreateNoteParagraph(this.Document, noteType, CreateNoteMark(document, noteType), new Run(this.Document, " ")));
        }

        public Note(DocumentModel document, NoteType noteType) : this(document, noteType, true)
        {
        }

        /// <summary>
        /// The text is wrapped in one note-text paragraph. The IEnumerable constructor then adds
        /// the mark in front of it, and a space run too unless the run passes the citg check.
        /// </summary>
        public Note(DocumentModel document, NoteType noteType, string text)
            : this(document, noteType, CreateNoteParagraph(document, noteType, new Run(document, text)))
        {
        }

        public Note(DocumentModel document, NoteType noteType, params Block[] items) : this(document, noteType, (IEnumerable<Block>)items)
        {
        }

        /// <summary>
        /// Throws if items is null or yields no blocks, so a note never ends up with an empty body.
        /// </summary>
        public Note(DocumentModel document, NoteType noteType, IEnumerable<Block> items) : this(document, noteType, false)
        {
            Guard.NotNull(items, nameof(items));

            foreach (Block block in items)
                this.Blocks.Add(block);

            if (this.Blocks.Count == 0)
                throw new ArgumentException(@"Notes must contain at least one block.", nameof(items));

            // When this predicate holds for the note, the blocks stay exactly as given and no mark
            // is added. The predicate is fetched from StaticInstanceHolder.cnns once and cached in
            // cnnt.
            if (PredicateHelper.crfa(this, StaticInstanceHolder.cnnt ?? (StaticInstanceHolder.cnnt = StaticInstanceHolder.cnns.cnnu)))
                return;

            // If the first block is a table or another non-paragraph, the cast gives null and a
            // fresh mark paragraph is inserted ahead of it.
            var firstBlock = this.Blocks[0] as Paragraph;

            // Surround with mandatory note label.
            if (firstBlock == null || firstBlock.Inlines.Count == 0)
            {
                this.Blocks.Insert(0, CreateNoteParagraph(this.Document, noteType, CreateNoteMark(document, noteType), new Run(this.Document, " ")));
            }
            else
            {
                // Only a missing paragraph style is filled in; a style the caller already set is
                // kept.
                if (firstBlock.ParagraphFormat.Style == null)
                    firstBlock.ParagraphFormat.Style = GetNoteTextStyle(document, noteType);

                // Both inserts go to index 0, so the space goes in first and the mark goes in
                // ahead of it, which yields mark, space, original inlines. A leading non-run
                // inline always gets the space run.
                if (firstBlock.Inlines[0].ElementType != ElementType.Run || !TextUtility.citg(((Run)firstBlock.Inlines[0]).Text, ' '))
                    firstBlock.Inlines.Insert(0, new Run(this.Document, " "));

                firstBlock.Inlines.Insert(0, CreateNoteMark(document, noteType));
            }
        }
        #endregion Constructors (6)

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string InternalMark { get { return this.cnmw; } set { this.cnmw = value; } }
        #region Properties

        /// <summary>
        /// Gets the paragraph collection of this element.
        /// </summary>
        public BlockCollection Blocks
        {
            get { return this.cnmx; }
        }

        /// <summary>
        /// Gets the type of this note.
        /// </summary>
        public NoteType NoteType
        {
            get { return this.cnmy; }
        }

        /// <summary>
        /// Sets the note type for this object
        /// </summary>
        /// <param name="noteType">Type of the note this object represents</param>
        private void SetNoteType(NoteType noteType)
        {
            this.cnmy = noteType;
        }

        /// <summary>
        /// Gets and sets a custom mark indicating that the footnotes and endnotes mark has been changed by the user.
        /// </summary>
        public string CustomMark
        {
            get { return this.cnmz; }
            set { this.cnmz = value; }
        }

        /// <summary>
        /// Provides access to <see cref="Block"/> collection of this content element.
        /// </summary>
        IEnumerable<ElementCollection> IContentElement.Content
        {
            get { yield return this.Blocks; }
        }

        /// <summary>
        /// Gets the owner document.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override DocumentModel Document
        {
            get { return this.cnmv.amjr(); }
        }

        CharacterFormat2 IFormatHolder<CharacterFormat2>.__n29a22a76bd96ef50f618c39a()
        {
            return this.cnmv;
        }
        void IFormatHolder<CharacterFormat2>.__n0424660a842fe683008fdc27(CharacterFormat2 value)
        {
            // A null value resets the format to the document default from batj, the same source
            // the constructor uses.
            this.cnmv = value ?? this.Document.clwo().batj();
        }
        IFormatProvider<CharacterFormat2> IFormatHolder<CharacterFormat2>.__nef71c5cc4241a50f5fde2974()
        {
            return this.Document.clwo().bati();
        }
        bool IFormatSelector<CharacterFormat2>.__n43c0f72cd9b3c58c20343b92<U>(Func<CharacterFormat2, U> reader, out U value)
        {
            return FormatSelection.btdj(this, reader, out value);
        }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.Note; }
        }

        /// <summary>
        /// Gets the character format of the element.
        /// </summary>
        public CharacterFormat CharacterFormat
        {
            // Every read builds a new CharacterFormat wrapper over this note instead of returning
            // a stored object.
            get { return new CharacterFormat((FormatWrapper<CharacterFormat2>)this); }
            [param: AllowNull]
            set
            {
                // null restores the document default. Otherwise clhi receives this note and cnmv
                // by reference, so it can replace the stored format.
                if (value == null)
                    this.cnmv = this.Document.clwo().batj();
                else
                    value.clhi(this, ref this.cnmv);
            }
        }

        private static ParagraphStyle GetNoteTextStyle(DocumentModel document, NoteType noteType)
        {
            return (ParagraphStyle)StyleTemplates.abxm(noteType == NoteType.Footnote ? StyleTemplateType.FootnoteText :
                StyleTemplateType.EndnoteText, document, false);
        }

        /// <summary>
        /// The constructors all use this helper, so every generated paragraph gets FootnoteText or
        /// EndnoteText to match the note type.
        /// </summary>
        private static Paragraph CreateNoteParagraph(DocumentModel document, NoteType noteType, params Inline[] items)
        {
            return new Paragraph(document, items)
            {
                ParagraphFormat = new ParagraphFormat { Style = GetNoteTextStyle(document, noteType) }
            };
        }

        private static SpecialCharacter CreateNoteMark(DocumentModel document, NoteType noteType)
        {
            return new SpecialCharacter(document, SpecialCharacterType.NoteMark)
            {
                CharacterFormat = new CharacterFormat
                {
                    Style = (CharacterStyle)StyleTemplates.abxm(noteType == NoteType.Footnote ?
                        StyleTemplateType.FootnoteReference : StyleTemplateType.EndnoteReference, document, false)
                }
            };
        }
        #endregion Properties

        #region Methods

        internal override IEnumerable<ElementType> __n51094e77a31b7cc7221128db(ElementCollection children)
        {
            // Only a collection owned by this note accepts paragraphs, tables and tables of
            // entries; a null or foreign collection yields no allowed types.
            if (children != null && children.cmlr() == this)
            {
                // Content block can be paragraph, table, or table of entries.
                yield return ElementType.Paragraph;
                yield return ElementType.Table;
                yield return ElementType.TableOfEntries;
            }
        }

        internal override Element __nd0e2e297e3614fd08f1e4925(DocumentModel document)
        {
            // Cloning into the target document goes through the private constructor, which carries
            // the type and marks but no blocks.
            return new Note(document, this);
        }

        internal override void __n8162b7d05131d88eef441b4b(IElementVisitor visitor)
        {
            visitor.__n062a8b0665fe1c991af3952f(this);
        }
        #endregion Methods

        [Serializable]
        private sealed partial class StaticInstanceHolder
        {
            /// <summary>
            /// Creates the single cnns instance that supplies the predicate cached into cnnt in the
            /// block constructor.
            /// </summary>
            static StaticInstanceHolder()
            {
                cnns = new StaticInstanceHolder();
            }
        }
    }
}
