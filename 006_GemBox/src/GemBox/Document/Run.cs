using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document;

/// <summary>
/// Represents text in a <see cref="Paragraph"/> element.
/// </summary>
public sealed class Run : Inline, IColorHolder, IFormatSource<TextStyle>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Run"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	public Run(DocumentModel document) : this(document, (string)null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Run"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="text">The text.</param>
	/// <exception cref="InvalidOperationException"><paramref name="text"/> contains invalid characters.</exception>
	public Run(DocumentModel document, string text) : base(document)
	{
		// Text is set first; its setter only validates and stores the string, so no format is
		// needed yet.
		Text = text;
		this.characterFormat = document.GetFormatDefaults().GetDefaultTextStyle();
	}

	private Run(DocumentModel document, Run source) : base(document)
	{
		// The text is read straight from the field, without the break-character check that the
		// source's text already passed.
		ArgumentValidator.ThrowIfNull(source, ResourceStrings.GetString(-1865252223));

		this.text = source.text;
		SetExtraContent(source.GetExtraContent()?.Clone());
	}

	/// <summary>
	/// Gets or sets the text.
	/// </summary>
	/// <value>The text.</value>
	[AllowNull]
	public string Text
	{
		get { return text; }
		set
		{
			// Break characters are rejected here. Text that contains them must go through
			// CreateInlines, which turns them into SpecialCharacter elements.
			if (value != null && 0 <= value.IndexOfAny(Delimiters))
				throw new InvalidOperationException(ResourceStrings.GetString(-1864910784));

			// Null is stored as an empty string, so Text never returns null.
			text = value ?? string.Empty;
		}
	}

	internal TextStyle GetFormatRef()
	{
		return characterFormat;
	}

	internal static bool ContainsBreakChar(string value)
	{
		return 0 <= value.IndexOfAny(Delimiters);
	}

	/// <summary>
	/// The Text setter, ContainsBreakChar and CreateInlines all share this set.
	/// </summary>
	static readonly char[] Delimiters = new[] { '\n', '\r', '\t', '\v', '\f', (char)0xE };

	/// <summary>
	/// This is a lazy iterator: nothing is created until it is enumerated, and each enumeration
	/// creates new elements. Null or empty text yields nothing. For example, "ab\r\ncd\t" yields
	/// Run "ab", a line break, Run "cd" and a tab. Each Run gets its own clone of the format;
	/// special characters keep the default format.
	/// </summary>
	internal static IEnumerable<Inline> CreateInlines(DocumentModel document, string text, CharacterFormat? characterFormat, ElementCollection? parent)
	{
		if (string.IsNullOrEmpty(text))
			yield break;

		if (!Run.ContainsBreakChar(text))
		{
			Inline createRun() { return new Run(document, text) { CharacterFormat = characterFormat?.Clone() }.InitParent(parent); }
			yield return createRun();
			yield break;
		}

		int startIndex = 0;
		var runStringLength = 0;
		var i = 0;
		while (i < text.Length)
		{
			char c = text[i];
			if (Array.IndexOf(Delimiters, c) < 0)
			{
				runStringLength++;
				i++;
				continue;
			}

			// Empty runs are skipped, so "\t\t" yields two tabs and no Run.
			if (runStringLength > 0)
			{
				Inline createRun() { return new Run(document, text.Substring(startIndex, runStringLength)) { CharacterFormat = characterFormat?.Clone() }.InitParent(parent); }
				yield return createRun();
				runStringLength = 0;
			}

			var specialCharacter = new SpecialCharacter(document, GetSpecialCharacterType(c));
			yield return specialCharacter;

			// "\r\n" becomes one line break, while a lone '\r' or '\n' gives one line break each.
			if (IsDelimiter(i, text))
				i++; // Move as if it was 1 character

			// startIndex moves past the delimiter, or past both characters of "\r\n".
			startIndex = ++i;
		}

		if (runStringLength > 0)
		{
			Inline createRun() { return new Run(document, text.Substring(startIndex, runStringLength)) { CharacterFormat = characterFormat?.Clone() }.InitParent(parent); }
			yield return createRun();
		}

		static bool IsDelimiter(int i, string text)
		{
			return i + 1 < text.Length && text[i] == '\r' && text[i + 1] == '\n';
		}

		static SpecialCharacterType GetSpecialCharacterType(char c)
		{
			switch (c)
			{
				case '\n':
				case '\v':
				case '\r':
					return SpecialCharacterType.LineBreak;
				case '\t':
					return SpecialCharacterType.Tab;
				case '\f':
					return SpecialCharacterType.PageBreak;
				case (char)0xE:
					return SpecialCharacterType.ColumnBreak;
				// This is not reached, as only characters from Delimiters are passed in.
				default:
					return SpecialCharacterType.LineBreak;
			}
		}
	}

	/// <summary>
	/// Gets the element type.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override ElementType ElementType
		=> ElementType.Run;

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

	Color IColorHolder.GetColor()
		=> CharacterFormat.BackgroundColor;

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
				this.characterFormat = this.Document.GetFormatDefaults().GetDefaultTextStyle();
				return;
			}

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

			// Only FormatChange revisions are accepted, and the rejected type is appended to the
			// message.
			if (value.RevisionType != Tracking.RevisionType.FormatChange)
				throw new InvalidOperationException(ResourceStrings.GetString(-1865329875)
					+ value.RevisionType.ToString());

			CharacterFormat.OldCharacterFormat = value.GetOldCharacterFormat();
		}
	}

	string text;

	TextStyle characterFormat;

	/// <summary>
	/// Creates a new instance of the <see cref="Run"/> class that is a copy of the current instance.
	/// </summary>
	/// <returns>A new <see cref="Run"/> that is a copy of this instance.</returns>
	public new Run Clone()
	{
		return (Run)base.Clone(false);
	}

	internal override Element CreateCopy(DocumentModel document)
	{
		return new Run(document, this);
	}

	#region Path and sub-element accessing

	internal override void Accept(ElementVisitor visitor)
	{
		visitor.Visit(this);
	}

	#endregion
}
