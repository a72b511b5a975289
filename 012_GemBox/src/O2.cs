/*
 * Gathers several small independent types with no state shared between them. They are a factory
 * that maps an equalization mode to a resampler subclass, colour presets computed once, a
 * stream-reading entry point, and a per-pixel contrast and brightness filter. Codec parameters for
 * a colour lookup table and text-encoding helpers complete the set.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

abstract class ResamplerBase : IEffect
{
   #region Methods

   private readonly int radius;
   private readonly bool isWrapping;
   private readonly int lanes;

   protected ResamplerBase(int radius, bool isWrapping, int lanes)
   {
      this.radius = radius;
      this.isWrapping = isWrapping;
      this.lanes = lanes;
   }

   public int GetRadius() => radius;

   public bool GetIsWrapping() => isWrapping;

   public int GetLanes() => lanes;

   public static ResamplerBase Create(ResamplerSettings settings)
   {
      ResamplerBase resampler;

      // Only the two adaptive modes receive the tile count; any other mode value, including
      // unknown ones, gets a GlobalResampler.
      switch (settings.GetMode())
      {
         case EqualizationMode.Global:
            resampler = new GlobalResampler(settings.GetRadius(), settings.GetIsWrapping(), settings.GetLanes());
            break;

         case EqualizationMode.AdaptiveTileInterpolation:
            resampler = new TileInterpolationResampler(settings.GetRadius(), settings.GetIsWrapping(), settings.GetLanes(), settings.GetTileCount());
            break;

         case EqualizationMode.AdaptiveSlidingWindow:
            resampler = new SlidingWindowResampler(settings.GetRadius(), settings.GetIsWrapping(), settings.GetLanes(), settings.GetTileCount());
            break;

         default:
            resampler = new GlobalResampler(settings.GetRadius(), settings.GetIsWrapping(), settings.GetLanes());
            break;
      }

      return resampler;
   }

   #endregion
}

static class DefaultColors
{
   #region Methods

   /// <summary>
   /// Each preset is converted once during type initialisation, and the getters return that stored
   /// value.
   /// </summary>
   private static readonly ColorPreset defaultPreset = (ColorPreset)default(DefaultColor);
   private static readonly ColorPreset fallbackPreset = (ColorPreset)default(FallbackColor);
   private static readonly ColorPreset inkPreset = (ColorPreset)BasicColors.Ink;
   private static readonly ColorPreset paperPreset = (ColorPreset)BasicColors.Paper;
   private static readonly ColorPreset accentPreset = (ColorPreset)ToneColors.Accent;
   private static readonly ColorPreset highlightPreset = (ColorPreset)ToneColors.Highlight;
   private static readonly ColorPreset shadowPreset = (ColorPreset)ToneColors.Shadow;
   private static readonly ColorPreset maskPreset = (ColorPreset)ToneColors.Mask;
   private static readonly ColorPreset borderPreset = (ColorPreset)BasicColors.Border;
   private static readonly ColorPreset emptyPreset = (ColorPreset)default(EmptyColor);
   private static readonly ColorPreset fillPreset = (ColorPreset)BasicColors.Fill;
   private static readonly ColorPreset strokePreset = (ColorPreset)BasicColors.Stroke;
   private static readonly ColorPreset outlinePreset = (ColorPreset)BasicColors.Outline;
   private static readonly ColorPreset backgroundPreset = (ColorPreset)default(BackgroundColor);
   private static readonly ColorPreset overlayPreset = (ColorPreset)default(OverlayColor);

   public static ColorPreset GetDefaultPreset() => defaultPreset;
   public static ColorPreset GetFallbackPreset() => fallbackPreset;
   public static ColorPreset GetInkPreset() => inkPreset;
   public static ColorPreset GetPaperPreset() => paperPreset;
   public static ColorPreset GetAccentPreset() => accentPreset;
   public static ColorPreset GetHighlightPreset() => highlightPreset;
   public static ColorPreset GetShadowPreset() => shadowPreset;
   public static ColorPreset GetMaskPreset() => maskPreset;
   public static ColorPreset GetBorderPreset() => borderPreset;
   public static ColorPreset GetEmptyPreset() => emptyPreset;
   public static ColorPreset GetFillPreset() => fillPreset;
   public static ColorPreset GetStrokePreset() => strokePreset;
   public static ColorPreset GetOutlinePreset() => outlinePreset;
   public static ColorPreset GetBackgroundPreset() => backgroundPreset;
   public static ColorPreset GetOverlayPreset() => overlayPreset;

   #endregion
}

sealed class ImageStreamReader : HandlerBase, IReaderSource, IContentSource
{
   #region Methods

   private ImageReader reader;

   public ImageStreamReader()
   {
   }

   [SpecialName]
   public ImageReader GetReader() => reader;

   public void SetReader(ImageReader value) => reader = value;

   /// <summary>
   /// Despite the name, the call is synchronous and returns the Extent itself. The stream must not
   /// be null, and this reader is passed in as the request's source.
   /// </summary>
   public Extent ReadStreamAsync(RenderContext context, Stream stream, CancellationToken cancellationToken)
   {
      Guard.NotNull<Stream>(stream, StringResources.GetString(1104342625));

      return ReadStreamExtensions.ReadFrom(new StreamReadRequest(context, this), context, stream, cancellationToken);
   }

   #endregion
}

sealed class BrightnessAdjuster : PixelConverter
{
   #region Methods

   private readonly double contrast;
   private readonly double brightness;

   public BrightnessAdjuster(double contrast, double brightness)
   {
      // Contrast is mapped through factor = contrast + 1: a factor below 1 is used as is,
      // otherwise 1 / (2 - factor), so contrast -0.5 gives 0.5 and 0.5 gives 2. Brightness is
      // scaled to byte units, e.g. 0.2 gives 25.5.
      double factor = contrast + 1d;
      this.contrast = factor < 1d ? factor : 1d / (2d - factor);
      this.brightness = brightness / 2d * 255d;
   }

   [SpecialName]
   public override PixelFormat2 OutputFormat() => PixelFormat2.Bgra32;

   [SpecialName]
   protected override int GetBitsPerPixel() => 32;

   public override void Convert(byte[] data, int offset, int width, int height)
   {
      // Pixels are taken as packed 4 bytes apart with no row padding. Only the first three bytes
      // of each pixel change, so the alpha byte of Bgra32 is kept.
      int pixelCount = width * height;

      for (int pixel = 0; pixel < pixelCount; pixel++, offset += 4)
      {
         for (int channel = 0; channel < 3; channel++)
         {
            ref byte value = ref data[offset + channel];
            // The result is contrast × (value + brightness − 128) + 128 + brightness, plus 0.5,
            // truncated and clamped by ByteRange; e.g. value 100, contrast 2 and brightness 0 give
            // 72.5, stored as 72.
            value = (byte)MathUtil.ByteRange.Clamp((int)(contrast * (value + brightness - 128d) + 128d + brightness + 0.5));
         }
      }
   }

   #endregion
}

sealed class ClutPalette : CodecParameters, IEquatable<ClutPalette>
{
   #region Methods

   private readonly ColorTable palette;

   /// <summary>
   /// The null-conditional fallbacks are needed because the base constructor runs before the body's
   /// null check; a null palette still reaches that check and throws ArgumentNullException.
   /// </summary>
   public ClutPalette(ColorTable palette)
       : base(CompressionStrategy.Clut, palette?.GetEntryCount() ?? 1, palette?.GetChannelCount() ?? 1)
   {
      this.palette = palette ?? throw new ArgumentNullException(StringResources.GetString(1104305856));
   }

   public ColorTable GetPalette() => palette;

   public override bool Equals(CodecParameters other)
   {
      // Equal only when the base parameters match, the other object is a ClutPalette, and the
      // palettes are equal.
      if (base.Equals(other) && other is ClutPalette clut)
         return GetPalette().Equals(clut.GetPalette());

      return false;
   }

   public bool Equals(ClutPalette other) => Equals((CodecParameters)other);

   #endregion
}

static class TextEncodingHelper
{
   #region Methods

   /// <summary>
   /// The encoding is looked up by name from a resource string on every access; it is not cached.
   /// </summary>
   public static Encoding DefaultEncoding => Encoding.GetEncoding(StringResources.GetString(1104298390));

   public static bool IsKnownCode(ValueSource value)
   {
      int code = (int)value;

      // Accepts the five codes 40091 to 40095, inclusive.
      return code >= 40091 && code <= 40095;
   }

   public static int EncodeString(string text, Span<byte> buffer) => EncodingHelper.Encode(DefaultEncoding, text, buffer);

   #endregion
}
