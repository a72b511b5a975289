using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Document.Tracking;
using ET = GemBox.Document.ElementType;

namespace GemBox.Document
{
	/// <summary>
	/// Represents an inline element that holds text in a document.
	/// </summary>
	public sealed class Run : Inline, IFormatOwner<CharFormatStore>, IFormatProjector<CharFormatStore>, IFormatHolder<CharFormatStore>, IBackgroundColorProvider
	{
		/// <summary>
		/// Default initializes a new instance of the <see cref="GemBox.Document.Run"/> class, and associates it with a specified <see cref="GemBox.Document.DocumentModel"/>.
		/// </summary>
		/// <param name="document"><see cref="GemBox.Document.DocumentModel"/> to associate this run with.</param>
		public Run(DocumentModel document) : this(document, (string)null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="GemBox.Document.Run"/> class, with the specified text, and associates it with a specified <see cref="GemBox.Document.DocumentModel"/>.
		/// </summary>
		/// <param name="document"><see cref="GemBox.Document.DocumentModel"/> to associate this run with.</param>
		/// <param name="text">Text of the new run.</param>
		public Run(DocumentModel document, string text) : base(document)
		{
			// Goes through the setter, so constructor text is checked for break characters and
			// null becomes empty.
			Text = text;
			// Document is read through this store, so it must be set before anything asks for
			// Document.
			formattedBits = document.GetResources().GetDefaultCharacterFormat();
		}

		Run(DocumentModel document, Run source) : base(document)
		{
			// A null source is rejected before its text is read.
			if (source == null)
				throw new ArgumentNullException(nameof(source));

			// Copies the field directly; the source's text already passed the Text check.
			text = source.text;
		}

		#region Text

		/// <summary>
		/// Characters that Text rejects and SplitRuns turns into special characters. Each one needs
		/// a case in GetSpecialCharacterType, otherwise it becomes a line break.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly char[] newLineCharacters = { '\n', '\r', '\t', '\x0b', '\x0c', '\x0e' };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string text;

		/// <summary>
		/// Gets or sets text of a run.
		/// </summary>
		/// <value>Text of the run.</value>
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				if (value != null && value.IndexOfAny(newLineCharacters) >= 0)
					throw new InvalidOperationException("Text cannot contain new line characters " +
						"'\\n', '\\r', '\\t', '\\x0b', '\\x0c' and '\\x0e'. Use specific special " +
						"characters or other editors instead.");

				// Text is never null; null is stored as empty.
				text = value ?? string.Empty;
			}
		}

		#endregion

		/// <summary>
		/// Gets a type of the current GemBox.Document.Element.
		/// </summary>
		/// <value>Element's type.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get
			{
				return ET.Run;
			}
		}

		/// <summary>
		/// Gets associated <see cref="GemBox.Document.DocumentModel"/> instance.
		/// </summary>
		/// <value>Associated <see cref="GemBox.Document.DocumentModel"/> instance.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document
		{
			get
			{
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
		/// Gets or sets a <see cref="GemBox.Document.CharacterFormat"/> of a <see cref="GemBox.Document.Run"/>.
		/// </summary>
		/// <value><see cref="GemBox.Document.CharacterFormat"/> of a <see cref="GemBox.Document.Run"/>.</value>
		public CharacterFormat CharacterFormat
		{
			get
			{
				// A new wrapper on each call, reading and writing this run's store.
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
				// run.
				if (CharacterFormatRevision != null)
					CharacterFormatRevision.UpdateStartOffset(this);
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="RevisionType.FormatChange"/> revision of the character format of this run.
		/// </summary>
		/// <value>The <see cref="RevisionType.FormatChange"/> revision of the character format of this run.</value>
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
		private CharFormatStore formattedBits;

		internal CharFormatStore GetFormatStore() { return formattedBits; }

		#region Clone, Split

		internal override Element CreateCopy(DocumentModel targetDocument)
		{
			return new Run(targetDocument, this)
			{
				Revision = Revision?.ClonedForCurrent()
			};
		}

		/// <summary>
		/// Creates new <see cref="Run"/> instance that is a clone of this instance.
		/// </summary>
		/// <returns>A new <see cref="Run"/> instance that is a clone of this instance.</returns>
		public new Run Clone()
		{
			return (Run)Clone(false);
		}

		internal override void Accept(IElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Lazy: elements are created as the caller enumerates, and each enumeration creates new
		/// ones.
		/// </summary>
		internal static IEnumerable<Inline> SplitRuns(DocumentModel document, string text, CharacterFormat originalCharacterFormat)
		{
			// Null or empty text yields no elements at all.
			if (string.IsNullOrEmpty(text))
				yield break;

			// Example: "ab\r\ncd\t" yields Run "ab", LineBreak, Run "cd", Tab. Adjacent breaks
			// produce no empty runs, so "\n\n" yields two LineBreaks.
			if (text.IndexOfAny(newLineCharacters) >= 0)
			{
				var start = 0;
				var length = 0;

				for (var index = 0; index < text.Length; ++index)
				{
					var ch = text[index];
					if (Array.IndexOf(newLineCharacters, ch) >= 0)
					{
						if (length > 0)
						{
							// Each run gets its own clone of the format. A null format leaves the
							// default one.
							yield return new Run(document, text.Substring(start, length))
							{
								CharacterFormat = originalCharacterFormat == null ? null : originalCharacterFormat.Clone(),
							};
							length = 0;
						}

						yield return new SpecialCharacter(document, GetSpecialCharacterType(ch));

						// CR followed by LF counts as one line break. A lone CR or LF each count
						// as one.
						if (IsCarriageReturnLineFeed(index, text))
							++index;

						// start moves past the break, including the LF of a CRLF. length counts
						// characters since start.
						start = index + 1;
					}
					else
						++length;
				}

				if (length > 0)
					yield return new Run(document, text.Substring(start, length))
					{
						CharacterFormat = originalCharacterFormat == null ? null : originalCharacterFormat.Clone(),
					};
			}
			else
				yield return new Run(document, text)
				{
					CharacterFormat = originalCharacterFormat == null ? null : originalCharacterFormat.Clone(),
				};
		}

		private static bool IsCarriageReturnLineFeed(int index, string text)
		{
			return index + 1 < text.Length && text[index] == '\r' && text[index + 1] == '\n';
		}

		private static SpecialCharacterType GetSpecialCharacterType(char ch)
		{
			switch (ch)
			{
				case '\n':
				case '\r':
				// Vertical tab is treated as a line break too.
				case '\x0b':
					return SpecialCharacterType.LineBreak;
				case '\t':
					return SpecialCharacterType.Tab;
				case '\x0c':
					return SpecialCharacterType.PageBreak;
				case '\x0e':
					return SpecialCharacterType.ColumnBreak;
				// Not reached for characters in newLineCharacters, which all have cases above.
				default:
					return SpecialCharacterType.LineBreak;
			}
		}

		#endregion

		#region IBackgroundColorProvider implementation

		/// <summary>
		/// Gets actual background color.
		/// </summary>
		/// <returns>Actual background color.</returns>
		Color IBackgroundColorProvider.GetBackgroundColor()
		{
			return CharacterFormat.BackgroundColor;
		}

		#endregion
	}
}
