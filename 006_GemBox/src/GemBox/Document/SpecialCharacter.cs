using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a special character that occurs in a <see cref="Paragraph"/> element.
	/// </summary>
	public sealed class SpecialCharacter : Inline, IFormatSource<TextStyle>
	{
		TextStyle characterFormat;

		/// <summary>
		/// Initializes a new instance of the <see cref="SpecialCharacter"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="specialCharacterType">Type of the special character.</param>
		public SpecialCharacter(DocumentModel document, SpecialCharacterType specialCharacterType) : base(document)
		{
			// The format must be set before Document is read, because Document is taken from it.
			CharacterType = specialCharacterType;
			this.characterFormat = document.GetFormatDefaults().GetDefaultTextStyle();
		}

		/// <summary>
		/// Only the type and the extra content carry over; the copy's format starts at the target
		/// document's default text style.
		/// </summary>
		private SpecialCharacter(DocumentModel document, SpecialCharacter source) : this(document, source.CharacterType)
		{
			SetExtraContent(source.GetExtraContent()?.Clone());
		}

		/// <summary>
		/// Gets or sets the character.
		/// </summary>
		/// <value>The character.</value>
		public SpecialCharacterType CharacterType { get; set; }

		/// <summary>
		/// Gets the element type.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
			=> ElementType.SpecialCharacter;

		/// <summary>
		/// Gets the document.
		/// </summary>
		/// <value>The document.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document
			=> characterFormat.GetDocument();

		TextStyle IFormatHolder<TextStyle>.GetItem()
		{
			return characterFormat;
		}

		void IFormatHolder<TextStyle>.SetItem(TextStyle value)
		{
			// A null style falls back to the document default, which keeps characterFormat
			// non-null.
			characterFormat = value ?? this.Document.GetFormatDefaults().GetDefaultTextStyle();
		}

		StyleDescriptor<TextStyle> IFormatHolder<TextStyle>.GetDescriptor()
		{
			return this.Document.GetFormatDefaults().GetTextStyleDescriptor();
		}

		bool ITryConverter<TextStyle>.TryMap<U>(Func<TextStyle, U> func, out U value)
		{
			return ElementFinder<U>.Find(this, func, out value);
		}

		/// <summary>
		/// Gets or sets the character format.
		/// </summary>
		/// <value>The character format.</value>
		[AllowNull]
		public CharacterFormat CharacterFormat
		{
			get
			{
				return new CharacterFormat(this);
			}
			set
			{
				if (value == null)
				{
					// Null resets to the default style instead of storing null.
					this.characterFormat = this.Document.GetFormatDefaults().GetDefaultTextStyle();
					return;
				}

				// The field is passed by reference so SetParent can replace the stored style.
				value.SetParent(this, ref this.characterFormat);
			}
		}

		/// <summary>
		/// Gets or sets the character format revision. Assigned <paramref name="value"/> must be a <see cref="GemBox.Document.Tracking.RevisionType.FormatChange"/>.
		/// </summary>
		/// <value>The character format revision.</value>
		/// <exception cref="System.InvalidOperationException"><paramref name="value"/> is not a <see cref="GemBox.Document.Tracking.RevisionType.FormatChange"/>.</exception>
		public GemBox.Document.Tracking.CharacterFormatRevision? CharacterFormatRevision
		{
			get
			{
				// A revision exists only while an old character format is stored.
				if (CharacterFormat.OldCharacterFormat == null)
					return null;

				return new Tracking.CharacterFormatRevision(this, CharacterFormat.OldCharacterFormat);
			}
			set
			{
				if (value == null)
				{
					CharacterFormat.OldCharacterFormat = null;
					return;
				}

				// Only FormatChange revisions are accepted, and the rejected type is appended to
				// the message.
				if (value.RevisionType != Tracking.RevisionType.FormatChange)
					throw new InvalidOperationException(ResourceStrings.GetString(-1865329875)
						+ value.RevisionType.ToString());

				CharacterFormat.OldCharacterFormat = value.GetOldCharacterFormat();
			}
		}

		#region Debugging

		/// <summary>
		/// Gets a string that is displayed as the Debug.Text property value for the visualizers in the Debugger.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
			=> string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865252078), base.DebuggerDisplay, CharacterType);

		#endregion

		#region Cloning

		internal override Element CreateCopy(DocumentModel document)
		{
			return new SpecialCharacter(document, this);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="SpecialCharacter"/> class that is a copy of the current instance.
		/// </summary>
		/// <returns>A new <see cref="SpecialCharacter"/> that is a copy of this instance.</returns>
		public new SpecialCharacter Clone()
		{
			return (SpecialCharacter)base.Clone(false);
		}

		#endregion

		#region Path and sub-element accessing

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		#endregion
	}
}
