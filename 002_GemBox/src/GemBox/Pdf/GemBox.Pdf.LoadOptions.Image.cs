/*
 * Holds the options for turning an image file into a PDF document: target version, which frames to
 * read, embedding and transparency switches, and orientation from image metadata. Private helpers
 * detect the format from a file or stream, create a page or form sized to a vector image's bounds,
 * and render SVG, EMF or WMF into that content through a drawing surface. AddMultiPageImage adds
 * one page per frame by reloading the stream repeatedly through this options object with altered
 * frame settings. The IPdfAConformance members map the interface's queries onto these option
 * values.
 */
using GemBox.Pdf.Content;
using External.Svg;
using System;
using System.IO;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents options for loading an image file to a <see cref="PdfDocument"/>.
	/// </summary>
	public sealed class ImageLoadOptions : LoadOptions, IPdfAConformance
	{
		#region Fields

		private PdfVersion? _version;
		private int _frameIndex;
		private int _frameCount;
		private bool _embeddingEnabled;
		private bool _transparencyEnabled;
		private bool _compatibilityMode;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageLoadOptions"/> class.
		/// </summary>
        public ImageLoadOptions()
        {
			#region [Private Members Initialization]

			// Defaults: PDF 1.4, a single frame starting at index 0, embedding and transparency
			// enabled, compatibility mode off.
			_version = PdfVersion.PDF_1_4;
			_frameCount = 1;
			_embeddingEnabled = true;
			_transparencyEnabled = true;
			AutoOrient = true;

			#endregion
		}

		#endregion

		#region Default (ImageLoadOptions)

		/// <summary>
		/// Represents a default image load options.
		/// </summary>
		public static ImageLoadOptions Default { get; } = new ImageLoadOptions();

		#endregion

		#region Version (ImageLoadOptions)

		/// <summary>
		/// Gets or sets PDF version used.
		/// </summary>
		/// <remarks>
		/// Some graphic formats are not supported by all versions of PDF.
		/// </remarks>
		public PdfVersion? Version
		{
			get { return _version; }
			set { _version = value ; }
		}

		#endregion

		#region FrameIndex (ImageLoadOptions)

		/// <summary>
		/// Gets or sets index (zero-based) of the sequence of frames to start loading from.
		/// </summary>
		/// <remarks>
		/// Graphic formats like GIF and TIFF support multiple frames in their sequence.
		/// </remarks>
		public int FrameIndex
		{
			get { return _frameIndex; }
			set { _frameIndex = value; }
		}

		#endregion

		#region FrameCount (ImageLoadOptions)

		/// <summary>
		/// Gets or sets a number of frames to load.
		/// </summary>
		/// <remarks>
		/// Graphic formats like GIF and TIFF support multiple frames in their sequence.
		/// </remarks>
		public int FrameCount
		{
			get { return _frameCount; }
			set { _frameCount = value; }
		}

		#endregion

		#region EmbeddingEnabled (ImageLoadOptions)
		internal bool IsEmbeddingEnabled()
		{
			return _embeddingEnabled;
		}
		internal void SetEmbeddingEnabled(bool value)
		{
			_embeddingEnabled = value;
		}
		#endregion

		#region TransparencyEnabled (ImageLoadOptions)
		internal bool IsTransparencyEnabled()
		{
			return _transparencyEnabled;
		}
		internal void SetTransparencyEnabled(bool value)
		{
			_transparencyEnabled = value;
		}
		#endregion

		#region CompatibilityMode (ImageLoadOptions)

		internal bool IsCompatibilityMode()
		{
			return _compatibilityMode;
		}
		internal void SetCompatibilityMode(bool value)
		{
			_compatibilityMode = value;
		}
		#endregion

		#region AutoOrient (ImageLoadOptions)

		/// <summary>
		/// Gets or sets a value indicating whether it is allowed to overwrite PDF orientation with one in the image metadata.
		/// </summary>
		public bool AutoOrient
		{ get; set; }

		#endregion

		#region IsVersion15OrLater (ImageLoadOptions)

		internal bool IsVersion15OrLater()
		{
			// Returns false whenever transparency is disabled, whatever the version; with Version
			// 1.7 and transparency off the result is false.
			return IsTransparencyEnabled() && PdfVersionCodec.Compare(Version, PdfVersion.PDF_1_5) >= 0;
		}
		#endregion

		#region IsVersion13OrLater (ImageLoadOptions)

		internal bool IsVersion13OrLater()
		{
			// Gated by the embedding switch rather than the transparency switch.
			return IsEmbeddingEnabled() && PdfVersionCodec.Compare(Version, PdfVersion.PDF_1_3) >= 0;
		}
		#endregion

		#region IsVersion14OrLater (ImageLoadOptions)

		internal bool IsVersion14OrLater()
		{
			// Same gate as the 1.3 check, only with a higher version threshold.
			return IsEmbeddingEnabled() && PdfVersionCodec.Compare(Version, PdfVersion.PDF_1_4) >= 0;
		}
		#endregion

		#region DetectImageFormat (ImageLoadOptions)

		private static ImageFormat3 DetectImageFormat(string filePath, ref Stream stream, ref Uri baseUri, ref bool isFromStream)
		{
			// Without a caller stream the file is opened here, and isFromStream is set to true so
			// later code treats the content as coming from a stream.
			if (stream == null)
			{
				// If no stream with document content was passed to this load method then read a content from a file.

				stream = FileLoader.OpenStream(filePath, false, false, out baseUri);
				if (stream == null)
					throw new PlatformNotSupportedException(ResourceStrings.ResolveString(1898122345));

				// Now assume that a stream was passed.
				isFromStream = true;
			}

			// The ref stream is replaced by the wrapper, so the caller continues with the wrapped
			// stream after detection.
			stream = SeekableStream.Wrap(baseUri, stream);

			// Only the detected format is returned; the second output of DetectFormat is
			// discarded.
			return ImageDecoder3.DetectFormat(stream, out _);
		}

		#endregion

		#region AddPage (ImageLoadOptions)

		private static (PdfPage page, GemBox.Pdf.Content.PdfContent content) AddPage(PdfDocument document, PreciseRect bounds)
		{
			// Degenerate bounds yield a tuple of nulls and no page is added; the vector helpers
			// test the container for null and stop.
			if (bounds.IsDegenerate())
				return default;

			var page = document.Pages.Add();
			page.SetMediaBox(bounds.GetLeft(), bounds.GetTop(), bounds.GetRight(), bounds.GetBottom());
			return (page, page.Content);
		}

		#endregion

		#region AddForm (ImageLoadOptions)

		private static (GemBox.Pdf.Content.PdfForm form, GemBox.Pdf.Content.PdfContent content) AddForm(PdfDocument document, PreciseRect bounds)
		{
			if (bounds.IsDegenerate())
				return default;

			// The form is created for the document but is not added to any page.
			var form = new GemBox.Pdf.Content.PdfForm(document, PdfRectangle.Create(bounds.GetLeft(), bounds.GetTop(), bounds.GetRight(), bounds.GetBottom()));
			return (form, form.Content);
		}

		#endregion

		#region AddSvgImage (ImageLoadOptions)

		/// <summary>
		/// addContent decides whether the result is a page or a form, since AddPage and AddForm
		/// match its signature; default is returned when the SVG cannot be opened or its bounds are
		/// degenerate.
		/// </summary>
		private static TContentContainer AddSvgImage<TContentContainer>(PdfDocument document, Stream stream,
			Func<PdfDocument, PreciseRect, ValueTuple<TContentContainer, GemBox.Pdf.Content.PdfContent>> addContent)
		{
			var svgDocument = SvgDocument.Open<SvgDocument>(stream);
			if (svgDocument == null)
				return default;

			var bounds = new PreciseRect(svgDocument.GetDimensions());
			var container_content = addContent(document, bounds);
			var container = container_content.Item1;
			var content = container_content.Item2;
			if (container == null)
				return default;

			// The lambda receives the tuple built in AddSvg: surface, parsed document, bounds and
			// the original stream.
			AddSvg(content, svgDocument, bounds, stream, state =>
				SvgRenderer.Render(state.Item1, state.Item2, state.Item3, null, SvgVersion.Svg11, state.Item4));

			return container;
		}

		#endregion

		#region AddEmfImage (ImageLoadOptions)

		private static TContentContainer AddEmfImage<TContentContainer>(PdfDocument document, Stream stream,
			Func<PdfDocument, PreciseRect, ValueTuple<TContentContainer, GemBox.Pdf.Content.PdfContent>> addContent)
		{
			var emf = CommandSink.Load(stream);
			// Bounds come only from the size of the header's bounds.
			var bounds = new PreciseRect(emf.GetHeader().GetBounds().GetSize());
			var container_content = addContent(document, bounds);
			var container = container_content.Item1;
			var content = container_content.Item2;
			if (container == null)
				return default;

			AddSvg(content, emf, bounds, stream, state =>
				DocumentRenderer.RenderTransformed(state.Item1, state.Item2, null));

			return container;
		}

		#endregion

		#region AddWmfImage (ImageLoadOptions)

		private static TContentContainer AddWmfImage<TContentContainer>(PdfDocument document, Stream stream,
			Func<PdfDocument, PreciseRect, ValueTuple<TContentContainer, GemBox.Pdf.Content.PdfContent>> addContent)
		{
			var wmf = new Document3();
			wmf.Load(stream);
			var bounds = new PreciseRect(wmf.GetHeader().GetBounds());
			var container_content = addContent(document, bounds);
			var container = container_content.Item1;
			var content = container_content.Item2;
			if (container == null)
				return default;

			AddSvg(content, wmf, bounds, stream, state =>
				DrawingExtensions.DrawDocument(state.Item1, state.Item2, null));

			return container;
		}

		#endregion

		#region AddSvg (ImageLoadOptions)

		private static void AddSvg<TSource>(GemBox.Pdf.Content.PdfContent svgContent,
			TSource source, PreciseRect bounds, Stream stream, Action<ValueTuple<DrawingContext3, TSource, PreciseRect, Stream>> onSvgRendered)
		{
			svgContent.BeginEdit();

			// The surface is built with a default rendering profile, no PDF/A level and false for
			// both leading flags.
			var surface = new PdfPageSurface(svgContent,
				new PageContext(false, false, new BitmapCache(null, RenderingProfile.Default), null, null, PdfALevel.None, false), null);
			// The surface is disposed in finally even if rendering throws; EndEdit below is
			// reached only when rendering returns normally.
			try
			{
				onSvgRendered((surface, source, bounds, stream));
			}
			finally
			{
				((IDisposable)surface).Dispose();
			}

			svgContent.EndEdit(false, false);
		}

		#endregion

		#region AddMultiPageImage (ImageLoadOptions)

		private void AddMultiPageImage(PdfDocument document, Stream stream)
		{
			var frameCount = FrameCount;
			// FrameCount is set to 1 so each Load call receives an options object asking for a
			// single frame.
			if (frameCount != 1)
				FrameCount = 1;

			var firstFrameIndex = 0;
			var frameIndex = this.FrameIndex;
			try
			{
			for (; firstFrameIndex < frameCount; firstFrameIndex++)
			{
				// Rewound before every load, because each frame is read by a fresh PdfImage.Load
				// over the same stream.
				stream.Position = 0;
				// Frames are taken from the starting index onward; with FrameIndex 2 and
				// FrameCount 3 the loop loads frames 2, 3 and 4 onto three pages.
				this.FrameIndex = frameIndex + firstFrameIndex;

				var image = GemBox.Pdf.Content.PdfImage.Load(stream, this);
				// A null image ends the loop early, so fewer pages than FrameCount may be added; a
				// FrameCount of zero or less adds none.
				if (image == null)
					break;

				var page = document.Pages.Add();

				var size = image.Size;
				// Each page's media box matches its image size, and the image is drawn at the
				// origin so it fills the page.
				page.SetMediaBox(size.Width, size.Height);

				page.Content.DrawImage(image, default(PdfPoint));
			}
			}
			finally
			{
				// Both properties are restored even if a load throws, leaving this options object
				// as the caller set it.
				FrameCount = frameCount;
				FrameIndex = frameIndex;
			}
		}

		#endregion

		#region Interface (IPdfAConformance)

		/// <summary>
		/// A null Version reports int.MaxValue; otherwise the enum value is cast to int, and the
		/// minor version reports FrameIndex.
		/// </summary>
		int IPdfAConformance.GetMajorVersion() { return Version.HasValue ? (int)Version.GetValueOrDefault() : int.MaxValue; }
		int IPdfAConformance.GetMinorVersion() { return FrameIndex; }
		/// <summary>
		/// The remaining members report the embedding switch, a null level, compatibility mode and
		/// AutoOrient respectively.
		/// </summary>
		bool IPdfAConformance.IsConformant() { return IsEmbeddingEnabled(); }
		Brush4? IPdfAConformance.GetConformanceLevel() { return null; }
		bool IPdfAConformance.HasXmp() { return IsCompatibilityMode(); }
		bool IPdfAConformance.HasEmbeddedFiles() { return AutoOrient; }

		#endregion
	}
}
