using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;

namespace GemBox.Imaging
{
    /// <summary>
    /// Encapsulates an image frame.
    /// </summary>
    public sealed class ImageFrame : FrameHolder, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsModified;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RasterImage frameData;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RenderChain renderChain;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CodecBase2 currentState;

        /// <summary>
        /// The chain starts as the default one and is set before the frame data, so every effect
        /// run on a new frame has a processing context.
        /// </summary>
        internal ImageFrame(RasterImage frameData)
        {
            renderChain = RenderChain.DefaultChain;
            SetFrameData(frameData);

            // Metadata is read from the source of the frame data passed in, not from any later
            // replacement set through SetFrameData.
            Metadata = ImageFrameMetadata.Create(frameData.Source);
        }

        internal RasterImage GetFrameData()
        {
            return frameData;
        }

        /// <summary>
        /// The previous frame data is not disposed here; callers that replace it own that step, as
        /// TryGetValue does.
        /// </summary>
        internal void SetFrameData(RasterImage value)
        {
            frameData = value;
        }

        internal RenderChain GetProcessingContext()
        {
            return renderChain;
        }

        internal void SetProcessingContext(RenderChain value)
        {
            renderChain = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CodecBase2 CurrentState
        {
            get => currentState;
            set => currentState = value;
        }

        /// <summary>
        /// Gets the metadata of the image frame.
        /// </summary>
        public ImageFrameMetadata Metadata { get; private set; }

        /// <summary>
        /// Gets the width, in pixels, of the image frame.
        /// </summary>
        public int Width => GetFrameData().Width;

        /// <summary>
        /// Gets the height, in pixels, of the image frame.
        /// </summary>
        public int Height => GetFrameData().Height;

        /// <summary>
        /// Gets the horizontal size, in dots per inch, of the image frame.
        /// </summary>
        public double DpiX => GetFrameData().DpiX;

        /// <summary>
        /// Gets the vertical size, in dots per inch, of the image frame.
        /// </summary>
        public double DpiY => GetFrameData().DpiY;

        /// <summary>
        /// The current codec state is handed to the options, the configurer runs, and whatever
        /// state the options hold afterwards becomes the frame's state. This lets the next effect
        /// continue from the result of this one.
        /// </summary>
        private void ApplyEffect<TOptions>(TOptions options, Action<TOptions> optionsConfigurer)
          where TOptions : IOptions
        {
            options.State = CurrentState;
            optionsConfigurer(options);
            CurrentState = options.State;
        }

        internal ImageFrame CloneFrame()
        {
            // Copies the pixel data into a new raster image from the shared pool, so disposing the
            // clone leaves this frame's data intact. Metadata is cloned too, and stays null when
            // this frame has none.
            var clone = new ImageFrame(GetFrameData().Convert(true, default(PixelFormat2), null, default(BlockLayout), Image.Pool)) { Metadata = Metadata?.Clone() };

            return clone;
        }

        /// <summary>
        /// Disposes the image frame.
        /// </summary>
        public void Dispose()
        {
            if (GetFrameData() is IDisposable disposable)
                disposable.Dispose();
        }

        /// <summary>
        /// Applies filter(s) to the image frame.
        /// </summary>
        /// <param name="configureFilter">A callback function that configures new filter instances and adds them to the <see cref="FilterBuilder"/>.</param>
        /// <exception cref="NullReferenceException"><paramref name="configureFilter"/> is <c>null</c>.</exception>
        /// <exception cref="System.Exception">Filter has thrown an exception.</exception>
        public void ApplyFilter(Action<FilterBuilder> configureFilter)
        {
            // The builder is created only after the callback is known to be non-null, so a null
            // callback never produces a half-configured builder.
            ArgumentGuards.RequireNotNull(configureFilter, nameof(configureFilter));

            var filter = new FilterBuilder(new[] { this });

            // Filters are only collected while the callback runs; nothing touches the pixels until
            // ApplyFilters is called.
            configureFilter(filter);
            filter.ApplyFilters();
        }

        /// <summary>
        /// Crops the image frame to the specified rectangle.
        /// </summary>
        /// <param name="x">The x-offset, in pixels, from the upper-left corner of the image frame to the upper-left corner of the crop rectangle.</param>
        /// <param name="y">The y-offset, in pixels, from the upper-left corner of the image frame to the upper-left corner of the crop rectangle.</param>
        /// <param name="width">The width, in pixels, of the crop rectangle.</param>
        /// <param name="height">The height, in pixels, of the crop rectangle.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="x"/>, <paramref name="y"/>, <paramref name="width"/>, or <paramref name="height"/> is not valid.</exception>
        public void Crop(int x, int y, int width, int height)
        {
            // Width and Height are read once so every check below compares against the same frame
            // size.
            int frameWidth  = Width;
            int frameHeight = Height;

            ArgumentChecker.ArgumentOutOfRange(x >= 0 && x <= frameWidth, x, nameof(x));
            ArgumentChecker.ArgumentOutOfRange(y >= 0 && y <= frameHeight, y, nameof(y));
            // Width and height must each be at least 1, so an empty crop is rejected. x and y may
            // equal the frame size, but the two sum checks below then reject any positive width or
            // height.
            ArgumentChecker.ArgumentOutOfRange(width > 0 && width <= frameWidth, width, nameof(width));
            ArgumentChecker.ArgumentOutOfRange(height > 0 && height <= frameHeight, height, nameof(height));
            // For a 100 x 80 frame, x = 60 with width = 50 fails because 60 + 50 > 100; x = 50
            // with width = 50 passes.
            ArgumentChecker.ArgumentOutOfRange(x + width <= frameWidth, x, width, nameof(x), nameof(width));
            ArgumentChecker.ArgumentOutOfRange(y + height <= frameHeight, y, height, nameof(y), nameof(height));

            var options = new CropOperation { Image = this, X = x, Y = y, Width = width, Height = height };

            ApplyEffect(options, GetProcessingContext().RunJpegOptions);
        }

        internal void Overlay(ImageFrame image, int opacity, int blendModeId)
        {
            // Overlays one segment holding the other frame with its opacity and blend mode onto
            // this frame as the source.
            var options = new ShapeBuffer();
            options.SetSource(this);
            options.SetSegments(new[] { new ShapeBuffer.ShapeSegment(image, opacity, blendModeId) });

            ApplyEffect(options, GetProcessingContext().RunXpsOptions);
        }

        /// <summary>
        /// Resizes the image frame to the specified width and height.
        /// </summary>
        /// <param name="width">
        /// The width, in pixels, of the resized image frame frame <b>OR</b> <c>null</c>
        /// to calculate it with the respect to <paramref name="height"/>
        /// and the image frame's aspect ratio.
        /// </param>
        /// <param name="height">
        /// The height, in pixels, of the resized image frame <b>OR</b> <c>null</c>
        /// to calculate it with the respect to <paramref name="width"/>
        /// and the image frame's aspect ratio.
        /// </param>
        /// <exception cref="ArgumentException"><paramref name="width"/> or <paramref name="height"/> is not valid.</exception>
        public void Resize(int? width, int? height)
        {
            // At least one dimension is required, because the other is derived from it and the
            // aspect ratio.
            if (width == null && height == null)
                throw new ArgumentNullException(nameof(width), CCR.ImageResizeArgumentsNull);

            // A null dimension is allowed; a given one must be positive.
            ArgumentChecker.ArgumentOutOfRange(width is null or > 0, width, nameof(width));
            ArgumentChecker.ArgumentOutOfRange(height is null or > 0, height, nameof(height));

            ResizeCore(width, height);
        }

        /// <summary>
        /// Performs no argument checks; callers must pass at least one positive dimension, or the
        /// null-forgiving Value access throws.
        /// </summary>
        internal void ResizeCore(int? width, int? height)
        {
            var options = new ResizeOperation
            {
                State = CurrentState,
                Image = this,
                Width = width ?? (int)Math.Round((double)height!.Value / Height * Width),
                Height = height ?? (int)Math.Round((double)width!.Value / Width * Height)
            };

            ApplyEffect(options, GetProcessingContext().RunGifOptions);
        }

        /// <summary>
        /// Rotates or flips the image frame by the specified <see cref="RotateFlipType">type</see>.
        /// </summary>
        /// <param name="rotateFlipType">The type of rotation and flipping to apply to the image frame.</param>
        public void RotateFlip(RotateFlipType rotateFlipType)
        {
            // Only the 270-degree types swap width and height; the 180-degree types and any other
            // value keep the frame size.
            bool swapDimensions = rotateFlipType switch
            {
                RotateFlipType.Rotate180FlipXY => false,
                RotateFlipType.Rotate270FlipXY => true,
                RotateFlipType.Rotate180FlipNone => false,
                RotateFlipType.Rotate270FlipNone => true,
                RotateFlipType.Rotate180FlipY => false,
                RotateFlipType.Rotate270FlipY => true,
                RotateFlipType.Rotate180FlipX => false,
                RotateFlipType.Rotate270FlipX => true,
                _ => false,
            };

            // The target size is computed from the current size before the transformation runs.
            var (frameWidth, frameHeight) = swapDimensions ? (Height, Width) : (Width, Height);

            var options = new OrientationRequest
            {
                State = CurrentState,
                Image = this,
                FrameWidth = frameWidth,
                FrameHeight = frameHeight,
                TransformationType = rotateFlipType switch
                {
                    RotateFlipType.Rotate180FlipXY => Orientation.RotateNoneFlipNone,
                    RotateFlipType.Rotate180FlipY => Orientation.RotateNoneFlipX,
                    RotateFlipType.Rotate180FlipNone => Orientation.RotateNoneFlipXY,
                    RotateFlipType.Rotate180FlipX => Orientation.RotateNoneFlipY,
                    RotateFlipType.Rotate270FlipY => Orientation.Rotate90FlipX,
                    RotateFlipType.Rotate270FlipXY => Orientation.Rotate90FlipNone,
                    RotateFlipType.Rotate270FlipX => Orientation.Rotate90FlipY,
                    RotateFlipType.Rotate270FlipNone => Orientation.Rotate90FlipXY,
                    _ => Orientation.RotateNoneFlipNone,
                }
            };

            ApplyEffect(options, GetProcessingContext().RunBmpOptions);
        }

        internal void ApplyConvolution(float[,] matrix)
        {
            var options = new ColorMatrixSource { State = CurrentState, Image = this, Matrix = matrix };

            ApplyEffect(options, GetProcessingContext().RunWebpOptions);
        }

        /// <summary>
        /// Passes the kernel's raw matrix on, so it takes the same path as ApplyConvolution.
        /// </summary>
        internal void ApplyConvolutionKernel(ConvolutionKernel matrix)
        {
            ApplyConvolution(matrix.Data);
        }

        RasterImage FrameHolder.GetRasterImage()
        {
            return GetFrameData();
        }

        FrameHolder FrameHolder.Clone()
        {
            return CloneFrame();
        }

        /// <summary>
        /// Returns the frame data directly when it already has the requested type. Otherwise it
        /// tries to convert it into a new instance of that type.
        /// </summary>
        bool FrameHolder.TryGetValue<TBitmapFrame>([NotNullWhen(true)] out TBitmapFrame? bitmapFrame)
        {
            if (GetFrameData() is TBitmapFrame bf)
            {
                bitmapFrame = bf;
                return true;
            }

            // The requested type needs a parameterless constructor and must derive from
            // BufferedTransformBase, or the cast below throws.
            bitmapFrame = Activator.CreateInstance<TBitmapFrame>();
            var success = ((BufferedTransformBase)(object)bitmapFrame).CopyStateFrom(GetFrameData(), Image.Pool);

            // The old data is disposed and replaced only when the copy succeeds. On failure the
            // frame keeps its data and the new instance is still returned through the out
            // parameter.
            if (success)
            {
                if (GetFrameData() is IDisposable disposable)
                    disposable.Dispose();

                SetFrameData((RasterImage)(object)bitmapFrame);
            }

            return success;
        }
    }
}
