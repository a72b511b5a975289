namespace GemBox.Pdf.Content
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Reflection;
	using GemBox.Drawing;
	using GemBox.Drawing.Text;
	using GemBox.Drawing.Text.Formatting;
	using GemBox.Pdf.Objects;
	using PdfCrossReferenceTable = System.Collections.Generic.SortedDictionary<uint, Pdf.Structure.PdfCrossReference>;

	/// <summary>
	/// Encapsulates a text string with its formatting properties.
	/// </summary>
	internal sealed class PdfFormattedText : IDisposable, IPdfContentObject, IWpfFontPackageProvider
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly TextParagraphBuilder paragraphBuilder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double maxTextWidth;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double[]? maxTextWidths;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		TextFormatter? formatter;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool disposed;

		// Caching.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		TextParagraph? paragraph;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		LineCollection? lines;
		#endregion

		#region Constructors

		/// <overloads>Initializes a new instance of the <see cref="PdfFormattedText" /> class.</overloads>
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedText" /> class with default properties: Helvetica font, black color, left alignment, and zero text lines spacing.
		/// </summary>
		public PdfFormattedText()
		{
			this.paragraphBuilder = new TextParagraphBuilder().SetProperties(
				new PdfFontFace("Helvetica"),
				12, // See: https://developer.mozilla.org/en-US/docs/Web/CSS/font-size#Values
				GemBox.Drawing.Text.Language.EnglishUnitedStates,
				default(PdfColor).ToDrawingColor(1),
				TypographyFeatures.Default, null, null,
				FlowDirection.LeftToRight,
				Drawing.TextAlignment.Left,
				0, 0
			);
		}
		#endregion

		#region Properties

		#region Formatting Properties of the Whole Text

		#region TextFormattingMode

		/// <summary>
		/// Gets or sets the text formatting mode to be used.
		/// </summary>
		/// <value>Preferred text formatting mode. The default value is <see cref="PdfTextFormattingMode.Ideal" />.</value>
		/// <exception cref="ObjectDisposedException">Text object is disposed.</exception>
		/// <exception cref="DrawingException">There was an error while creating text formatter.</exception>
		public PdfTextFormattingMode TextFormattingMode
		{
			get => (PdfTextFormattingMode) this.Formatter.Mode;
			set
			{
				#region Contracts

				if (this.disposed)
					throw new ObjectDisposedException(nameof(PdfFormattedText));

				#endregion

				// The old formatter is disposed before being replaced. Only lines are cleared
				// because the paragraph does not depend on the formatting mode.
				this.formatter?.Dispose();
				this.formatter = TextFormatter.Create((TextFormattingMode) value, this, double.NaN);

				// Clear caches.
				this.lines = null;
			}
		}
		#endregion

		#region MaxTextWidth

		/// <summary>
		/// Gets or sets width for wrapping text lines.
		/// </summary>
		/// <value>The maximum width in points. The default value is 0 (no wrapping).</value>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value" /> is negative.</exception>
		public double MaxTextWidth
		{
			get => this.maxTextWidth;
			set
			{
				#region Contracts

				// Written as a negation so that NaN is also rejected.
				if (!(value >= 0))
					throw new ArgumentOutOfRangeException(nameof(value), "Argument is less than zero.");
				#endregion

				this.maxTextWidth = value;
				// A single width replaces any per-line widths, and since the getter only reads
				// maxTextWidth, MaxTextWidths returns null after this.
				this.maxTextWidths = null;

				// Clear caches.
				this.lines = null;
			}
		}

		/// <summary>
		/// Gets or sets widths for wrapping multiple text lines individually.
		/// </summary>
		/// <value>Maximum widths in points for individual lines. The first element is max. width of the first line, the second element is maximum width of the second line, etc.</value>
		/// <exception cref="ArgumentNullException">Array is <c>null</c> or empty.</exception>
		/// <remarks>
		/// If the text has more lines than elements of the specified array, the last element will be repeated.
		/// </remarks>
		public double[]? MaxTextWidths
		{
			// A copy is returned so callers cannot change the widths without clearing the line
			// cache.
			get => (double[]?) this.maxTextWidths?.Clone();
			[param: DisallowNull]
			set
			{
				#region Contracts

				if (value == null || value.Length == 0)
					throw new ArgumentNullException(nameof(value));

				#endregion

				// The caller's array is stored as is, so changing it later does not clear cached
				// lines.
				this.maxTextWidths = value;

				// Clear caches.
				this.lines = null;
			}
		}

		/// <summary>
		/// Past the end of MaxTextWidths the last width repeats: with widths {100, 80}, lines 0, 1
		/// and 2 wrap at 100, 80 and 80. A width of 0 means no wrapping.
		/// </summary>
		private double GetMaxTextWidth(int line) =>
			this.maxTextWidths == null
				? this.maxTextWidth
				: this.maxTextWidths[Math.Min(line, this.maxTextWidths.Length - 1)];
		#endregion

		#region TextAlignment

		/// <summary>
		/// Gets or sets the horizontal alignment of the text.
		/// </summary>
		/// <value>One of the enumeration values that specifies the alignment for text. The default is <see cref="PdfTextAlignment.Left" />.</value>
		public PdfTextAlignment TextAlignment
		{
			get => (PdfTextAlignment) this.paragraphBuilder.Properties.TextAlignment;
			set
			{
				this.paragraphBuilder.SetTextAlignment((Drawing.TextAlignment) value);

				// Clear caches.
				this.paragraph = null;
				this.lines = null;
			}
		}
		#endregion

		#region LineHeight

		/// <summary>
		/// Gets or sets the line height.
		/// </summary>
		/// <value>Line height in points. The default value is 0 (line height will be auto-computed).</value>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value" /> is negative.</exception>
		public double LineHeight
		{
			get => this.paragraphBuilder.Properties.LineHeight;
			set
			{
				#region Contracts

				if (!(value >= 0))
					throw new ArgumentOutOfRangeException(nameof(value), "Argument is less than zero.");
				#endregion

				this.paragraphBuilder.SetLineHeight(value);

				// Clear caches.
				this.paragraph = null;
				this.lines = null;
			}
		}
		#endregion

		#region Formatting Properties of Start and End Text Ranges

		#region Font

		/// <summary>
		/// Gets or sets the font (face and size) of the text.
		/// </summary>
		/// <value>The font of the text.</value>
		/// <exception cref="ArgumentNullException"><paramref name="value" /> is <c>null</c>.</exception>
		public PdfFont Font
		{
			get => new PdfFont(this.FontSize, this.FontFace);
			set
			{
				#region Contracts

				if (value == null)
					throw new ArgumentNullException(nameof(value));
				#endregion

				// The face is set before the size; each setter clears the caches on its own.
				this.FontFace = value.Face;
				this.FontSize = value.Size;
			}
		}

		/// <summary>
		/// Gets or sets the font face of the text.
		/// </summary>
		/// <value>The font face of the text. The default is Helvetica.</value>
		/// <exception cref="ArgumentNullException"><paramref name="value" /> is <c>null</c>.</exception>
		public PdfFontFace FontFace
		{
			get => (PdfFontFace) this.paragraphBuilder.TextProperties.Typeface;
			set
			{
				// Reference comparison skips rebuilding the caches when the same face is assigned
				// again.
				if (!ReferenceEquals(value, this.FontFace))
				{
					this.paragraphBuilder.SetTypeface(value ?? throw new ArgumentNullException(nameof(value)), true);

					// Clear caches.
					this.paragraph = null;
					this.lines = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the font size of the text.
		/// </summary>
		/// <value>The font size in points. The default is 12.</value>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value" /> is less than or equal to zero.</exception>
		public double FontSize
		{
			get => this.paragraphBuilder.TextProperties.Size;
			set
			{
				// Assigning the current size returns early, before validation, and keeps the
				// caches.
				if (value != this.FontSize)
				{
					#region Contracts

					if (!(PdfNumber.Verify(value) > 0))
						throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than or equal to zero.");
					#endregion

					this.paragraphBuilder.SetSize(value, true);

					// Clear caches.
					this.paragraph = null;
					this.lines = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the font family of the text.
		/// </summary>
		/// <value>The font family of the text.</value>
		/// <exception cref="ArgumentNullException"><paramref name="value" /> is <c>null</c>.</exception>
		public PdfFontFamily FontFamily
		{
			get => (PdfFontFamily) this.paragraphBuilder.TextProperties.Typeface.FontFamily;
			// Family, style, weight and stretch each build a new face and go through FontFace,
			// which clears the caches.
			set => this.FontFace = this.FontFace.SetFamily(value ?? throw new ArgumentNullException(nameof(value)));
		}

		/// <summary>
		/// Gets or sets the font style of the text.
		/// </summary>
		/// <value>The font style of the text.</value>
		public PdfFontStyle FontStyle
		{
			get => this.FontFace.Style;
			set => this.FontFace = this.FontFace.SetStyle(value);
		}

		/// <summary>
		/// Gets or sets the font weight of the text.
		/// </summary>
		/// <value>The font weight of the text.</value>
		public PdfFontWeight FontWeight
		{
			get => this.FontFace.Weight;
			set => this.FontFace = this.FontFace.SetWeight(value);
		}

		/// <summary>
		/// Gets or sets the font stretch of the text.
		/// </summary>
		/// <value>The font stretch of the text.</value>
		public PdfFontStretch FontStretch
		{
			get => this.FontFace.Stretch;
			set => this.FontFace = this.FontFace.SetStretch(value);
		}
		#endregion

		#region Language

		/// <summary>
		/// Gets or sets the language of the text.
		/// </summary>
		/// <value>The language of the text. The default is English (United States).</value>
		public PdfLanguage Language
		{
			get => new PdfLanguage(this.paragraphBuilder.TextProperties.Language.IetfLanguageTag);
			set
			{
				this.paragraphBuilder.SetLanguage(GemBox.Drawing.Text.Language.GetLanguage(value.ToString()), true);

				// Clear caches.
				this.paragraph = null;
				this.lines = null;
			}
		}
		#endregion

		#region Opacity, Color

		/// <summary>
		/// Gets or sets the opacity of the text.
		/// </summary>
		/// <value>The opacity in range from 0 to 1. The default is 1.</value>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value" /> is out of range.</exception>
		public double Opacity
		{
			get => this.paragraphBuilder.TextProperties.Color.Opacity;
			set
			{
				var color = this.paragraphBuilder.TextProperties.Color;

				#region Contracts

				if (!(value >= 0) || !(value <= 1))
					throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentOutOfRange(0, 1));
				#endregion

				// Only the opacity changes; the colour channels are kept.
				this.paragraphBuilder.SetColor(color.SetOpacity(value), false);

				// Clear caches.
				this.paragraph = null;
				this.lines = null;
			}
		}

		/// <summary>
		/// Gets or sets the color of the text.
		/// </summary>
		/// <value>The color of the text. The default is black.</value>
		/// <exception cref="ArgumentException">Color's space is not device color space.</exception>
		public PdfColor Color
		{
			get => PdfColor.FromDrawingColor(this.paragraphBuilder.TextProperties.Color);
			set
			{
				#region Contracts

				if (!value.Space.IsDeviceFamily)
					throw new ArgumentException("Color's space is not device color space (PdfColorSpace.DeviceGray, PdfColorSpace.DeviceRGB, or PdfColorSpace.DeviceCMYK).");
				#endregion

				// The current opacity is carried into the new colour, so setting Color does not
				// reset Opacity.
				this.paragraphBuilder.SetColor(value.ToDrawingColor(this.Opacity), true);

				// Clear caches.
				this.paragraph = null;
				this.lines = null;
			}
		}
		#endregion
		#endregion
		#endregion

		#region Other Formatting Properties of the Whole Text

		#region FlowDirection
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FlowDirection FlowDirection
		{
			get => this.paragraphBuilder.Properties.FlowDirection;
			set
			{
				this.paragraphBuilder.SetFlowDirection(value);

				// Clear caches.
				this.paragraph = null;
				this.lines = null;
			}
		}

		[Obfuscation]
		internal void SetRightToLeft() => this.FlowDirection = FlowDirection.RightToLeft;
		#endregion
		#endregion

		#region Other Formatting Properties of Start and End Text Ranges

		#region TypographyFeatures

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal TypographyFeatures TypographyFeatures
		{
			get => this.paragraphBuilder.TextProperties.TypographyFeatures;
			set
			{
				this.paragraphBuilder.SetTypographyFeatures(value, true);

				// Clear caches.
				this.paragraph = null;
				this.lines = null;
			}
		}

		[Obfuscation]
		internal void SetDiscretionaryLigatures() =>
			this.TypographyFeatures = new TypographyFeatures(new[] { new TypographyFeature(TypographyFeatureTag.dlig) });

		[Obfuscation]
		internal void SetNoKerning() =>
			this.TypographyFeatures = new TypographyFeatures(new[] { new TypographyFeature(TypographyFeatureTag.kern, 0) });
		#endregion
		#endregion

		#region Caches

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TextFormatter Formatter
		{
			get
			{
				if (this.disposed)
					throw new ObjectDisposedException(nameof(PdfFormattedText));

				// Created on first use in the default mode; Dispose clears it, and the disposed
				// check stops it being recreated.
				return this.formatter ??= TextFormatter.Create(this, false, double.NaN);
			}
		}

		/// <summary>
		/// Rebuilt from the builder after any change to the text or a paragraph property clears it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TextParagraph Paragraph => this.paragraph ??= this.paragraphBuilder.ToParagraph();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal LineCollection Lines
		{
			get
			{
				if (this.lines == null)
				{
					// Empty text yields an empty collection without creating a formatter.
					if (this.paragraphBuilder.IsEmpty)
						this.lines = new LineCollection(Empty<TextLine>.Array);
					else
					{
						TextFormatter formatter = this.Formatter;
						var items = new List<TextLine>();
						TextParagraph paragraph = this.Paragraph;

						int index = 0;
						while (index < paragraph.Text.Length)
						{
							// The wrap width is chosen by the number of lines already produced, so
							// per-line widths from MaxTextWidths apply in order.
							TextLine line = formatter.FormatLine(paragraph, index, this.GetMaxTextWidth(items.Count));
							items.Add(line);
							// Each formatted line consumes at least one character, so the index
							// always advances and the loop ends at the text length.
							index += line.Length;
						}

						this.lines = new LineCollection(items.ToArray());
					}
				}
				return this.lines;
			}
		}
		#endregion

		#region Contents
		#region Length

		/// <summary>
		/// Gets number of all characters in current text object.
		/// </summary>
		/// <value>Number of all characters.</value>
		public int Length => this.Paragraph.Text.Length;
		#endregion

		#region Width

		/// <summary>
		/// Gets width of the text range.
		/// </summary>
		/// <value>Width in points.</value>
		/// <remarks>
		/// Use this property to determine total width of the text range given its current formatting properties.
		/// </remarks>
		public double Width => this.Lines.Width;
		#endregion

		#region Height

		/// <summary>
		/// Gets height of the text range.
		/// </summary>
		/// <value>Height in points.</value>
		/// <remarks>
		/// Use this property to determine total height of the text range given its current formatting properties.
		/// </remarks>
		public double Height => this.Lines.Height;
		#endregion

		#region Baseline

		/// <summary>
		/// Gets first line's baseline offset from the topleft corner of the text.
		/// </summary>
		/// <value>Offset in points.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double Baseline => this.Lines.Baseline;
		#endregion
		#endregion
		#endregion

		#region Methods

		#region Append, AppendLine, Clear

		/// <overloads>
		/// <summary>
		/// Appends the string representation of a specified value or object to the end of the text object.
		/// </summary>
		/// </overloads>
		/// <summary>
		/// Appends the specified string to the end of the text object.
		/// </summary>
		/// <param name="value">String to append.</param>
		/// <returns>This text object.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="value" /> is <c>null</c>.</exception>
		public PdfFormattedText Append(string value)
		{
			this.paragraphBuilder.Append(value);

			// Clear caches.
			this.paragraph = null;
			this.lines = null;

			return this;
		}

		/// <overloads>
		/// <summary>
		/// Appends string representation of a specified value or object, followed by the default line terminator, 
		/// to the end of the text object.
		/// </summary>
		/// </overloads>
		/// <summary>
		/// Appends the end-of-line character(s) to the end of the text object.
		/// </summary>
		/// <returns>This text object.</returns>
		public PdfFormattedText AppendLine()
		{
			this.paragraphBuilder.AppendLine();

			// Clear caches.
			this.paragraph = null;
			this.lines = null;

			return this;
		}

		/// <summary>
		/// Appends the string representation of a specified value or object to the end of the text object, 
		/// followed by the default line terminator (<c>CR LF</c>).
		/// </summary>
		/// <param name="value">String to append.</param>
		/// <returns>This text object.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="value" /> is <c>null</c>.</exception>
		public PdfFormattedText AppendLine(string value)
		{
			this.paragraphBuilder.Append(value).AppendLine();

			// Clear caches.
			this.paragraph = null;
			this.lines = null;

			return this;
		}

		/// <summary>
		/// Removes all characters from the text object.
		/// </summary>
		/// <returns>This text object.</returns>
		public PdfFormattedText Clear()
		{
			this.paragraphBuilder.Clear();

			// Clear caches.
			this.paragraph = null;
			this.lines = null;

			return this;
		}
		#endregion

		#region FormatLine

		/// <summary>
		/// Formats first line of the specified range and returns it.
		/// </summary>
		/// <param name="firstCharIndex">Start index in the text to specify a range.</param>
		/// <param name="maxLineWidth">Maximum width of the formatted line.</param>
		/// <returns>Formatted text line.</returns>
		/// <remarks>
		/// Use this method to cycle through all text's lines and get their lengths. 
		/// It doesn't require pre-formatting the entire text and creating array of formatted lines. 
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="maxLineWidth" /> is negative. -or- <paramref name="firstCharIndex" /> is out of range of the current text range.</exception>
		public PdfFormattedTextLine FormatLine(int firstCharIndex, double maxLineWidth)
		{
			#region Contracts

			if (maxLineWidth < 0)
				throw new ArgumentOutOfRangeException(nameof(maxLineWidth), "Argument is less than zero.");

			TextParagraph paragraph = this.Paragraph;

			// An empty text rejects every index.
			if (firstCharIndex < 0 || firstCharIndex >= paragraph.Text.Length)
				throw new ArgumentOutOfRangeException(nameof(firstCharIndex), Messages.ArgumentOutOfRange(0, paragraph.Text.Length - 1));

			#endregion

			return new PdfFormattedTextLine(this.Formatter.FormatLine(paragraph, firstCharIndex, maxLineWidth));
		}
		#endregion

		#region Dispose
		/// <overloads>Releases the resources used by the <see cref="PdfFormattedText" />.</overloads>
		/// <summary>
		/// Releases the resources used by the <see cref="PdfFormattedText" />.
		/// </summary>
		public void Dispose()
		{
			if (!this.disposed)
			{
				// Set first so that any later access through Formatter throws, and a second
				// Dispose call does nothing.
				this.disposed = true;

				this.formatter?.Dispose();
				this.formatter = null;

				if (this.fontPackage != null)
				{
					this.fontPackage.Dispose();
					this.fontPackage = null;
				}
			}
		}
		#endregion

		/// <summary>
		/// Returns a <see cref="string" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="string" /> that represents this instance.</returns>
		public override string ToString()
		{
			return this.paragraphBuilder.ToString();
		}
		#endregion

		#region Classes

		#region LineCollection

		/// <summary>
		/// Immutable set of formatted lines with lazily cached measurements; a new instance is
		/// built whenever the text or its formatting changes, so the caches never go stale.
		/// </summary>
		[DebuggerDisplay("Count = {Count}")]
		internal sealed class LineCollection
		{
			#region Fields

			readonly TextLine[] items;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			double? width;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			double? height;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			double? baseline;
			#endregion

			#region Constructors

			public LineCollection(TextLine[] items) => this.items = items;
			#endregion

			#region Properties

			public int Count => this.items.Length;

			public TextLine this[int index] => this.items[index];

			/// <summary>
			/// Widest line, computed once and cached; an empty collection has width 0.
			/// </summary>
			public double Width
			{
				get
				{
					if (this.width == null)
					{
						double value = 0;

						if (this.items.Length != 0)
						{
							value = this.items[0].Width;
							for (int i = 1; i < this.items.Length; i++)
							{
								double width = this.items[i].Width;
								if (width > value)
									value = width;
							}
						}

						this.width = value;
					}
					return this.width.GetValueOrDefault();
				}
			}

			/// <summary>
			/// Sum of all line heights, computed once and cached.
			/// </summary>
			public double Height
			{
				get
				{
					if (this.height == null)
					{
						double value = 0;

						for (int i = 0; i < this.items.Length; i++)
							value += this.items[i].Height;

						this.height = value;
					}
					return this.height.GetValueOrDefault();
				}
			}

			/// <summary>
			/// Baseline of the first line, or 0 when there are no lines.
			/// </summary>
			public double Baseline => this.baseline ??= this.items.Length == 0 ? 0 : this.items[0].Baseline;
			#endregion

			#region Methods

			/// <summary>
			/// Height of the lines from topIndex down to the last line; index 0 reuses the cached
			/// total, and an index at or past Count gives 0.
			/// </summary>
			public double GetHeight(int topIndex)
			{
				if (topIndex == 0)
					return this.Height;

				double height = 0;

				for (int i = topIndex; i < this.Count; i++)
					height += this[i].Height;

				return height;
			}

			/// <summary>
			/// Adds line heights from the top and fails as soon as the running total exceeds
			/// maxHeight; maxCharLength then counts only the characters of the lines that fully
			/// fit. An empty collection always fits with zero characters.
			/// </summary>
			public bool FitsHeight(double maxHeight, out int maxCharLength)
			{
				maxCharLength = 0;
				double totalHeight = 0;

				for (int i = 0; i < this.Count; i++)
				{
					TextLine line = this[i];
					totalHeight += line.Height;
					if (totalHeight > maxHeight)
						return false;

					maxCharLength += line.Length;
				}

				return true;
			}

			public bool FitsWidth(double maxWidth, out int maxCharLength)
			{
				TextLine line = this[0];

				// Fast path: when the whole first line is narrower than the limit, all its
				// characters fit. Only the first line is examined, so the collection must not be
				// empty.
				if (line.Width < maxWidth)
				{
					maxCharLength = line.Length;
					return true;
				}

				maxCharLength = 0;
				for (int i = 0; i < line.ElementCount; i++)
				{
					TextLineElement element = line[i];
					GlyphRun glyphs = element.Glyphs;

					// The element's X origin is the pen position where it starts, so adding its
					// run advance gives where it ends; an element ending strictly before the limit
					// is taken whole.
					double advance = element.BaselineOrigin.X;
					if (advance + glyphs.Advance < maxWidth)
					{
						maxCharLength += element.Length;
						continue;
					}

					// Fit some clusters from the last element.
					int glyphIndex = 0;

					// Clusters are added one at a time so a ligature or combining sequence is
					// never split; the first cluster that reaches the limit stops the count,
					// leaving maxCharLength at the characters that fit.
					foreach (GlyphRunSize cluster in glyphs.ClusterSizes)
					{
						advance += glyphs.GetAdvance(glyphIndex, cluster.GlyphCount);
						if (advance >= maxWidth)
							return false;

						glyphIndex += cluster.GlyphCount;
						maxCharLength += cluster.CharCount;
					}

					// Current line fits and is only last element in the line.
					// So don't even consider stripping next line's first glyphs.
					return false;
				}

				return false;
			}

			/// <summary>
			/// Widens or narrows every cluster of the first element of the first line to exactly
			/// clusterAdvanceWidth and centres the glyphs in that cell. For a 10 point cell and a 6
			/// point glyph, comb is 4, so the advance grows by 4 and the glyph shifts right by 2.
			/// Returns the number of clusters, and requires at least one line with one element.
			/// </summary>
			public int ToComb(double clusterAdvanceWidth)
			{
				TextLineElement element = this[0][0];
				GlyphRun glyphs = element.Glyphs;

				int glyphIndex = 0, clusterCount = 0;

				foreach (GlyphRunSize cluster in glyphs.ClusterSizes)
				{
					// comb is negative when a cluster is wider than the cell, which shrinks its
					// advance and shifts it left by half the excess.
					double comb = clusterAdvanceWidth - glyphs.GetAdvance(glyphIndex, cluster.GlyphCount);
					glyphs.IncrementAdvance(glyphIndex, cluster.GlyphCount, comb);
					glyphs.IncrementOffset(glyphIndex, cluster.GlyphCount, comb / 2, 0);

					glyphIndex += cluster.GlyphCount;
					clusterCount++;
				}

				return clusterCount;
			}
			#endregion
		}
		#endregion

		#endregion

		#region Explicit interface implementations
		/// <summary>
		/// Created only when first requested and released in Dispose.
		/// </summary>
		WpfFontPackage? fontPackage;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		WpfFontPackage IWpfFontPackageProvider.FontPackage => this.fontPackage ??= new(false);

		#region IPdfContentObject Members

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfSize IPdfContentObject.Size => new(this.Width, this.Height);

		void IPdfContentObject.AdjustTransform(ref PdfMatrix transform)
		{
			// If it's not necessary avoid measuring.
			if (this.TextAlignment != PdfTextAlignment.Left && this.MaxTextWidth == 0)
				switch (this.TextAlignment)
				{
					case PdfTextAlignment.Right:
						transform.TranslateHorizontal(this.Width);
						break;

					case PdfTextAlignment.Center:
						transform.TranslateHorizontal(this.Width / 2);
						break;
				}
		}

		void IPdfContentObject.Draw(PdfContentGroup content, ref PdfMatrix transform)
			=> content.DrawText(this, transform);
		#endregion
		#endregion
	}
}
