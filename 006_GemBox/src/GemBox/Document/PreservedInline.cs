using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace GemBox.Document;

/// <summary>
/// Represents a portion of preserved document content that occurs within a <see cref="Paragraph"/> element.
/// </summary>
public class PreservedInline : Inline, IColorHolder, IFormatSource<TextStyle>
{
	TextStyle characterFormat;
	GroupWrapper revisionParent;

	internal PreservedInline(DocumentModel document) : base(document)
	{
		// Starts with the document's default text style, so the format holder never returns null.
		characterFormat = document.GetFormatDefaults().GetDefaultTextStyle();
	}

	/// <summary>
	/// Gets the element type.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override ElementType ElementType
		=> ElementType.PreservedInline;

	/// <summary>
	/// Gets a string that is displayed as the Debug.Text property value for the visualizers in the Debugger.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override string DebuggerDisplay
		=> string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865251894), base.DebuggerDisplay, StringJoiner2.ToDebugString(GetContent().ToString()));

	#region Character format

	internal CharacterFormat GetCharacterFormat()
	{
		return new CharacterFormat(this);
	}

	internal void SetCharacterFormat(CharacterFormat? value)
	{
		if (value == null)
		{
			this.characterFormat = this.Document.GetFormatDefaults().GetDefaultTextStyle();
			return;
		}

		// The field is passed by reference so SetParent can replace the stored style.
		value.SetParent(this, ref this.characterFormat);
	}

	TextStyle IFormatHolder<TextStyle>.GetItem()
	{
		return characterFormat;
	}

	void IFormatHolder<TextStyle>.SetItem(TextStyle value)
	{
		// A null style falls back to the document default, which keeps characterFormat non-null.
		characterFormat = value ?? this.Document.GetFormatDefaults().GetDefaultTextStyle();
	}

	StyleDescriptor<TextStyle> IFormatHolder<TextStyle>.GetDescriptor()
	{
		// The descriptor comes from the document that owns the stored style.
		return characterFormat.GetDocument().GetFormatDefaults().GetTextStyleDescriptor();
	}

	bool ITryConverter<TextStyle>.TryMap<U>(Func<TextStyle, U> func, out U value)
	{
		return ElementFinder<U>.Find(this, func, out value);
	}

	#endregion

	#region Tracking

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal GroupWrapper RevisionParent
	{
		get { return this.revisionParent; }
		// The value must not be null, because the setter links it back to this inline at once.
		set { this.revisionParent = value; this.revisionParent.SetPreservedInline(this); }
	}

	#endregion

	#region Cloning

	internal override Element CreateCopy(DocumentModel document)
	{
		var copy = new PreservedInline(document);
		// TypedName content is cloned. Any other content is handed to the copy as it is.
		copy.SetContentInternal(this.GetContent() is not TypedName typedName ? this.GetContent() : typedName.Clone());
		return copy;
	}

	internal override void Accept(ElementVisitor visitor)
	{
		visitor.Visit(this);
	}

	/// <summary>
	/// Creates a new instance of the <see cref="PreservedInline"/> class that is a copy of the current instance.
	/// </summary>
	/// <returns>A new <see cref="PreservedInline"/> that is a copy of this instance.</returns>
	public new PreservedInline Clone()
	{
		return (PreservedInline)base.Clone(false);
	}

	#endregion

	#region ToString()

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>A string that represents the current object.</returns>
	public override string ToString()
	{
		// With no content, this falls back to the base text.
		if (GetContent() != null)
			return GetContent().ToString();

		return base.ToString();
	}

	#endregion

	Color IColorHolder.GetColor()
		=> GetCharacterFormat().BackgroundColor;
}
