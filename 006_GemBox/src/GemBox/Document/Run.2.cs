using GemBox.Document.Tracking;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a run of text with the same character formatting.
	/// </summary>
	public sealed class Run : Inline, IBackgroundColored
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Run"/> class for the specified <see cref="DocumentModel"/>.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		public Run(DocumentModel document) : this(document, (string?) null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="Run"/> class for the specified <see cref="DocumentModel"/>,
		/// and with the specified text content.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="text">Plain text content.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		public Run(DocumentModel document, string? text) : base(document)
		{
			this.Text = text;
			this.formatHolder = document.GetStyleDefaultsFactory().batj();
		}

		private Run(DocumentModel document, Run run) : base(document)
		{
			Guard.NotNull(run, Resources.bkga(-985147382));

			// The field is copied directly and skips the Text setter's check, which the source
			// value has already passed.
			this.text = run.text;
			this.cnbi(run.cnbh()?.__n48e1707856e22e11d32ed2d8());
		}
		#endregion

		#region Constants, Static Fields

		static Run()
		{
			// These are the characters that Text rejects and that SplitInlines turns into
			// SpecialCharacter elements. ToSpecialCharacterType needs a case for each of them.
			specialCharacters = new[] { '\n', '\r', '\t', '\v', '\f', '\u000E' };
		}

		private static readonly char[] specialCharacters;
		private string text;
		private FormatHolder formatHolder;
		#endregion

		#region Properties (instance, public)

		#region Text

		/// <summary>
		/// Gets or sets a text for this instance.
		/// </summary>
		/// <exception cref="InvalidOperationException">Specified text contains a line feed, carriage return, tab, vertical tab, form feed or column break character.</exception>
		public string Text
		{
			get { return this.text; }
			[param: AllowNull]
			set
			{
				// Null is accepted and stored as an empty string, but any special character
				// throws. Text that contains breaks has to go through SplitInlines.
				if (value != null && value.IndexOfAny(Run.specialCharacters) >= 0)
					throw new InvalidOperationException(Resources.bkga(-985491673));

				this.text = value ?? string.Empty;
			}
		}
		#endregion

		#region ElementType

		/// <summary>
		/// Gets a <see cref="ElementType.Run"/> value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return GemBox.Document.ElementType.Run; }
		}
		#endregion

		#region Document
		/// <summary>
		/// Gets the <see cref="DocumentModel"/> to which this instance belongs.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public sealed override DocumentModel Document
		{
			// The document is read from the format holder, so formatHolder has to be set. The
			// setters replace null with style defaults.
			get { return this.formatHolder.amjr(); }
		}
		#endregion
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
			this.formatHolder = value ?? this.Document.GetStyleDefaultsFactory().batj();
		}

		/// <remarks>For internal use only.</remarks>
		FormatProvider<FormatHolder> IFormatHolder<FormatHolder>.__nef71c5cc4241a50f5fde2974()
		{
			return this.Document.GetStyleDefaultsFactory().bati();
		}

		/// <remarks>For internal use only.</remarks>
		bool IFormatProjectable<FormatHolder>.__n43c0f72cd9b3c58c20343b92<U>(Func<FormatHolder, U> getter, out U value)
		{
			return ProjectionHelper<U>.btdj<U>(this, getter, out value);
		}
		#endregion

		#region Properties (instance, public, override)

		#region CharacterFormat
		/// <summary>
		/// Gets or sets a <see cref="CharacterFormat"/> instance to be applied to an element.
		/// </summary>
		public new CharacterFormat CharacterFormat
		{
			get
			{
				// Returns a new wrapper over this run's format holder on each call.
				return new CharacterFormat(this);
			}

			[param: AllowNull]
			set
			{
				// Null restores the document's style defaults rather than storing null.
				if (value == null)
				{
					this.formatHolder = this.Document.GetStyleDefaultsFactory().batj();
					return;
				}

				value.clhi(this, ref this.formatHolder);
			}
		}
		#endregion

		#region CharacterFormatRevision
		/// <summary>
		/// Gets or sets a <see cref="CharacterFormatRevision"/> instance representing a tracked change to the <see cref="CharacterFormat"/> applied to an element.
		/// </summary>
		/// <exception cref="InvalidOperationException">Specified <paramref name="value"/> is not <see cref="RevisionType.FormatChange"/>.</exception>
		/// <remarks>
		/// If the element does not have <see cref="CharacterFormatRevision"/> set, the getter will return <c>null</c>.
		/// If value is set to <c>null</c>, removal of the revision will be tracked.
		/// </remarks>
		public new CharacterFormatRevision? CharacterFormatRevision
		{
			get
			{
				// Checked through a fresh CharacterFormat wrapper. A missing revision yields null.
				if (this.CharacterFormat.cyhl == null)
					return null;

				return new CharacterFormatRevision(this, this.CharacterFormat.cyhl);
			}

			set
			{
				if (value == null)
				{
					this.CharacterFormat.cyhl = null;
					return;
				}

				// Only format-change revisions can be attached, and the stored value comes from
				// cpbd.
				if (value.RevisionType != RevisionType.FormatChange)
					throw new InvalidOperationException(Resources.bkga(-985396229) + value.RevisionType);

				this.CharacterFormat.cyhl = value.cpbd();
			}
		}
		#endregion
		#endregion

		#region Methods (instance, internal)

		internal FormatHolder GetFormatBase()
		{
			return this.formatHolder;
		}
		#endregion

		#region Methods (instance, internal, override)

		internal sealed override Element CloneElement(DocumentModel document)
		{
			return new Run(document, this);
		}
		#endregion

		#region Methods (instance, public, override)

		/// <summary>
		/// Copies the element and its children.
		/// </summary>
		/// <returns>Cloned instance.</returns>
		public new Run Clone()
		{
			return (Run) this.Clone(false);
		}
		#endregion

		#region Methods (instance, internal, override, generated)

		internal sealed override void Accept(IElementVisitor visitor)
		{
			visitor.__n0e8db8f2863fcb5fd81e9b1e(this);
		}
		#endregion

		#region Methods (static, internal)

		/// <summary>
		/// Splits text into Run and SpecialCharacter elements lazily, so nothing is created until
		/// the sequence is enumerated. Null or empty text yields nothing. For example,
		/// "ab\r\ncd\te" gives Run "ab", a line break, Run "cd", a tab and Run "e".
		/// </summary>
		internal static IEnumerable<Inline> SplitInlines(DocumentModel document, string text, CharacterFormat? characterFormat, ElementCollection collection)
		{
			if (string.IsNullOrEmpty(text))    // Optimization
				yield break;

			if (text.IndexOfAny(Run.specialCharacters) < 0)    // Optimization
			{
				// Each run gets its own Clone of characterFormat rather than sharing one instance.
				yield return (Inline) new Run(document, text) { CharacterFormat = characterFormat?.Clone() }.cnbj(collection);
				yield break;
			}

			int textIndex = 0;
			int textLength = 0;

			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];

				if (Array.IndexOf(Run.specialCharacters, ch) >= 0)
				{
					if (textLength > 0)
					{
						yield return new Run(document, text.Substring(textIndex, textLength)) { CharacterFormat = characterFormat?.Clone() }.cnbj(collection);

						textLength = 0;
					}

					// Special characters are yielded without going through cnbj and without the
					// given character format.
					yield return new SpecialCharacter(document, Run.ToSpecialCharacterType(ch));

					// A CR LF pair becomes a single line break, while a lone CR or LF becomes one
					// each. For example, "\r\r\n" gives two line breaks, not three.
					if (Run.IsCarriageReturnLineFeed(i, text))
						i++;

					// The next run starts after the break, and after the skipped LF when a CR LF
					// pair was consumed.
					textIndex = i + 1;
				}
				else
					textLength++;
			}

			// Emits the text after the last break, if there is any.
			if (textLength > 0)
				yield return new Run(document, text.Substring(textIndex, textLength)) { CharacterFormat = characterFormat?.Clone() }.cnbj(collection);
		}

		private static bool IsCarriageReturnLineFeed(int index, string text)
		{
			// Return true if current and next chars are CR LF. This skipping prevents adding extra SpecialCharacter elements.
			return index + 1 < text.Length && text[index] == 13 /*CarriageReturn*/ && text[index + 1] == 10 /*LineFeed*/;
		}

		private static SpecialCharacterType ToSpecialCharacterType(char value)
		{
			switch (value)
			{
				case '\n':
				case '\v':
				case '\r':
					return SpecialCharacterType.LineBreak;
				case '\t':
					return SpecialCharacterType.Tab;
				case '\f':
					return SpecialCharacterType.PageBreak;
				case '\u000E':
					return SpecialCharacterType.ColumnBreak;
				// This branch is unreachable for the characters in specialCharacters; any other
				// character maps to a line break.
				default:
					return SpecialCharacterType.LineBreak;
			}
		}
		#endregion

		#region Methods (instance, explicit, override, generated)

		/// <remarks>For internal use only.</remarks>
		Color IBackgroundColored.__n111672704ac99080f7a08dd4()
		{
			return this.CharacterFormat.BackgroundColor;
		}
		#endregion
	}
}
