using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document
{
	/// <summary>Represents a character style.</summary>
	/// <example>
	/// The following example shows how to <see cref="CharacterStyle"/> with
	/// <see cref="GemBox.Document.CharacterFormat.FontSize"/>, <see cref="GemBox.Document.CharacterFormat.FontName"/>,
	/// and <see cref="GemBox.Document.CharacterFormat.FontStyle"/> <see cref="CharacterFormat"/> options applied.
	/// <code>
	/// // Create a new document.
	/// var document = new DocumentModel();
	///
	/// // Create a character style.
	/// var style = new CharacterStyle("MyCharacterStyle");
	/// style.CharacterFormat.FontSize = 24.0;
	/// style.CharacterFormat.FontName = "Segoe UI";
	/// style.CharacterFormat.FontStyle = "Italic";
	///
	/// // Add a static text with the created style.
	/// document.Content.End.LoadText("Text with my character style.", new CharacterFormat(style));
	///
	/// // Save the document.
	/// document.Save("CharacterStyle.docx");
	/// </code>
	/// </example>
	public sealed class CharacterStyle : Style, IFormatHolder<TextStyle>, ITryConverter<TextStyle>, IFormatSource<TextStyle>
	{
		/// <summary>
		/// CharacterFormat always wraps this instance and BaseStyleCore checks the value first, so
		/// no other style's data or base can end up in these fields.
		/// </summary>
		CharacterStyle? baseStyle;
		TextStyle? data;

		/// <summary>Initializes a new instance of the <see cref="CharacterStyle"/> class.</summary>
		/// <param name="name">Character style's name.</param>
		/// <exception cref="ArgumentException"><paramref name="name"/> is <c>null</c>, empty or contains newline characters.</exception>
		public CharacterStyle(string name) : base(name) => data = new();

		/// <summary>Gets the <see cref="GemBox.Document.StyleType"/> of the <see cref="CharacterStyle"/>.</summary>
		/// <value><see cref="GemBox.Document.StyleType.Character"/>.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override StyleType StyleType => StyleType.Character;

		/// <summary>Gets character formatting properties of the <see cref="CharacterStyle"/>.</summary>
		/// <value>The <see cref="GemBox.Document.CharacterFormat"/> of the character style.</value>
		/// <exception cref="ArgumentException"><see cref="CharacterFormat.Style"/> of the value is not the same <see cref="CharacterStyle"/>'s instance.</exception>
		public CharacterFormat CharacterFormat
		{
			// Each read builds a new CharacterFormat around this style, so two reads are never the
			// same reference; compare them with IsEqualTo.
			get => new(this);

			[param: AllowNull]
			set
			{
				// Null resets the formatting: SetItem falls back to the document's default text
				// style, or to a new TextStyle while the style has no document.
				if (value == null)
					((IFormatHolder<TextStyle>)this).SetItem(null);
				else
					value.AssignStyle(this, ref data!);
			}
		}
		internal TextStyle GetFormatData() => data!;

		/// <summary>Gets or sets the base style of the <see cref="CharacterStyle"/>.</summary>
		/// <value>The base style of the character style, or <c>null</c> if it doesn't have a base.</value>
		/// <exception cref="ArgumentException">Style is not a character style.</exception>
		/// <exception cref="ArgumentException"><see cref="Style.Document"/> of the value is not <c>null</c> or the same document as a <see cref="Style.Document"/> of a character style.</exception>
		/// <exception cref="ArgumentException">Style is one of its dependent styles. Check its <see cref="Style.DependentStyles"/> for a list of first-level dependent styles.</exception>
		public CharacterStyle? BaseStyle { get => baseStyle; set => BaseStyleCore = value; }

		/// <summary>Gets or sets the base style of the character style.</summary>
		/// <value>The base style of the character style, or <c>null</c> if it doesn't have a base.</value>
		/// <exception cref="ArgumentException">Style is not a character style.</exception>
		/// <exception cref="ArgumentException"><see cref="Style.Document"/> of the value is not <c>null</c> or the same document as a <see cref="Style.Document"/> of a character style.</exception>
		/// <exception cref="ArgumentException">Style is one of its dependent styles. Check its <see cref="Style.DependentStyles"/> for a list of first-level dependent styles.</exception>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override Style? BaseStyleCore
		{
			get => baseStyle;

			set
			{
				// Validation runs before the field is written, so a rejected base leaves the
				// previous one in place. The cast below relies on non-character styles having been
				// rejected here.
				CheckBaseStyle(value);
				baseStyle = (CharacterStyle?)value;
			}
		}

		/// <summary>Gets the <see cref="DocumentModel"/> this instance belongs to.</summary>
		/// <value>The <see cref="DocumentModel"/> this instance belongs to.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel? Document
		{
			get => data == null ? null : data.GetDocument();

			protected set
			{
				// A style can be moved into a document here but never out of one; null throws.
				if (value == null)
					throw new InvalidOperationException();

				// Order matters: the data is bound to the document first, then this style is
				// touched on that document's text style descriptor.
				data!.SetDocument(value);
				value.GetFormatDefaults().GetTextStyleDescriptor().Touch(this);
			}
		}

		TextStyle IFormatHolder<TextStyle>.GetItem() => data!;

		void IFormatHolder<TextStyle>.SetItem(TextStyle? item)
		{
			data = item ?? (Document == null ? new TextStyle() : Document.GetFormatDefaults().GetDefaultTextStyle());
		}

		/// <summary>
		/// Null while the style has no document.
		/// </summary>
		StyleDescriptor<TextStyle>? IFormatHolder<TextStyle>.GetDescriptor() => Document?.GetFormatDefaults().GetTextStyleDescriptor();

		bool ITryConverter<TextStyle>.TryMap<U>(Func<TextStyle, U> selector, out U result)
		{
			return TryMapValue<TextStyle, U>(selector, out result);
		}
		internal override Style CreateCopy()
		{
			var style = new CharacterStyle(Name);
			CopyPropertiesTo(style);
			return style;
		}
		internal override bool IsEquivalentTo(Style style)
		{
			// Adds a character-format comparison to the base comparison.
			return base.IsEquivalentTo(style) && data!.HasEquivalentCharacterStyle(((CharacterStyle)style).data!);
		}

		internal override bool IsFullyEqualTo(Style style)
		{
			// The type test short-circuits first, so the cast inside IsEquivalentTo never sees a
			// style of another type on this path.
			return style is CharacterStyle characterStyle && IsEquivalentTo(characterStyle) && CharacterFormat.IsEqualTo(characterStyle.CharacterFormat);
		}
	}
}
