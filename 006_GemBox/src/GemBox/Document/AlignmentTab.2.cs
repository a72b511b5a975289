using System.Diagnostics.CodeAnalysis;
using System;
using DM = GemBox.Document.DocumentModel;
using GemBox.Document.Tracking;
using System.Diagnostics;

namespace GemBox.Document
{
    /// <summary>
    /// Represents an alignment tab.
    /// </summary>
    public partial class AlignmentTab : Inline, IFormatHost<FormatOwner>, IFormatAccessor<FormatOwner>, IFormatSelector<FormatOwner>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AlignmentTab"/> class.
        /// </summary>
        /// <param name="document">The document the alignment tab belongs to.</param>
        /// <param name="alignment">The alignment within tab position.</param>
        /// <exception cref="ArgumentException">Argument <paramref name="alignment"/> is not a valid <see cref="TabStopAlignment"/> enumeration member.</exception>
        public AlignmentTab(DocumentModel document, TabStopAlignment alignment) : base(document)
        {
            // Assigning through the property rather than the field makes the constructor reject
            // any alignment other than Left, Center or Right.
            this.Alignment = alignment;
            // Document is read back from this format owner, so it must be set before anything
            // reads Document. It comes from the document passed in.
            baws = document.bbks().aeoo();
        }

        #endregion

        /// <summary>
        /// Gets or sets the character formatting.
        /// </summary>
        public CharacterFormat CharacterFormat
        {
            // Every read creates a new CharacterFormat over this tab. Changes made through it act
            // on the tab.
            get => new CharacterFormat(this);

            [param: AllowNull]
            set
            {
                // Null resets to a fresh owner from the document instead of storing null, so baws
                // stays non-null and Document stays readable.
                if (value == null)
                {
                    baws = this.Document.bbks().aeoo();
                    return;
                }

                // baws is passed by ref, so applying the format can replace this tab's owner.
                value.bayb(this, ref baws);

                // Once the new format is applied, any existing revision is bound to this tab again
                // through bdzi.
                if (CharacterFormatRevision != null)
                    CharacterFormatRevision.bdzi(this);
            }
        }

        /// <summary>
        /// Gets or sets the character formatting revision for this tab format.
        /// </summary>
        /// <exception cref="InvalidOperationException">Revision type of the value is not <see cref="RevisionType.FormatChange"/>.</exception>
        public CharacterFormatRevision CharacterFormatRevision
        {
            get
            {
                // Each read binds the stored revision to this tab before returning it.
                if (this.CharacterFormat.bfdm != null)
                    this.CharacterFormat.bfdm.bdzi(this);

                return this.CharacterFormat.bfdm;
            }
            set
            {
                if (value == null)
                {
                    this.CharacterFormat.bfdm = null;
                    return;
                }

                // Only FormatChange revisions are accepted. Any other type throws and leaves the
                // current revision as it was.
                if (value.RevisionType != RevisionType.FormatChange)
                    throw new InvalidOperationException(ResourceStrings.hug(-1415254550) + value.RevisionType);

                // The revision is bound to this tab and its document before it is stored.
                value.bdzi(this);
                value.bdyl(this.Document);
                this.CharacterFormat.bfdm = value;
            }
        }

        /// <summary>
        /// Gets or sets the style for the tab leader character to be used.
        /// </summary>
        /// <remarks>
        /// <b>Default Value:</b> <see cref="TabStopLeader.None"/>
        /// </remarks>
        public TabStopLeader Leader { get => bawu; set => bawu = value; }

        /// <summary>
        /// Gets the alignment of the current text within tab position.
        /// </summary>
        /// <exception cref="ArgumentException">Property value is not a valid <see cref="TabStopAlignment"/> enumeration member.</exception>
        public TabStopAlignment Alignment
        {
            get => bawt;
            set
            {
                // This is an explicit whitelist, so any value outside these three members throws,
                // including a cast integer.
                if (value != TabStopAlignment.Left && value != TabStopAlignment.Center && value != TabStopAlignment.Right)
                    throw new ArgumentException(ResourceStrings.hug(-1415255004) + value);

                bawt = value;
            }
        }

        /// <summary>
        /// Gets or sets the base of calculation for a tab stop position.
        /// </summary>
        /// <remarks>
        /// <b>Default Value:</b> <see cref="TabPositioningBase.Margin"/>
        /// </remarks>
        public TabPositioningBase RelativeTo { get => bawv; set => bawv = value; }

        /// <summary>
        /// Gets the type of this element.
        /// </summary>
        public override ElementType ElementType => GemBox.Document.ElementType.AlignmentTab;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override DM Document => baws.ajao();

        /// <summary>
        /// The copy keeps the alignment, RelativeTo and Leader. Its format owner comes from the
        /// target document, as in the constructor.
        /// </summary>
        internal override Element CreateCopy(DM document)
            => new AlignmentTab(document, bawt) { RelativeTo = this.RelativeTo, Leader = this.Leader };

        public AlignmentTab Clone() => (AlignmentTab)this.Clone(false);

        internal override void Accept(ElementVisitor visitor) => visitor.__ncc1b6367a31d5f0b95cba339(this);

        FormatOwner IFormatAccessor<FormatOwner>.__n3af4fa9deeb3af3e657f7e83() => baws;

        /// <summary>
        /// A null owner is replaced with one from the document, so baws never becomes null.
        /// </summary>
        void IFormatAccessor<FormatOwner>.__necc2a20c72fd35eb96e70965(FormatOwner owner) => baws = owner ?? this.Document.bbks().aeoo();

        FormatCollection<FormatOwner> IFormatAccessor<FormatOwner>.__n139eb795734c57a2f7d92667() => this.Document.bbks().aeon();

        bool IFormatSelector<FormatOwner>.__n3459ec4fbef0a29ef931a738<U>(Func<FormatOwner, U> selector, out U result) => SelectorHelper<U>.awjs<U>(this, selector, out result);
    }
}
