/*
 * Builds and manages the drawn appearances of a check box or radio button widget. The border,
 * color and font properties pass through to base field-appearance helpers, and Style reads and
 * writes the normal-appearance form value. GenerateAppearance collects the current on state,
 * widget bounds, rotation, colors and border settings. From them it builds four forms: normal and
 * down, each on and off. Radio buttons in the matching style are drawn as circles, and everything
 * else as a box holding a cross or a text symbol. The forms are stored under the on state name and
 * the shared off state, which CurrentState and SetState later look up or rename.
 */
using System;
using System.Collections.Generic;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Forms
{
	public sealed class PdfToggleButtonAppearance : PdfFieldAppearance
	{
		/// <summary>
		/// Fallback on-state name, used by GenerateAppearance only when the normal appearance has
		/// no non-off state yet.
		/// </summary>
		private readonly static PdfAppearanceState OnState = new PdfAppearanceState(PdfName.GetOrCreate(ResourceStrings.ResolveString(1898126433)));
		/// <summary>
		/// Off-state name that CurrentState skips when searching the normal entries, registered
		/// with the on state under both triggers.
		/// </summary>
		private readonly static PdfAppearanceState OffState = new PdfAppearanceState(PdfName.GetOrCreate(ResourceStrings.ResolveString(1898146448)));

		internal PdfToggleButtonAppearance(PdfToggleButtonField field) : base(field)
		{
		}

		/// <summary>
		/// Font face that CreateSymbol substitutes when the field's own face has a different device
		/// name.
		/// </summary>
		internal override PdfFontFace DefaultFontFace()
		{
			return PdfFonts.GetFaceByName(ResourceStrings.ResolveString(1898151318));
		}

		/// <summary>
		/// Gets or sets the border width.
		/// </summary>
		public double BorderWidth
		{
			get => this.GetBorderWidthOrDefault();
			set => this.SetBorderWidth(value);
		}

		/// <summary>
		/// Gets or sets border style.
		/// </summary>
		public PdfBorderStyle BorderStyle
		{
			get => this.GetBorderStyle();
			set => this.SetBorderStyle(value);
		}

		/// <summary>
		/// Gets or sets border dash pattern.
		/// </summary>
		public PdfLineDashPattern BorderDashPattern
		{
			get => this.GetBorderDashPattern();
			set => this.SetBorderDashPattern(value);
		}

		/// <summary>
		/// Gets or sets the border color.
		/// </summary>
		public PdfColor? BorderColor
		{
			get => this.GetBorderColor();
			set => this.SetBorderColor(value);
		}

		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		public PdfColor? BackgroundColor
		{
			get => this.GetBackgroundColor();
			set => this.SetBackgroundColor(value);
		}

		/// <summary>
		/// Gets or sets the font color.
		/// </summary>
		public PdfColor FontColor
		{
			get => this.GetFontColor();
			set => this.SetFontColor(value);
		}

		/// <summary>
		/// Gets or sets the font size.
		/// </summary>
		public double FontSize
		{
			get => this.GetFontSize();
			set => this.SetFontSize(value);
		}

		internal PdfFontFace ResolveFontFace()
		{
			return this.GetFontFace();
		}

		/// <summary>
		/// Gets or sets style.
		/// </summary>
		public string Style
		{
			get
			{
				// With no normal form value, the style falls back to a per-field-type default: one
				// string for check boxes, another for radio buttons, and null for any other field
				// type.
				var state = this.GetFormValue(PdfAppearanceTrigger.Normal);
				if (state == null)
				{
					var fieldType = this.GetOwnerField().FieldType;
					if (fieldType == PdfFieldType.CheckBox)
						return ResourceStrings.ResolveString(1898126483);
					if (fieldType == PdfFieldType.RadioButton)
						return ResourceStrings.ResolveString(1898126490);
					return null;
				}

				// A stored value is decoded from its raw bytes through the same text encoding
				// table the setter uses for its literal form.
				return PdfEncodingExtensions.DecodeBytes(EncodingTables2.GetTextEncoding(), state.GetRawBytes());
			}
			set
			{
				// Null is rejected. Text the encoding can represent is stored as a literal string
				// of its encoded bytes, and any other text goes through PdfString.Create.
				Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898425893));

				var encoding = EncodingTables2.GetTextEncoding();
				var stateName = encoding.CanEncode(value.AsSpan()) ?
					PdfString.CreateFromBytes(PdfStringForm.Literal, PdfEncodingExtensions.GetBytes(encoding, value.AsSpan())) :
					PdfString.Create(value);
				this.SetFormValue(PdfAppearanceTrigger.Normal, stateName);
			}
		}

		internal PdfAppearanceState CurrentState()
		{
			// Returns the first normal-appearance key that is not the off state. A widget whose
			// normal entries hold only the off state, or none at all, reports
			// PdfAppearanceState.Off.
			foreach (var state in this.Get(PdfAppearanceTrigger.Normal))
				if (OffState != state.Key)
					return state.Key;

			return PdfAppearanceState.Off;
		}

		internal void SetState(PdfAppearanceState value)
		{
			// Renames the existing on state to the given value through Swap. If no on state exists
			// yet, nothing changes, so this only takes effect once an appearance with an on state
			// is present.
			var currentStateOn = this.CurrentState();
			if (!currentStateOn.IsOffState())
				this.Swap(currentStateOn, value);
		}

		private protected override void GenerateAppearance()
		{
			// An existing on-state name is kept, so regenerating preserves it; OnState is used
			// only when none exists.
			var stateOn = this.CurrentState();
			if (stateOn.IsOffState())
				stateOn = OnState;

			// Bounds are ensured here because the widget bounds are read right after.
			this.EnsureBoundsSet();

			var doc = this.doc;
			var ffBounds = this.GetWidget().Bounds;
			var widgetPageOrientation = PdfMatrix.NormalizeAngle(this.Orientation);
			// Form size is derived from the widget bounds and the normalized rotation angle with
			// scale 1; the rotation itself is undone later by the inverse page matrix.
			var size = PdfSize.ScaleRotated(ffBounds.ToSize(), widgetPageOrientation, 1);
			var (back, border) = (this.BackgroundColor, this.BorderColor);
			var (borderWidth, borderGap) = (this.BorderWidth, this.GetBorderGap());
			var borderDashPhase = this.GetBorderDashPhase();
			var borderStyle = this.BorderStyle;
			var dashPattern = this.BorderDashPattern;
			var color = this.FontColor;

			var style = this.Style;
			// Center is half of each side, and diameter is the smaller half. For a 20 by 12 form,
			// center is (10, 6) and diameter is 6, so shapes fit the shorter side.
			var center = new PdfPoint(size.Width / 2, size.Height / 2);
			var diameter = Math.Min(center.X, center.Y);

			PdfForm normalFormOn, downFormOn, normalFormOff, downFormOff;
			// Circular drawing is used only when the style equals the radio default and the owner
			// really is a radio button. Any other combination goes through the box form with a
			// symbol or cross.
			if (style == ResourceStrings.ResolveString(1898126490) && this.GetOwnerField().FieldType == PdfFieldType.RadioButton)
			{
				downFormOn = CreateRadioButtonForm(doc, size, center, diameter, back, borderGap, border, borderWidth, borderStyle, dashPattern, borderDashPhase, color, true, true);
				downFormOff = CreateRadioButtonForm(doc, size, center, diameter, back, borderGap, border, borderWidth, borderStyle, dashPattern, borderDashPhase, color, false, true);
				normalFormOn = CreateRadioButtonForm(doc, size, center, diameter, back, borderGap, border, borderWidth, borderStyle, dashPattern, borderDashPhase, color, true, false);
				normalFormOff = CreateRadioButtonForm(doc, size, center, diameter, back, borderGap, border, borderWidth, borderStyle, dashPattern, borderDashPhase, color, false, false);
			}
			else
			{
				var fontSize = this.FontSize;
				var padding = this.GetContentPadding(false);
				// A null symbol means a cross is drawn instead. The symbol is disposed after all
				// four forms are built, even when one of the builds throws.
				var symbol = this.CreateSymbol(style);
				try
				{
					// Only the down-on form of a beveled check box gets the beveled inner drawing
					// and the offset cross or symbol; the other three forms pass false.
					downFormOn = CreateCheckButtonForm(doc, size, center, diameter, back, borderGap, border, borderWidth, borderStyle, dashPattern, borderDashPhase, color, fontSize, padding, symbol, true, true, borderStyle == PdfBorderStyle.Beveled && this.GetOwnerField().FieldType == PdfFieldType.CheckBox);
					downFormOff = CreateCheckButtonForm(doc, size, center, diameter, back, borderGap, border, borderWidth, borderStyle, dashPattern, borderDashPhase, color, fontSize, padding, symbol, false, true, false);
					normalFormOn = CreateCheckButtonForm(doc, size, center, diameter, back, borderGap, border, borderWidth, borderStyle, dashPattern, borderDashPhase, color, fontSize, padding, symbol, true, false, false);
					normalFormOff = CreateCheckButtonForm(doc, size, center, diameter, back, borderGap, border, borderWidth, borderStyle, dashPattern, borderDashPhase, color, fontSize, padding, symbol, false, false, false);
				}
				finally
				{
					if (symbol != null)
						((IDisposable)symbol).Dispose();
				}
			}

			// Any non-zero rotation gives all four forms the same inverse page rotation matrix,
			// built from the widget bounds.
			if (widgetPageOrientation != 0)
			{
				var matrix = PdfMatrix.CreateInverseRotatedPage(widgetPageOrientation, ffBounds);
				downFormOn.Transform = matrix;
				downFormOff.Transform = matrix;
				normalFormOn.Transform = matrix;
				normalFormOff.Transform = matrix;
			}

			// Each trigger gets exactly two entries: the on state and the shared off state, each
			// paired with its form.
			this.Set(PdfAppearanceTrigger.Down, new KeyValuePair<PdfAppearanceState, PdfForm>[]
			{
				new KeyValuePair<PdfAppearanceState, PdfForm>(stateOn, downFormOn),
				new KeyValuePair<PdfAppearanceState, PdfForm>(OffState, downFormOff)
			});

			this.Set(PdfAppearanceTrigger.Normal, new KeyValuePair<PdfAppearanceState, PdfForm>[]
			{
				new KeyValuePair<PdfAppearanceState, PdfForm>(stateOn, normalFormOn),
				new KeyValuePair<PdfAppearanceState, PdfForm>(OffState, normalFormOff)
			});
		}

		private PdfFormattedText CreateSymbol(string style)
		{
			// No text symbol is made for the radio circle style on a radio button, for one other
			// specific style string, or for a null or empty style. In those cases
			// CreateCheckButtonForm draws a cross when on.
			if (style == ResourceStrings.ResolveString(1898126490) && this.GetOwnerField().FieldType == PdfFieldType.RadioButton || style == ResourceStrings.ResolveString(1898126468) || string.IsNullOrEmpty(style))
				return null;

			var symbol = new PdfFormattedText();
			// Formatting is copied from the field paragraph. The font face is then replaced with
			// the default face unless the current face's device name already matches it.
			this.GetParagraph().CopyFormatTo(symbol);
			if (this.GetFontFace()?.DeviceFontName != ResourceStrings.ResolveString(1898151318))
				symbol.FontFace = this.DefaultFontFace();

			symbol.Append(style);
			return symbol;
		}

		private static PdfForm CreateCheckButtonForm(PdfDocument doc, PdfSize size, PdfPoint center, double diameter, PdfColor? back, double borderGap, PdfColor? border, double borderWidth, PdfBorderStyle borderStyle, PdfLineDashPattern dashPattern, double borderDashPhase, PdfColor color, double fontSize, EdgeThickness padding, PdfFormattedText symbol, bool on, bool down, bool beveledBoxWithNoSymbol)
		{
			var form = new PdfForm(doc, size);
			var formContent = form.Content;
			formContent.BeginEdit();

			// The background is drawn inverted for down forms, except with beveled or underlined
			// borders. The frame is drawn next and receives white as its background when no
			// background color is set.
			PdfAppearance.DrawBoxBorder(formContent, size, back, borderGap, down && borderStyle != PdfBorderStyle.Beveled && borderStyle != PdfBorderStyle.Underlined);
			PdfAppearance.DrawBoxFrame(formContent, size, border, borderWidth, borderStyle, dashPattern, borderDashPhase, back ?? PdfColors.White, down);

			if (on)
			{
				if (symbol == null)
				{
					if (beveledBoxWithNoSymbol)
					{
						PdfAppearance.DrawBeveledBox(formContent, size, padding);
						// For the beveled box the cross center moves right and down by the border
						// width, the same offset the symbol branch passes to DrawTextBoxContent.
						center = new PdfPoint(center.X + borderWidth, center.Y - borderWidth);
					}

					// The cross half-extent shrinks by the border width, doubled for beveled and
					// inset styles, plus one unit, and is clamped at zero. With diameter 10 and a
					// beveled width of 2, r = 10 - 4 - 1 = 5.
					var r = Math.Max(diameter - borderWidth * ((borderStyle == PdfBorderStyle.Beveled || borderStyle == PdfBorderStyle.Inset) ? 2 : 1) - 1, 0);
					var cross = formContent.Elements.AddPath(new List<PdfSubpath>(2)
						{
							new PdfSubpath(new PdfPoint(center.X - r, center.Y - r), new PdfPoint(center.X + r, center.Y + r)),
							new PdfSubpath(new PdfPoint(center.X + r, center.Y - r), new PdfPoint(center.X - r, center.Y + r))
						},
						PathPaintMode.Stroke);

					cross.SetFillColor(color);
					cross.SetLineWidth(1);
				}
				else
				{
					// A zero (auto) font size allows the symbol to be scaled when it is too big or
					// small; a fixed size disables that scaling.
					PdfAppearance.DrawTextBoxContent(formContent, size, symbol, null, PdfTextPlacement.CenterVertical, double.NaN, padding, false, default(EdgeThickness), fontSize == 0 ? PdfScaleCondition.WhenTooBigOrSmall : PdfScaleCondition.None, true, PdfViewportSettings.Unset, PdfViewportSettings.Unset, beveledBoxWithNoSymbol ? new PdfPoint(borderWidth, -borderWidth) : default(PdfPoint), default(EdgeThickness), PdfScaleCondition.Always, false, default(PdfPoint), default(PdfPoint), default(PdfPoint));
				}
			}

			formContent.EndEdit(false, false);
			return form;
		}

		private static PdfForm CreateRadioButtonForm(PdfDocument doc, PdfSize size, PdfPoint center, double diameter, PdfColor? back, double borderGap, PdfColor? border, double borderWidth, PdfBorderStyle borderStyle, PdfLineDashPattern dashPattern, double borderDashPhase, PdfColor color, bool on, bool down)
		{
			var form = new PdfForm(doc, size);
			var formContent = form.Content;
			formContent.BeginEdit();

			CreateRadioButtonFormBack(formContent, center, diameter, back, borderGap, down && borderStyle != PdfBorderStyle.Beveled);
			DrawRadioButtonFrame(formContent, center, diameter, border, borderWidth, borderStyle, dashPattern, borderDashPhase, back ?? PdfColors.White, down);

			if (on)
			{
				// The dot radius is half of diameter minus the border width (doubled for beveled
				// and inset), clamped at zero. Diameter 6 with a solid width of 1 gives (6 - 1) /
				// 2 = 2.5.
				var radius = Math.Max((diameter - borderWidth * ((borderStyle == PdfBorderStyle.Beveled || borderStyle == PdfBorderStyle.Inset) ? 2 : 1)) / 2, 0);
				var circle = formContent.Elements.AddPath(null);
				circle.AddEllipse(center, new PdfSize(radius, radius));
				circle.SetVisible(true);
				circle.SetStrokeColor(color);
			}

			formContent.EndEdit(false, false);
			return form;
		}

		/// <summary>
		/// Adds the background circle only when a background color exists. In inverted mode the
		/// color is rebuilt by complementing its RGB components, using white when it has no RGB
		/// form, and converting them with 0.25 black through CMYK-to-RGB.
		/// </summary>
		private static void CreateRadioButtonFormBack(PdfContentGroup formContent, PdfPoint center, double diameter, PdfColor? color, double borderGap, bool inverted)
		{
			if (color != null)
			{
				var back = formContent.Elements.AddPath(null);
				back.AddEllipse(center, new PdfSize(diameter, diameter));
				back.SetVisible(true);
				if (inverted)
				{
					if (!color.Value.TryGetRgb(out var r, out var g, out var b))
						r = g = b = 1;

					DeviceCmykColorSpace.CmykToRgb(1 - r, 1 - g, 1 - b, 0.25, out r, out g, out b);
					back.SetStrokeColor(PdfColor.FromRgb(r, g, b));
				}
				else
				{
					back.SetStrokeColor(color.Value);
				}
				back.SetStrokeOpacity(borderGap);
			}
		}

		private static void DrawRadioButtonFrame(PdfContentGroup content, PdfPoint center, double diameter, PdfColor? border, double borderWidth, PdfBorderStyle borderStyle, PdfLineDashPattern dashPattern, double borderDashPhase, PdfColor back, bool down)
		{
			// Nothing is drawn for a zero or negative border width. Inset and beveled styles add
			// two arcs between the same diagonal points, differing only in the first ArcTo flag. A
			// border color then adds a ring of the border width.
			if (borderWidth > 0)
			{
				if (borderStyle == PdfBorderStyle.Inset || borderStyle == PdfBorderStyle.Beveled)
				{
					var r = Math.Max(diameter - borderWidth * 1.5, 0);
					// d places the arc endpoints on the 45-degree diagonal. With r = 7, d is about
					// 4.95, so the points sit at center minus and plus 4.95 on both axes.
					var d = r / Math.Sqrt(2);
					var tl = new PdfPoint(center.X - d, center.Y - d);
					var br = new PdfPoint(center.X + d, center.Y + d);
					var circleSize = new PdfSize(r, r);
					var cornerfirst = content.Elements.AddPath(null).BeginSubpath(tl).ArcTo(circleSize, br, true, false, 0);
					cornerfirst.SetStrokeEnabled(true);
					cornerfirst.SetLineWidth(borderWidth);
					cornerfirst.SetMiterLimit(borderDashPhase);
					var cornerlast = content.Elements.AddPath(null).BeginSubpath(tl).ArcTo(circleSize, br, false, false, 0);
					cornerlast.SetStrokeEnabled(true);
					cornerlast.SetLineWidth(borderWidth);
					cornerlast.SetMiterLimit(borderDashPhase);

					// Inset uses fixed grays, switching to black and white when down. Beveled
					// swaps white and a darkened copy of the back color between the two arcs,
					// depending on down.
					if (borderStyle == PdfBorderStyle.Inset)
					{
						if (down)
						{
							cornerfirst.SetFillColor(PdfColors.Black);
							cornerlast.SetFillColor(PdfColors.White);
						}
						else
						{
							cornerfirst.SetFillColor(PdfColor.FromGray(0.5));
							cornerlast.SetFillColor(PdfColor.FromGray(0.75));
						}
					}
					else
					{
						if (!back.TryGetRgb(out var r1, out var g1, out var b1))
							r1 = g1 = b1 = 1;

						DeviceCmykColorSpace.CmykToRgb(1 - r1, 1 - g1, 1 - b1, 0.25, out r1, out g1, out b1);
						back = PdfColor.FromRgb(r1, g1, b1);

						if (down)
						{
							cornerlast.SetFillColor(PdfColors.White);
							cornerfirst.SetFillColor(back);
						}
						else
						{
							cornerfirst.SetFillColor(PdfColors.White);
							cornerlast.SetFillColor(back);
						}
					}
				}

				if (border != null)
				{
					// The ring's path sits half a border width inside the diameter, so a stroke of
					// full border width reaches out to the diameter.
					var circIn = Math.Max(diameter - borderWidth / 2, 0);
					var ring = content.Elements.AddPath(null);
					ring.AddEllipse(center, new PdfSize(circIn, circIn));
					ring.SetStrokeEnabled(true);
					ring.SetFillColor(border.Value);
					ring.SetLineWidth(borderWidth);
					// The dash pattern is applied only for the dashed style.
					if (borderStyle == PdfBorderStyle.Dashed)
						ring.SetDashPattern(dashPattern);

					ring.SetMiterLimit(borderDashPhase);
				}
			}
		}
	}
}
