/*
 * Defines a dictionary of built-in document properties that refuses null values, and a
 * character-format wrapper that reads and writes run-level text formatting through an
 * IFormatSource<TextStyle> implementation. Public setters get a writable TextStyle from
 * GetStyleForChange and store one attribute. Some setters also clear an opposing flag when they
 * are set to true, for all caps against small caps, the two strikethrough kinds, and subscript
 * against superscript. Equality through == and Equals compares the underlying implementation
 * references, while IsEqualTo compares attribute values one by one. Font names for single script
 * slots are written through the explicit IStyleProperties members.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;


namespace GemBox.Document
{
	#region BuiltInDocumentPropertiesDictionary

	/// <summary>
	/// Dictionary keyed by BuiltInDocumentProperty whose only extra rule on add is that the string
	/// value must not be null.
	/// </summary>
	public sealed class BuiltInDocumentPropertiesDictionary : DictionaryBase<BuiltInDocumentProperty, string>
	{
		#region Constructors

		/// <summary>
		/// Internal constructor, so instances can only be created inside this assembly.
		/// </summary>
		internal BuiltInDocumentPropertiesDictionary()
		{
		}

		#endregion Constructors 

		#region Methods

		protected override void ValidateBeforeAdd(BuiltInDocumentProperty key, string value)
		{
			// The base rules run first, then a null value is rejected; an empty string is accepted
			// because only null is tested.
			base.ValidateBeforeAdd(key, value);
			if (value == null)
				throw new ArgumentNullException(ResourceStrings.GetString(-1865329957));
		}

		#endregion Methods 
	}

	#endregion

#region CharacterFormat

	public sealed partial class CharacterFormat : Format, IStyleProperties
	{
		#region Constructors

		/// <summary>
		/// Wraps a fresh TextStyle, so this format starts standalone and is not attached to any
		/// element.
		/// </summary>
		public CharacterFormat()
			: this(new TextStyle())
		{
		}

		internal CharacterFormat(IFormatSource<TextStyle> implementation)
		{
			// The source may be a plain TextStyle or another IFormatSource; a null source is
			// refused here so later calls can rely on it.
			if (implementation == null)
				throw new ArgumentNullException(ResourceStrings.GetString(-1865329065));

			this.implementation = implementation;
		}

		#endregion Constructors 

		#region Fields

		/// <summary>
		/// Only the keys are used; the values are all null, so this works as a set of 17 allowed
		/// highlight colors, including Color.Empty. Both HighlightColor and IsKnownColor check
		/// against it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly Dictionary<Color, object> highlightColors = new Dictionary<Color, object>()
			{
				{ Color.Black, null },
				{ Color.Blue, null },
				{ Color.Cyan, null },
				{ Color.DarkBlue, null },
				{ Color.DarkCyan, null },
				{ Color.DarkGray, null },
				{ Color.DarkGreen, null },
				{ Color.DarkMagenta, null },
				{ Color.DarkRed, null },
				{ Color.DarkYellow, null },
				{ Color.Green, null },
				{ Color.LightGray, null },
				{ Color.Magenta, null },
				{ Color.Empty, null },
				{ Color.Red, null },
				{ Color.White, null },
				{ Color.Yellow, null }
			};

		/// <summary>
		/// Cache for the Fonts property, created on first access.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CharacterFonts fonts;

		#endregion Fields 

		#region Methods

		public override void ClearFormatting()
		{
			// A standalone TextStyle is replaced by a new empty one, while any other source is
			// cleared in place with a null argument, so it stays connected to its owner.
			if (implementation is TextStyle)
				implementation = new TextStyle();
			else
				this.implementation.ClearFormatting(null);
		}

		public override bool Equals(object obj)
		{
			// Uses the == operator, so the result depends on the implementation references. An obj
			// that is not a CharacterFormat becomes null through "as" and gives false.
			return this == obj as CharacterFormat;
		}
		
		/// <summary>
		/// Value-based comparison, unlike ==: two formats backed by different sources are still
		/// equal here when every listed attribute matches. A null argument gives false.
		/// </summary>
		internal bool IsEqualTo(CharacterFormat otherFormat)
		{
			if (otherFormat == null)
				return false;

			return
				this.AllCaps == otherFormat.AllCaps &&
				this.GetDefaultFontColor() == otherFormat.GetDefaultFontColor() &&
				this.Bold == otherFormat.Bold &&
				this.GetStyleImplementation().GetBorder() == otherFormat.GetStyleImplementation().GetBorder() &&
				this.IsComplexScript() == otherFormat.IsComplexScript() && 
				this.DoubleStrikethrough == otherFormat.DoubleStrikethrough &&
				this.FontColor == otherFormat.FontColor &&
				this.FontName == otherFormat.FontName &&
				this.GetFontFlags() == otherFormat.GetFontFlags() &&
				this.GetStyleImplementation().GetFontSet() == otherFormat.GetStyleImplementation().GetFontSet() &&
				this.Hidden == otherFormat.Hidden &&
				this.HighlightColor == otherFormat.HighlightColor &&
				this.Italic == otherFormat.Italic &&
				this.Kerning == otherFormat.Kerning &&
				this.Language.Equals(otherFormat.Language) &&
				this.Position == otherFormat.Position &&
				this.GetExtraFormatting() == otherFormat.GetExtraFormatting() &&
				this.RightToLeft == otherFormat.RightToLeft &&
				this.Scaling == otherFormat.Scaling &&
				this.Size == otherFormat.Size &&
				this.GetComplexScriptSize() == otherFormat.GetComplexScriptSize() &&
				this.SmallCaps == otherFormat.SmallCaps &&
				this.Spacing == otherFormat.Spacing &&
				this.Strikethrough == otherFormat.Strikethrough &&
				this.Subscript == otherFormat.Subscript &&
				this.Superscript == otherFormat.Superscript &&
				this.UnderlineColor == otherFormat.UnderlineColor &&
				this.UnderlineStyle == otherFormat.UnderlineStyle &&
				this.NumberSpacing == otherFormat.NumberSpacing;
		}

		public override int GetHashCode()
		{
			// Hashes the same implementation that == compares, so formats that are equal under ==
			// get the same hash code.
			return implementation.GetHashCode();
		}

		public static bool operator ==(CharacterFormat first, CharacterFormat second)
		{
			// Both null gives true, exactly one null gives false, and otherwise the two
			// implementations are compared with ==.
			return object.ReferenceEquals(first, second) ||
				(!object.ReferenceEquals(first, null) && !object.ReferenceEquals(second, null) && first.implementation == second.implementation);
		}

		public static bool operator !=(CharacterFormat first, CharacterFormat second)
		{
			return !(first == second);
		}

		public CharacterFormat Clone()
		{
			// Same as Clone(false).
			return this.Clone(false);
		}

		public CharacterFormat Clone(bool resolveValues)
		{
			// resolveValues is passed on to FromCharacterFormat. SetParent(null) then detaches the
			// copy, so it does not stay linked to the original's parent.
			var cloned = this.GetStyleImplementation().FromCharacterFormat(resolveValues, this);
			cloned.SetParent(null);

			return new CharacterFormat(cloned);
		}

		internal TextStyle GetStyleImplementation()
		{
			// Read path: returns the style from the source without requesting a writable copy.
			return implementation.GetStyle();
		}

		internal void SetStyleImplementation(TextStyle value)
		{
			IFormatSource<TextStyle> source = value;
			// ReplaceSource swaps the source through the ref, so this format points at the new
			// TextStyle afterwards.
			Format.ReplaceSource<TextStyle, IFormatSource<TextStyle>>(source, ref implementation);
		}

		internal void AssignStyle(IFormatSource<TextStyle> source, ref TextStyle style)
		{
			// Overload that also passes a TextStyle by ref to ReplaceSource.
			Format.ReplaceSource<TextStyle>(source, ref implementation, ref style);
		}

		internal void AssignStyle(IFormatSource<TextStyle> source)
		{
			Format.ReplaceSource<TextStyle, IFormatSource<TextStyle>>(source, ref implementation);
		}

		internal void SetTextEffect(Revision2 value)
		{
			GetStyleForChange().SetShading(value);
		}

		internal TextHints GetFontFlags()
		{
			// Builds flags from the current state. For example, an active East Asian script
			// together with right-to-left gives HintEastAsia | RightToLeft.
			var symbolSettings = TextHints.None;
			if (this.Fonts.GetActiveScript() == FontScript.EastAsia)
				symbolSettings |= TextHints.HintEastAsia;

			if (this.IsComplexScript())
				symbolSettings |= TextHints.ComplexScript;

			if (this.RightToLeft)
				symbolSettings |= TextHints.RightToLeft;

			return symbolSettings;
		}

		internal void ApplyToStyle(Action<TextStyle, bool> action, bool clonedOrFromParent)
		{
			// Runs the action on the TextStyle through InvokeAndDetach; the flag is passed through
			// unchanged.
			NodeHelpers.InvokeAndDetach<TextStyle>(implementation, o => action(o, clonedOrFromParent));
		}

		private Color GetDefaultFontColor()
		{
			// Only sources that are Elements have a background to measure; every other source
			// falls back to black.
			var element = implementation as Element;
			if (element != null)
			{
				double luminance = element.GetBackgroundColor().GetLuminance();
				// Picks black (luminance 0) or white (luminance 1), whichever has the larger
				// contrast ratio against the background luminance; a tie picks black because the
				// test uses >=.
				return Color.GetContrastRatio(luminance, 0d) >= Color.GetContrastRatio(luminance, 1d) ? Color.Black : Color.White;
			}

			return Color.Black;
		}

		internal static bool IsKnownColor(Color color)
		{
			// True only for the keys in highlightColors.
			return highlightColors.ContainsKey(color);
		}

		#region IStyleProperties

		object IStyleProperties.GetValueObject()
		{
			return implementation;
		}

		void IStyleProperties.SetLabel(string fontName)
		{
			TextStyle forChange = GetStyleForChange();
			// Each of the four setters below rewrites one slot of the font set (ASCII, HighANSI,
			// EastAsian or CS). GetValueOrDefault starts from a default FontsData when no font set
			// exists yet.
			forChange.SetFontSet(forChange.GetFontSet().GetValueOrDefault().SetASCII(fontName));
		}

		void IStyleProperties.SetTitle(string fontName)
		{
			TextStyle forChange = GetStyleForChange();
			forChange.SetFontSet(forChange.GetFontSet().GetValueOrDefault().SetHighANSI(fontName));
		}

		void IStyleProperties.SetSubject(string fontName)
		{
			TextStyle forChange = GetStyleForChange();
			forChange.SetFontSet(forChange.GetFontSet().GetValueOrDefault().SetEastAsian(fontName));
		}

		void IStyleProperties.SetKeywords(string fontName)
		{
			TextStyle forChange = GetStyleForChange();
			forChange.SetFontSet(forChange.GetFontSet().GetValueOrDefault().SetCS(fontName));
		}

		void IStyleProperties.TransformFont(Func<StyleImplementation.FontsData, StyleImplementation.FontsData> func)
		{
			// Reads the current font set, passes it through func and stores the result in one
			// InvokeAndDetach call.
			NodeHelpers.InvokeAndDetach<TextStyle>(this.implementation, o => o.SetFontSet(func(o.GetFontSet().GetValueOrDefault())));
		}

		#endregion

		#endregion Methods 

		#region Properties

		public bool AllCaps
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetAllCaps(value);

				// Turning all caps on clears small caps if it was on; setting false leaves small
				// caps as they are.
				if (value == true)
				{
					bool? smallCaps = forChange.GetSmallCaps();
					if (smallCaps.GetValueOrDefault() == true)
					{
						forChange.SetSmallCaps(null);
					}
				}
			}
		}

		public bool Bold
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetShadow(value);
			}
		}

		public SingleBorder Border
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetBorder(value);
			}
		}

		internal double GetEffectiveSize()
		{
			// Plain text uses Size. Complex-script or right-to-left text uses the complex-script
			// size, falling back to Size when none is set. For example, an RTL run with no
			// complex-script size returns Size.
			if (!IsComplexScript() && !RightToLeft)
				return Size;

			var size = GetComplexScriptSize();

			return size == null ? Size : size.Value;
		}

		public bool DoubleStrikethrough
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetItalic(value);

				// Turning this on clears the flag that the code reads as single strikethrough, so
				// the two cannot both be true.
				if (value == true)
				{
					bool? strikethrough = forChange.GetBold();
					if (strikethrough.GetValueOrDefault() == true)
					{
						forChange.SetBold(null);
					}
				}
			}
		}

		public double Kerning
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetKerning(value);
			}
		}

		public System.Globalization.CultureInfo Language
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetLanguage(value);
			}
		}

		public string FontName
		{
			get
			{
				// Delegates to Fonts.ScriptFontName; the setter accepts null.
				return Fonts.ScriptFontName;
			}
			[param: AllowNull]
			set
			{
				Fonts.ScriptFontName = value;
			}
		}

		public CharacterFonts Fonts
		{
			get
			{
				// Created lazily and cached, so every access returns the same CharacterFonts
				// instance.
				if (this.fonts == null)
				{
					this.fonts = new CharacterFonts(this);
				}

				return this.fonts;
			}
		}

		public Color FontColor
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetFontColor(value);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal GemBox.Document.Drawing.Pen TextPen
		{
			get;
		}

		public Color HighlightColor
		{
			set
			{
				// The color is checked before a writable style is fetched, so a color outside
				// highlightColors throws InvalidOperationException and never reaches the style.
				if (!highlightColors.ContainsKey(value))
					throw new InvalidOperationException(MessageFormatter.FormatMessage7(value));

				TextStyle forChange = GetStyleForChange();
				forChange.SetHighlightColor(value);
			}
		}

		public Color BackgroundColor
		{
			set
			{
				TextStyle forChange = GetStyleForChange();

				// Keeps an existing brush and only replaces its color; when there is none, a new
				// one is built with null for its first two arguments and value as the third.
				PatternBrush2? current = forChange.GetTextDirection();
				forChange.SetTextDirection(current == null ? new PatternBrush2(null, default(Color?), value) : current.Value.WithColor(value));
			}
		}

		public Color UnderlineColor
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetUnderlineColor(value);
			}
		}

		public double Position
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetPosition(value);
			}
		}

		public NumberSpacing NumberSpacing
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetNumberSpacing(value);
			}
		}

		protected override DocumentModel DocumentCore
		{
			// The owning document is resolved through the style implementation rather than stored
			// here.
			get { return GetStyleImplementation().GetDocumentModelInternal(); }
		}

		public bool Hidden
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetHidden(value);
			}
		}

		public bool Italic
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetContour(value);
			}
		}

		public CharacterStyle Style
		{
			get
			{
				return GetStyleImplementation().GetCharacterStyle();
			}
			[param: AllowNull]
			set
			{
				CheckStyleSetting(value);

				TextStyle forChange = GetStyleForChange();
				forChange.SetCharacterStyle(value);
			}
		}

		public double Size
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetFontSize(value);

				// For complex-script or right-to-left runs the same value is also written as the
				// complex-script size, so GetEffectiveSize returns the new value in either case.
				if (IsComplexScript() || RightToLeft)
					GetStyleForChange().SetExpansion(value);
			}
		}

		public bool RightToLeft
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetEmboss(value);
			}
		}

		public int Scaling
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetScaling(value);
			}
		}

		public double Spacing
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetSpacing(value);
			}
		}

		public bool SmallCaps
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetSmallCaps(value);

				// Mirrors AllCaps: turning small caps on clears all caps if it was on.
				if (value == true)
				{
					bool? allCaps = forChange.GetAllCaps();
					if (allCaps.GetValueOrDefault() == true)
					{
						forChange.SetAllCaps(null);
					}
				}
			}
		}

		public bool Strikethrough
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetBold(value);

				// Mirrors DoubleStrikethrough: turning single strikethrough on clears the flag
				// read as double strikethrough.
				if (value == true)
				{
					bool? doubleStrikethrough = forChange.GetItalic();
					if (doubleStrikethrough.GetValueOrDefault() == true)
					{
						forChange.SetItalic(null);
					}
				}
			}
		}

		public bool Subscript
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetDoubleStrikethrough(value);

				// Turning subscript on clears the flag the code reads as superscript.
				if (value == true)
				{
					bool? superscript = forChange.GetStrikethrough();
					if (superscript.GetValueOrDefault() == true)
					{
						forChange.SetStrikethrough(null);
					}
				}
			}
		}

		public bool Superscript
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetStrikethrough(value);

				// Turning superscript on clears the flag the code reads as subscript.
				if (value == true)
				{
					bool? subscript = forChange.GetDoubleStrikethrough();
					if (subscript.GetValueOrDefault() == true)
					{
						forChange.SetDoubleStrikethrough(null);
					}
				}
			}
		}

		public UnderlineType UnderlineStyle
		{
			set
			{
				TextStyle forChange = GetStyleForChange();
				forChange.SetUnderline(value);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FormatChangeRevision FillBrush
		{
			// Reads from the current style without copying it; the setter writes through
			// GetStyleForChange.
			get
			{
				return this.GetStyleImplementation().BorderStyle;
			}
			set
			{
				this.GetStyleForChange().BorderStyle = value;
			}
		}

		#endregion Properties 
	}

	#endregion
}
