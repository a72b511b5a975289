using System;
using System.Diagnostics;
using System.Globalization;
using GemBox.Document.Tracking;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a special character in a text.
	/// </summary>
	public sealed class SpecialCharacter : Inline, IFormatOwner<CharFormatStore>, IFormatProjector<CharFormatStore>, IFormatHolder<CharFormatStore>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GemBox.Document.SpecialCharacter"/> class,
		/// with the specified type of special character, and associates it with a specified 
		/// <see cref="GemBox.Document.DocumentModel"/>.
		/// </summary>
		/// <param name="document"><see cref="GemBox.Document.DocumentModel"/> to associate this special 
		/// character with.</param>
		/// <param name="specialCharacterType">One of the <see cref="GemBox.Document.SpecialCharacterType"/> values.</param>
		public SpecialCharacter(DocumentModel document, SpecialCharacterType specialCharacterType) : base(document)
		{
			// The type is set first. The format store follows, and Document is read through it.
			CharacterType = specialCharacterType;
			formattedBits = document.GetResources().GetDefaultCharacterFormat();
		}

		/// <summary>
		/// Only the character type is taken from source. This constructor leaves the default
		/// character format.
		/// </summary>
		SpecialCharacter(DocumentModel document, SpecialCharacter source) : this(document, source.CharacterType)
		{
		}

		#region CharacterType

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		SpecialCharacterType characterType;

		/// <summary>
		/// Gets or sets the character type of a special character.
		/// </summary>
		/// <value>One of the <see cref="GemBox.Document.SpecialCharacterType"/> values.</value>
		public SpecialCharacterType CharacterType
		{
			get
			{
				return characterType;
			}
			set
			{
				// Any SpecialCharacterType value is accepted without checks.
				characterType = value;
			}
		}

		#endregion

		/// <summary>
		/// Gets a type of a current <see cref="GemBox.Document.Element"/> class instance.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get
			{
				return ElementType.SpecialCharacter;
			}
		}

		/// <summary>
		/// Gets associated <see cref="GemBox.Document.DocumentModel"/> instance.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document
		{
			get
			{
				// Comes from the format store, which stays set because null references fall back
				// to the default.
				return formattedBits.GetDocument();
			}
		}

		#region IFormatHolder implementation

		CharFormatStore IFormatHolder<CharFormatStore>.GetReference()
		{
			return formattedBits;
		}

		void IFormatHolder<CharFormatStore>.SetReference(CharFormatStore value)
		{
			// Null falls back to the default format, so Document stays readable.
			formattedBits = value ?? Document.GetResources().GetDefaultCharacterFormat();
		}

		FormatCollection<CharFormatStore> IFormatHolder<CharFormatStore>.GetFormattedBitsCollection()
		{
			return Document.GetResources().GetCharacterFormats();
		}

		bool IFormatProjector<CharFormatStore>.TryGetSelectedValue<TValue>(Func<CharFormatStore, TValue> selector, out TValue value)
		{
			return ValueGetterHelper<TValue>.Select(this, selector, out value);
		}

		#endregion

		/// <summary>
		/// Gets or sets a <see cref="GemBox.Document.CharacterFormat"/> of a 
		/// <see cref="GemBox.Document.SpecialCharacter"/>.
		/// </summary>
		/// <value><see cref="GemBox.Document.CharacterFormat"/> of a 
		/// <see cref="GemBox.Document.SpecialCharacter"/>.</value>
		public CharacterFormat CharacterFormat
		{
			get
			{
				// A new wrapper on each call, reading and writing this character's store.
				return new CharacterFormat(this);
			}
			set
			{
				if (value == null)
				{
					formattedBits = Document.GetResources().GetDefaultCharacterFormat();
					return;
				}

				value.UpdateReference(this, ref formattedBits);

				// After the store is swapped, the existing format revision is re-pointed at this
				// character.
				if (CharacterFormatRevision != null)
					CharacterFormatRevision.UpdateStartOffset(this);
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="RevisionType.FormatChange"/> revision of the character format of this character.
		/// </summary>
		/// <value>The <see cref="RevisionType.FormatChange"/> revision of the character format of this character.</value>
		public CharacterFormatRevision CharacterFormatRevision
		{
			get
			{
				return CharacterFormat.GetModificationRevisionReference();
			}
			set
			{
				if (value == null)
				{
					CharacterFormat.SetModificationRevisionReference(null);
					return;
				}

				// Only format-change revisions are accepted; null detaches the current one.
				if (value.RevisionType != RevisionType.FormatChange)
					throw new InvalidOperationException("Invalid revision type: " + value.RevisionType);

				// Offset and document are set before the revision is attached.
				value.UpdateStartOffset(this);
				value.UpdateDocument(Document);

				CharacterFormat.SetModificationRevisionReference(value);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		CharFormatStore formattedBits;

		#region Debugger

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, "{0}: {1}",
					base.DebuggerDisplay, CharacterType);
			}
		}

		#endregion

		internal override Element CreateCopy(DocumentModel targetDocument)
		{
			// The revision goes through ClonedForCurrent instead of being assigned as is. A null
			// revision stays null.
			return new SpecialCharacter(targetDocument, this)
			{
				Revision = Revision?.ClonedForCurrent()
			};
		}

		/// <summary>
		/// Creates new <see cref="SpecialCharacter"/> instance that is a clone of this instance.
		/// </summary>
		/// <returns>A new <see cref="SpecialCharacter"/> instance that is a clone of this instance.</returns>
		public new SpecialCharacter Clone()
		{
			return (SpecialCharacter)Clone(false);
		}

		internal override void Accept(IElementVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
