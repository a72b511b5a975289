/*
 * Edits a default-appearance string of an annotation or form field as text-drawing content. The
 * constructor copies the effective DA string into a stream and parses it into format data and a
 * text matrix; getters read that parsed state. Each public setter changes the state through the
 * base class setters and, only when something changed, calls Write, which serializes the state
 * back and stores the bytes as the appearance's DA. Font changes go through the private SetFont,
 * which also simulates bold through stroking and oblique through text-matrix skew and chooses a
 * font resource key. The form's default resources serve as the resource dictionary, falling back
 * to a shared empty read-only set.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.Binary;
using GemBox.Drawing;
using GemBox.Drawing.Text;
using GemBox.IO;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.IO;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Content.Text.Formatting;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfTextAppearance : PdfContentFormatDataProvider, IPdfContentProvider, IPdfContentResourcesProvider
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfAppearance appearance;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfContentResources defaultResources = CreateDefaultResources();
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfMatrix textMatrix;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfStream? contents;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfFontFace? fontFace;

		internal PdfTextAppearance(PdfDocument document, PdfAppearance appearance) : base(document, null)
		{
			this.appearance = appearance;
			// Field appearances fall back to the form-level DA; other appearances have none to
			// inherit.
			var daString = this.appearance.DA ?? (this.appearance is PdfFieldAppearance ? this.document.Form.DAEntry : null);

			// Without a DA string the format data stays as initialized by the base.
			if (daString is not null)
			{
				var stream = PdfStream.Create();

				using (Stream streamStream = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
				{
					var data = daString.Value;
					streamStream.Write(data.Array!, data.Offset, data.Count);
				}

				this.contents = stream;

				using (var context = new PdfTextAppearanceFromContentContext((PdfDocument)this.document))
				{
					// Don't throw for invalid operations in appearance content.
					PdfContentProviderHelper.ReadContent(
						this, context,
						new PdfContentReaderSettings(null),
						setInvalidAction: null, readInvalidAction: PdfInvalidContentOperationAction.ReportInvalid
					);

					this.formatData = context.FormatData;
					this.textMatrix = context.TextMatrix;
				}

				this.document.formatCache.ClearIfNeeded();
			}
		}

		public PdfColor Color
		{
			get
			{
				// Fill color wins when both fill and stroke are set; with neither, the default
				// color is returned.
				var renderingMode = this.formatData.Text.RenderingMode;

				if (renderingMode.IsSet(PdfRenderingModes.Fill))
					return this.formatData.Fill.Color;
				else if (renderingMode.IsSet(PdfRenderingModes.Stroke))
					return this.formatData.Stroke.Color;

				return default;
			}
		}

		public bool SetColor(PdfColor value)
		{
			var mode = this.formatData.Text.RenderingMode;
			var set = false;

			if (mode.IsSet(PdfRenderingModes.Fill))
			{
				// When the mode both fills and strokes, both colors change, followed by a single
				// Write.
				if (this.SetFillColor(value, forceWrite: true))
					set = true;
			}

			if (mode.IsSet(PdfRenderingModes.Stroke))
			{
				if (this.SetStrokeColor(value, forceWrite: true))
					set = true;
			}

			if (set)
				this.Write();

			return set;
		}

		public PdfColor TextStrokeColor
		{
			get => this.formatData.Stroke.Color;
		}

		public bool SetTextStrokeColor(PdfColor value)
		{
			if (this.SetStrokeColor(value, forceWrite: true))
			{
				this.Write();
				return true;
			}

			return false;
		}

		public double FontSize
		{
			get
			{
				// NaN means the DA gave no size, so the appearance default is reported.
				if (double.IsNaN(this.formatData.Text.Size))
					return this.appearance.DefaultFontSize;

				return this.formatData.Text.Size;
			}
		}

		public bool SetFontSize(double value)
		{
			// Negative sizes throw.
			if (PdfNumber.Verify(value) < 0)
				throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");

			// An existing font resource is kept and only its size changes; with no font yet, the
			// default face is installed.
			if (this.formatData.Text.Font is not null ? this.SetTextFont(this.formatData.Text.Font, value, forceWrite: true) : this.SetFont(this.appearance.DefaultFontFace, value))
			{
				this.Write();
				return true;
			}

			return false;
		}

		public PdfFontFace FontFace
		{
			get
			{
				// Built lazily: bold comes from the format data, italic from the text matrix skew.
				if (this.fontFace is null)
				{
					if (this.formatData.Text.Font is { } font)
					{
						var styleSimulations = StyleSimulations.None;

						if (this.formatData.IsBoldSimulated)
							styleSimulations |= StyleSimulations.BoldSimulation;

						if (this.textMatrix.IsObliqueSimulated)
							styleSimulations |= StyleSimulations.ItalicSimulation;

						this.fontFace = font.ToFace(styleSimulations, baseFace: true);
					}
					else
					{
						this.fontFace = this.appearance.DefaultFontFace;
					}
				}

				return this.fontFace;
			}
		}

		public bool SetFontFace(PdfFontFace value)
		{
			if (value is null)
				throw new ArgumentNullException(nameof(value));

			var size = this.formatData.Text.Size;

			// Keeps the current size, or the default size when DA had none.
			if (this.SetFont(value, double.IsNaN(size) ? this.appearance.DefaultFontSize : size))
			{
				this.Write();
				return true;
			}

			return false;
		}

		public PdfFont Font
		{
			// A new font object is built from the two getters on every read.
			get => new PdfFont(this.FontSize, this.FontFace);
		}

		public bool SetFont(PdfFont value)
		{
			if (value is null)
				throw new ArgumentNullException(nameof(value));

			if (this.SetFont(value.Face, value.Size))
			{
				this.Write();
				return true;
			}

			return false;
		}

		public PdfTextAlignment Alignment
		{
			get
			{
				// Fields inherit the form-level Q; any value other than 0, 1 or 2, or none, means
				// Left.
				switch (this.appearance.Q ?? (this.appearance is PdfFieldAppearance ? this.document.Form.QEntry : default))
				{
					case 0:
						return PdfTextAlignment.Left;
					case 1:
						return PdfTextAlignment.Center;
					case 2:
						return PdfTextAlignment.Right;
					default:
						return PdfTextAlignment.Left;
				}
			}
		}

		public bool SetAlignment(PdfTextAlignment value)
		{
			// Compared against the effective alignment, so a value equal to an inherited one
			// writes nothing; Q is separate from DA, so no Write is needed.
			if (value != this.Alignment)
			{
				int aligment;

				switch (value)
				{
					case PdfTextAlignment.Left:
						aligment = 0;
						break;
					case PdfTextAlignment.Center:
						aligment = 1;
						break;
					case PdfTextAlignment.Right:
						aligment = 2;
						break;
					default:
						// Only reachable for values other than the three supported ones, since
						// Alignment never returns anything else.
						throw new ArgumentException("Left, Center and Right alignments are supported for annotation's appearance text.", nameof(value));
				}

				this.appearance.Q = aligment;
				return true;
			}

			return false;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double Opacity
		{
			get
			{
				var renderingMode = this.formatData.Text.RenderingMode;

				if (renderingMode.IsSet(PdfRenderingModes.Fill))
				{
					var opacity = this.formatData.Fill.Alpha;
					// With AlphaSource set, stored alpha is inverted, e.g. 0.3 is reported as
					// opacity 0.7.
					return this.formatData.DeviceIndependent.AlphaSource ? 1 - opacity : opacity;
				}
				else if (renderingMode.IsSet(PdfRenderingModes.Stroke))
				{
					var opacity = this.formatData.Stroke.Alpha;
					return this.formatData.DeviceIndependent.AlphaSource ? 1 - opacity : opacity;
				}

				// NaN signals a rendering mode with neither fill nor stroke.
				return double.NaN;
			}
		}

		internal bool SetOpacity(double value)
		{
			if (value is < 0 or > 1)
				throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentOutOfRange(min: 0, max: 1));

			var renderingMode = this.formatData.Text.RenderingMode;
			var set = false;

			if (renderingMode.IsSet(PdfRenderingModes.Fill))
			{
				// Inverted the same way as in Opacity so the getter returns the value set here.
				if (this.SetFillAlpha(this.formatData.DeviceIndependent.AlphaSource ? 1 - value : value, forceWrite: true))
					set = true;
			}

			if (renderingMode.IsSet(PdfRenderingModes.Stroke))
			{
				if (this.SetStrokeAlpha(this.formatData.DeviceIndependent.AlphaSource ? 1 - value : value, forceWrite: true))
					set = true;
			}

			if (set)
				this.Write();

			return set;
		}

		internal Thickness Padding
		{
			get
			{
				// Horizontal padding is four times the border width for beveled and inset styles
				// and twice otherwise; e.g. width 1 beveled gives 4,1,4,1, solid gives 2,1,2,1;
				// zero or negative width gives no padding.
				var borderWidth = this.appearance.BorderWidthCore;

				if (borderWidth > 0)
				{
					var style = this.appearance.BorderStyleCore;

					if (style is (PdfBorderStyle.Beveled or PdfBorderStyle.Inset))
						return new Thickness(borderWidth * 4, borderWidth, borderWidth * 4, borderWidth);

					return new Thickness(borderWidth * 2, borderWidth, borderWidth * 2, borderWidth);
				}
				else
				{
					return new Thickness(0);
				}
			}
		}

		private bool SetFont(PdfFontFace value, double size)
		{
			var set = false;
			// The canonical face carries the bold and oblique simulation flags compared below.
			var canonicalFace = value.GetCanonical();

			var boldSimulated = canonicalFace.IsBoldSimulated;

			if (boldSimulated != this.formatData.IsBoldSimulated)
			{
				if (boldSimulated)
				{
					// Bold is simulated by also stroking the glyphs in the fill color and alpha,
					// with a stroke width of 2% of the size, e.g. 0.2 for size 10.
					if (this.SetTextRenderingMode(this.formatData.Text.RenderingMode.Set(PdfRenderingModes.Fill | PdfRenderingModes.Stroke, true), forceWrite: true))
						set = true;

					if (this.SetStrokeColor(this.formatData.Fill.Color, forceWrite: true))
						set = true;

					if (this.SetStrokeAlpha(this.formatData.Fill.Alpha, forceWrite: true))
						set = true;

					if (this.SetStrokeWidth(0.02 * size, forceWrite: true))
						set = true;
				}
				else
				{
					// Turning bold off clears only the stroke bit; stroke color and width stay as
					// they were.
					if (this.SetTextRenderingMode(this.formatData.Text.RenderingMode.Set(PdfRenderingModes.Stroke, false), forceWrite: true))
						set = true;
				}
			}

			var obliqueSimulated = canonicalFace.IsObliqueSimulated;

			if (obliqueSimulated != this.textMatrix.IsObliqueSimulated)
			{
				// Keeps scale and offset, zeroes Y skew, and sets X skew to the oblique constant
				// or to zero.
				var newTextMatrix = new PdfMatrix(
					scaleX: this.textMatrix.M11, skewY: 0, skewX: obliqueSimulated ? PdfTextContentBuilder.obliqueSimulationComponentConstant : 0, scaleY: this.textMatrix.M22,
					offsetX: this.textMatrix.OffsetX, offsetY: this.textMatrix.OffsetY
				);

				if (newTextMatrix != this.textMatrix)
				{
					this.textMatrix = newTextMatrix;
					set = true;
				}
			}

			PdfBasicFont fontResource = null!;
			var existingFontResource = false;
			PdfBasicFontResourceDictionary resources = null!;
			// Null when the face has neither a device font name nor a Win32 family name, in which
			// case no resource key is assigned.
			var proposedFontKeyName = GetProposedFontResourceKeyName(canonicalFace);
			PdfName fontKeyName = null!;

			if (proposedFontKeyName is not null)
			{
				fontKeyName = PdfName.Create(proposedFontKeyName);
				resources = this.Resources.Fonts;

				// A font already registered under the proposed key in the form resources is
				// reused.
				if (resources.Dictionary?.ContainsKey(fontKeyName) ?? false)
					fontResource = resources.Get(fontKeyName, 0, out var _)!;
			}

			if (fontResource is null)
				fontResource = this.document.FontFaces.GetNotSubsetFont(value);
			else
				existingFontResource = true;

			if (this.SetTextFont(fontResource, size, forceWrite: true))
			{
				if (proposedFontKeyName is not null)
					fontResource.ResourceKey = existingFontResource ? new PdfResourceKey(fontKeyName, resources) : new PdfResourceKey(fontKeyName);

				set = true;
			}

			// Caches the face as passed, not its canonical form, so FontFace returns what the
			// caller set.
			if (set)
				this.fontFace = value;

			return set;
		}

		private static string? GetProposedFontResourceKeyName(CanonicalTypeface canonicalTypeface)
		{
			var deviceFontName = canonicalTypeface.DeviceFontName;

			if (deviceFontName is null)
			{
				if (canonicalTypeface is CanonicalGlyphTypeface glyphTypeface)
				{
					if (glyphTypeface.Win32FontFamily?.FamilyName is {} name)
					{
						// Spaces are removed and a style suffix is appended, e.g. "Courier New"
						// with bold gives "CourierNew,Bold".
						deviceFontName = name.Replace(" ", "");

						// Only an exact single style adds a suffix; None adds nothing.
						switch (glyphTypeface.Win32Styles)
						{
							case StyleSimulations.BoldSimulation:
								deviceFontName += ",Bold";
								break;
							case StyleSimulations.ItalicSimulation:
								deviceFontName += ",Italic";
								break;
							case StyleSimulations.BoldItalicSimulation:
								deviceFontName += ",BoldItalic";
								break;
						}
					}
				}
			}

			return deviceFontName;
		}

		private void Write()
		{
			// DA content needs a font, so a missing one is replaced by the default face before
			// writing.
			if (this.formatData.Text.Font is null)
			{
				var size = this.formatData.Text.Size;
				this.SetFont(this.appearance.DefaultFontFace, double.IsNaN(size) ? this.appearance.DefaultFontSize : size);
			}

			if (this.contents is null)
				this.contents = PdfStream.Create();

			var form = this.document.Form;
			var resources = form.DefaultResources;

			if (resources is null)
			{
				// Created so that the font resources chosen by SetFont have a dictionary to live
				// in.
				form.DefaultResources = resources = PdfContentResources.Create();
			}
			else
			{
				// Resources that are or contain indirect objects are replaced by a direct copy
				// when cloning succeeds.
				if (resources.IsValueOfIndirectOrHasIndirectChild() && resources.CloneChildrenToDirect(out var direct))
					form.DefaultResources = resources = direct;
			}

			var provider = this;

			using (Stream writeStream = this.contents!.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
			using (var context = new PdfToBasicContentContext(new PdfContentWriter(provider, writeStream, new PdfContentWriterSettings() { CharBeforeOperation = ' ', MinCompressionSize = Int32.MaxValue }), resources))
			{
				var toContentContext = new PdfTextAppearanceToContentContext(
					context, setDefaults: true, resources.GraphicsStates, (PdfDocument)this.document
				);

				// Passed by reference, so the writer may update the format data and matrix it
				// serializes.
				toContentContext.Write(ref this.formatData, ref this.textMatrix);
			}

			PdfString? da = null;

			if (this.contents is not null)
			{
				// Reads back the decoded bytes just written and wraps them as a literal string.
				using (var contentsStream = this.contents.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
					da = PdfString.Create(PdfStringForm.Literal, new ByteArraySegment(contentsStream.AsMemory(true).ToArray()));
			}

			// Always stored on the appearance itself, even when a field previously inherited the
			// form-level DA.
			this.appearance.DA = da;

			// Clear format cache here.
			this.document.formatCache.ClearIfNeeded();
		}

		public override string ToString()
		{
			// Returns the effective DA, or an empty string when there is none.
			var daString = this.appearance.DA ?? (this.appearance is PdfFieldAppearance ? this.document.Form.DAEntry : null);
			return daString?.ToString() ?? string.Empty;
		}

		internal void InitializeFormattedText(PdfFormattedText formattedText)
		{
			formattedText.Color = this.Color;

			var size = this.FontSize;

			// A zero size falls back to the appearance default and then to 12.
			if (size == 0)
				size = this.appearance.DefaultFontSize;

			if (size == 0)
				size = 12;

			formattedText.FontSize = size;
			formattedText.FontFace = this.FontFace;
			formattedText.Opacity = this.Opacity;
		}

		private static PdfContentResources CreateDefaultResources()
		{
			var resources = PdfContentResources.Create();
			resources.SetReadOnly();

			return resources;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfContentResources Resources
		{
			get => this.document.Form.DefaultResources ?? defaultResources;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfContentResources IPdfContentResourcesProvider.Resources
		{
			get => this.document.Form.DefaultResources ?? defaultResources;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfBasicContainer? IPdfContentProvider.Contents
		{
			get => this.contents;
			// Assignments are ignored; the content reader and writer always use this object's
			// stream.
			set { }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IPdfContentProvider.IsSelfContained => true;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IPdfContentProvider.CanBreak => false;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IPdfContentProvider.HasInheritedResources => true;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfDocument IPdfContentProvider.Document => this.document;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfContentEditMode IPdfContentProvider.EditMode => PdfContentEditMode.Explicit;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfPage? IPdfContentProvider.AsPage => default;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfFormContent? IPdfContentProvider.AsFormContent => default;

		/// <summary>
		/// Ignored, since resources always come from the form's default resources.
		/// </summary>
		void IPdfContentProvider.SetResources(PdfContentResources value)
		{

		}
	}
}
