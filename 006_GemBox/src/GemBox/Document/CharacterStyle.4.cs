/*
 * Stores a character style's formatting in a DocumentPart, which also carries the owning document,
 * so Document is read from that part. The CharacterFormat property is a fresh view over this style
 * that reads and writes through the IFormatHolder and IValueSelector members. A style can exist
 * before it joins a document: until the protected Document setter binds the part and registers the
 * style with the factory's tracker, SetFormatting falls back to a bare DocumentPart and GetTracker
 * returns null.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a character style.
	/// </summary>
	public sealed class CharacterStyle : Style, FormatWrapper<DocumentPart>, IFormatHolder<DocumentPart>, IValueSelector<DocumentPart>
	{
		#region Fields

		private DocumentPart CharacterFormat_;
		private CharacterStyle BaseStyle_;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CharacterStyle"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <exception cref="ArgumentNullException"><i>name</i> is <b>null</b>.</exception>
		/// <exception cref="ArgumentException"><i>name</i> is invalid - equal to <b>String.Empty</b> or contains control characters.</exception>
		public CharacterStyle(string name)
			: base(name)
		{
			// Created without a document, so Document stays null until the protected setter runs.
			this.CharacterFormat_ = new DocumentPart();
		}
		#endregion

		#region Properties

		#region Style

		/// <inheritdoc/>
		[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		public override StyleType StyleType
		{
			get { return StyleType.Character; }
		}
		#endregion

		#region Formatting

		/// <inheritdoc/>
		/// <value><inheritdoc/></value>
		public CharacterFormat CharacterFormat
		{
			// Each get builds a new wrapper over this style rather than copying the stored part.
			get => new CharacterFormat((FormatWrapper<DocumentPart>)this);
			[param: AllowNull]
			set
			{
				// Null resets the formatting to defaults; SetFormatting chooses a bare part when
				// the style is not yet in a document.
				if (value == null)
					((IFormatHolder<DocumentPart>)this).SetFormatting(null);
				else
				{
					// Populate takes the field by ref, so it may replace the stored part instance.
					value.Populate((FormatWrapper<DocumentPart>)this, ref this.CharacterFormat_);

					// Acknowledge revision.
					if (value.Revision != null)
						value.Revision.AcknowledgeInsert(this);
				}
			}
		}

		internal DocumentPart GetFormatPart()
		{
			return this.CharacterFormat_;
		}
		#endregion

		#region Hierarchy

		/// <summary>
		/// Gets or sets the base style which this style is based on.
		/// </summary>
		/// <value>The base style which this style is based on.</value>
		public CharacterStyle BaseStyle
		{
			get { return this.BaseStyle_; }
			// The public setter goes through BaseStyleCore so that CheckBaseStyle applies
			// whichever property is used.
			set { this.BaseStyleCore = value; }
		}

		/// <inheritdoc/>
		[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		protected override Style BaseStyleCore
		{
			get { return this.BaseStyle_; }
			set
			{
				CheckBaseStyle(value);
				this.BaseStyle_ = (CharacterStyle)value;
			}
		}
		#endregion

		#region IFormattingHolder

		/// <inheritdoc/>
		[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		public override DocumentModel Document
		{
			get { return this.CharacterFormat_?.GetDocument(); }
			protected set
			{
				if (value == null)
					throw new InvalidOperationException();

				// The part is bound first so that the document is set on this style before it is
				// added to the tracker.
				this.CharacterFormat_.SetDocument(value);
				value.GetDefaultPropertySetFactory().GetTracker().Add(this);
			}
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
			// Prefer the document's default character format, but fall back to an empty part while
			// detached.
			this.CharacterFormat_ = value ?? (this.Document == null ? new DocumentPart() : this.Document.GetDefaultPropertySetFactory().CreateCharacterFormat());
		}

		/// <inheritdoc/>
		PartTracker<DocumentPart> IFormatHolder<DocumentPart>.GetTracker()
		{
			if (this.Document != null)
				return this.Document.GetDefaultPropertySetFactory().GetTracker();

			return null;
		}

		/// <inheritdoc/>
		bool IValueSelector<DocumentPart>.TryGet<PropertyType>(Func<DocumentPart, PropertyType> getter, out PropertyType property)
		{
			return this.GetProperty<DocumentPart, PropertyType>(getter, out property);
		}
		#endregion
		#endregion

		#region Methods

		#region Protected

		#region Clone

		/// <inheritdoc/>
		internal override Style CopyStyle()
		{
			// The copy keeps the same name, and CloneCore fills in the rest of its state.
			var style = new CharacterStyle(this.Name);
			this.CloneCore(style);
			return style;
		}
		#endregion

		#region Equals

		/// <inheritdoc/>
		internal override bool IsEquivalentTo(Style style)
		{
			return base.IsEquivalentTo(style) && this.CharacterFormat_.EqualsCharacterFormat(((CharacterStyle)style).CharacterFormat_);
		}
		#endregion

		#region IsEqualTo

		/// <inheritdoc/>
		internal override bool IsEqualTo(Style baseStyle)
		{
			var baseCharacterStyle = baseStyle as CharacterStyle;
			// Unlike IsEquivalentTo, this rejects other style types and also compares formatting
			// through the CharacterFormat wrappers.
			return baseCharacterStyle != null
					&& IsEquivalentTo(baseCharacterStyle)
					&& this.CharacterFormat.EqualsFormatting(baseCharacterStyle.CharacterFormat);
		}
		#endregion
		#endregion
		#endregion
	}
}
