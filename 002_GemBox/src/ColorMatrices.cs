/*
 * Provides ColorMatrix2 color filters: fixed presets held in static fields, and factories that
 * build a matrix from a single parameter. In every factory, aemw, aenb and aeng carry the
 * per-channel scale, aenl the fourth channel, and aenm, aenn and aeno the added offsets, as
 * Brightness and Contrast show. Vintage and faded are products with Saturate and Contrast matrices
 * that are computed once, during static initialization.
 */
using System;

internal static class ColorMatrices
{
   private static readonly ColorMatrix2 warm = new()
   {
      aemw = 0.618f, aemx = 0.163f, aemy = 0.163f,
      aena = 0.32f, aenb = 0.775f, aenc = 0.32f,
      aene = 0.062f, aenf = 0.062f, aeng = 0.516f,
      aenl = 1.0f
   };

   /// <summary>
   /// Equals Desaturate(1): every triple of weights is 0.299, 0.587 and 0.114, so all three outputs
   /// come out equal.
   /// </summary>
   private static readonly ColorMatrix2 grayscale = new()
   {
      aemw = 0.299f, aemx = 0.299f, aemy = 0.299f,
      aena = 0.587f, aenb = 0.587f, aenc = 0.587f,
      aene = 0.114f, aenf = 0.114f, aeng = 0.114f,
      aenl = 1.0f
   };

   private static readonly ColorMatrix2 cool = new()
   {
      aemw = 0.8f, aemx = 0.258f, aena = 0.2f,
      aenb = 0.742f, aenc = 0.142f, aeng = 0.858f,
      aenl = 1.0f
   };

   private static readonly ColorMatrix2 rose = new()
   {
      aemw = 0.625f, aemx = 0.7f, aena = 0.375f,
      aenb = 0.3f, aenc = 0.3f, aeng = 0.7f,
      aenl = 1.0f
   };

   private static readonly ColorMatrix2 mint = new()
   {
      aemw = 0.817f, aemx = 0.333f, aena = 0.183f,
      aenb = 0.667f, aenc = 0.125f, aeng = 0.875f,
      aenl = 1.0f
   };

   private static readonly ColorMatrix2 ocean = new()
   {
      aemw = 0.567f, aemx = 0.558f, aena = 0.433f,
      aenb = 0.442f, aenc = 0.242f, aeng = 0.758f,
      aenl = 1.0f
   };

   private static readonly ColorMatrix2 amber = new()
   {
      aemw = 0.967f, aena = 0.33f, aenb = 0.733f,
      aenc = 0.183f, aenf = 0.267f, aeng = 0.817f,
      aenl = 1.0f
   };

   private static readonly ColorMatrix2 slate = new()
   {
      aemw = 0.95f, aena = 0.05f, aenb = 0.433f,
      aenc = 0.475f, aenf = 0.567f, aeng = 0.525f,
      aenl = 1.0f
   };

   private static readonly ColorMatrix2 invert = new()
   {
      aemw = 1.5f, aemx = 1.5f, aemy = 1.5f,
      aena = 1.5f, aenb = 1.5f, aenc = 1.5f,
      aene = 1.5f, aenf = 1.5f, aeng = 1.5f,
      aenl = 1.0f, aenm = -1.0f, aenn = -1.0f, aeno = -1.0f
   };

   /// <summary>
   /// Computed once during type initialization; the Contrast(1.35) factor contributes offsets of
   /// -0.175 to each channel.
   /// </summary>
   private static readonly ColorMatrix2 vintage = new()
   {
      aemw = 0.7297023f,
      aenb = 0.6109577f,
      aeng = 0.597218f,
      aenl = 1.0f,
      aenm = 0.105f, aenn = 0.145f, aeno = 0.155f
   } * Saturate(1.2f) * Contrast(1.35f);

   private static readonly ColorMatrix2 faded = new()
   {
      aemw = 1.5f,
      aenb = 1.45f,
      aeng = 1.16f,
      aenl = 1.0f,
      aenm = -0.1f, aenn = -0.02f, aeno = -0.07f
   } * Saturate(1.1f) * Contrast(1.33f);

   private static readonly ColorMatrix2 vivid = new()
   {
      aemw = 1.538f, aemx = -0.062f, aemy = -0.262f,
      aena = -0.022f, aenb = 1.578f, aenc = -0.022f,
      aene = 0.216f, aenf = -0.16f, aeng = 1.5831f, aenl = 1.0f,
      aenm = 0.02f, aenn = -0.05f, aeno = -0.05f
   };

   public static ColorMatrix2 GetWarm() => warm;

   public static ColorMatrix2 GetGrayscale() => grayscale;

   public static ColorMatrix2 GetCool() => cool;

   public static ColorMatrix2 GetRose() => rose;

   public static ColorMatrix2 GetMint() => mint;

   public static ColorMatrix2 GetOcean() => ocean;

   public static ColorMatrix2 GetAmber() => amber;

   public static ColorMatrix2 GetSlate() => slate;

   public static ColorMatrix2 GetInvert() => invert;

   public static ColorMatrix2 GetVintage() => vintage;

   public static ColorMatrix2 GetFaded() => faded;

   public static ColorMatrix2 GetVivid() => vivid;

   /// <summary>
   /// Scales the three color channels by factor, keeps aenl at 1 and adds no offsets. Guard2 checks
   /// the factor against zero first.
   /// </summary>
   public static ColorMatrix2 UniformScale(float factor)
   {
      Guard2.RequireLessThan(factor, 0.0f, ResourceStrings.ResolveString(1898407450));
      return new ColorMatrix2()
      {
         aemw = factor, aenb = factor, aeng = factor, aenl = 1.0f
      };
   }

   public static ColorMatrix2 Contrast(float factor)
   {
      Guard2.RequireLessThan(factor, 0.0f, ResourceStrings.ResolveString(1898407450));
      // The offset keeps mid-gray fixed: factor 1.35 gives offset -0.175, and 0.5 * 1.35 - 0.175 =
      // 0.5.
      float offset = (-0.5f * factor) + 0.5f;
      return new ColorMatrix2()
      {
         aemw = factor, aenb = factor, aeng = factor, aenl = 1.0f,
         aenm = offset, aenn = offset, aeno = offset
      };
   }

   public static ColorMatrix2 Desaturate(float amount)
   {
      Guard2.RequireInRange(amount, 0.0f, 1.0f, ResourceStrings.ResolveString(1898407450));
      // amount is inverted, so amount 0 gives the identity (aemw 1, aena 0, aene 0) and amount 1
      // gives the grayscale preset. Each triple's third weight is derived so that the triple sums
      // to 1.
      amount = 1.0f - amount;
      ColorMatrix2 matrix = default;
      matrix.aemw = 0.299f + (0.701f * amount);
      matrix.aena = 0.587f - (0.587f * amount);
      matrix.aene = 1.0f - (matrix.aemw + matrix.aena);
      matrix.aemx = 0.299f - (0.299f * amount);
      matrix.aenb = 0.587f + (0.413f * amount);
      matrix.aenf = 1.0f - (matrix.aemx + matrix.aenb);
      matrix.aemy = 0.299f - (0.299f * amount);
      matrix.aenc = 0.587f - (0.587f * amount);
      matrix.aeng = 1.0f - (matrix.aemy + matrix.aenc);
      matrix.aenl = 1.0f;
      return matrix;
   }

   public static ColorMatrix2 DesaturateRec709(float amount)
   {
      Guard2.RequireInRange(amount, 0.0f, 1.0f, ResourceStrings.ResolveString(1898407450));
      // Same construction as Desaturate, with weights 0.2126 and 0.7152; at amount 1 the third
      // weight works out to 0.0722.
      amount = 1.0f - amount;
      ColorMatrix2 matrix = default;
      matrix.aemw = 0.2126f + (0.7874f * amount);
      matrix.aena = 0.7152f - (0.7152f * amount);
      matrix.aene = 1.0f - (matrix.aemw + matrix.aena);
      matrix.aemx = 0.2126f - (0.2126f * amount);
      matrix.aenb = 0.7152f + (0.2848f * amount);
      matrix.aenf = 1.0f - (matrix.aemx + matrix.aenb);
      matrix.aemy = 0.2126f - (0.2126f * amount);
      matrix.aenc = 0.7152f - (0.7152f * amount);
      matrix.aeng = 1.0f - (matrix.aemy + matrix.aenc);
      matrix.aenl = 1.0f;
      return matrix;
   }

   public static ColorMatrix2 HueRotate(float angle)
   {
      // Normalizes the angle into [0, 360): -30 % 360 stays -30 and the loop lifts it to 330,
      // while 725 becomes 5. At angle 0, cos is 1 and sin is 0, which yields the identity.
      angle %= 360.0f;
      while (angle < 0.0)
         angle += 360.0f;
      float radians = AngleConverter.bjme(angle);
      float cos = MathF.Cos(radians);
      float sin = MathF.Sin(radians);
      return new ColorMatrix2()
      {
         aemw = 0.213f + (cos * 0.787f) - (sin * 0.213f), aena = 0.715f - (cos * 0.715f) - (sin * 0.715f), aene = 0.072f - (cos * 0.072f) + (sin * 0.928f),
         aemx = 0.213f - (cos * 0.213f) + (sin * 0.143f), aenb = 0.715f + (cos * 0.285f) + (sin * 0.14f), aenf = 0.072f - (cos * 0.072f) - (sin * 0.283f),
         aemy = 0.213f - (cos * 0.213f) - (sin * 0.787f), aenc = 0.715f - (cos * 0.715f) + (sin * 0.715f), aeng = 0.072f + (cos * 0.928f) + (sin * 0.072f),
         aenl = 1.0f
      };
   }

   public static ColorMatrix2 Negate(float amount)
   {
      Guard2.RequireInRange(amount, 0.0f, 1.0f, ResourceStrings.ResolveString(1898407450));
      // scale falls from 1 to -1 as amount rises from 0 to 1, and the offset equals amount. Amount
      // 1 maps a channel value v to 1 - v, and amount 0.5 flattens every channel to 0.5.
      float scale = 1.0f - (2.0f * amount);
      return new()
      {
         aemw = scale, aenb = scale, aeng = scale, aenl = 1.0f,
         aenm = amount, aenn = amount, aeno = amount
      };
   }

   /// <summary>
   /// Leaves the color channels unchanged and scales only aenl by amount.
   /// </summary>
   public static ColorMatrix2 Opacity(float amount)
   {
      Guard2.RequireInRange(amount, 0.0f, 1.0f, ResourceStrings.ResolveString(1898407450));
      return new()
      {
         aemw = 1.0f, aenb = 1.0f, aeng = 1.0f, aenl = amount
      };
   }

   /// <summary>
   /// Amount 1 yields the identity. Larger values push aemw above 1 and aena below 0: 1.2 gives
   /// aemw 1.1574, aena -0.143 and aene -0.0144.
   /// </summary>
   public static ColorMatrix2 Saturate(float amount)
   {
      Guard2.RequireLessThan(amount, 0.0f, ResourceStrings.ResolveString(1898407450));
      ColorMatrix2 matrix = default;
      matrix.aemw = 0.213f + (0.787f * amount);
      matrix.aena = 0.715f - (0.715f * amount);
      matrix.aene = 1.0f - (matrix.aemw + matrix.aena);
      matrix.aemx = 0.213f - (0.213f * amount);
      matrix.aenb = 0.715f + (0.285f * amount);
      matrix.aenf = 1.0f - (matrix.aemx + matrix.aenb);
      matrix.aemy = 0.213f - (0.213f * amount);
      matrix.aenc = 0.715f - (0.715f * amount);
      matrix.aeng = 1.0f - (matrix.aemy + matrix.aenc);
      matrix.aenl = 1.0f;
      return matrix;
   }

   public static ColorMatrix2 Brightness(float amount)
   {
      Guard2.RequireLessThan(amount, 0.0f, ResourceStrings.ResolveString(1898407450));
      // Subtracting 1 turns the factor into an additive offset: 1 leaves colors unchanged, and 1.2
      // adds 0.2 to each channel.
      amount--;
      return new ColorMatrix2()
      {
         aemw = 1.0f, aenb = 1.0f, aeng = 1.0f, aenl = 1.0f,
         aenm = amount, aenn = amount, aeno = amount
      };
   }

   public static ColorMatrix2 Sepia(float amount)
   {
      Guard2.RequireInRange(amount, 0.0f, 1.0f, ResourceStrings.ResolveString(1898407450));
      // Inverted like Desaturate: amount 0 gives the identity, and amount 1 gives the full weights
      // 0.393, 0.769, 0.189 and so on.
      amount = 1.0f - amount;
      return new ColorMatrix2()
      {
         aemw = 0.393f + (0.607f * amount), aena = 0.769f - (0.769f * amount), aene = 0.189f - (0.189f * amount),
         aemx = 0.349f - (0.349f * amount), aenb = 0.686f + (0.314f * amount), aenf = 0.168f - (0.168f * amount),
         aemy = 0.272f - (0.272f * amount), aenc = 0.534f - (0.534f * amount), aeng = 0.131f + (0.869f * amount),
         aenl = 1.0f
      };
   }
}
