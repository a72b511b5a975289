using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Globalization;
using System;

namespace GemBox.Presentation
{
	/// <summary>
	/// Defines characters stored within a document.
	/// </summary>
	public sealed partial class TextCharacterFormat
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ISlideObjectFormat format;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FillFormat fill;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FillFormat underlineFill;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ActionSettings action;

		/// <summary>
		/// The Size getter falls back to this value when no size is stored, which gives the
		/// documented 18-point default. Sizes are stored as long values after conversion.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly long DefaultSize = UnitConverter.Convert(18d, 2);

		#endregion

		#region Constructor

		internal TextCharacterFormat(ISlideObjectFormat format)
		{
			this.format = format;
		}

		#endregion

		#region Public members

		/// <summary>
		/// Gets or sets the character's font.
		/// </summary>
		/// <exception cref="ArgumentException">The value cannot be <c>null</c> or empty.</exception>
		public string Font
		{
			// The stored name is passed through the slide's font resolution, so the returned name
			// can differ from the stored one.
			get => this.format.Slide.ResolveFontName(this.format.Select(TextCharacterFormatData.FontGet));

			set
			{
				// Rejecting empty names here ensures an empty font name is never stored.
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException(FormatDataInfo.PropertyValueCannotBeNullOrEmptyMessage, nameof(value));

				this.format.Add(TextCharacterFormatData.FontSet, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text is bold.
		/// </summary>
		/// <remarks>
		/// Default value is <c>false</c>.
		/// </remarks>
		public bool Bold
		{
			// An unset value reads as false. The setter always stores an explicit value, so
			// assigning false stores false rather than clearing the setting.
			get => this.format.Select(TextCharacterFormatData.BoldGet).GetValueOrDefault();
			set => this.format.Add(TextCharacterFormatData.BoldSet, (bool?)value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text is italic.
		/// </summary>
		/// <remarks>
		/// Default value is <c>false</c>.
		/// </remarks>
		public bool Italic
		{
			get => this.format.Select(TextCharacterFormatData.ItalicGet).GetValueOrDefault();
			set => this.format.Add(TextCharacterFormatData.ItalicSet, (bool?)value);
		}

		/// <summary>
		/// Gets or sets the font size of the text.
		/// </summary>
		/// <remarks>
		/// The font size is measured in points.
		/// <para/>
		/// Default value is <c>18 points</c>.
		/// </remarks>
		public Length Size
		{
			get => (Length)this.format.Select(TextCharacterFormatData.SizeGet).GetValueOrDefault(DefaultSize);
			set
			{
				// The size is converted to its stored long form and validated before anything is
				// written, so an invalid size never reaches the format.
				long intValue = value;
				FontSet.ValidateSize(intValue);
				this.format.Add(TextCharacterFormatData.SizeSet, (long?)intValue);
			}
		}

		/// <summary>
		/// Gets or sets the underline style of the text.
		/// </summary>
		/// <remarks>
		/// Default value is <see cref="UnderlineStyle.None"/>.
		/// </remarks>
		public UnderlineStyle UnderlineStyle
		{
			get => (UnderlineStyle)this.format.Select(TextCharacterFormatData.UnderlineGet).GetValueOrDefault(UnderlineType.None);
			// Converts between the public and stored enums by numeric value. Both enums must keep
			// identical values for every member, and the same applies to Strikethrough and Caps.
			set => this.format.Add(TextCharacterFormatData.UnderlineSet, (UnderlineType?)(UnderlineType)value);
		}


		/// <summary>
		/// Gets or sets the strikethrough type of the text.
		/// </summary>
		/// <remarks>
		/// Default value is <see cref="StrikethroughType.None"/>.
		/// </remarks>
		public StrikethroughType Strikethrough
		{
			get => (StrikethroughType)this.format.Select(TextCharacterFormatData.StrikethroughGet).GetValueOrDefault(StrikeStyle.None);
			set => this.format.Add(TextCharacterFormatData.StrikethroughSet, (StrikeStyle?)(StrikeStyle)value);
		}


		/// <summary>
		/// Gets or sets the baseline offset for the text in fraction of <see cref="Size"/>.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The value must be between -1.0 and 1.0, inclusively.</exception>
		/// <remarks>
		/// Positive values are used for superscript and negative values for subscript.
		/// <para/>
		/// Default value is <c>0</c> e.g. no offset.
		/// </remarks>
		public double Offset
		{
			get => this.format.Select(TextCharacterFormatData.BaselineGet).GetValueOrDefault();
			set
			{
				// NaN passes this check, because every comparison with NaN is false.
				if (value < -1.0 || value > 1.0)
					throw new ArgumentOutOfRangeException(nameof(value), RangeFormatter.ValueMustBeBetween(-1, +1));

				// For NaN, null is stored, which clears the offset so that the getter returns 0
				// again. For example, 0.3 is stored as 0.3.
				this.format.Add(TextCharacterFormatData.BaselineSet, double.IsNaN(value) ? default(double?) : value);
			}
		}

		/// <summary>
		/// Gets or sets the capitalization applied to text strings.
		/// </summary>
		/// <remarks>
		/// Default value is <see cref="CapsType.None"/>.
		/// </remarks>
		public CapsType Caps
		{
			get => (CapsType)this.format.Select(TextCharacterFormatData.CapitalizationGet).GetValueOrDefault(CapitalizationType.None);
			set => this.format.Add(TextCharacterFormatData.CapitalizationSet, (CapitalizationType?)(CapitalizationType)value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether to equalize the height of the text.
		/// </summary>
		/// <remarks>
		/// Default value is <c>false</c>.
		/// </remarks>
		public bool EqualizeCharacterHeight
		{
			get => this.format.Select(TextCharacterFormatData.NormalizeHeightsGet).GetValueOrDefault();
			set => this.format.Add(TextCharacterFormatData.NormalizeHeightsSet, (bool?)value);
		}

		/// <summary>
		/// Gets or sets spacing between letters of the text.
		/// </summary>
		/// <remarks>
		/// Default value is <c>0 points</c> e.g. no spacing.
		/// </remarks>
		public Length Spacing
		{
			// Reads 0 when no spacing is stored.
			get => (Length)this.format.Select(TextCharacterFormatData.SpacingGet).GetValueOrDefault(0L);
			set
			{
				long intValue = value;
				FontSet.ValidateSpacing(intValue);
				this.format.Add(TextCharacterFormatData.SpacingSet, (long?)intValue);
			}
		}

		/// <summary>
		/// Gets or sets the minimum font size at which to begin to pair kern text in points.
		/// </summary>
		/// <remarks>
		/// Default value is <c>0 points</c>.
		/// </remarks>
		public Length Kerning
		{
			get => (Length)this.format.Select(TextCharacterFormatData.KerningGet).GetValueOrDefault(0L);
			set
			{
				long intValue = value;
				FontSet.ValidateKerning(intValue);
				this.format.Add(TextCharacterFormatData.KerningSet, (long?)intValue);
			}
		}

		/// <summary>
		/// Gets or sets a character's fill formatting and transparency.
		/// </summary>
		public FillFormat Fill
		{
			get
			{
				if (this.fill == null)
					this.fill = new FillFormat(this.format.GetTextFormat());

				return this.fill;
			}
			[param: AllowNull]
			set => Fill.SetData(value?.GetData());
		}

		/// <summary>
		/// Gets a character's line outline properties.
		/// </summary>
		public LineFormat Outline
		{
			get
			{
				// Created on first read and cached. It wraps the shape format of the owning
				// object.
				if (outline == null)
					outline = new LineFormat(this.format.GetShapeFormat());

				return outline;
			}
			[param: AllowNull]
			set => Outline.SetData(value?.GetData());
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private LineFormat outline;

		/// <summary>
		/// Gets or sets properties of text's underline appearance.
		/// </summary>
		public FillFormat UnderlineFill { [param: AllowNull] set => UnderlineFill.SetData(value?.GetData()); }

		/// <summary>
		/// Gets or sets character's highlighting color.
		/// </summary>
		public Color HighlightColor
		{
			// Each read builds a new Color from the stored data.
			get => new Color(this.format.Select(TextCharacterFormatData.HighlightColorGet), null);
			set => this.format.Add(TextCharacterFormatData.HighlightColorSet, value.Data);
		}

		/// <summary>
		/// Gets or sets character's action settings.
		/// </summary>
		public ActionSettings Action
		{
			get
			{
				// Created on first read and cached. It is built from the owning object's fill
				// format.
				if (this.action == null)
					this.action = new ActionSettings(this.format.GetFillFormat());

				return this.action;
			}
			[param: AllowNull]
			set
			{
				// Copies click and hover data into the cached settings. A null value passes null
				// data to both.
				Action.Click.SetData(value?.Click.GetData());
				Action.Hover.SetData(value?.Hover.GetData());
			}
		}
		#endregion

		#region Private methods

		internal void ApplyData(TextCharacterFormatData value)
		{
			format.Add(value);
		}

		internal FontSet? GetLatinFont()
		{
			return this.format.Select(TextCharacterFormatData.LatinFontGet);
		}
		internal FontSet? GetEastAsianFont()
		{
			return this.format.Select(TextCharacterFormatData.EastAsianFontGet);
		}
		internal FontSet? GetComplexScriptFont()
		{
			return this.format.Select(TextCharacterFormatData.ComplexScriptFontGet);
		}
		internal FontSet? GetSymbolFont()
		{
			return this.format.Select(TextCharacterFormatData.SymbolFontGet);
		}

		internal string ResolveString(string value)
		{
			return this.format.Slide.ResolveFontName(value);
		}

		internal string GetLanguage()
		{
			return this.format.Select(TextCharacterFormatData.LanguageGet);
		}
		internal CultureInfo GetCulture()
		{
			// Without a stored language tag, no culture is looked up and null is returned.
			if (string.IsNullOrEmpty(GetLanguage()))
				return null;

			return CultureLookup.GetCulture(GetLanguage());
		}
		#endregion
	}
}
