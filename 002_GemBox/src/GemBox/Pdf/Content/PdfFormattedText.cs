namespace GemBox.Pdf.Content;

using GemBox.Pdf.Objects;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;



/// <summary>
/// Represents a block of formatted text that can be placed on a PDF page.
/// </summary>
/// <remarks>
/// Use the <see cref="PdfContentGroup.DrawText(PdfFormattedText, double, double)"/> method to place 
/// it on a PDF page.
/// </remarks>
/// <example>This example shows how to create a block of formatted text and place it on a PDF page.
/// <code source="..\..\PdfFormattedText\PdfFormattedText.cs" lang="cs" outlining="true" region="FirstPageContent"/>
/// </example>
/// <seealso cref="PdfContentGroup.DrawText(PdfFormattedText, double, double)"/>
/// <seealso cref="PdfFormattedTextLine"/>
public sealed class PdfFormattedText : IDisposable, IContentDrawable, TextContent2
{

	#region Constructors & destructor & fields

	/// <summary>
	/// The default block starts as 12-unit text in the default colour at full opacity,
	/// left-to-right and left-aligned, with no line height or decorations set.
	/// </summary>
	public PdfFormattedText()
	{
		var paragraph = new TextParagraph();
		var fontFace = new PdfFontFace(ResourceStrings.ResolveString(1898330733));
		var color = default(PdfColor);

		// The builder's Initialize result is kept, not the local instance, so every later style
		// change goes through the returned paragraph.
		this.paragraph = paragraph.Initialize(fontFace, 12.0, LanguageTag.GetFallback(), color.ToBrush(1.0, null, 0.0),
			FontCategory2.Empty, null, null, BidiDirection.LeftToRight, TextAlign.Left, 0.0, 0.0);
	}

	#endregion
	#region paragraph

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextParagraph paragraph;

	#endregion
	#region underline

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfTextDecoration? underline;

	#endregion
	#region strikethrough

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfTextDecoration? strikethrough;

	#endregion
	#region maxTextWidth

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double maxTextWidth;

	#endregion
	#region maxTextWidths

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double[]? maxTextWidths;

	#endregion
	#region formatter

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TextFormatter2? formatter;

	#endregion
	#region isInkOverhangComputed

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isInkOverhangComputed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool IsInkOverhangComputed
	{
		get => this.isInkOverhangComputed;
		set
		{
			// Returning early on an unchanged value keeps the cached lines when nothing would
			// change how they measure.
			if (value == isInkOverhangComputed)
				return;

			this.isInkOverhangComputed = value;

			if (this.formatter != null)
				this.formatter.SetInkOverhangComputed(value);

			// The cached lines were measured under the old overhang setting, so they are dropped
			// and rebuilt on the next measurement.
			if (this.lineRuns != null)
				this.lineRuns = null;
		}
	}

	#endregion
	#region TextFormattingMode

	/// <summary>
	/// Gets or sets a value that specifies how the text should be transformed 
	/// during rendering, so that it can be placed in a page.
	/// </summary>
	/// <value>
	/// The text formatting mode.
	/// </value>
	/// <remarks>
	/// The default value is <see cref="PdfTextFormattingMode.Default"/>.
	/// </remarks>
	public PdfTextFormattingMode TextFormattingMode
	{
		get => (PdfTextFormattingMode)this.GetFormatter().GetFormattingMode();

		set
		{
			if (this.isDisposed)
				throw new ObjectDisposedException(ResourceStrings.ResolveString(1898138600));

			// A new formatter replaces the old one, which is disposed first; it must carry over
			// the ink-overhang setting or measurements would silently revert.
			this.formatter?.Dispose();
			this.formatter = TextFormatter2.Create((GemBox.Drawing.Text.Formatting.TextFormattingMode)value,
				this, double.NaN);

			this.formatter.SetInkOverhangComputed(this.isInkOverhangComputed);
			this.lineRuns = null;
		}
	}

	#endregion
	#region MaxTextWidth

	/// <summary>
	/// Gets or sets the maximum width of every line of the text.
	/// </summary>
	/// <value>
	/// The maximum line width (in user space units).
	/// </value>
	/// <remarks>
	/// The default value is zero, in which case there is no maximum width.
	/// </remarks>
	public double MaxTextWidth
	{
		get => this.maxTextWidth;
		set
		{
			// Written as a negated comparison so that NaN is rejected along with negative widths;
			// zero means no limit.
			if (!(value >= 0))
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898137623), value, ResourceStrings.ResolveString(1898171492));

			this.maxTextWidth = value;
			// A single width overrides any per-line widths, so the array is discarded here.
			this.maxTextWidths = null;
			this.lineRuns = null;
		}
	}

	#endregion
	#region MaxTextWidths

	/// <summary>
	/// Gets or sets the maximum width of every line of the text, for each line separately.
	/// </summary>
	/// <value>
	/// The maximum width of every line of the text, for each line separately (in user space units).
	/// </value>
	/// <remarks>
	/// <para>
	/// Setting the <see cref="MaxTextWidth"/> property clears this value.
	/// </para>
	/// <para>
	/// If the total number of lines can be greater than the length of this array,
	/// the maximum width of the last line defined in the array will be reused.
	/// </para>
	/// </remarks>
	public double[]? MaxTextWidths
	{
		// A copy is returned so callers cannot change the widths without going through the setter,
		// which clears the cached lines.
		get => (double[]?)this.maxTextWidths?.Clone();
		[param: DisallowNull]
		set
		{
			// An empty array is rejected because GetMaxTextWidth would index position -1.
			if (value == null || value.Length == 0)
				throw new ArgumentNullException(ResourceStrings.ResolveString(1898137610));

			this.maxTextWidths = value;
			this.lineRuns = null;
		}
	}

	/// <summary>
	/// Lines past the end of the array reuse its last entry; for widths {100, 50}, lines 0, 1 and 2
	/// get 100, 50 and 50.
	/// </summary>
	private double GetMaxTextWidth(int j)
	{
		if (this.maxTextWidths is double[] array)
			return array[Math.Min(j, array.Length - 1)];

		return this.maxTextWidth;
	}

	#endregion
	#region TextAlignment

	/// <summary>
	/// Gets or sets the text alignment along the horizontal axis.
	/// </summary>
	/// <value>
	/// The text alignment.
	/// </value>
	/// <remarks>
	/// The default value is <see cref="PdfTextAlignment.Left"/>.
	/// </remarks>
	public PdfTextAlignment TextAlignment
	{
		get => (PdfTextAlignment)this.paragraph.GetParagraphStyle().GetAlignment();
		set
		{
			this.paragraph.SetAlignment((TextAlign)value);
			this.textRuns = null;
			this.lineRuns = null;
		}
	}

	#endregion
	#region LineHeight

	/// <summary>
	/// Gets or sets the height of a line of text (in user space units).
	/// </summary>
	/// <value>
	/// The height of a line of text (in user space units).
	/// </value>
	/// <remarks>
	/// The default value is zero, in which case the line height depends on the font metrics.
	/// </remarks>
	public double LineHeight
	{
		get => this.paragraph.GetParagraphStyle().GetLineHeight();
		set
		{
			var builder = this.paragraph;

			// Negated so NaN is rejected; zero leaves the line height to the font metrics.
			if (!(value >= 0))
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898137661), value, ResourceStrings.ResolveString(1898171492));

			builder.SetLineHeight(value);
			this.textRuns = null;
			this.lineRuns = null;
		}
	}

	#endregion
	#region GetTextDirection

	internal BidiDirection GetTextDirection() => this.paragraph.GetParagraphStyle().GetDirection();

	#endregion
	#region SetTextDirection

	internal void SetTextDirection(BidiDirection value)
	{
		this.paragraph.SetDirection(value);
		this.textRuns = null;
		this.lineRuns = null;
	}

	#endregion
	#region SetRightToLeft

	internal void SetRightToLeft() => this.SetTextDirection(BidiDirection.RightToLeft);
	#endregion
	#region Font

	/// <summary>
	/// Gets or sets the font of the text.
	/// </summary>
	public PdfFont Font
	{
		get => new(this.FontSize, this.FontFace);

		set
		{
			Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898425893));

			this.FontFace = value.Face;
			this.FontSize = value.Size;
		}
	}

	#endregion
	#region FontFace

	/// <summary>
	/// Gets or sets the font face of the text.
	/// </summary>
	public PdfFontFace FontFace
	{
		get => (PdfFontFace)this.paragraph.GetTextStyle().GetFontFace();
		set
		{
			// Reference comparison only; an equal but distinct face still resets the caches.
			if ((object)value == this.FontFace)
				return;

			this.paragraph.SetFontFace(value ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898137648)), true);
			this.textRuns = null;
			this.lineRuns = null;
		}
	}

	#endregion
	#region FontSize

	/// <summary>
	/// Gets or sets the font size of the text (in user space units).
	/// </summary>
	public double FontSize
	{
		get => this.paragraph.GetTextStyle().GetFontSize();
		set
		{
			var builder = this.paragraph;

			if (value != this.FontSize)
			{
				// The size is normalized before the check, so zero, negative and NaN sizes are all
				// rejected.
				if (!(PdfNumber.Normalize(value) > 0))
					throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898137643), value, ResourceStrings.ResolveString(1898141178));

				builder.SetFontSize(value, true);
				this.textRuns = null;
				this.lineRuns = null;
			}
		}
	}

	#endregion
	#region FontFamily

	/// <summary>
	/// Gets or sets the font family of the text.
	/// </summary>
	public PdfFontFamily FontFamily
	{
		get => (PdfFontFamily)this.paragraph.GetTextStyle().GetFontFace().GetFamily();
		set => this.FontFace = this.FontFace.WithFamily(value ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898137694)));
	}

	#endregion
	#region FontStyle

	/// <summary>
	/// Gets or sets the font style of the text.
	/// </summary>
	public PdfFontStyle FontStyle
	{
		get => this.FontFace.Style;
		set => this.FontFace = this.FontFace.WithStyle(value);
	}

	#endregion
	#region FontWeight

	/// <summary>
	/// Gets or sets the font weight of the text.
	/// </summary>
	public PdfFontWeight FontWeight
	{
		get => this.FontFace.Weight;
		set => this.FontFace = this.FontFace.WithWeight(value);
	}

	#endregion
	#region FontStretch

	/// <summary>
	/// Gets or set the font stretch of the text.
	/// </summary>
	public PdfFontStretch FontStretch
	{
		get => this.FontFace.Stretch;
		set => this.FontFace = this.FontFace.WithStretch(value);
	}

	#endregion
	#region Language

	/// <summary>
	/// Gets or sets the language of the text.
	/// </summary>
	public PdfLanguage Language
	{
		get => new(this.paragraph.GetTextStyle().GetLanguage().GetTag());
		set
		{
			this.paragraph.SetLanguage(LanguageTag.FromTag(value.ToString()), true);
			this.textRuns = null;
			this.lineRuns = null;
		}
	}

	#endregion
	#region Opacity

	/// <summary>
	/// Gets or sets the opacity of the text.
	/// </summary>
	/// <value>
	/// The opacity (must be between 0 and 1).
	/// </value>
	/// <seealso cref="Color"/>
	public double Opacity
	{
		get => this.paragraph.GetTextStyle().GetBrush().GetOpacity();
		set
		{
			var builder = this.paragraph;
			var brush = this.paragraph.GetTextStyle().GetBrush();

			// The pattern form also rejects NaN, since NaN matches neither bound.
			if (!(value is >= 0 and <= 1))
				throw new ArgumentOutOfRangeException(
					ResourceStrings.ResolveString(1898137681), value, FormatHelpers.FormatPairValues(0, 1));

			builder.SetBrush(brush.WithOpacity(value), true);

			this.textRuns = null;
			this.lineRuns = null;
		}
	}

	#endregion
	#region Color

	/// <summary>
	/// Gets or sets the color of the text.
	/// </summary>
	/// <value>
	/// The color.
	/// </value>
	/// <seealso cref="Opacity"/>
	/// <exception cref="ArgumentException">
	/// The <see cref="PdfColor.Space"/> of the specified <paramref name="value"/> is neither grayscale nor RGB.
	/// </exception>
	public PdfColor Color
	{
		get => PdfConversionExtensions.ToPdfColor(this.paragraph.GetTextStyle().GetBrush(), out _);
		set
		{
			// Only grayscale and RGB colours are accepted because the brush is built from them.
			if (!value.Space.IsGrayscaleOrRgb())
				throw new ArgumentException(ResourceStrings.ResolveString(1898140600));

			// The current opacity is re-applied so changing colour does not reset transparency.
			this.paragraph.SetBrush(value.ToBrush(this.Opacity, null, 0.0), true);
			this.textRuns = null;
			this.lineRuns = null;
		}
	}

	#endregion
	#region Underline

	/// <summary>
	/// Gets or sets the underline of the text.
	/// </summary>
	/// <value>
	/// The text underline.
	/// </value>
	/// <remarks>
	/// The default value is <c>null</c>, which causes the text to 
	/// not be underlined.
	/// </remarks>
	public PdfTextDecoration? Underline
	{
		get => this.underline;
		set
		{
			var builder = this.paragraph;
			this.underline = value;

			// The public decoration is kept as given, while the paragraph receives one built
			// against this text's current style.
			builder.SetUnderline(value?.CreateDecoration(this), true);
			this.textRuns = null;
			this.lineRuns = null;
		}
	}

	#endregion
	#region Strikethrough

	/// <summary>
	/// Gets or sets the strikethrough of the text.
	/// </summary>
	/// <value>
	/// The text strikethrough.
	/// </value>
	/// <remarks>
	/// The default value is <c>null</c>, which causes the text to 
	/// not be strikethrough.
	/// </remarks>
	public PdfTextDecoration? Strikethrough
	{
		get => this.strikethrough;
		set
		{
			var builder = this.paragraph;
			this.strikethrough = value;

			builder.SetStrikethrough(value?.CreateDecoration(this), true);
			this.textRuns = null;
			this.lineRuns = null;
		}
	}

	#endregion
	#region GetFontFeatures

	internal FontCategory2 GetFontFeatures() => this.paragraph.GetTextStyle().GetFontFeatures();

	#endregion
	#region SetFontFeatures

	internal void SetFontFeatures(FontCategory2 featureSet)
	{
		this.paragraph.SetFontFeatures(featureSet, true);
		this.textRuns = null;
		this.lineRuns = null;
	}

	#endregion
	#region SetDiscretionaryLigatures

	internal void SetDiscretionaryLigatures() => this.SetFontFeatures(new FontCategory2(new FontFeature[] { new(FontFeatureTag.dlig), }));
	#endregion
	#region SetNoKerning

	internal void SetNoKerning() => this.SetFontFeatures(new FontCategory2(new FontFeature[] { new(FontFeatureTag.kern, 0u), }));
	#endregion
	#region GetFormatter()

	/// <summary>
	/// The formatter is created lazily with the default mode and the current ink-overhang flag; all
	/// measuring after disposal throws.
	/// </summary>
	private TextFormatter2 GetFormatter()
	{
		if (this.isDisposed)
			throw new ObjectDisposedException(ResourceStrings.ResolveString(1898138600));

		if (this.formatter == null)
		{
			this.formatter = TextFormatter2.Create(this, false, double.NaN, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default);
			this.formatter.SetInkOverhangComputed(this.isInkOverhangComputed);
		}

		return this.formatter;
	}

	#endregion
	#region textRuns

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TextRunList? textRuns;

	/// <summary>
	/// The run list is cached until any text or style change sets it back to null.
	/// </summary>
	internal TextRunList EnsureTextCharacters() => this.textRuns ??= this.paragraph.GetTextRuns();

	#endregion
	#region lineRuns

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FormattedRuns? lineRuns;

	/// <summary>
	/// Lines are wrapped one after another from the start of the text; each line's length advances
	/// the start index, so every formatted line must consume at least one character or the loop
	/// never ends.
	/// </summary>
	internal FormattedRuns EnsureLineRuns()
	{
		if (this.lineRuns == null)
		{
			if (this.paragraph.IsEmpty())
			{
				// Empty text yields zero lines, so width, height, baseline and overhangs all come
				// out as 0.
				this.lineRuns = new FormattedRuns(Array.Empty<BidiRunCollection>());
			}
			else
			{
				int j;
				List<BidiRunCollection> results;
				TextRunList textRuns;

				var formatter = this.GetFormatter();
				results = new List<BidiRunCollection>();

				textRuns = this.EnsureTextCharacters();
				j = 0;
				while (j < textRuns.GetText().Length)
				{
					// The number of lines already built is the index of the line being formatted,
					// which selects its per-line width.
					var result = formatter.FormatLine(textRuns, j, this.GetMaxTextWidth(results.Count), null);

					results.Add(result);
					j += result.GetLength();
				}

				this.lineRuns = new FormattedRuns(results.ToArray());
			}
		}

		return this.lineRuns;
	}

	#endregion
	#region Length

	/// <summary>
	/// Gets the number of characters in the formatted text.
	/// </summary>
	public int Length => this.EnsureTextCharacters().GetText().Length;

	#endregion
	#region Width

	/// <summary>
	/// Gets the width of the formatted text (in user space units).
	/// </summary>
	public double Width => this.EnsureLineRuns().GetWidth();

	#endregion
	#region Height

	/// <summary>
	/// Gets the height of the formatted text (in user space units).
	/// </summary>
	public double Height => this.EnsureLineRuns().GetHeight();

	#endregion
	#region Baseline

	/// <summary>
	/// Gets the baseline of the formatted text (in user space units).
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal double Baseline => this.EnsureLineRuns().GetBaseline();

	#endregion
	#region InkOverhangLeading

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal double InkOverhangLeading => this.EnsureLineRuns().GetInkOverhang().GetLeft();

	#endregion
	#region InkOverhangTrailing

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal double InkOverhangTrailing => this.EnsureLineRuns().GetInkOverhang().GetRight();

	#endregion
	#region InkOverhangBefore

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal double InkOverhangBefore
	{
		get
		{
			// If current IsInkOverhangComputed is false, then
			// InkOverhangBefore might be inaccurate, because 
			// it contains the leading space for the entire 
			// line instead of the first character.
			if (!this.IsInkOverhangComputed)
				return 0;

			return this.EnsureLineRuns().GetInkOverhang().GetTop();
		}
	}

	#endregion
	#region InkOverhangAfter

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal double InkOverhangAfter => this.EnsureLineRuns().GetInkOverhang().GetBottom();

	#endregion
	#region Append

	/// <summary>
	/// Appends specified <see cref="string"/> to the end of this <see cref="PdfFormattedText"/>.
	/// </summary>
	/// <param name="value">A string to append.</param>
	/// <returns>
	/// Current <see cref="PdfFormattedText"/>.
	/// </returns>
	public PdfFormattedText Append(string value)
	{
		this.paragraph.Append(value);
		this.textRuns = null;
		this.lineRuns = null;
		return this;
	}

	#endregion
	#region AppendLine

	/// <summary>
	/// Appends a new line terminator to the end of this <see cref="PdfFormattedText"/>.
	/// </summary>
	/// <returns>
	/// Current <see cref="PdfFormattedText"/>.
	/// </returns>
	public PdfFormattedText AppendLine()
	{
		this.paragraph.AppendLine();
		this.textRuns = null;
		this.lineRuns = null;
		return this;
	}

	/// <summary>
	/// Appends specified <see cref="string"/> to the end of this <see cref="PdfFormattedText"/>,
	/// followed by a new line terminator.
	/// </summary>
	/// <param name="value">A string to append.</param>
	/// <returns>
	/// Current <see cref="PdfFormattedText"/>.
	/// </returns>
	public PdfFormattedText AppendLine(string value)
	{
		this.paragraph.Append(value).AppendLine();
		this.textRuns = null;
		this.lineRuns = null;
		return this;
	}

	internal PdfFormattedText AppendLines(IList<string> lines)
	{
		var text = lines[0];
		if (text.Length > 0)
			this.paragraph.Append(text);

		for (var i = 1; i < lines.Count; i++)
		{
			this.paragraph.AppendLine();

			text = lines[i];
			if (text.Length > 0)
				this.paragraph.Append(text);
		}

		this.textRuns = null;
		this.lineRuns = null;
		return this;
	}

	#endregion
	#region Clear

	/// <summary>
	/// Clears current <see cref="PdfFormattedText"/>.
	/// </summary>
	/// <returns>
	/// Current <see cref="PdfFormattedText"/>.
	/// </returns>
	public PdfFormattedText Clear()
	{
		this.paragraph.Clear();
		this.textRuns = null;
		this.lineRuns = null;
		return this;
	}

	#endregion
	#region FormatLine

	/// <summary>
	/// Formats text beginning at <paramref name="firstCharIndex"/> and extending to the specified 
	/// <paramref name="maxLineWidth"/>.
	/// </summary>
	/// <param name="firstCharIndex">A zero-based index of the first character in the text.</param>
	/// <param name="maxLineWidth">The maximum width of the text (in user space units).</param>
	/// <returns>
	/// A <see cref="PdfFormattedTextLine"/>.
	/// </returns>
	/// <remarks>
	/// In order to avoid multiple measurements of a formatted (paragraph) text,
	/// use this method to retrieve specific lines of the formatted (paragraph) text
	/// and calculate the total (paragraph) text size from these lines.
	/// </remarks>
	public PdfFormattedTextLine FormatLine(int firstCharIndex, double maxLineWidth)
	{
		// Negative widths are rejected; zero is passed on to the formatter.
		if (maxLineWidth < 0)
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898137668), maxLineWidth, ResourceStrings.ResolveString(1898171492));

		var textRuns = this.EnsureTextCharacters();
		// The index must lie within the text, so formatting a line of empty text always throws.
		if (firstCharIndex < 0 || firstCharIndex >= textRuns.GetText().Length)
			throw new ArgumentOutOfRangeException(
				ResourceStrings.ResolveString(1898137727), firstCharIndex, FormatHelpers.FormatPairValues(0, textRuns.GetText().Length - 1));

		return new(this.GetFormatter().FormatLine(textRuns, firstCharIndex, maxLineWidth, null));
	}

	#endregion
	#region Dispose

	/// <summary>
	/// Releases all resources used by current instance of the <see cref="PdfFormattedText"/> class.
	/// </summary>
	public void Dispose()
	{
		if (this.isDisposed)
			return;

		// The flag is set first so a repeated call returns at once.
		this.isDisposed = true;

		this.formatter?.Dispose();
		this.formatter = null;

		if (this.fontFileRef != null)
		{
			this.fontFileRef.Dispose();
			this.fontFileRef = null;
		}
	}

	#endregion
	#region ToString

	public override string ToString() => this.paragraph.ToString();
	#endregion
	#region isDisposed

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isDisposed;

	#endregion
	#region fontFileRef

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontFileRef2? fontFileRef;

	FontFileRef2 TextContent2.GetFontFileRef() => this.fontFileRef ??= new(false);
	#endregion
	#region GetSize

	PdfSize IContentDrawable.GetSize() => new(this.Width, this.Height);
	#endregion
	#region ComputeOffsetForTranslation

	void IContentDrawable.ComputeOffsetForTranslation(ref PdfMatrix translation)
	{
		// With no maximum width the text block is exactly as wide as its widest line, so right or
		// centre alignment is applied by shifting the origin by the full or half width; with a
		// maximum width the formatter positions each line itself.
		if (this.TextAlignment != PdfTextAlignment.Left && this.MaxTextWidth == 0)
		{
			switch (this.TextAlignment)
			{
				case PdfTextAlignment.Right:
					translation.TranslateX(this.Width);
					break;

				case PdfTextAlignment.Center:
					translation.TranslateX(this.Width / 2);
					break;
			}
		}
	}

	#endregion
	#region PerformDraw

	void IContentDrawable.PerformDraw(PdfContentGroup contentGroup, in PdfMatrix transformMatrix)
		=> contentGroup.DrawText(this, transformMatrix);

	#endregion

	/// <summary>
	/// Holds the wrapped lines and lazily caches the block's measurements; it is replaced, not
	/// updated, whenever the text changes.
	/// </summary>
	internal sealed class FormattedRuns
	{
		private readonly BidiRunCollection[] lines;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? width;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? height;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? baseline;

		private EdgeThickness? inkOverhang;

		public FormattedRuns(BidiRunCollection[] lines) => this.lines = lines;

		public int GetRunCount() => this.lines.Length;

		public BidiRunCollection GetRun(int index) => this.lines[index];

		/// <summary>
		/// The width is the widest line, e.g. lines of 40 and 65 give 65.
		/// </summary>
		public double GetWidth()
		{
			if (this.width == null)
			{
				var width = 0.0;
				if (this.lines.Length != 0)
				{
					width = this.lines[0].GetWidth();
					for (var i = 1; i < this.lines.Length; i++)
					{
						var lineWidth = this.lines[i].GetWidth();
						if (lineWidth > width)
							width = lineWidth;
					}
				}

				this.width = width;
			}

			return this.width.Value;
		}

		/// <summary>
		/// The height is the sum of the line heights.
		/// </summary>
		public double GetHeight()
		{
			if (this.height == null)
			{
				double height = 0;
				for (var i = 0; i < this.lines.Length; i++)
					height += this.lines[i].GetHeight();

				this.height = height;
			}

			return this.height.Value;
		}

		public double GetBaseline()
		{
			this.baseline ??= this.lines.Length != 0 ? this.lines[0].GetBaseline() : 0;

			return this.baseline.Value;
		}

		/// <summary>
		/// Top comes from the first line and bottom from the last, while left and right take the
		/// largest value over all lines.
		/// </summary>
		public EdgeThickness GetInkOverhang()
		{
			if (this.inkOverhang == null)
			{
				double left, top, right, bottom;

				var lastIndex = this.lines.Length - 1;
				if (lastIndex >= 0)
				{
					var overhang = this.lines[0].GetInkOverhang();
					top = overhang.GetTop();
					bottom = this.lines[lastIndex].GetInkOverhang().GetBottom();
					left = overhang.GetLeft();
					right = overhang.GetRight();

					for (var i = 1; i <= lastIndex; i++)
					{
						overhang = this.lines[i].GetInkOverhang();
						if (overhang.GetLeft() > left)
							left = overhang.GetLeft();
						if (overhang.GetRight() > right)
							right = overhang.GetRight();
					}
				}
				else
				{
					left = top = right = bottom = 0;
				}

				this.inkOverhang = new EdgeThickness(left, top, right, bottom);
			}

			return this.inkOverhang.Value;
		}

		/// <summary>
		/// Returns the total height of the lines from startIndex to the end; index 0 reuses the
		/// cached full height.
		/// </summary>
		public double GetHeightFromRun(int startIndex)
		{
			if (startIndex == 0)
				return this.GetHeight();

			double height = 0;
			for (var i = startIndex; i < this.GetRunCount(); i++)
				height += this.GetRun(i).GetHeight();

			return height;
		}

		// Retrieves the total char count that can be fit inside the given height
		public bool TryFitWidth(double maxHeight, out int charCount)
		{
			charCount = 0;
			var sum = 0.0;

			for (var i = 0; i < this.GetRunCount(); i++)
			{
				var line = this.GetRun(i);

				sum += line.GetHeight();
				if (sum > maxHeight)
					return false;

				charCount += line.GetLength();
			}

			return true;
		}

		/// <summary>
		/// Counts how many characters of the first line end strictly before maxLineWidth; this
		/// requires at least one line.
		/// </summary>
		public bool TryFitInkWidth(double maxLineWidth, out int visibleCharCount)
		{
			var firstLine = this.GetRun(0);

			if (firstLine.GetWidth() < maxLineWidth)
			{
				visibleCharCount = firstLine.GetLength();
				return true;
			}

			visibleCharCount = 0;
			for (var i = 0; i < firstLine.GetRunCount(); i++)
			{
				var run = firstLine[i];
				var glyphRun = run.GetGlyphRun();
				var x = run.GetPosition().X;
				// Runs that end before the limit are counted whole; otherwise the clusters are
				// walked one at a time.
				if (x + glyphRun.GetWidth() < maxLineWidth)
				{
					visibleCharCount += run.GetLength();
					continue;
				}

				var clusterIndex = 0;
				foreach (var cluster in glyphRun.GetClusterEnumerator())
				{
					x += glyphRun.GetAdvance(clusterIndex, cluster.GetClusterCount());
					if (!(x < maxLineWidth))
						return false;

					clusterIndex += cluster.GetClusterCount();
					visibleCharCount += cluster.GetCharCount();
				}
			}

			return false;
		}

		/// <summary>
		/// Widens every cluster of the first run of the first line to maxLineWidth, centring the
		/// glyphs by shifting them half the extra width, and returns the number of clusters.
		/// </summary>
		public int SpreadClusters(double maxLineWidth)
		{
			var firstRun = this.GetRun(0)[0];
			var glyphRun = firstRun.GetGlyphRun();

			var clusterIndex = 0;
			var columnCount = 0;
			foreach (var cluster in glyphRun.GetClusterEnumerator())
			{
				// This is the width remaining once the cluster's current advance is taken from
				// maxLineWidth.
				var extraWidth = maxLineWidth - glyphRun.GetAdvance(clusterIndex, cluster.GetClusterCount());
				glyphRun.SetAdvance(clusterIndex, cluster.GetClusterCount(), maxLineWidth);
				glyphRun.SetOffset(clusterIndex, cluster.GetClusterCount(), extraWidth / 2, 0);
				clusterIndex += cluster.GetClusterCount();
				columnCount++;
			}

			return columnCount;
		}
	}
}
