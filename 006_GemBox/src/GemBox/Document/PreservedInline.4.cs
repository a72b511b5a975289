using System;
using System.Diagnostics;
using System.Globalization;
using GemBox.Document.Tracking;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a special preserved inline that is used for elements that are not fully recognized.
	/// </summary>
	public sealed class PreservedInline : Inline, IFormatOwner<CharFormatStore>, IFormatProjector<CharFormatStore>, IFormatHolder<CharFormatStore>, IBackgroundColorProvider
	{
		/// <summary>
		/// Never null: a null reference falls back to the document's default character format.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CharFormatStore formattedBits;

		/// <summary>
		/// Opaque payload kept as found. ToString and the debugger display print it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private object revisionReference;

		internal PreservedInline(DocumentModel document)
			: base(document)
		{
			// Starts with the default character format until SetCharacterFormat is called.
			formattedBits = document.GetResources().GetDefaultCharacterFormat();
		}

		internal object GetPayload()
		{
			return revisionReference;
		}

		internal void SetPayload(object value)
		{
			revisionReference = value;
		}

		/// <summary>
		/// Gets a type of a current <see cref="GemBox.Document.Element"/> class instance.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get
			{
				return ElementType.PreservedInline;
			}
		}

		#region Debugger

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, "{0}: {1}",
					base.DebuggerDisplay, TextEscaper.Escape(GetPayload().ToString()));
			}
		}

		#endregion

		internal CharacterFormat CreateCharacterFormat()
		{
			return new CharacterFormat(this);
		}

		internal void SetCharacterFormat(CharacterFormat value)
		{
			// Null resets to the default format instead of storing null.
			if (value == null)
			{
				formattedBits = Document.GetResources().GetDefaultCharacterFormat();
				return;
			}

			value.UpdateReference(this, ref formattedBits);
		}

		#region IFormatHolder<CharFormatStore> implementation

		CharFormatStore IFormatHolder<CharFormatStore>.GetReference()
		{
			return formattedBits;
		}

		void IFormatHolder<CharFormatStore>.SetReference(CharFormatStore value)
		{
			formattedBits = value ?? Document.GetResources().GetDefaultCharacterFormat();
		}

		FormatCollection<CharFormatStore> IFormatHolder<CharFormatStore>.GetFormattedBitsCollection()
		{
			// Resolved through the format store's own document.
			return formattedBits.GetDocument().GetResources().GetCharacterFormats();
		}

		#endregion

		#region IFormatProjector implementation

		bool IFormatProjector<CharFormatStore>.TryGetSelectedValue<TValue>(Func<CharFormatStore, TValue> selector, out TValue value)
		{
			return ValueGetterHelper<TValue>.Select(this, selector, out value);
		}

		#endregion

		#region Clone

		internal override Element CreateCopy(DocumentModel targetDocument)
		{
			// The payload object is passed by reference, so the copy and the source share it.
			var clone = new PreservedInline(targetDocument);
			clone.SetPayload(GetPayload());
			return clone;
		}

		#endregion

		#region Accept

		internal override void Accept(IElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		#endregion

		#region Clone

		/// <summary>
		/// Creates new <see cref="PreservedInline"/> instance that is a clone of this instance.
		/// </summary>
		/// <returns>A new <see cref="PreservedInline"/> instance that is a clone of this instance.</returns>
		public new PreservedInline Clone()
		{
			return (PreservedInline)Clone(false);
		}

		#endregion

		#region ToString

		/// <summary>
		/// Returns a string that represents the current <see cref="GemBox.Document.PreservedInline"/> instance.
		/// </summary>
		/// <returns>A string that represents the current <see cref="GemBox.Document.PreservedInline"/> instance.</returns>
		public override string ToString()
		{
			// Without a payload this falls back to the base text.
			if (GetPayload() != null)
				return GetPayload().ToString();

			return base.ToString();
		}

		#endregion

		#region IBackgroundColorProvider implementation

		/// <summary>
		/// Gets actual background color.
		/// </summary>
		/// <returns>Actual background color.</returns>
		Color IBackgroundColorProvider.GetBackgroundColor()
		{
			// Builds a new CharacterFormat view over the current store on each call.
			return CreateCharacterFormat().BackgroundColor;
		}

		#endregion
	}
}
