#region Using Directives

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Document.Tracking;

#endregion

namespace GemBox.Document
{
	/// <summary>
	/// Represents an alignment tab element.
	/// The alignment tab is an element that moves the text after the element to the specified relative position.
	/// The relative tab position is relative to other alignment tab elements in a line text.
	/// The position of an alignment tab can be used to align text horizontally.
	/// </summary>
	/// <seealso href="http://www.ecma-international.org/publications/standards/Ecma-376.htm">Standard ECMA-376, Office Open XML File Formats (Part 1)</seealso>
	public partial class AlignmentTab : Inline, IFormatOwner<CharacterProperties>, IFormatResolver<CharacterProperties>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AlignmentTab"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that should own the <see cref="AlignmentTab"/>.</param>
		/// <param name="alignment">The alignment for the alignment tab.</param>
		public AlignmentTab(DocumentModel document, TabStopAlignment alignment)
			: base(document)
		{
			// Assigned through the property so an unsupported alignment throws before any format
			// is set up.
			this.Alignment = alignment;
			// Document is read from this field, so nothing before this line may use it; every tab
			// starts with the document's default character properties.
			this.format = document.GetFormatting().GetDefaultCharacterProperties();
		}

		#region Properties

		/// <summary>
		/// Gets or sets the tab's <see cref="GemBox.Document.CharacterFormat"/>, that stores properties like font name, font size, etc.
		/// </summary>
		/// <value>
		/// The tab's <see cref="GemBox.Document.CharacterFormat"/>.
		/// </value>
		public CharacterFormat CharacterFormat
		{
			// A new CharacterFormat bound to this tab is built on every read, so two reads are
			// never the same object.
			get { return new(this); }
			[param: AllowNull]
			set
			{
				// Null resets the tab to the document's default character properties; the format
				// field never becomes null.
				if (value == null)
					this.format = this.Document.GetFormatting().GetDefaultCharacterProperties();
				else
				{
					// Passed by ref so SetCharacterFormat can replace the field itself.
					value.SetCharacterFormat(this, ref this.format);

					// An existing format revision is queued again for this tab after its format is
					// replaced.
					if (this.CharacterFormatRevision != null)
						this.CharacterFormatRevision.QueueForOwner(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets the tab's <see cref="GemBox.Document.Tracking.CharacterFormatRevision"/>, that stores tracking information about saved changes
		/// to the <see cref="CharacterFormat"/>.
		/// </summary>
		/// <value>
		/// The tab's <see cref="GemBox.Document.Tracking.CharacterFormatRevision"/>.
		/// </value>
		/// <exception cref="InvalidOperationException">The value's <see cref="Revision.RevisionType"/> property is not <see cref="GemBox.Document.Tracking.RevisionType.FormatChange"/>.</exception>
		public CharacterFormatRevision? CharacterFormatRevision
		{
			get
			{
				// The revision is stored on the character format, and every read queues it for
				// this tab.
				if (this.CharacterFormat.characterFormatRevision != null)
					this.CharacterFormat.characterFormatRevision.QueueForOwner(this);

				return this.CharacterFormat.characterFormatRevision;
			}
			set
			{
				// Null just detaches the revision, with no type check or queueing.
				if (value == null)
				{
					this.CharacterFormat.characterFormatRevision = null;
					return;
				}

				// Only format-change revisions are accepted; anything else throws and the current
				// revision stays in place.
				if (value.RevisionType != RevisionType.FormatChange)
					throw new InvalidOperationException(ExceptionStrings.RevisionFormatChangeAllowed + value.RevisionType);

				// Queued and attached to this document before being stored, so if either step
				// throws the old revision is kept.
				value.QueueForOwner(this);
				value.UpdateDocument(this.Document);
				this.CharacterFormat.characterFormatRevision = value;
			}
		}

		#region Leader

		/// <summary>
		/// Gets or sets the alignment tab's leader.
		/// </summary>
		/// <value>
		/// The alignment tab's leader.
		/// </value>
		public TabStopLeader Leader
		{
			get { return this.leader; }
			set { this.leader = value; }
		}

		#endregion

		#region Alignment

		/// <summary>
		/// Gets or sets the alignment tab's <see cref="TabStopAlignment"/>.
		/// </summary>
		/// <value>
		/// The alignment tab's <see cref="TabStopAlignment"/>.
		/// </value>
		/// <exception cref="ArgumentException">
		/// The specified value is not equal to any declared <see cref="TabStopAlignment"/> and cannot be assigned to this property
		/// (the value represents an invalid enum value).
		/// </exception>
		public TabStopAlignment Alignment
		{
			get { return this.alignment; }
			set
			{
				// Any alignment other than left, center or right throws, leaving the current value
				// unchanged.
				if (value != TabStopAlignment.Left && value != TabStopAlignment.Center && value != TabStopAlignment.Right)
					throw new ArgumentException(ExceptionStrings.InvalidTabStopAlignment + value);

				this.alignment = value;
			}
		}

		#endregion

		#region RelativeTo

		/// <summary>
		/// Gets or sets the alignment tab's <see cref="TabPositioningBase"/>.
		/// </summary>
		/// <value>
		/// The alignment tab's <see cref="TabPositioningBase"/>.
		/// </value>
		public TabPositioningBase RelativeTo
		{
			get { return this.relativeTo; }
			set { this.relativeTo = value; }
		}

		#endregion

		#region ElementType

		/// <summary>
		/// Gets the type of the element.
		/// </summary>
		/// <value>
		/// The type of the element.
		/// </value>
		public override ElementType ElementType
		{
			get { return ElementType.AlignmentTab; }
		}

		#endregion

		#region Document

		/// <summary>
		/// Gets the <see cref="DocumentModel"/> that owns the current element.
		/// </summary>
		/// <value>
		/// The <see cref="DocumentModel"/> that owns the current element.
		/// </value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document
		{
			// The format is set by the constructor, and a null value is replaced by defaults, so
			// the result is not null for a constructed tab.
			get { return this.format.GetDocument()!; }
		}

		#endregion

		#endregion

		#region Instance Members

		#region Methods

		/// <summary>
		/// Only alignment, RelativeTo and Leader are set here; the constructor gives the copy the
		/// target document's default character properties.
		/// </summary>
		internal override Element CloneCore(DocumentModel document) => new AlignmentTab(document, this.alignment)
		{
			RelativeTo = this.RelativeTo,
			Leader = this.Leader
		};

		#region Clone

		/// <summary>
		/// Creates a deep copy of the current <see cref="AlignmentTab"/>.
		/// </summary>
		/// <returns>A deep copy of the current <see cref="AlignmentTab"/>.</returns>
		public new AlignmentTab Clone() => (AlignmentTab)Clone(false);

		#endregion

		#endregion

		#region Event Handling Methods

		internal override void HandleEvent(ElementHandler handler) => handler.VisitAlignmentTab(this);

		#endregion

		#endregion

		#region Explicit Interface Implementations

		#region IFormatOwner<CharacterProperties>

		CharacterProperties IFormatOwner<CharacterProperties>.GetProperties()
		{
			return this.format;
		}

		void IFormatOwner<CharacterProperties>.SetProperties(CharacterProperties? value)
		{
			// Null falls back to the document defaults so the format is never left null.
			this.format = value ?? this.Document.GetFormatting().GetDefaultCharacterProperties();
		}

		CompositeCollection<CharacterProperties> IFormatOwner<CharacterProperties>.GetCompositeCollectionOrNull()
		{
			// The document's character styles are the collection this tab's format is resolved
			// against.
			return this.Document.GetFormatting().GetCharacterStyles();
		}

		bool IFormatResolver<CharacterProperties>.HasProperty<T>(Func<CharacterProperties, T> propertySelector, out T propertyValue)
		{
			// Property lookup goes through the shared resolver with this tab as owner.
			return Resolver<T>.HasProperty(this, propertySelector, out propertyValue);
		}

		#endregion

		#endregion
	}
}
