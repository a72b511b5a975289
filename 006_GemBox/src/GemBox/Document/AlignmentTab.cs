namespace GemBox.Document
{
	using System;
	using GemBox.Document.Tracking;

	/// <summary>
	/// Represents a tab for <see cref="ParagraphFormat.TabStops">tab stop</see> with
	/// differently specified <see cref="Alignment">position</see> and <see cref="Leader">fill character</see>.
	/// This inline tab respects the specified alignment as well as the alignment specified in the original tab stop.
	/// </summary>
	/// <example>
	/// The following example demonstrates how to create and add tabs.
	/// <code>
	/// using GemBox.Document;
	///
	/// class Program
	/// {
	///     static void Main(string[] args)
	///     {
	///         ComponentInfo.SetLicense("FREE-LIMITED-KEY");
	///
	///         var document = new DocumentModel();
	///         var paragraph = document.Sections.Add(new Section(document)).Blocks.Add(new Paragraph(document));
	///
	///         // Purely for demonstration purposes, clear the default paragraph format.
	///         paragraph.ParagraphFormat.ClearFormat();
	///         // There is no meaning in 0cm tab, but is there to show the suggested merging between the original tab stop and the new tab.
	///         // Do not add a tab stop where a tab should be placed.
	///         paragraph.ParagraphFormat.TabStops.Add(new TabStop(0, TabStopAlignment.Right));
	///
	///         paragraph.Inlines.Add(new Run(document, "Tab stop aligned on "));
	///         paragraph.Inlines.Add(new AlignmentTab(document, TabStopAlignment.Left));
	///         paragraph.Inlines.Add(new Run(document, "left, "));
	///         paragraph.Inlines.Add(new AlignmentTab(document, TabStopAlignment.Center));
	///         paragraph.Inlines.Add(new Run(document, "center and "));
	///         paragraph.Inlines.Add(new AlignmentTab(document, TabStopAlignment.Right));
	///         paragraph.Inlines.Add(new Run(document, "left aligned first tab with the original 0cm position followed by center."));
	///
	///         document.Save("Result.docx");
	///     }
	/// }
	/// </code>
	/// </example>
	/// <seealso cref="ParagraphFormat.TabStops"/>
	/// <seealso cref="TabStop"/>
	/// <seealso cref="TabStop.Alignment"/>
	public partial class AlignmentTab : Inline, IFormatHolder<TextStyle>, ITryConverter<TextStyle>
	{
		#region Constructors

		/// <inheritdoc/>
		/// <param name="alignment">Specifies the alignment of the mark where a tab is placed. Value of the property can't be <see cref="TabStopAlignment.Decimal"/> or <see cref="TabStopAlignment.Bar"/>.</param>
		public AlignmentTab(DocumentModel document, TabStopAlignment alignment)
			: base(document)
		{
			// Assigning through the property applies its Left/Center/Right check, so the
			// constructor throws ArgumentException for Decimal or Bar.
			this.Alignment = alignment;
			// The tab starts from a clone of the document's format defaults, not the defaults
			// instance. The field must be non-null before anything reads Document, because
			// Document is resolved through it.
			this.characterFormat = document.GetFormatDefaults().Clone();
		}

		/// <summary>
		/// The copy goes through the public constructor, so its alignment is checked again and its
		/// format starts from the target document's defaults.
		/// </summary>
		internal AlignmentTab(DocumentModel document, AlignmentTab source)
			: this(document, source.Alignment)
		{
			// A null property set stays null. Otherwise the copy gets a clone rather than the
			// source's instance.
			this.SetProperties(source.GetProperties()?.Clone());

			this.RelativeTo = source.RelativeTo;
			this.Leader = source.Leader;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets character formatting of inline tab.
		/// </summary>
		/// <value>The character formatting. The default value is default character format.</value>
		/// <exception cref="ArgumentException"><paramref name="value"/> already belongs to another element or document.</exception>
		/// <seealso cref="DocumentModel.DefaultCharacterFormat"/>
		/// <seealso cref="InlinePictureBase.CharacterFormat"/>
		[System.Diagnostics.CodeAnalysis.AllowNull]
		public CharacterFormat CharacterFormat
		{
			// Each read wraps this tab in a new CharacterFormat, so two reads are never the same
			// object.
			get { return new CharacterFormat(this); }
			set
			{
				// Null resets to fresh defaults instead of storing null, which keeps Document
				// resolvable.
				if (value == null)
				{
					this.characterFormat = this.Document.GetFormatDefaults().Clone();
					return;
				}

				value.SetParentThis(this, ref this.characterFormat);
			}
		}

		/// <summary>
		/// Gets or sets the instance of the revision associated with the character formatting of this inline tab.
		/// </summary>
		/// <value>The <see cref="GemBox.Document.Tracking.CharacterFormatRevision"/> instance or <c>null</c>. The default value is <c>null</c>.</value>
		public CharacterFormatRevision CharacterFormatRevision
		{
			get
			{
				// A null format means there is no tracked formatting change.
				if (this.CharacterFormat.format == null)
					return null;

				return new CharacterFormatRevision(this, this.CharacterFormat.format);
			}
			set
			{
				// Assigning null removes the tracked change.
				if (value == null)
					this.CharacterFormat.format = null;
				else
				{
					// Only FormatChange revisions fit character formatting. Any other type throws,
					// and the current format is left as it was.
					if (value.RevisionType != RevisionType.FormatChange)
						throw new InvalidOperationException("Invalid revision type, expected 'FormatChange' but given: " + value.RevisionType.ToString());

					this.CharacterFormat.format = value.GetData();
				}
			}
		}

		/// <summary>
		/// Gets or sets the fill character for an area that is left by repositioning a content by a tab.
		/// </summary>
		/// <value>The leader fill character. Default value is <see cref="TabStopLeader.None"/>.</value>
		/// <seealso cref="TabStop.Leader"/>
		public TabStopLeader Leader
		{
			get { return this.leader; }
			set { this.leader = value; }
		}

		/// <summary>
		/// Gets or sets the position of an inline tab. Value of the <see cref="TabStopAlignment"/> enum.
		/// </summary>
		/// <value>The enumeration value. Value can't be <see cref="TabStopAlignment.Decimal"/> or <see cref="TabStopAlignment.Bar"/>. The default value is <see cref="TabStopAlignment.Left"/>.</value>
		/// <exception cref="ArgumentException">Value of the property is <see cref="TabStopAlignment.Decimal"/> or <see cref="TabStopAlignment.Bar"/>.</exception>
		/// <seealso cref="TabStop.Alignment"/>
		public TabStopAlignment Alignment
		{
			get { return this.alignment; }
			set
			{
				// This is an allow-list, so Decimal, Bar and any undefined value cast to the enum
				// are all rejected.
				if (value != TabStopAlignment.Left && value != TabStopAlignment.Center && value != TabStopAlignment.Right)
					throw new ArgumentException("Invalid value. The supported alignment values are: Left, Center and Right. Given: " + value.ToString());

				this.alignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the point from which is tab stop position calculated. Value of the <see cref="TabPositioningBase"/> enum.
		/// </summary>
		/// <value>The enumeration value. By default is <see cref="TabPositioningBase.Margin"/> value.</value>
		/// <seealso cref="TabStop.RelativeTo"/>
		public TabPositioningBase RelativeTo
		{
			get { return this.relativeTo; }
			set { this.relativeTo = value; }
		}

		/// <inheritdoc/>
		public override ElementType ElementType
		{
			get { return ElementType.AlignmentTab; }
		}

		/// <inheritdoc/>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public override DocumentModel Document
		{
			// The owning document is not stored. It comes from the character format, which is why
			// that field is never left null.
			get { return this.characterFormat.GetDocument(); }
		}

		#endregion

		#region Methods

		internal override Element CloneForDocument(DocumentModel document)
		{
			return new AlignmentTab(document, this);
		}

		/// <summary>
		/// Clones this inline tab.
		/// </summary>
		/// <returns>The cloned inline tab.</returns>
		public AlignmentTab Clone()
		{
			return (AlignmentTab)this.Clone(false);
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		#endregion

		#region Explicit interface implementations

		TextStyle IFormatHolder<TextStyle>.GetItem()
		{
			return this.characterFormat;
		}

		void IFormatHolder<TextStyle>.SetItem(TextStyle format)
		{
			// Null is handled the same way as in the CharacterFormat setter.
			this.characterFormat = format ?? this.Document.GetFormatDefaults().Clone();
		}

		StyleDescriptor<TextStyle> IFormatHolder<TextStyle>.GetDefaultFormat()
		{
			return this.Document.GetFormatDefaults().GetDescriptor();
		}

		bool ITryConverter<TextStyle>.TryMap<U>(Func<TextStyle, U> getter, out U value)
		{
			return ElementFinder.Find(this, getter, out value);
		}

		#endregion
	}
}
