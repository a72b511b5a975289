using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;

using PdfSize = GemBox.Pdf.Content.PdfSize;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents appearance of variable text field.
	/// </summary>
	public sealed class PdfVariableTextAppearance : PdfFieldAppearance
	{
		#region Fields

		/// <summary>
		/// Tag of the marked-content group that holds the generated text; it is set once in the
		/// static constructor.
		/// </summary>
		private static readonly PdfName EditTag;

		private readonly PdfVariableTextField TextField;

		private double _lineHeight;

		#endregion

		#region Constructor

		internal PdfVariableTextAppearance(PdfVariableTextField field)
			: base(field)
		{
			TextField = field;
		}

		#endregion

		#region Internal Static Constructor

		static PdfVariableTextAppearance()
		{
			EditTag = PdfName.Create(ResourceStrings.ResolveString(1898126525));
		}
		#endregion

		#region GetOwnerField (PdfVariableTextAppearance)

		private protected override PdfField GetOwnerField()
		{
			return TextField;
		}

		#endregion

		#region Public Properties (PdfVariableTextAppearance)

		/// <summary>
		/// Gets or sets a width of a border drawn for this field.
		/// </summary>
		public double BorderWidth
		{
			get { return GetBorderWidth(); }
			set { SetBorderWidth(value); }
		}

		/// <summary>
		/// Gets or sets a value indicating how the field border is drawn.
		/// </summary>
		public PdfBorderStyle BorderStyle
		{
			get { return GetBorderStyle(); }
			set { SetBorderStyle(value); }
		}
		/// <summary>
		/// Gets or sets <see cref="PdfLineDashPattern"/> used for drawing border
		/// when it is enabled and its style is <see cref="PdfBorderStyle.Dashed"/>.
		/// </summary>
		public PdfLineDashPattern BorderDashPattern
		{
			get { return GetBorderDashPattern(); }
			set { SetBorderDashPattern(value); }
		}

		/// <summary>
		/// Gets or sets a color used for drawing border when it is enabled.
		/// <para>When null, border is not drawn.</para>
		/// </summary>
		public PdfColor? BorderColor
		{
			get { return GetBorderColor(); }
			set { SetBorderColor(value); }
		}

		/// <summary>
		/// Gets or sets a background color of this field.
		/// <para>When null, background is not drawn.</para>
		/// </summary>
		public PdfColor? BackgroundColor
		{
			get { return GetBackgroundColor(); }
			set { SetBackgroundColor(value); }
		}

		/// <summary>
		/// Gets or sets a color used to draw a text.
		/// </summary>
		public PdfColor FontColor
		{
			get { return GetFontColor(); }
			set { SetFontColor(value); }
		}

		/// <summary>
		/// Gets or sets a size of a font used by this field.
		/// <para>Value <c>0</c> - auto size to fit a text into the bounds when possible.</para>
		/// </summary>
		public double FontSize
		{
			get { return GetFontSize(); }
			set { SetFontSize(value); }
		}

		/// <summary>
		/// Gets or sets a <see cref="PdfFontFace"/> used by this field.
		/// </summary>
		public PdfFontFace FontFace
		{
			get { return GetFontFace(); }
			set { SetFontFace(value); }
		}

		/// <summary>
		/// Gets or sets a <see cref="PdfTextAlignment"/> used to align a text into its bounds.
		/// </summary>
		public PdfTextAlignment TextAlignment
		{
			get { return GetTextAlignment(); }
			set { SetTextAlignment(value); }
		}

		/// <summary>
		/// Gets or sets a <see cref="PdfTextDecoration"/> used to draw an underline under a text.
		/// </summary>
		public PdfTextDecoration TextUnderline
		{
			get { return _textUnderline; }
			set { _textUnderline = value; }
		}

		/// <summary>
		/// Gets or sets a <see cref="PdfTextDecoration"/> used to draw a line (cut-through) at the middle of a text.
		/// </summary>
		public PdfTextDecoration TextStrikethrough
		{
			get { return _textStrikethrough; }
			set { _textStrikethrough = value; }
		}

		/// <summary>
		/// Gets or sets multiplication factor, which is applied to font height to determine then the line spacing for multiline text.
		/// </summary>
		public double LineHeight
		{
			get { return _lineHeight; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898126518), value, ResourceStrings.ResolveString(1898171492));

				// Cached line-height content is reset only when the value actually changes; zero
				// is allowed and negative values throw.
				if (LineHeight != value)
					ResetLineHeightContent();

				// Set the value.
				_lineHeight = value;
			}
		}

		#endregion

		#region RefreshAppearance (PdfVariableTextAppearance)

		/// <summary>
		/// Clears the old appearance first, so RenderContent rebuilds the normal appearance from
		/// scratch.
		/// </summary>
		private protected override void RefreshAppearance()
		{
			ClearAppearance();
			RenderContent(false);
		}
		#endregion

		#region RenderContent (PdfVariableTextAppearance)

		/// <summary>
		/// Draws the field value into the tagged group of the normal appearance, and may shorten
		/// the stored value to the text that was drawn.
		/// </summary>
		internal void RenderContent(bool force)
		{
			// On a forced render with regeneration pending, the pending flag is only cleared and
			// nothing is drawn.
			if (force && NeedsAppearanceRegeneration())
			{
				NeedsAppearanceRegeneration(false);
				return;
			}

			var field = TextField;
			var flags = field.GetFieldFlags();

			var value = field.ValueText;

			// Get the content group to draw into and the appearance size.
			var group = GetContentGroup(out var size);

			if (!string.IsNullOrEmpty(value))
			{
				// Set the text value, limited to 'MaxLength' number of characters.
				var text = value;
				var maxLength = field.GetMaxLength();
				// A MaxLength of zero or less means no limit; for example MaxLength 4 turns
				// "123456" into "1234".
				if (maxLength != null && maxLength.Value > 0 && (text.Length > maxLength.Value))
					text = text.Substring(0, maxLength.Value);

				var isListBox = field.FieldType == PdfFieldType.ListBox;
				var isMultiline = isListBox || EnumFlags.IsSet(flags, FieldFlag.Multiline);

				// Single-line fields replace line breaks before measuring, so the text is laid out
				// as one run.
				if (!isMultiline)
					text = CodePointClasses.NewLineRegex.Replace(text, ResourceStrings.ResolveString(1898437289));

				// Set the font face.
				var fontFace = FontFace;

				// Obtain password text before computing and measuring the text.
				string drawText = null;
				if (EnumFlags.IsSet(flags, FieldFlag.Password))
				    drawText = new string(fontFace.HasCharacter(0x2022) ? '\x2022' : '*', text.Length);

				var padding = GetTextStyle().GetPadding();
				var placeholderX = padding.GetLeft();
				double placeholderY;

				var scale = 1d;
				var width = size.Width - (padding.GetLeft() + padding.GetRight());
				double textWidth;
				double spaceSlotWidth = 0;

				var textAlignment = TextAlignment;

				using (var formattedText = new PdfFormattedText())
				{
					GetTextStyle().ApplyTo(formattedText);

					string[] textLines = null;
					if (isMultiline)
					{
						formattedText.MaxTextWidth = width;
						formattedText.TextAlignment = textAlignment;
						formattedText.LineHeight = _lineHeight;
						formattedText.AppendLines(textLines = CodePointClasses.NewLineRegex.Split(text));
					}
					else
						formattedText.Append(drawText ?? text);

					// Compute the value width.
					textWidth = formattedText.Width;

					double height;
					if (isMultiline)
					{
						if (isListBox)
						{
							var listBox = (PdfListBoxField)field;
							var topIndex = listBox.TopIndex;
							var runs = formattedText.EnsureLineRuns();

							// Find top of first line.
							placeholderY = size.Height - padding.GetTop() - runs.GetHeightFromRun(topIndex);

							// Determine selected items and highlight them.
							var selectedValues = listBox.SelectedIndices;
							if (selectedValues.Count > 0)
							{
								// The highlight reaches half of the padding on each side, so it is
								// wider than the text area.
								double x = padding.GetLeft() / 2;
								double right = size.Width - (padding.GetLeft() + padding.GetRight()) / 2;
								var selectionColor = PdfColor.FromRgb(0.600006, 0.756866, 0.854904);

								foreach (var index in selectedValues)
								{
									// Draw highlight around that item.
									var subpath = new PdfSubpath(new PdfPoint(x, placeholderY + runs.GetHeightFromRun(index + 1)),
										right, runs.GetRun(index).GetHeight(), true);

									group.Elements.AddPath(new List<PdfSubpath>(1) { subpath }, PathPaintMode.Fill).SetFillColor(selectionColor);
								}
							}
						}
						else
						{
							var offset = size.Height - (padding.GetTop() + padding.GetBottom());
							height = formattedText.Height;

							// See if font size is adjustable, and it should be in auto-size mode.
							if (FontSize == 0)
							{
								// Check if fixed line height was set - it is searched for separately after the font size.
								var hasFixedLineHeight = _lineHeight > 0;

								// The line height is cleared while the font size is searched, then
								// searched for separately with the chosen font size.
								if (hasFixedLineHeight)
								{
									formattedText.LineHeight = 0;
									height = formattedText.Height;
								}

								var count = 0;
								double step = formattedText.FontSize;
								// The step halves on each pass, and for a step of at most 10
								// points the lower limit is step/100.
								var minStep = System.Math.Min(step / 100, 0.1);
								double offsetDifference;

								// The loop keeps shrinking while the text overflows, even after 10
								// passes; otherwise it stops after 10 refinements or once the step
								// is small.
								while (((offsetDifference = offset - height) < 0 && offset > 0) || step > minStep && count < 10)
								{
									formattedText.Clear();

									// The font size grows or shrinks by half the previous step,
									// depending on whether the text has room left or overflows.
									formattedText.FontSize += System.Math.Sign(offsetDifference) * (step = step / 2);

									formattedText.AppendLines(textLines);
									height = formattedText.Height;
									++count;
								}

								if (hasFixedLineHeight)
								{
									formattedText.LineHeight = _lineHeight;

									// Initial check.
									height = formattedText.Height;
									count = 0;

									step = _lineHeight;
									minStep = System.Math.Min(step / 100, 0.1);

									while (((offsetDifference = offset - height) < 0 && offset > 0) || step > minStep && count < 10)
									{
										formattedText.LineHeight += System.Math.Sign(offsetDifference) * (step = step / 2);
										height = formattedText.Height;
										++count;
									}
								}

								// Update actual width after searching for font size or line height.
								textWidth = formattedText.Width;
							}
							else if (EnumFlags.IsSet(flags, FieldFlag.DoNotScroll) && !formattedText.EnsureLineRuns().TryFitWidth(offset, out var characterIndex))
							{
								// An index of zero means not even the first line fits, so the
								// whole first line is kept.
								if (characterIndex == 0)
									characterIndex = formattedText.EnsureLineRuns().GetRun(0).GetEndIndex();

								// Make sure that new lines are not unnecessarily normalized into spaces.
								text = formattedText.ToString().Substring(0, characterIndex - 1).Replace('\u2028', '\r');

								formattedText.Clear();
								var fittingLines = CodePointClasses.NewLineRegex.Split(text);
								if (fittingLines[0].Length > 0)
									formattedText.Append(fittingLines[0]);

								for (int t = 1; t < fittingLines.Length; t++)
								{
									formattedText.AppendLine();

									if (fittingLines[t].Length > 0)
										formattedText.Append(fittingLines[t]);
								}

								textWidth = formattedText.Width;
								height = formattedText.Height;
							}

							// Set the vertical value.
							var lineRuns = formattedText.EnsureLineRuns();
							// The text is placed from the top of the box: its height without the
							// last line plus the baseline gives the first baseline offset.
							placeholderY = size.Height - padding.GetTop() - scale * (height - lineRuns.GetRun(lineRuns.GetRunCount() - 1).GetHeight() + formattedText.Baseline);
						}
					}
					else
					{
						var offset = size.Height - (padding.GetBottom() + padding.GetTop());
						height = formattedText.Height;

						// See if font size is adjustable, and if it should be in auto-size mode.
						if (FontSize == 0)
						{
							// See if text should be scaled down to fit the field width and height, with the smaller scale selected.
							scale = System.Math.Min(
								textWidth != 0 ? width / textWidth : 1,
								height != 0 ? offset / height : 1);
						}
						else if (EnumFlags.IsSet(flags, FieldFlag.DoNotScroll) && !formattedText.EnsureLineRuns().TryFitInkWidth(width, out var characterIndex))
						{
							// With DoNotScroll, the text is cut to the characters whose ink fits
							// the width.
							text = (drawText != null ? text : formattedText.ToString()).Substring(0, characterIndex);

							formattedText.Clear();
							if (text.Length > 0)
								formattedText.Append(drawText?.Substring(0, text.Length) ?? text);

							textWidth = formattedText.Width;
							height = formattedText.Height;
						}

						// See if this is comb field.
						if (maxLength != null && maxLength.GetValueOrDefault() > 0 && EnumFlags.IsSet(flags, FieldFlag.Comb))
						{
							// Comb fields use fixed character spacing.
							spaceSlotWidth = width / maxLength.GetValueOrDefault();
							var charSpacingScaled = spaceSlotWidth / scale;
							var textIndex = formattedText.EnsureLineRuns().GetFittingRunCount(charSpacingScaled);

							// Fewer characters than cells take up only their own cells' width;
							// otherwise the whole width is used, in unscaled units.
							if (textIndex < maxLength.GetValueOrDefault())
								textWidth = textIndex * charSpacingScaled;
							else
								textWidth = width / scale;
						}

						// Set the vertical value.
						placeholderY = padding.GetBottom();
						// The space left over is split evenly above and below, so the text is
						// centered vertically.
						var centererHeight = offset + padding.GetTop() - scale * height;
						if (centererHeight != 0)
							placeholderY += centererHeight / 2;
					}

					// Move by horizontal offset depending on the alignment.
					if (textAlignment != PdfTextAlignment.Left)
					{
						// Multiline text already wraps to the full width, so its remainder is
						// always zero or below and it is not moved.
						var remainder = width - scale * (isMultiline ? width : textWidth);
						if (remainder > 0)
						{
							switch (textAlignment)
							{
								case PdfTextAlignment.Right:
									placeholderX += remainder;
									break;
								case PdfTextAlignment.Center:
									if (spaceSlotWidth == 0)
									{
										placeholderX += remainder / 2;
									}
									else
									{
										// Comb text is centered by whole comb cells.
										var colomn = (int)(remainder / spaceSlotWidth + 0.5d);
										// Integer division centers comb text by whole cells; for
										// example, 3 spare cells move the text right by 1 cell.
										placeholderX += colomn / 2 * spaceSlotWidth;
									}
									break;
							}
						}
					}

					group.DrawText(formattedText, new PdfMatrix(scale, 0, 0, scale, placeholderX, placeholderY));

					// Set 'RadiosInUnison' value from the current field text.
					if (EnumFlags.IsSet(flags, FieldFlag.RadiosInUnison))
					{
						// The rich-text form of the formatted text goes into the default value,
						// and the rich-text output goes into the value entry.
						field.SetDefaultValue(FormattedTextXml.ToXml(formattedText, out var richText));
						field.SetValue(richText);
					}
				}

				// Writes back a value shortened by MaxLength, line-break replacement or
				// DoNotScroll fitting.
				if (text != value)
					field.ValueText = text;
			}
			else if (EnumFlags.IsSet(flags, FieldFlag.RadiosInUnison))
			{
				using (var formattedText = new PdfFormattedText())
				{
					GetTextStyle().ApplyTo(formattedText);

					// Set 'RadiosInUnison' value from the empty field text.
					field.SetDefaultValue(FormattedTextXml.ToXml(formattedText, out var richText));
					field.SetValue(richText);
				}
			}

			// Closes the edit opened in GetContentGroup; every path through this method reaches
			// here.
			group.OwnerContent.EndEdit(false, false);
		}
		#endregion

		#region GetContentGroup (PdfVariableTextAppearance)

		/// <summary>
		/// Returns the tagged group to draw into, creating the appearance with its background,
		/// border and comb dividers if it is missing, and emptying the old group on reuse.
		/// </summary>
		private PdfContentGroup GetContentGroup(out PdfSize size)
		{
			// Get field data.
			var bounds = TextField.Bounds;

			// Get the required rotation.
			var rotation = PdfMatrix.NormalizeAngle(Orientation);

			size = PdfSize.ScaleRotated(bounds.ToSize(), rotation, 1);

			var matrix = PdfMatrix.CreateInverseRotatedPage(rotation, bounds);

			// Get the 'Normal' content.
			var content = Get(PdfAppearanceTrigger.Normal, PdfAppearanceState.Off);

			PdfContent contents;
			PdfContentMark markGroup;

			// A new appearance gets its static decoration drawn once, outside the tagged group, so
			// later redraws keep it.
			if (content == null)
            {
				ClearAppearance();

				// Create content.
				content = new PdfForm(SourcePage, size)
				{
					Transform = matrix
				};
				Set(PdfAppearanceTrigger.Normal, PdfAppearanceState.Off, content);

				contents = content.Content;
				contents.BeginEdit();

				markGroup = null;

				// Draw sample content.
				PdfAppearance.DrawSurface(contents, size, BackgroundColor, GetCaptionOrder(), false);
				PdfAppearance.DrawBorder(contents, size, BorderColor, BorderWidth, BorderStyle, BorderDashPattern, GetBorderJoinStyle(), BackgroundColor ?? PdfColors.White, false);

				var charLimit = TextField.GetMaxLength();
				if (charLimit != null && EnumFlags.IsSet(TextField.GetFieldFlags(), FieldFlag.Comb))
					DrawComb(contents, size, BorderColor, BorderWidth, BorderStyle, BorderDashPattern, GetBorderJoinStyle(), GetTextStyle().GetPadding(), charLimit.GetValueOrDefault());
            }
            else
			{
				// Update appearance.
				content.SetBoundingBox(0, 0, size.Width, size.Height);
				content.Transform = matrix;

				// Draw the content.
				contents = content.Content ?? content.CreateContent(TextField.Page, true);
				contents.BeginEdit();

				markGroup = null;

				// Find 'PdfContentMark' element starting the group that should be used.
				foreach (var item in contents.Elements.All(false))
				{
					if (item.ElementType == PdfContentElementType.Mark)
					{
						var mark = (PdfContentMark)item;

						if (mark.MarkType == Content.Marked.PdfContentMarkType.Start)
						{
							if (EditTag.Equals(mark.Tag.ResolveName()))
								markGroup = mark;
						}
					}
				}
            }

			PdfContentGroup result;
			{
				// If possible, use the existing group.
				if (markGroup != null)
				{
					// Since there is a group, get its end.
					var endGroup = markGroup.GetEndMark();

					// Delete any existing contents if group was found, or if only the start was found.
					var element = markGroup.Next;
					// Everything between the start mark and its end is removed; without an end
					// mark, everything after the start is removed and a new end mark is added.
					while (element != endGroup && element != null)
					{
						var current = element;
						element = current.Next;
						current.Content.Remove(current);
					}

					if (endGroup == null)
						markGroup.Content.InsertMark(markGroup, Content.Marked.PdfContentMarkType.End);
				}
				else
				{
					// Add new group.
					markGroup = contents.Elements.AddMark(Content.Marked.PdfContentMarkType.Start);
					markGroup.Tag = new Content.Marked.PdfContentMarkTag(EditTag);

					contents.Elements.AddMark(Content.Marked.PdfContentMarkType.End);
				}

				result = markGroup.Content.GetGroup(markGroup);

				// Clip the appearance to the field bounds.
				PdfAppearance.DrawClip(result, size, GetRectangleWithoutBorder(true));

				return result;
			}
		}
		#endregion

		#region DrawComb (PdfVariableTextAppearance)

		private static void DrawComb(PdfContentGroup group, PdfSize size,
			PdfColor? borderColor, double borderWidth, PdfBorderStyle borderStyle, PdfLineDashPattern borderDash,
			double miterLimit, EdgeThickness padding, int charLimit)
        {
			// No dividers are drawn for one cell or fewer, when there is no visible border, or
			// when the style is neither solid nor dashed.
			if (charLimit > 1 && borderWidth > 0 && borderColor != null)
			{
				if (borderStyle == PdfBorderStyle.Solid ||
					borderStyle == PdfBorderStyle.Dashed)
				{
					// Create and set the comb dividers.
					var combSpacing = (size.Width - (padding.GetLeft() + padding.GetRight())) / charLimit;
					var combX = padding.GetLeft() + combSpacing;
					var halfBorderWidth = borderWidth / 2;
					var height = size.Height - borderWidth;

					var paths = new List<PdfSubpath>(charLimit - 1);
					// Capacity is charLimit-1, so the loop draws one divider between each pair of
					// cells. For example, a limit of 4 gives 3 lines.
					for (var t = 0; t < paths.Capacity; t++)
					{
						paths.Add(new PdfSubpath(new PdfPoint(combX, height),
							new PdfPoint(combX, halfBorderWidth)));

						combX += combSpacing;
					}

					var comb = group.Elements.AddPath(paths, PathPaintMode.Stroke);

					comb.SetFillColor(borderColor.GetValueOrDefault());
					comb.SetLineWidth(borderWidth);
					if (borderStyle == PdfBorderStyle.Dashed)
						comb.SetDashPattern(borderDash);
					comb.SetMiterLimit(miterLimit);
				}
            }
        }
		#endregion
	}
}
