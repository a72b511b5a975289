using System;
using System.Diagnostics;

namespace GemBox.Pdf {

	/// <summary>
	/// Represents save options for saving a PDF document as an XML Paper Specification (XPS) document.
	/// </summary>
	public sealed class XpsSaveOptions : SaveOptions {
		#region [Fields]

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double dpi = double.NaN;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RenderingMode renderingMode = RenderingDefaults.FromRaw(RenderBackend.Internal);

		#endregion

		#region [Constructors]

		/// <summary>
		/// Initializes a new instance of the <see cref="XpsSaveOptions"/> class.
		/// </summary>
		/// <filterpriority>1</filterpriority>
		public XpsSaveOptions() {
		}

		#endregion

		#region [Properties]

		/// <summary>
		/// Gets or sets the DPI (dots per inch) used when saving a page to an XPS document.
		/// </summary>
		/// <value>
		/// The DPI (dots per inch) used when saving a page to an XPS document. The default value is 300 dpi.
		/// </value>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="value"/> is less or equal to zero.
		/// </exception>
		public double Dpi
		{
			get => this.dpi;
			set {
				// The check rejects zero and negatives, but NaN passes because comparisons with
				// NaN are false.
				if (value <= 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, FormatHelpers.FormatEntry(0));

				this.dpi = value;
			}
		}

		private double GetScale()
			=> (this.dpi > 0 ? this.dpi : 300) / 72;

		/// <summary>
		/// Gets or sets the rendering mode to use for generating the XPS document.
		/// </summary>
		/// <value>
		/// The rendering mode to use for generating the XPS document. By default, <see cref="GemBox.Pdf.RenderingMode.Internal"/> rendering mode is used.
		/// </value>
		/// <exception cref="NotSupportedException">
		/// The setter value is <see cref="GemBox.Pdf.RenderingMode.RichEdit"/>.
		/// </exception>
		public RenderingMode RenderingMode
		{
			get => this.renderingMode;
			set {
				// Availability is checked when the mode is set, so an unsupported backend fails
				// here rather than during saving.
				switch (value) {
					case RenderingMode.Internal:
						RenderingDefaults.Validate(value);
						break;
					case RenderingMode.WPF:
						WpfAvailability.EnsureSupported(false);
						break;
					case RenderingMode.Skia:
						LibrarySupport.EnsureSkiaAvailable();
						break;
					case RenderingMode.RichEdit:
						throw new NotSupportedException(ResourceStrings.ResolveString(1898113726));
					default:
						throw new NotSupportedException();
				}

				this.renderingMode = value;
			}
		}

		private RenderingMode GetEffectiveRenderingMode(out bool useFallbackFonts) {
			// Only Internal is normalized and may switch on fallback fonts; other modes never use
			// them.
			if (this.renderingMode == RenderingMode.Internal)
				return RenderingDefaults.Normalize(this.renderingMode, out useFallbackFonts);
			else {
				useFallbackFonts = false;

				switch (this.renderingMode) {
					case RenderingMode.Skia:
						// Skia is checked again at save time because runtime support can differ
						// from the check made when the mode was set.
						if (!RuntimeSettings.IsSkiaSupported)
							throw new PlatformNotSupportedException(ComponentInfo.Title + nameof(RenderingMode.Skia));
						break;
					case RenderingMode.WPF:
					case RenderingMode.RichEdit:
						return this.renderingMode;
					default:
						throw new NotSupportedException();
				}

				return this.renderingMode;
			}
		}

		#endregion

		#region [Methods]

		internal override void Save(PdfDocument document, System.IO.Stream stream, string path) {
			var renderingMode = this.GetEffectiveRenderingMode(out bool useFallbackFonts);
			// The document is prepared before the caches below are created from it.
			document.PrepareForSaving();

			using (var functionCache = new FunctionCache(document))
			using (var shadingOwner = new ShadingOwner(document))
			using (var flagScope = DocumentFlagScope.Create(document)) {
				switch (renderingMode) {

					case RenderingMode.WPF:

						// With fallback fonts, WPF saving runs through a threaded invoker instead
						// of directly on the caller's thread.
						if (useFallbackFonts) {
							var action = new Action<PdfDocument, System.IO.Stream, string>(this.SaveWithWpf);
							ThreadedInvoker.Invoke(action, document, stream, path, false);
						}
						else
							this.SaveWithWpf(document, stream, path);
						break;

					case RenderingMode.Skia:
						this.SaveWithSkia(document, stream, path);
						break;

					case RenderingMode.Internal:
						this.SaveWithInternal(document, stream, path);
						break;

					// The setter rejects RichEdit, so this case writes nothing.
					case RenderingMode.RichEdit:
						break;

					default:
						throw new NotSupportedException();
				}
			}
		}

		private void SaveWithWpf(PdfDocument document, System.IO.Stream stream, string path) {
			using (var renderer = new IRenderContext(document, this, RenderingMode.WPF, FontTableKind.None, BoxKind.Screen, true, true)) {
				var pdfWriter = new BrushFactory2(new BitmapCache(null, RenderingProfile.Wpf), renderer, false, false, true, true);
				pdfWriter.SetScale(this.GetScale());
				var xpsWriter = new WpfXpsWriter(pdfWriter);
				LayoutHelpers.WriteDocument(xpsWriter, document, stream, path);
			}
		}

		private void SaveWithSkia(PdfDocument document, System.IO.Stream stream, string path) {
			using (var renderer = new IRenderContext(document, this, RenderingMode.Skia, (FontTableKind?)null, BoxKind.Screen, true, false))
			using (var skiaPdfWriter = new DrawingSurface(new BitmapCache(null, RenderingProfile.Skia), false, false)) {
				skiaPdfWriter.SetScale(this.GetScale());
				var xpsWriter = new SkiaXpsWriter(skiaPdfWriter);
				LayoutHelpers.WriteDocument(xpsWriter, document, stream, path);
			}
		}

		private void SaveWithInternal(PdfDocument document, System.IO.Stream stream, string path) {
			using (var renderer = new IRenderContext(document, this, RenderingMode.Internal, FontTableKind.Kern, BoxKind.Screen, true, false))
			using (var internalPdfWriter = new IDocumentSource(new BitmapCache(null, RenderingProfile.Internal))) {
				internalPdfWriter.SetScale(this.GetScale());
				var xpsWriter = new FontEmbeddingWriter(internalPdfWriter);
				LayoutHelpers.WriteDocument(xpsWriter, document, stream, path);
			}
		}
		#endregion
	}
}
