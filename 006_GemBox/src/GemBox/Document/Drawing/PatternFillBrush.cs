/*
 * Stores a two-color fill pattern either as a pattern type or as an explicit grid of booleans
 * indexed [row, column], and converts that grid to and from grayscale images. BuildPattern returns
 * the stored grid when there is one and otherwise builds a grid from Type. ToContent encodes the
 * grid as a GIF. GifToBytes reads the first frame of an image back into a grid, and PatternReader
 * carries its state into the pixel callback.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace GemBox.Document.Drawing
{
	public class PatternFillBrush : Brush
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool[,]? pattern;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PatternFillType? type;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Color backgroundColor;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Color foregroundColor;

		internal PatternFillBrush(PatternFillType type, Color background, Color foreground)
			: this(type, null, background, foreground)
		{
		}

		internal PatternFillBrush(bool[,] pattern, Color background, Color foreground)
			: this(null, pattern, background, foreground)
		{
		}

		internal PatternFillBrush(Content content, Color background, Color foreground)
			: this(null, GifToBytes(content), background, foreground)
		{
		}

		private PatternFillBrush(PatternFillType? type, bool[,]? pattern, Color background, Color foreground)
			: base(BrushKind.PatternFill)
		{
			this.type = type;
			this.pattern = pattern;
			ForegroundColor = background;
			BackgroundColor = foreground;
		}

		/// <summary>
		/// Gets or sets the color of background pattern pixels.
		/// </summary>
		public Color BackgroundColor
		{
			get => backgroundColor;
			set => backgroundColor = value;
		}

		/// <summary>
		/// Gets or sets the color of foreground pattern pixels.
		/// </summary>
		public Color ForegroundColor
		{
			get => foregroundColor;
			set => foregroundColor = value;
		}

		internal override Color GetForeColor() => ForegroundColor;

		/// <summary>
		/// Gets or sets the type of a pattern fill.
		/// </summary>
		/// <remarks>
		/// If <see langword="null"/>, only <see cref="BuildPattern"/> method returns pattern.
		/// </remarks>
		public PatternFillType? Type
		{
			get => type;
			[param: DisallowNull]
			set
			{
				// An equal value returns early, so a grid already stored stays in use; a different
				// type clears the grid so BuildPattern rebuilds from the new type.
				if (type == value)
					return;

				pattern = null;
				type = value;
			}
		}

		internal bool[,]? BuildPattern() =>
			pattern ?? PatternBuilder.GetPattern((PatternType?) Type);

		internal void SetPattern(bool[,] pattern)
		{
			this.type = null;
			this.pattern = pattern;
		}

		private static bool[,] GifToBytes(Content content)
		{
			var reader = new PatternReader();

			using (var stream = content.Open())
			using (var image = ImageService.Instance.OpenImage(stream))
			{
				// Only the first frame is read; the grid is sized [height, width] before
				// ReadPixels converts the frame to one gray byte per pixel and hands the bytes to
				// CopyPixels.
				reader.Frame = image.GetFrames().GetItem(0);
				reader.Pixels = new bool[reader.Frame.GetHeight(), reader.Frame.GetWidth()];
				reader.Frame.ReadPixels(reader.CopyPixels, PixelFormat.Gray8, null, default(SourceOptions), null);

				return reader.Pixels;
			}
		}

		internal Content? ToContent()
		{
			var pattern = BuildPattern();
			if (pattern == null)
				return null;

			var stream = new MemoryStream();
			var width = pattern.GetLength(1);
			// Dimension 0 holds rows and dimension 1 columns, matching the [y, x] indexing below
			// and in CopyPixels.
			var height = pattern.GetLength(0);

			var buffer = BufferFactory<byte>.Rent(width * height, (ArrayPool<byte>?) null, false);
			var data = buffer.Segment.Array;

			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					data[y * width + x] = pattern[y, x] ? (byte) 255 : (byte) 0;

			var frame = ImageFrame.Create(width, height, PixelFormat.Gray8, buffer, null, null, double.NaN, double.NaN, null);
			var frames = new FrameItem[] { new FrameItem(frame, null) };

			var service = ImageService.Instance;
			var options = new EncodeOptions();
			options.SetFormat(ImageFormat.Gif);
			options.SetPixelFormat(PixelFormat.Gray8);
			options.Frames = frames;
			options.SetStream(stream);
			service.Save(options);

			// Rewound so readers of the returned Content start at the first byte of the GIF.
			stream.Position = 0;

			return new Content(ContentTypeMapper.GetMimeType(PictureContentType.Gif), stream);
		}

		internal override Brush CloneBrush()
		{
			// The private constructor stores its third argument in ForegroundColor, so passing
			// ForegroundColor third keeps each color on the same property in the clone; the grid
			// is cloned so the two brushes don't share it.
			return new PatternFillBrush(Type, (bool[,]?) BuildPattern()?.Clone(), ForegroundColor, BackgroundColor);
		}

		/// <summary>
		/// Both fields must be set before ReadPixels runs, because the callback reads the frame
		/// size and writes into the grid.
		/// </summary>
		private sealed class PatternReader
		{
			public bool[,] Pixels;
			public ImageFrame Frame;

			internal void CopyPixels(ArraySegment<byte> segment)
			{
				var data = segment.Array;

				// With no backing array the grid stays all false.
				if (data != null)
				{
					for (int y = 0; y < Frame.GetHeight(); y++)
					{
						for (int x = 0; x < Frame.GetWidth(); x++)
						{
							// Rows are read as contiguous runs of width bytes starting at the
							// segment offset, and only a value of exactly 255 counts as set, so
							// any gray below 255 reads as false.
							Pixels[y, x] = data[segment.Offset + y * Frame.GetWidth() + x] == 255;
						}
					}
				}
			}
		}
	}
}
