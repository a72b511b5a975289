/*
 * Pairs a frame container with an optional codec and, on disposal, releases the container's
 * current frame and that frame's color table.
 */
using System;

namespace External.Svg
{
    internal class BitmapFrameInfo : IDisposable
    {
        #region Constructors

        public BitmapFrameInfo(BitmapFrame2 frameContainer, ImageCodecBase lastImpl = null)
        {
            FrameContainer = frameContainer;
            LastImpl = lastImpl;
        }

        /// <summary>
        /// A null frame yields a null container, so Frame then returns null and Dispose does
        /// nothing.
        /// </summary>
        public BitmapFrameInfo(RasterImageFrame frame, ImageCodecBase lastImpl = null)
            : this(frame == null ? null : new BitmapFrameHolder(frame, null), lastImpl)
        { }

        #endregion

        #region Properties

        public BitmapFrame2 FrameContainer
        {
            get;
        }

        public ImageCodecBase LastImpl
        {
            get;
        }

        public RasterImageFrame Frame => FrameContainer?.Frame();

        #endregion

        #region Methods

        /// <summary>
        /// Frame is re-read from the container for each step, and the color table is fetched only
        /// after the frame's own Dispose has run.
        /// </summary>
        public void Dispose()
        {
            if (Frame is IDisposable disposable)
            {
                disposable.Dispose();
            }

            var colorTable = Frame?.GetColorTable();
            colorTable?.Dispose();
        }

        #endregion
    }
}
