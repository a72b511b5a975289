using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Document.Tracking;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a special character, such as line break, page break, column break or a tab.
	/// </summary>
	public sealed class SpecialCharacter : Inline, IFormatElement<CharacterFormatItem>, IRunCharacter<CharacterFormatItem>, IFormatPerformer<CharacterFormatItem>
	{
		private CharacterFormatItem characterFormat;
		private SpecialCharacterType characterType;

		///  <summary>
		/// Initializes a new instance of the <see cref="SpecialCharacter"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the special character.</param>
		/// <param name="specialCharacterType">The type of the special character to be created.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.</exception>
		public SpecialCharacter(DocumentModel document, SpecialCharacterType specialCharacterType)
			: base(document)
		{
			this.CharacterType = specialCharacterType;
			characterFormat = document.GetDocumentServices().ApplyNoChangeCharacterFormat();
		}

		/// <summary>
		/// Copies only the character type. The format starts as the document's no-change format.
		/// </summary>
		private SpecialCharacter(DocumentModel document, SpecialCharacter specialCharacter)
			: this(document, specialCharacter.CharacterType)
		{
		}

		/// <summary>
		/// Gets or sets the type of the <see cref="SpecialCharacter"/>.
		/// </summary>
		public SpecialCharacterType CharacterType
		{
			get { return characterType; }
			set { characterType = value; }
		}

		/// <summary>
		/// Gets the type of the <see cref="SpecialCharacter"/>.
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
		/// Gets the <see cref="DocumentModel"/> related to this <see cref="SpecialCharacter"/>.
		/// </summary>
		/// <remarks>
		/// Document is always determined by <see cref="CharacterFormat">CharacterFormat</see> property.
		/// </remarks>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document
		{
			get
			{
				// Taken from the character format, which the constructor always sets.
				return characterFormat.ToDocument();
			}
		}

		#region IElementCharacter Members

		CharacterFormatItem IRunCharacter<CharacterFormatItem>.GetEditableCharacterFormat()
		{
			return characterFormat;
		}

		void IRunCharacter<CharacterFormatItem>.SetEditableCharacterFormat(CharacterFormatItem editable)
		{
			characterFormat = editable ?? this.Document.GetDocumentServices().ApplyNoChangeCharacterFormat();
		}

		IFormatResolver<CharacterFormatItem> IRunCharacter<CharacterFormatItem>.GetElementFormatResolver()
		{
			return this.Document.GetDocumentServices().GetCharacterFormatResolver();
		}

		bool IFormatPerformer<CharacterFormatItem>.PerformFunc<TResult>(Func<CharacterFormatItem, TResult> func, out TResult result)
		{
			return CharacterHelper<TResult>.PerformFunc<TResult>(this, func, out result);
		}

		#endregion

		///<summary>
		/// Gets or sets the <see cref="CharacterFormat"/>. Default CharacterFormat is inherited from current Section document default.
		///</summary>
		///<value>See <see cref="Document.CharacterFormat"/> for detail description of default character format properties.</value>
		public CharacterFormat CharacterFormat
		{
			get
			{
				return new CharacterFormat(this);
			}
			[param: AllowNull]
			set
			{
				if (value == null)
				{
					// Null resets to the no-change format, and any attached revision is left
					// unchanged.
					characterFormat = this.Document.GetDocumentServices().ApplyNoChangeCharacterFormat();
					return;
				}

				value.ApplyInternal(this, ref this.characterFormat);

				// Brings an attached format-change revision in line with the format just applied.
				if (CharacterFormatRevision != null)
					CharacterFormatRevision.SetCharacterFormatWithoutReverting(this);
			}
		}

		/// <summary>
		/// Gets or sets revision associated with the <see cref="CharacterFormat"/>.
		/// </summary>
		/// <exception cref="InvalidOperationException">Value is not <see cref="Revision"/> object with <see cref="RevisionType"/> type of <see cref="RevisionType.FormatChange"/>.</exception>
		public CharacterFormatRevision CharacterFormatRevision
		{
			get
			{
				return this.CharacterFormat.FormatChangeRevision;
			}
			set
			{
				if (value == null)
				{
					this.CharacterFormat.FormatChangeRevision = null;
					return;
				}

				// Only format-change revisions are accepted; null clears the revision above.
				if (value.RevisionType != RevisionType.FormatChange)
					throw new InvalidOperationException("Value is not Revision object with RevisionType type of " + value.RevisionType.ToString());

				// The revision receives this character's format and document before it is
				// attached.
				value.SetCharacterFormatWithoutReverting(this);
				value.SetOwnerDocument(this.Document);

				this.CharacterFormat.FormatChangeRevision = value;
			}
		}

		/// <summary>
		/// Gets debugger display string.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get
			{
				// Invariant culture keeps the debugger text the same under any current culture.
				return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, ({1})",
					base.DebuggerDisplay, CharacterType);
			}
		}

		internal override Element Clone(DocumentModel document)
		{
			var specialCharacter = new SpecialCharacter(document, this);
			// The revision is cloned, so the copy never shares one with the source. Null stays
			// null.
			specialCharacter.Revision = Revision?.Clone();
			return specialCharacter;
		}

		/// <summary>
		/// Creates a deep copy of the existing <see cref="SpecialCharacter"/>.
		/// </summary>
		public SpecialCharacter Clone()
		{
			return (SpecialCharacter)Clone(false);
		}

		internal override void Accept(VisitModel visit)
		{
			visit.Model(this);
		}
	}
}
