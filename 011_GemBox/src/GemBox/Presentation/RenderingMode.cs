#pragma warning disable CS1591

using System;

namespace GemBox.Presentation
{
    /// <summary>
    /// Specifies which rendering engine to be used by some methods, like
    /// <see cref="Drawings.Picture.CompressPicture(PictureCompressionType, Size?, RenderingMode)"/> or
    /// <see cref="Slide.CreateThumbnail(Size, RenderingMode)"/>.
    /// </summary>
    public enum RenderingMode
    {
        /// <summary>
        /// Specifies that default rendering engine will be used.
        /// </summary>
        [Obsolete("Default rendering mode is no longer supported. Use Internal instead.")]
        Default,
        /// <summary>
        /// Specifies that WPF rendering engine will be used.
        /// </summary>
        WPF,
        /// <summary>
        /// Specifies that SkiaSharp rendering engine will be used.
        /// </summary>
        Skia,
        /// <summary>
        /// Specifies that internal rendering engine will be used.
        /// </summary>
        Internal
    }
}
