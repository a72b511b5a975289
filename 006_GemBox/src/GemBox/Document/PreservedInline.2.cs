/*
 * PreservedInline holds inline content that the model keeps but does not expose for editing. Its
 * character formatting lives in a FormatHolder taken from the document's style defaults factory.
 * Every path shown here that could store null in that field stores a fresh default holder instead.
 * The content value read through cnbe() feeds cloning, ToString and the debugger display.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Document
{
	/// <summary>
	/// Represents inline content that is stored internally and is not editable.
	/// </summary>
	public class PreservedInline : Inline, IBackgroundColored
	{
		#region Constructors
		internal PreservedInline(DocumentModel document) : base(document)
		{ 
			// Starts from the same default holder that the null-reset paths below use, so
			// formatHolder is non-null from construction onward.
			this.formatHolder = document.GetStyleDefaultsFactory().batj();
		}
		#endregion

		#region Properties (instance, public)

		#region ElementType

		/// <summary>
		/// Gets a <see cref="ElementType.PreservedInline"/> value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return GemBox.Document.ElementType.PreservedInline; }
		}
		#endregion
		#endregion

		#region Properties (instance, public, override)

		#region DebuggerDisplay

		/// <summary>
		/// For internal use only.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		override protected string DebuggerDisplay
		{
			get
			{
				// The value of cnbe() is escaped with TextEscaper.buwo before formatting, and the
				// null-forgiving operator assumes it is set, unlike ToString, which checks.
				return string.Format(CultureInfo.InvariantCulture, Resources.bkga(-985147213), base.DebuggerDisplay, TextEscaper.buwo(this.cnbe()!.ToString()));
			}
		}
		#endregion
		#endregion

		#region Methods (instance, internal)
		/// <summary>
		/// Each call builds a new CharacterFormat over this instance rather than returning a cached
		/// one.
		/// </summary>
		internal CharacterFormat GetCharacterFormat()
		{
			return new CharacterFormat(this);
		}

		internal void SetCharacterFormat(CharacterFormat? newCharacterFormat)
		{
			// A null format resets the element to a fresh default holder instead of clearing the
			// field.
			if (newCharacterFormat == null)
			{
				this.formatHolder = this.Document.GetStyleDefaultsFactory().batj();
				return;
			}

			// The field is passed by ref so clhi can replace the holder itself.
			newCharacterFormat.clhi(this, ref this.formatHolder);
		}
		#endregion

		#region Methods (instance, internal, override)
		internal override Element CloneElement(DocumentModel document)
		{
			// CloneElement copies only the cnbe() value; the new instance otherwise keeps the
			// default holder its constructor created.
			PreservedInline newPreservedInline = new PreservedInline(document);
			newPreservedInline.cnbf(this.cnbe());

			return newPreservedInline;
		}
		#endregion

		#region Methods (instance, internal, override, generated)

		internal override void Accept(IElementVisitor visitor)
		{
			visitor.__ne8d72f21669ff13bed77123d(this);
		}
		#endregion

		#region Methods (instance, public, override)

		/// <summary>
		/// Copies the element and its children.
		/// </summary>
		/// <returns>Cloned instance.</returns>
		public new PreservedInline Clone()
		{
			return (PreservedInline) this.Clone(false);
		}

		/// <summary>
		/// Returns text content of this instance.
		/// </summary>
		/// <returns>String containing the text content of this instance.</returns>
		public override string ToString()
		{
			// When cnbe() is null, the text comes from the base ToString.
			if (this.cnbe() != null)
				return this.cnbe()!.ToString()!;

			return base.ToString()!;
		}
		#endregion

		#region Methods (instance, explicit, override, generated)

		/// <remarks>For internal use only.</remarks>
		Color IBackgroundColored.__n111672704ac99080f7a08dd4()
		{
			// The background color comes from a freshly built CharacterFormat, as
			// GetCharacterFormat does.
			return this.GetCharacterFormat().BackgroundColor;
		}
		#endregion

		#region Fields
		private FormatHolder formatHolder;
		private ElementOwner attachment;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ElementOwner Attachment
		{
			get { return this.attachment; }
			// The owner is stored first, then aszv(this) is called on it, so the setter needs a
			// non-null value.
			set { this.attachment = value; this.attachment.aszv(this); }
		}
		#endregion

		#region Methods (instance, private, explicit, generated)

		/// <remarks>For internal use only.</remarks>
		FormatHolder IFormatHolder<FormatHolder>.__n29a22a76bd96ef50f618c39a()
		{
			return this.formatHolder;
		}

		/// <remarks>For internal use only.</remarks>
		void IFormatHolder<FormatHolder>.__n0424660a842fe683008fdc27(FormatHolder value)
		{
			// A null holder is replaced by a default one, matching SetCharacterFormat.
			this.formatHolder = value ?? this.Document.GetStyleDefaultsFactory().batj();
		}

		/// <remarks>For internal use only.</remarks>
		FormatProvider<FormatHolder> IFormatHolder<FormatHolder>.__nef71c5cc4241a50f5fde2974()
		{
			// The provider comes from the document reached through the holder's amjr(), not from
			// this.Document.
			return this.formatHolder.amjr().GetStyleDefaultsFactory().bati();
		}

		/// <remarks>For internal use only.</remarks>
		bool IFormatProjectable<FormatHolder>.__n43c0f72cd9b3c58c20343b92<U>(Func<FormatHolder, U> getter, out U value)
		{
			return ProjectionHelper<U>.btdj<U>(this, getter, out value);
		}
		#endregion
	}
}
