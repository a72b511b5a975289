using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents a variable text appearance of a <see cref="PdfVariableTextField"/>.
	/// </summary>
	public sealed class PdfVariableTextAppearance : PdfFieldAppearance
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfVariableTextField field;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double lineHeight;

		#region Constructor

		internal PdfVariableTextAppearance(PdfVariableTextField field) : base(field) => this.field = field;

		#endregion

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfName EditMarkedContent = PdfName.GetInstance(StringResources.Get(976859211));

		#region Properties

		/// <summary>
		/// PDF 1.1: Gets or sets the width of the border, in default user space units.
		/// </summary>
		public double BorderWidth
		{
			get => GetBorderWidth();
			set => SetBorderWidth(value);
		}

		/// <summary>
		/// PDF 1.1: Gets or sets the border style of the field.
		/// </summary>
		public PdfBorderStyle BorderStyle
		{
			get => GetBorderStyle();
			set => SetStyle(value);
		}

		/// <summary>
		/// PDF 1.1: Gets or sets the border dash pattern, in default user space units.
		/// Dash pattern is used when <see cref="BorderStyle"/> property is <see cref="PdfBorderStyle.Dashed"/>.
		/// </summary>
		public PdfLineDashPattern BorderDashPattern
		{
			get => GetBorderDashPattern();
			set => SetStyle(value);
		}

		/// <summary>
		/// PDF 1.1: Gets or sets the border color of the field.
		/// </summary>
		public PdfColor? BorderColor
		{
			get => GetBorderColor();
			set => SetBorderColor(value);
		}

		/// <summary>
		/// PDF 1.2: Gets or sets the background color of the field.
		/// </summary>
		public PdfColor? BackgroundColor
		{
			get => GetBackgroundColor();
			set => SetBackgroundColor(value);
		}

		/// <summary>
		/// PDF 1.1: Gets or sets the text color.
		/// </summary>
		public PdfColor FontColor
		{
			get => GetFontColor();
			set => SetStyle(value);
		}

		/// <summary>
		/// PDF 1.1: Gets or sets the text size, in default user space units.
		/// A zero value represents auto size.
		/// </summary>
		public double FontSize
		{
			get => GetFontSize();
			set => SetFontSize(value);
		}

		/// <summary>
		/// Gets or sets the font face of the text.
		/// </summary>
		public PdfFontFace FontFace
		{
			get => GetFontFace();
			set => SetStyle(value);
		}

		/// <summary>
		/// Gets or sets the text alignment.
		/// </summary>
		public PdfTextAlignment TextAlignment
		{
			get => GetTextAlignment();
			set => SetStyle(value);
		}

		/// <summary>
		/// Gets or sets the text decoration for underlining text.
		/// </summary>
		public PdfTextDecoration TextUnderline { get; set; }

		/// <summary>
		/// Gets or sets the text decoration for striking through text.
		/// </summary>
		public PdfTextDecoration TextStrikethrough { get; set; }

		/// <summary>
		/// Gets or sets the distance in default user space units
		/// between the baselines of adjacent lines of text within single <see cref="PdfFormattedText"/>.
		/// </summary>
		/// <remarks>
		/// The default line height is <c>0</c>.
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">
		/// The specified value is less than <c>0</c>.
		/// </exception>
		public double LineHeight
		{
			get => lineHeight;
			set
			{
				if (value < 0.0)
				{
					throw new ArgumentOutOfRangeException(StringResources.Get(976859228), value, StringResources.Get(977151871));
				}

				// Only an actual change invalidates the laid-out text, so assigning the current
				// value again leaves the cached appearance untouched.
				if (LineHeight != value)
				{
					InvalidateText();
				}

				lineHeight = value;
			}
		}

		#endregion

		private protected override PdfField GetField() => field;

		/// <summary>
		/// The edit region is refreshed before the appearance is redrawn, so the redraw works on
		/// up-to-date edit state.
		/// </summary>
		private protected override void UpdateText()
		{
			UpdateEdit();
			UpdateAppearance(false);
		}

		internal void UpdateAppearance(bool radiosInUnison)
		{
			// A selected radio in a unison group only switches its content off and skips text
			// layout entirely.
			if (radiosInUnison && IsRadioSelected())
			{
				SetContent(false);
				return;
			}

			var fieldFlags = field.GetFieldFlags();
			var originalText = field.ValueText;
			var content = BeginUpdate(out var bounds);

			if (!string.IsNullOrEmpty(originalText))
			{
				var text = originalText;
				var fieldType = field.FieldType;
				var maxTextLength = field.GetMaxTextLength();
				// A null or non-positive maximum length means no limit; otherwise the value is
				// cut, so 12 characters with a maximum of 8 keep the first 8.
				if (maxTextLength != null && maxTextLength > 0 && text.Length > maxTextLength)
				{
					text = text.Substring(0, maxTextLength.Value);
				}

				var isListBox = fieldType == PdfFieldType.ListBox;
				var isMultiline = isListBox || fieldFlags.Has(PdfFieldFlags.Multiline);
				// Single-line fields replace line breaks, so the text is laid out as one line.
				if (!isMultiline)
				{
					text = TextPatterns.LineBreakRegex.Replace(text, StringResources.Get(977113321));
				}

				var fontFace = FontFace;

				var maskedText = default(string);
				if (fieldFlags.Has(PdfFieldFlags.Password))
				{
					// The mask keeps the text length and falls back to '*' when the font has no
					// bullet glyph, so a 5-character password draws as 5 symbols.
					maskedText = new string(fontFace.HasChar('•') ? '•' : '*', text.Length);
				}

				var border = GetOrCreateExtendedContext().GetPadding();
				var xScale = 1.0;

				var left = border.Left;
				var availableWidth = bounds.Width - (border.Left + border.Right);
				var combWidth = 0.0;

				var alignment = TextAlignment;

				var formattedText = new PdfFormattedText();
				try
				{
					GetOrCreateExtendedContext().SetText(formattedText);

					var lines = default(string[]);

					if (isMultiline)
					{
						formattedText.MaxTextWidth = availableWidth;
						formattedText.TextAlignment = alignment;
						formattedText.LineHeight = lineHeight;
						formattedText.SetLines(lines = TextPatterns.LineBreakRegex.Split(text));
					}
					else
					{
						// Only single-line text draws the mask; multiline text is laid out from
						// the plain lines.
						formattedText.Append(maskedText ?? text);
					}

					// Calculate initial width in case we need it later.
					var width = formattedText.Width;
					var height = default(double);
					var top = default(double);

					if (isMultiline)
					{
						if (isListBox)
						{
							var listBox = (PdfListBoxField)field;

							var topIndex = listBox.TopIndex;
							var topIndexFormat = formattedText.GetLineFormat();

							// The list is shifted up by the height of the rows above TopIndex, so
							// the first visible row sits under the top padding.
							top = bounds.Height - border.Top - topIndexFormat.GetTop(topIndex);

							var selectedIndices = listBox.SelectedIndices;
							if (selectedIndices.Count > 0)
							{
								// The highlight starts at half the left padding and spans the
								// width minus half of both paddings.
								var bx = border.Left / 2;
								var cx = bounds.Width - (border.Left + border.Right) / 2;

								var highlightColor = PdfColor.FromRgb(0.600006, 0.756866, 0.854904);

								foreach (var selectedIndex in selectedIndices)
								{
									content.Elements.AddPath(new List<PdfSubpath>(1)
									{
										new PdfSubpath(new PdfPoint(bx, top + topIndexFormat.GetTop(selectedIndex + 1)), cx, topIndexFormat.GetLine(selectedIndex).GetHeight(), true)
									}, PdfPaintMode.Fill)
									.SetFillColor(highlightColor);
								}
							}
						}
						else
						{
							var availableHeight = bounds.Height - (border.Top + border.Bottom);

							height = formattedText.Height;

							if (FontSize == 0.0)
							{
								var hasLineHeight = lineHeight > 0.0;
								if (hasLineHeight)
								{
									// First try auto-sizing without the line height.
									formattedText.LineHeight = 0.0;
									height = formattedText.Height;
								}

								// Auto-size the font size by halving the adjustment step.
								var iteration = 0;
								var fontSize = formattedText.FontSize;
								var almostZeroDifference = Math.Min(fontSize / 100, 0.1);
								double difference;
								while (((difference = availableHeight - height) < 0.0 && availableHeight > 0.0)
									|| fontSize > almostZeroDifference && iteration < 10)
								{
									formattedText.Clear();

									// The step is halved before it is applied, so a start size of
									// 12 tries 6, then 3, and so on.
									formattedText.FontSize += Math.Sign(difference) * (fontSize /= 2.0);
									formattedText.SetLines(lines);

									height = formattedText.Height;
									iteration++;
								}

								if (hasLineHeight)
								{
									// Restore the line height and calculate height.
									formattedText.LineHeight = lineHeight;
									height = formattedText.Height;

									// Then auto-size the line height the same way.
									iteration = 0;
									// The second search starts its step from the requested line
									// height and uses the same stop rule.
									fontSize = lineHeight;
									almostZeroDifference = Math.Min(fontSize / 100, 0.1);
									while (((difference = availableHeight - height) < 0.0 && availableHeight > 0.0)
										|| fontSize > almostZeroDifference && iteration < 10)
									{
										formattedText.LineHeight += Math.Sign(difference) * (fontSize /= 2.0);

										height = formattedText.Height;
										iteration++;
									}
								}

								width = formattedText.Width;
							}
							else if (fieldFlags.Has(PdfFieldFlags.DoNotScroll))
							{
								// Make 'value' not scrollable vertically.
								if (!formattedText.GetLineFormat().GetLine(availableHeight, out var index))
								{
									// An index of 0 means not even the first line fits, so the
									// whole first line is kept.
									if (index == 0)
									{
										index = formattedText.GetLineFormat().GetLine(0).GetEnd();
									}

									// The cut ends one character before the first line that does
									// not fit. Line separators become '\r' so the split below sees
									// them as breaks.
									text = formattedText.ToString().Substring(0, index - 1).Replace('\u2028', '\r');

									formattedText.Clear();

									var textLines = TextPatterns.LineBreakRegex.Split(text);
									if (textLines[0].Length > 0)
									{
										formattedText.Append(textLines[0]);
									}
									for (var i = 1; i < textLines.Length; i++)
									{
										formattedText.AppendLine();

										if (textLines[i].Length > 0)
										{
											formattedText.Append(textLines[i]);
										}
									}

									width = formattedText.Width;
									height = formattedText.Height;
								}
							}

							// The baseline of the first line is placed below the top padding; the
							// last line's height is taken off the total so the block's own height
							// counts only once.
							top = bounds.Height - border.Top - xScale * (height - formattedText.GetLineFormat().GetLine(formattedText.GetLineFormat().GetLinesCount() - 1).GetHeight() + formattedText.Baseline);
						}
					}
					else
					{
						var availableHeight = bounds.Height - (border.Bottom + border.Top);

						height = formattedText.Height;

						if (FontSize == 0.0)
						{
							// Try auto-sizing float with AutoSize.
							xScale = Math.Min(width != 0.0 ? availableWidth / width : 1.0,
								height != 0.0 ? availableHeight / height : 1.0);
						}
						else if (fieldFlags.Has(PdfFieldFlags.DoNotScroll))
						{
							// Make 'value' not scrollable horizontally.
							if (!formattedText.GetLineFormat().GetCharIndex(availableWidth, out int index))
							{
								// Characters past the available width are dropped, and that
								// shorter text is also written back into the value below.
								text = (maskedText != null ? text : formattedText.ToString()).Substring(0, index);

								formattedText.Clear();

								if (text.Length > 0)
								{
									formattedText.Append(maskedText?.Substring(0, text.Length) ?? text);
								}

								width = formattedText.Width;
								height = formattedText.Height;
							}
						}

						if (maxTextLength != null && maxTextLength > 0 && fieldFlags.Has(PdfFieldFlags.Comb))
						{
							// Each cell gets an equal share of the width. A 100-unit width with a
							// maximum length of 4 gives 25-unit cells.
							combWidth = availableWidth / maxTextLength.Value;
							// The cell width is divided by the scale because the drawing matrix
							// multiplies it again.
							var charWidth = combWidth / xScale;

							int charsInsideCombWidth = formattedText.GetLineFormat().GetCharCount(charWidth);

							if (charsInsideCombWidth < maxTextLength)
							{
								width = charsInsideCombWidth * charWidth;
							}
							else
							{
								width = availableWidth / xScale;
							}
						}

						top = border.Bottom;

						// The spare height is split evenly, so the single line is centred
						// vertically within the padded box.
						var diff = availableHeight + border.Top - xScale * height;

						if (diff != 0.0)
						{
							top += diff / 2.0;
						}
					}

					if (alignment != PdfTextAlignment.Left)
					{
						// Multiline text already wraps and aligns within the available width, so
						// its spare width here is zero unless the text is scaled.
						var diff = availableWidth - xScale * (isMultiline ? availableWidth : width);
						if (diff > 0.0)
						{
							switch (alignment)
							{
								case PdfTextAlignment.Right:
									left += diff;
									break;

								case PdfTextAlignment.Center:
									if (combWidth == 0.0)
									{
										left += diff / 2.0;
									}
									else
									{
										// Comb text is centred by whole cells: the spare width is
										// rounded to a cell count, halved and turned back into
										// units.
										left += (int)(diff / combWidth + 0.5) / 2 * combWidth;
									}
									break;
							}
						}
					}

					content.DrawText(formattedText, new PdfMatrix(xScale, 0.0, 0.0, xScale, left, top));

					// Fields with the RadiosInUnison flag also store their rich text and default
					// style, so fields that share a value stay in step.
					if (fieldFlags.Has(PdfFieldFlags.RadiosInUnison))
					{
						field.SetRichText(RichTextFormatter.Format(formattedText, out var defaultStyle));
						field.SetDefaultStyle(defaultStyle);
					}
				}
				finally
				{
					formattedText.Dispose();
				}

				// A truncated or shortened value is written back so the stored value matches what
				// is drawn.
				if (text != originalText)
				{
					field.ValueText = text;
				}
			}
			else if (fieldFlags.Has(PdfFieldFlags.RadiosInUnison))
			{
				var formattedText = new PdfFormattedText();
				try
				{
					GetOrCreateExtendedContext().SetText(formattedText);

					field.SetRichText(RichTextFormatter.Format(formattedText, out var defaultStyle));
					field.SetDefaultStyle(defaultStyle);
				}
				finally
				{
					formattedText.Dispose();
				}
			}

			// The edit opened in BeginUpdate is always closed here, whichever branch ran.
			content.OwnerContent.EndEdit(false);
		}

		/// <summary>
		/// This method gets or creates the normal appearance form, with its bounding box and
		/// transform matching the rotated field rectangle. It returns an empty group inside the
		/// marked edit region where the text goes.
		/// </summary>
		private PdfContentGroup BeginUpdate(out PdfSize bounds)
		{
			var appearanceRectangle = field.Bounds;
			var appearanceOrientation = PdfMatrix.GetQuadrant(Orientation);

			bounds = PdfSize.GetBounds(appearanceRectangle.GetSize(), appearanceOrientation, 1.0);
			var transform = PdfMatrix.Transformation(appearanceOrientation, appearanceRectangle);

			var appearanceForm = Get(PdfAppearanceTrigger.Normal, PdfAppearanceState.Normal);

			PdfContent content;
			var editMarkedContent = default(PdfContentMark);

			if (appearanceForm == null)
			{
				UpdateEdit();

				const PdfAppearanceTrigger appearanceTrigger = PdfAppearanceTrigger.Normal;
				var appearanceState = PdfAppearanceState.Normal;
				appearanceForm = new PdfForm(Document, bounds) { Transform = transform };
				Set(appearanceTrigger, appearanceState, appearanceForm);

				content = appearanceForm.Content;
				content.BeginEdit();

				// A new form gets its background, border and comb separators drawn once, outside
				// the marked region, so later text updates leave them alone.
				PdfAppearance.UpdateButtonAppearance(content, bounds, BackgroundColor, GetBorderEffect(), false);
				PdfAppearance.UpdateAppearance(content, bounds, BorderColor, BorderWidth, BorderStyle, BorderDashPattern, GetBorderShade(),
					BackgroundColor ?? PdfColors.White, false);

				var maxTextLength = field.GetMaxTextLength();
				if (maxTextLength != null && field.GetFieldFlags().Has(PdfFieldFlags.Comb))
				{
					UpdateCombAppearance(content, bounds, BorderColor, BorderWidth, BorderStyle, BorderDashPattern, GetBorderShade(),
						GetOrCreateExtendedContext().GetPadding(), maxTextLength.Value);
				}
			}
			else
			{
				appearanceForm.SetBoundingBox(0.0, 0.0, bounds.Width, bounds.Height);
				appearanceForm.Transform = transform;

				content = appearanceForm.Content ?? appearanceForm.GetExistingContent(field.Page, true);
				content.BeginEdit();

				// In an existing form, the last start mark carrying the edit tag is the one that
				// gets reused.
				foreach (var element in content.Elements.All(false))
				{
					if (element.ElementType == PdfContentElementType.Mark)
					{
						var mark = (PdfContentMark)element;
						if (mark.MarkType == PdfContentMarkType.Start)
						{
							if (EditMarkedContent.Equals(mark.Tag.GetMarkedContentTag()))
							{
								editMarkedContent = mark;
							}
						}
					}
				}
			}

			PdfContentGroup editContent;
			{
				// Try reusing the existing marked content and remove what lies inside it.
				if (editMarkedContent != null)
				{
					var endMarkedContent = editMarkedContent.GetEndMarkedContent();

					var next = editMarkedContent.Next;
					// Everything between the start and end marks is removed. The loop also stops
					// at the end of the list, for when no end mark exists.
					while (!ReferenceEquals(next, endMarkedContent) && next != null)
					{
						var current = next;
						next = current.Next;
						current.Parent.Remove(current);
					}

					// A start mark with no end is closed here so the region stays balanced.
					if (endMarkedContent == null)
					{
						editMarkedContent.Parent.AddMark(editMarkedContent, PdfContentMarkType.End);
					}
				}
				else // The marked content wasn't found.
				{
					editMarkedContent = content.Elements.AddMark(PdfContentMarkType.Start);

					editMarkedContent.InternalTag = new PdfContentMarkTag(EditMarkedContent);

					content.Elements.AddMark(PdfContentMarkType.End);
				}

				editContent = editMarkedContent.Parent.InsertAfter(editMarkedContent);
				
				PdfAppearance.UpdateAppearance(editContent, bounds, GetFontSize(true));

				return editContent;
			}
		}

		// Draws the delimiters of a comb field.
		private static void UpdateCombAppearance(PdfContentGroup content, PdfSize bounds, PdfColor? borderColor, 
			double borderWidth, PdfBorderStyle borderStyle, PdfLineDashPattern dashPattern, double borderShade, 
			PdfPadding padding, int maxTextLength)
		{
			// A single cell has no inner separators.
			if (maxTextLength <= 1)
			{
				// This makes no sense, so simply return.
				return;
			}

			if (borderWidth <= 0.0 || borderColor == null)
			{
				// If border is not visible, then there is nothing to draw, so simply return.
				return;
			}

			if (borderStyle == PdfBorderStyle.Solid || borderStyle == PdfBorderStyle.Dashed)
			{
				// N cells need N-1 separators. Each line is placed one cell width to the right of
				// the previous one.
				var combWidth = (bounds.Width - (padding.Left + padding.Right)) / maxTextLength;

				var left = padding.Left + combWidth;
				var y1 = borderWidth / 2;
				var y2 = bounds.Height - borderWidth;

				var linePath = new List<PdfSubpath>(maxTextLength - 1);
				for (var i = 0; i < linePath.Capacity; i++)
				{
					linePath.Add(new PdfSubpath(new PdfPoint(left, y2), new PdfPoint(left, y1)));

					left += combWidth;
				}

				var linePathElement = content.Elements.AddPath(linePath, PdfPaintMode.Stroke);
				linePathElement.SetStrokeColor(borderColor.Value);
				linePathElement.SetLineWidth(borderWidth);
				if (borderStyle == PdfBorderStyle.Dashed)
				{
					linePathElement.SetDashPattern(dashPattern);
				}
				linePathElement.SetMiterLimit(borderShade);
			}
		}
	}
}
