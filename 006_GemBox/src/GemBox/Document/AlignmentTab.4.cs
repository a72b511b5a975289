using GemBox.Document.Tracking;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document
{
	/// <summary>
	/// Represents an alignment tab.
	/// </summary>
	public class AlignmentTab : Inline, FormatWrapper<DocumentPart>, IFormatHolder<DocumentPart>, IValueSelector<DocumentPart>
	{
		#region Fields

		private DocumentPart CharacterFormat_;
		private TabStopAlignment Alignment_;
		private TabStopLeader Leader_;
		private TabPositioningBase RelativeTo_;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AlignmentTab"/> class.
		/// </summary>
		/// <exception cref="ArgumentNullException"><i>document</i> is <b>null</b>.</exception>
		public AlignmentTab(DocumentModel document, TabStopAlignment alignment)
			: base(document)
		{
			// Assigned through the property so the Left/Center/Right check runs, meaning the
			// constructor throws ArgumentException for any other alignment.
			Alignment = alignment;
			// Document is read from this part, so until this line the Document getter would
			// dereference null; nothing above may read Document.
			this.CharacterFormat_ = document.GetDefaultPropertySetFactory().CreateCharacterFormat();
		}

		#endregion

		#region Properties

		#region Formatting

		/// <inheritdoc/>
		/// <value><inheritdoc/></value>
		public CharacterFormat CharacterFormat
		{
			get => new CharacterFormat((FormatWrapper<DocumentPart>)this);
			[param: AllowNull]
			set
			{
				// Null resets to the document's default character format rather than storing null,
				// because Document and GetFormatting read this field.
				if (value == null)
					this.CharacterFormat_ = this.Document.GetDefaultPropertySetFactory().CreateCharacterFormat();
				else
				{
					value.Populate((FormatWrapper<DocumentPart>)this, ref this.CharacterFormat_);

					// Acknowledge revision.
					if (this.CharacterFormatRevision != null)
						CharacterFormatRevision.AcknowledgeInsert(this);
				}
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets the <see cref="CharacterFormatRevision"/> from the <see cref="Inline.CharacterFormat"/>.
		/// </summary>
		/// <value>The <see cref="CharacterFormatRevision"/>.</value>
		public CharacterFormatRevision CharacterFormatRevision
		{
			// Every read acknowledges the revision's insert for this tab, so even a plain get has
			// a side effect.
			get
			{
				if (CharacterFormat.Revision != null)
					CharacterFormat.Revision.AcknowledgeInsert(this);

				return CharacterFormat.Revision;
			}
			set
			{
				if (value == null)
					CharacterFormat.Revision = null;
				else
				{
					// Only FormatChange revisions are accepted; any other type throws
					// InvalidOperationException, not ArgumentException.
					if (value.RevisionType != RevisionType.FormatChange)
						throw new InvalidOperationException("Value.RevisionType is not equal to RevisionType.FormatChange; value.RevisionType: " + value.RevisionType.ToString());

					// The revision is acknowledged for this tab and for the document before it is
					// attached to the format.
					value.AcknowledgeInsert(this);
					value.AcknowledgeStart(Document);
					CharacterFormat.Revision = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the tab stop leader.
		/// </summary>
		/// <value>The leader.</value>
		public TabStopLeader Leader
		{
			get { return this.Leader_; }
			set { this.Leader_ = value; }
		}

		/// <summary>
		/// Gets or sets the tab stop alignment.
		/// </summary>
		/// <value>The tab stop alignment.</value>
		/// <exception cref="ArgumentException"><i>value</i> is not valid.</exception>
		public TabStopAlignment Alignment
		{
			get { return this.Alignment_; }			
			set
			{
				// Only these three values are allowed, so Decimal, Bar, Clear or an out-of-range
				// cast is rejected.
				if (value != TabStopAlignment.Left && value != TabStopAlignment.Center && value != TabStopAlignment.Right)
					throw new ArgumentException("Provided tab stop alignment is invalid; value: " + value.ToString());

				this.Alignment_ = value;
			}
		}

		/// <summary>
		/// Gets or sets what the tab leader is positioned relative to.
		/// </summary>
		/// <value>One of the <see cref="TabPositioningBase"/> enumeration values.</value>
		public TabPositioningBase RelativeTo
		{
			get { return this.RelativeTo_; }
			set { this.RelativeTo_ = value; }
		}
		#endregion

		#region Element

		/// <inheritdoc/>
		public override ElementType ElementType
		{
			get { return ElementType.AlignmentTab; }
		}
		#endregion

		#region IFormattingHolder

		/// <inheritdoc/>
		[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		public override DocumentModel Document
		{
			// There is no separate document field; the owning document is whatever the format part
			// reports.
			get { return this.CharacterFormat_.GetDocument(); }
		}
		#endregion

		#region Methods

		#region Public

		/// <summary>
		/// Clones this alignment tab.
		/// </summary>
		/// <returns>The cloned alignment tab.</returns>
		public AlignmentTab Clone()
		{
			return (AlignmentTab)Clone(false);
		}
		#endregion

		#region Internal

		#region Clone

		/// <inheritdoc/>
		internal override Element CloneFor(DocumentModel document)
		{
			// The clone gets the target document's default character format; only alignment,
			// RelativeTo and Leader come from this tab.
			return new AlignmentTab(document, this.Alignment)
			{
				RelativeTo = this.RelativeTo,
				Leader = this.Leader
			};
		}
		#endregion

		#region Accept

		/// <inheritdoc/>
		internal override void Accept(IElementVisitor visitor)
		{
			visitor.Visit(this);
		}
		#endregion

		#region IFormattingHolder

		/// <inheritdoc/>
		DocumentPart IFormatHolder<DocumentPart>.GetFormatting()
		{
			return this.CharacterFormat_;
		}

		/// <inheritdoc/>
		void IFormatHolder<DocumentPart>.SetFormatting(DocumentPart value)
		{
			// Null maps to a fresh default format, keeping the field non-null.
			this.CharacterFormat_ = value ?? this.Document.GetDefaultPropertySetFactory().CreateCharacterFormat();
		}

		/// <inheritdoc/>
		PartTracker<DocumentPart> IFormatHolder<DocumentPart>.GetTracker()
		{
			return this.Document.GetDefaultPropertySetFactory().GetTracker();
		}

		/// <inheritdoc/>
		bool IValueSelector<DocumentPart>.TryGet<PropertyType>(Func<DocumentPart, PropertyType> getter, out PropertyType property)
		{
			return ValueSelector<PropertyType>.GetProperty<PropertyType>(this, getter, out property);
		}
		#endregion
		#endregion
		#endregion
	}
}
