/*
 * Keeps an opaque raw value inside the inline content, next to a character format that the shared
 * character-format machinery reads and edits through the IRunCharacter and IFormatPerformer
 * members. The raw value is stored and returned unchanged, and ToString shows it as text. The
 * format starts as the document's no-change format.
 */
using System.Diagnostics;
using GemBox.Document.Tracking;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a stream of document items that an element is represented of.
	/// </summary>
	public sealed class PreservedInline : Inline, ICharacter
	{
		private CharacterFormatItem characterFormat;
		private object rawValue;

		internal PreservedInline(DocumentModel document)
			: base(document)
		{
			// Null input to SetCharacterFormat or SetEditableCharacterFormat also falls back to
			// this no-change format, so the field is never left null by these members.
			characterFormat = document.GetDocumentServices().ApplyNoChangeCharacterFormat();
		}

		internal object GetRawValue()
		{
			return rawValue;
		}

		internal void SetRawValue(object value)
		{
			rawValue = value;
		}

		/// <summary>
		/// Gets the type of the <see cref="PreservedInline"/>.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get
			{
				return ElementType.PreservedInline;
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
				return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, ({1})",
					base.DebuggerDisplay, DebugHelper.Escape(GetRawValue().ToString()));
			}
		}

		internal CharacterFormat GetCharacterFormat()
		{
			return new CharacterFormat(this);
		}

		internal void SetCharacterFormat(CharacterFormat characterFormat)
		{
			if (characterFormat == null)
				this.characterFormat = Document.GetDocumentServices().ApplyNoChangeCharacterFormat();
			else
				characterFormat.ApplyInternal(this, ref this.characterFormat);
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
			// The resolver comes from the document that the format item belongs to, not from the
			// element's Document property.
			return characterFormat.ToDocument().GetDocumentServices().GetCharacterFormatResolver();
		}

		bool IFormatPerformer<CharacterFormatItem>.PerformFunc<TResult>(System.Func<CharacterFormatItem, TResult> func, out TResult result)
		{
			return CharacterHelper<TResult>.PerformFunc<TResult>(this, func, out result);
		}

		#endregion

		internal override Element Clone(DocumentModel document)
		{
			var clone = new PreservedInline(document);
			// Only the raw value reference carries over. The clone keeps the no-change format of
			// the target document that its constructor set.
			clone.SetRawValue(GetRawValue());
			return clone;
		}

		/// <summary>
		/// Creates a deep copy of the existing <see cref="PreservedInline"/>.
		/// </summary>
		public PreservedInline Clone()
		{
			return (PreservedInline)Clone(false);
		}

		public override string ToString()
		{
			object rawValue = GetRawValue();

			// A null raw value falls back to the base element's text.
			if (rawValue != null)
				return rawValue.ToString();
			else
				return base.ToString();
		}

		internal override void Accept(VisitModel visit)
		{
			visit.Model(this);
		}

		/// <summary>
		/// The color is read through a new CharacterFormat wrapper over this element, so it goes
		/// through the same path as the other format reads.
		/// </summary>
		Color ICharacter.BackgroundColor()
		{
			return GetCharacterFormat().BackgroundColor;
		}
	}
}
