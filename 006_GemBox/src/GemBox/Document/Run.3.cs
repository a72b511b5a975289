using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using GemBox.Document.Tracking;

namespace GemBox.Document
{
        /// <summary>
        /// Represents a part of a <see cref="Paragraph"/> that specifies <see cref="Text"/> having <see cref="CharacterFormat"/>.
        /// </summary>
	public sealed class Run : Inline, ICharacter
	{
		/// <summary>
		/// Characters that Text rejects. ParseText turns each of them into a SpecialCharacter
		/// instead.
		/// </summary>
		private static readonly char[] restrictedCharacters;

		private string text;
		private CharacterFormatItem characterFormat;

		/// <summary>
		/// Initializes a new instance of the <see cref="Run"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the run.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.</exception>
		public Run(DocumentModel document)
			: this(document, (string)null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Run"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the run.</param>
		/// <param name="text">The <see cref="Text"/>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.</exception>
		/// <exception cref="InvalidOperationException"><paramref name="text"/> contains restricted character(s).</exception>
		public Run(DocumentModel document, string text) : base(document)
		{
			Text = text;
			characterFormat = document.GetDocumentServices().ApplyNoChangeCharacterFormat();
		}

		private Run(DocumentModel document, Run run) : base(document)
		{
			if (run == null)
				throw new ArgumentNullException("run");

			// Assigned to the field directly, since the source text already passed the
			// restricted-character check.
			text = run.text;
		}

		static Run()
		{
			restrictedCharacters = new char[] { '\n', '\r', '\t',  '\v', '\f', '\u000e' };
		}

		/// <summary>
		/// Gets or sets plain text content.
		/// </summary>
		///<exception cref="InvalidOperationException">Value contains restricted character(s).
		/// <para>The restricted characters are "\n" (newline), "\r" (carriage return), "\t" (horizontal tab), "\v" (vertical tab), "\f" (form feed) and "\u000e".</para>
		/// <para>Such characters can be added to the document as instances of <see cref="SpecialCharacter"/> class.</para>
		/// </exception>
		public string Text
		{
			get
			{
				return text;
			}
			[param: AllowNull]
			set
			{
				// Null is stored as an empty string, so Text never returns null.
				if (value != null && value.IndexOfAny(restrictedCharacters) >= 0)
					throw new InvalidOperationException("Text property cannot be set to a value containing restricted character(s).");
				else
					text = value ?? string.Empty;
			}
		}

		/// <summary>
		/// Gets the type of the <see cref="Run"/>.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get
			{
				return ElementType.Run;
			}
		}

		/// <summary>
		/// Gets the <see cref="DocumentModel"/> related to this <see cref="Run"/>.
		/// </summary>
		/// <remarks>
		/// Document is always determined by <see cref="Run.CharacterFormat">CharacterFormat</see> property.
		/// </remarks>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document
		{
			get
			{
				// The document comes from the character format, so the format must be set before
				// Document is read.
				return characterFormat.ToDocument();
			}
		}

		#region IRunCharacter Members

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
					// Null resets to the no-change format, and any attached format-change revision
					// is left as it is.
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
			get { return this.CharacterFormat.FormatChangeRevision; }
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

				// The revision receives this run's format and document before it is attached, so
				// it is complete once stored.
				value.SetCharacterFormatWithoutReverting(this);

				value.SetOwnerDocument(this.Document);

				this.CharacterFormat.FormatChangeRevision = value;
			}
		}

		internal CharacterFormatItem GetEditableCharacterFormat()
		{
			return characterFormat;
		}

		internal override Element Clone(DocumentModel document)
		{
			var run = new Run(document, this);
			run.Revision = Revision?.Clone();
			return run;
		}

		/// <summary>
		/// Creates a deep copy of the existing <see cref="Run"/>.
		/// </summary>
		public Run Clone()
		{
			return (Run)Clone(false);
		}

		internal override void Accept(VisitModel visit)
		{
			visit.Model(this);
		}

		/// <summary>
		/// Splits text on restricted characters into runs and special characters. Example:
		/// "a\r\nb\tc" yields Run "a", LineBreak, Run "b", Tab, Run "c". Null or empty text yields
		/// nothing. Each run gets its own clone of characterFormat, while special characters keep
		/// the default format.
		/// </summary>
		internal static IEnumerable<Inline> ParseText(DocumentModel document, string text, CharacterFormat characterFormat)
		{
			if (string.IsNullOrEmpty(text))
				yield break;

			// With no restricted character present, the whole text becomes a single run.
			if (text.IndexOfAny(restrictedCharacters) < 0)
			{
				yield return new Run(document, text) { CharacterFormat = characterFormat == null ? null : characterFormat.Clone() };
				yield break;
			}

			char[] characters = text.ToCharArray();

			int startIndex = 0;
			int length = 0;

			for (int i = 0; i < characters.Length; ++i)
			{
				char c = characters[i];
				if (Array.IndexOf(restrictedCharacters, c) < 0)
				{
					++length;
					continue;
				}

				if (length > 0)
				{
					yield return new Run(document, text.Substring(startIndex, length)) { CharacterFormat = characterFormat == null ? null : characterFormat.Clone() };
					length = 0;
				}

				yield return new SpecialCharacter(document, ToSpecialCharacterType(c));

				// A CR directly followed by LF counts as one line break, so the LF is skipped.
				if (ContainsNewLineCharacterPair(i, text))
				{
					++i;
				}

				// The next run starts after the special character, or after the pair when an LF
				// was skipped.
				startIndex = i + 1;
			}

			// Emits any text that follows the last special character.
			if (length > 0)
			{
				yield return new Run(document, text.Substring(startIndex, length)) { CharacterFormat = characterFormat == null ? null : characterFormat.Clone() };
			}
		}

		private static bool ContainsNewLineCharacterPair(int charIndex, string text)
		{
			// The bounds check comes first, so a CR at the end of the text doesn't index past it.
			return charIndex + 1 < text.Length && text[charIndex] == '\r' && text[charIndex + 1] == '\n';
		}

		/// <summary>
		/// \n, \v and \r all become a line break. The final return covers any character outside the
		/// switch.
		/// </summary>
		private static SpecialCharacterType ToSpecialCharacterType(char c)
		{
			switch (c)
			{
				case '\n':
				case '\v':
				case '\r': return SpecialCharacterType.LineBreak;
				case '\t': return SpecialCharacterType.Tab;
				case '\f': return SpecialCharacterType.PageBreak;
				case '\u000e': return SpecialCharacterType.ColumnBreak;
			}

			return SpecialCharacterType.LineBreak;
		}

		#region ICharacter Members

		Color ICharacter.BackgroundColor()
		{
			return this.CharacterFormat.BackgroundColor;
		}
		#endregion
	}
}
