namespace GemBox.Document
{
	using System.Diagnostics;
	
	using GemBox.Document.StyleImplementation;

	/// <summary>
	/// Defines font names for ASCII, High ANSI, East Asian, and Complex Script character ranges.
	/// </summary>
	public sealed class CharacterFonts
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly IStyleProperties holder;

		// Internal ctor to allow only GemBox.Document to create it.
		internal CharacterFonts(IStyleProperties holder)
		{
			this.holder = holder;
		}

		internal FontScript GetActiveScript()
		{
			return this.holder.GetParent();
		}

		/// <summary>
		/// Gets or sets the font name for the ASCII character range.
		/// </summary>
		public string FontNameAscii
		{
			get => this.holder.GetLabel();
			set => this.holder.SetLabel(value);
		}

		/// <summary>
		/// Gets or sets the font name for the High ANSI character range.
		/// </summary>
		public string FontNameHighAnsi
		{
			get => this.holder.GetTitle();
			set => this.holder.SetTitle(value);
		}

		/// <summary>
		/// Gets or sets the font name for the East Asian character range.
		/// </summary>
		public string FontNameEastAsian
		{
			get => this.holder.GetSubject();
			set => this.holder.SetSubject(value);
		}

		/// <summary>
		/// Gets or sets the font name for the Complex Script character range.
		/// </summary>
		public string FontNameComplexScript
		{
			get => this.holder.GetKeywords();
			set => this.holder.SetKeywords(value);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string ScriptFontName
		{
			get
			{
				switch (this.GetActiveScript())
				{
					case FontScript.EastAsia:
						// The active script's own font wins, then ASCII, then High ANSI; the last
						// fallback is returned as is, even when null or empty.
						return GetNonNullOrEmptyValue(this.FontNameEastAsian) ?? GetNonNullOrEmptyValue(this.FontNameAscii) ?? GetNonNullOrEmptyValue(this.FontNameHighAnsi) ?? this.FontNameComplexScript;
					case FontScript.ComplexScript:
						return GetNonNullOrEmptyValue(this.FontNameComplexScript) ?? GetNonNullOrEmptyValue(this.FontNameAscii) ?? GetNonNullOrEmptyValue(this.FontNameHighAnsi) ?? this.FontNameEastAsian;
					default:
						return GetNonNullOrEmptyValue(this.FontNameAscii) ?? GetNonNullOrEmptyValue(this.FontNameHighAnsi) ?? GetNonNullOrEmptyValue(this.FontNameEastAsian) ?? this.FontNameComplexScript;
				}
			}
			set
			{
				// Setting replaces all four range fonts with one FontsData built from the value,
				// not only the active script's font.
				this.holder.TransformFont(f => new FontsData(value));
			}
		}

		/// <summary>
		/// Empty names count as unset, so the ?? chains above skip both null and "".
		/// </summary>
		static string GetNonNullOrEmptyValue(string value) => string.IsNullOrEmpty(value) ? null : value;

		/// <summary>
		/// Determines whether the specified <see cref="object"/> has the same values as the current <see cref="CharacterFonts"/>.
		/// </summary>
		/// <param name="obj">The <see cref="object"/> to compare with the current <see cref="CharacterFonts"/>.</param>
		public override bool Equals(object obj)
		{
			var fonts = obj as CharacterFonts;
			// Delegates to the operator, which compares the holders' value objects rather than the
			// holders themselves.
			return !ReferenceEquals(fonts, null) && this == fonts;
		}

		/// <summary>
		/// Serves as a hash function for a <see cref="CharacterFonts"/> object.
		/// </summary>
		public override int GetHashCode()
		{
			// Hashes the same value object the equality operator compares, keeping equal instances
			// on equal hashes.
			return this.holder.GetValueObject().GetHashCode();
		}

		public static bool operator ==(CharacterFonts first, CharacterFonts second)
		{
			// Two null references are equal; a null and a non-null instance never are.
			return ReferenceEquals(first, second) ||
				   !ReferenceEquals(first, null) && !ReferenceEquals(second, null) && first.holder.GetValueObject() == second.holder.GetValueObject();
		}

		public static bool operator !=(CharacterFonts first, CharacterFonts second)
		{
			return !(first == second);
		}
	}
}
