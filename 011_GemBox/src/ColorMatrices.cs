/*
 * Supplies fixed and parameterised ColorMatrix values for image effects. The static constructor
 * builds twelve fixed matrices once, and the Get methods hand back those stored values. Vintage
 * and Sunset are built by multiplying a base matrix with results of CreateSaturate and
 * CreateScale, so those two methods must keep working for the type to initialise. The Create
 * methods build a new matrix on each call. Most of them reject out-of-range input with
 * ArgumentOutOfRangeException, and several interpolate between the identity and a fixed effect.
 */
using System;

internal static class ColorMatrices
{
	private static readonly ColorMatrix Protanopia;

	private static readonly ColorMatrix Grayscale;

	private static readonly ColorMatrix Deuteranopia;

	private static readonly ColorMatrix Protanomaly;

	private static readonly ColorMatrix Deuteranomaly;

	private static readonly ColorMatrix Tritanomaly;

	private static readonly ColorMatrix Warm;

	private static readonly ColorMatrix Cool;

	private static readonly ColorMatrix HighContrast;

	private static readonly ColorMatrix Vintage;

	private static readonly ColorMatrix Sunset;

	private static readonly ColorMatrix Technicolor;

	/// <summary>
	/// Any field not named in an initializer keeps whatever ColorMatrix gives by default. The
	/// sparse matrices, Deuteranopia through Cool, rely on that default for their missing
	/// coefficients. AlphaA is set to 1 in all twelve.
	/// </summary>
	static ColorMatrices()
	{
		Protanopia = new ColorMatrix
		{
			RedR = 0.618f,
			GreenR = 0.163f,
			BlueR = 0.163f,
			RedG = 0.32f,
			GreenG = 0.775f,
			BlueG = 0.32f,
			RedB = 0.062f,
			GreenB = 0.062f,
			BlueB = 0.516f,
			AlphaA = 1f
		};
		Grayscale = new ColorMatrix
		{
			RedR = 0.299f,
			GreenR = 0.299f,
			BlueR = 0.299f,
			RedG = 0.587f,
			GreenG = 0.587f,
			BlueG = 0.587f,
			RedB = 0.114f,
			GreenB = 0.114f,
			BlueB = 0.114f,
			AlphaA = 1f
		};
		Deuteranopia = new ColorMatrix
		{
			RedR = 0.8f,
			GreenR = 0.258f,
			RedG = 0.2f,
			GreenG = 0.742f,
			BlueG = 0.142f,
			BlueB = 0.858f,
			AlphaA = 1f
		};
		Protanomaly = new ColorMatrix
		{
			RedR = 0.625f,
			GreenR = 0.7f,
			RedG = 0.375f,
			GreenG = 0.3f,
			BlueG = 0.3f,
			BlueB = 0.7f,
			AlphaA = 1f
		};
		Deuteranomaly = new ColorMatrix
		{
			RedR = 0.817f,
			GreenR = 0.333f,
			RedG = 0.183f,
			GreenG = 0.667f,
			BlueG = 0.125f,
			BlueB = 0.875f,
			AlphaA = 1f
		};
		Tritanomaly = new ColorMatrix
		{
			RedR = 0.567f,
			GreenR = 0.558f,
			RedG = 0.433f,
			GreenG = 0.442f,
			BlueG = 0.242f,
			BlueB = 0.758f,
			AlphaA = 1f
		};
		Warm = new ColorMatrix
		{
			RedR = 0.967f,
			RedG = 0.33f,
			GreenG = 0.733f,
			BlueG = 0.183f,
			GreenB = 0.267f,
			BlueB = 0.817f,
			AlphaA = 1f
		};
		Cool = new ColorMatrix
		{
			RedR = 0.95f,
			RedG = 0.05f,
			GreenG = 0.433f,
			BlueG = 0.475f,
			GreenB = 0.567f,
			BlueB = 0.525f,
			AlphaA = 1f
		};
		// All nine colour coefficients equal 1.5, so the three colour outputs come out identical
		// whatever the channel ordering, and each also receives the -1 offset.
		HighContrast = new ColorMatrix
		{
			RedR = 1.5f,
			GreenR = 1.5f,
			BlueR = 1.5f,
			RedG = 1.5f,
			GreenG = 1.5f,
			BlueG = 1.5f,
			RedB = 1.5f,
			GreenB = 1.5f,
			BlueB = 1.5f,
			AlphaA = 1f,
			RedOffset = -1f,
			GreenOffset = -1f,
			BlueOffset = -1f
		};
		// The base matrix is combined with CreateSaturate(1.2f) and then CreateScale(1.35f)
		// through ColorMatrix's * operator, left to right. The order matters because matrix
		// products do not commute in general. CreateScale(1.35f) contributes diagonal 1.35 with
		// offsets of -0.175.
		Vintage = new ColorMatrix
		{
			RedR = 0.7297023f,
			GreenG = 0.6109577f,
			BlueB = 0.597218f,
			AlphaA = 1f,
			RedOffset = 0.105f,
			GreenOffset = 0.145f,
			BlueOffset = 0.155f
		} * CreateSaturate(1.2f) * CreateScale(1.35f);
		// Same composition as Vintage, here with saturation 1.1 and scale 1.33, whose offsets are
		// 0.5 - 0.665 = -0.165.
		Sunset = new ColorMatrix
		{
			RedR = 1.5f,
			GreenG = 1.45f,
			BlueB = 1.16f,
			AlphaA = 1f,
			RedOffset = -0.1f,
			GreenOffset = -0.02f,
			BlueOffset = -0.07f
		} * CreateSaturate(1.1f) * CreateScale(1.33f);
		Technicolor = new ColorMatrix
		{
			RedR = 1.538f,
			GreenR = -0.062f,
			BlueR = -0.262f,
			RedG = -0.022f,
			GreenG = 1.578f,
			BlueG = -0.022f,
			RedB = 0.216f,
			GreenB = -0.16f,
			BlueB = 1.5831f,
			AlphaA = 1f,
			RedOffset = 0.02f,
			GreenOffset = -0.05f,
			BlueOffset = -0.05f
		};
	}

	/// <summary>
	/// Each getter returns the readonly field assigned once in the static constructor.
	/// </summary>
	public static ColorMatrix GetProtanopia()
	{
		return Protanopia;
	}

	public static ColorMatrix GetGrayscale()
	{
		return Grayscale;
	}

	public static ColorMatrix GetDeuteranopia()
	{
		return Deuteranopia;
	}

	public static ColorMatrix GetProtanomaly()
	{
		return Protanomaly;
	}

	public static ColorMatrix GetDeuteranomaly()
	{
		return Deuteranomaly;
	}

	public static ColorMatrix GetTritanomaly()
	{
		return Tritanomaly;
	}

	public static ColorMatrix GetWarm()
	{
		return Warm;
	}

	public static ColorMatrix GetCool()
	{
		return Cool;
	}

	public static ColorMatrix GetHighContrast()
	{
		return HighContrast;
	}

	public static ColorMatrix GetVintage()
	{
		return Vintage;
	}

	public static ColorMatrix GetSunset()
	{
		return Sunset;
	}

	public static ColorMatrix GetTechnicolor()
	{
		return Technicolor;
	}

	/// <summary>
	/// Only RedR, GreenG and BlueB carry value, with AlphaA kept at 1. For example, 0.5 puts 0.5 on
	/// those three diagonal entries.
	/// </summary>
	public static ColorMatrix CreateTint(float value)
	{
		if (value < 0f)
		{
			throw new ArgumentOutOfRangeException(nameof(value));
		}
		return new ColorMatrix
		{
			RedR = value,
			GreenG = value,
			BlueB = value,
			AlphaA = 1f
		};
	}

	public static ColorMatrix CreateScale(float value)
	{
		if (value < 0f)
		{
			throw new ArgumentOutOfRangeException(nameof(value));
		}
		// The offset is 0.5 - 0.5 * value. Value 1 gives diagonal 1 and offset 0, value 1.35 gives
		// offset -0.175, and value 0 gives diagonal 0 and offset 0.5. If offsets are added to the
		// scaled channels, 0.5 maps to 0.5 for every value.
		float num = (0f - 0.5f) * value + 0.5f;
		return new ColorMatrix
		{
			RedR = value,
			GreenG = value,
			BlueB = value,
			AlphaA = 1f,
			RedOffset = num,
			GreenOffset = num,
			BlueOffset = num
		};
	}

	public static ColorMatrix CreateDesaturate(float value)
	{
		// The comparisons are negated so that NaN fails both tests and is rejected along with
		// values outside 0..1.
		if (!(value >= 0f) || !(value <= 1f))
		{
			throw new ArgumentOutOfRangeException(nameof(value));
		}
		// The argument is inverted, so it measures how much to desaturate. Argument 0 becomes 1
		// and yields the identity. Argument 1 becomes 0 and yields 0.299, 0.587 and 0.114 in every
		// group, the same nine coefficients as Grayscale. The third entry of each group is 1 minus
		// the other two, so every group sums to 1.
		value = 1f - value;
		return new ColorMatrix
		{
			RedR = 0.299f + 0.701f * value,
			RedG = 0.587f - 0.587f * value,
			RedB = 1f - (0.299f + 0.701f * value + (0.587f - 0.587f * value)),
			GreenR = 0.299f - 0.299f * value,
			GreenG = 0.587f + 0.413f * value,
			GreenB = 1f - (0.299f - 0.299f * value + (0.587f + 0.413f * value)),
			BlueR = 0.299f - 0.299f * value,
			BlueG = 0.587f - 0.587f * value,
			BlueB = 1f - (0.299f - 0.299f * value + (0.587f - 0.587f * value)),
			AlphaA = 1f
		};
	}

	public static ColorMatrix CreateLuminanceDesaturate(float value)
	{
		if (!(value >= 0f) || !(value <= 1f))
		{
			throw new ArgumentOutOfRangeException(nameof(value));
		}
		// Same scheme as CreateDesaturate but with weights 0.2126 and 0.7152. At argument 1 the
		// derived third weight is 1 - 0.2126 - 0.7152 = 0.0722.
		value = 1f - value;
		return new ColorMatrix
		{
			RedR = 0.2126f + 0.7874f * value,
			RedG = 0.7152f - 0.7152f * value,
			RedB = 1f - (0.2126f + 0.7874f * value + (0.7152f - 0.7152f * value)),
			GreenR = 0.2126f - 0.2126f * value,
			GreenG = 0.7152f + 0.2848f * value,
			GreenB = 1f - (0.2126f - 0.2126f * value + (0.7152f + 0.2848f * value)),
			BlueR = 0.2126f - 0.2126f * value,
			BlueG = 0.7152f - 0.7152f * value,
			BlueB = 1f - (0.2126f - 0.2126f * value + (0.7152f - 0.7152f * value)),
			AlphaA = 1f
		};
	}

	public static ColorMatrix CreateHueRotate(float angle)
	{
		// The % operator keeps the sign of the dividend, so the loop lifts negative results into
		// [0, 360). For example, -90 stays -90 after the remainder and becomes 270 after the loop,
		// and 720 becomes 0.
		angle %= 360f;
		while (angle < 0f)
		{
			angle += 360f;
		}
		float value = AngleConverter.DegreesToRadians(angle);
		float num = MathF.Cos(value);
		float num2 = MathF.Sin(value);
		// At angle 0 (cos 1, sin 0) every entry reduces to the identity. In each Red, Green and
		// Blue group the cos and sin coefficients cancel (for example -0.213 - 0.715 + 0.928 = 0),
		// so each group sums to 1 for any angle.
		return new ColorMatrix
		{
			RedR = 0.213f + num * 0.787f - num2 * 0.213f,
			RedG = 0.715f - num * 0.715f - num2 * 0.715f,
			RedB = 0.072f - num * 0.072f + num2 * 0.928f,
			GreenR = 0.213f - num * 0.213f + num2 * 0.143f,
			GreenG = 0.715f + num * 0.285f + num2 * 0.14f,
			GreenB = 0.072f - num * 0.072f - num2 * 0.283f,
			BlueR = 0.213f - num * 0.213f - num2 * 0.787f,
			BlueG = 0.715f - num * 0.715f + num2 * 0.715f,
			BlueB = 0.072f + num * 0.928f + num2 * 0.072f,
			AlphaA = 1f
		};
	}

	public static ColorMatrix CreateContrast(float offsetMultiplier)
	{
		if (offsetMultiplier < 0f || offsetMultiplier > 1f)
		{
			throw new ArgumentOutOfRangeException(nameof(offsetMultiplier));
		}
		// The diagonal is 1 - 2m and the offset is m. m = 0 gives the identity, and m = 0.25 gives
		// diagonal 0.5 with offsets 0.25. m = 0.5 gives diagonal 0 with offsets 0.5, and m = 1
		// gives diagonal -1 with offsets 1.
		float num = 1f - 2f * offsetMultiplier;
		return new ColorMatrix
		{
			RedR = num,
			GreenG = num,
			BlueB = num,
			AlphaA = 1f,
			RedOffset = offsetMultiplier,
			GreenOffset = offsetMultiplier,
			BlueOffset = offsetMultiplier
		};
	}

	public static ColorMatrix CreateOpacity(float opacity)
	{
		if (opacity < 0f || opacity > 1f)
		{
			throw new ArgumentOutOfRangeException(nameof(opacity));
		}
		// The colour diagonal stays at 1, and only AlphaA carries the opacity.
		return new ColorMatrix
		{
			RedR = 1f,
			GreenG = 1f,
			BlueB = 1f,
			AlphaA = opacity
		};
	}

	public static ColorMatrix CreateSaturate(float saturation)
	{
		// Only a lower bound is checked, so values above 1 are accepted, and Vintage uses 1.2.
		// Saturation 1 gives the identity, while 0 gives 0.213, 0.715 and the derived 0.072 in
		// every group.
		if (!(saturation >= 0f))
		{
			throw new ArgumentOutOfRangeException(nameof(saturation));
		}
		return new ColorMatrix
		{
			RedR = 0.213f + 0.787f * saturation,
			RedG = 0.715f - 0.715f * saturation,
			RedB = 1f - (0.213f + 0.787f * saturation + (0.715f - 0.715f * saturation)),
			GreenR = 0.213f - 0.213f * saturation,
			GreenG = 0.715f + 0.285f * saturation,
			GreenB = 1f - (0.213f - 0.213f * saturation + (0.715f + 0.285f * saturation)),
			BlueR = 0.213f - 0.213f * saturation,
			BlueG = 0.715f - 0.715f * saturation,
			BlueB = 1f - (0.213f - 0.213f * saturation + (0.715f - 0.715f * saturation)),
			AlphaA = 1f
		};
	}

	public static ColorMatrix CreateBrightness(float contrast)
	{
		if (!(contrast >= 0f))
		{
			throw new ArgumentOutOfRangeException(nameof(contrast));
		}
		// The offset is the argument minus 1, over an identity diagonal. Argument 1 gives offset
		// 0, 1.2 gives 0.2, and 0 gives -1.
		float value = contrast - 1f;
		return new ColorMatrix
		{
			RedR = 1f,
			GreenG = 1f,
			BlueB = 1f,
			AlphaA = 1f,
			RedOffset = value,
			GreenOffset = value,
			BlueOffset = value
		};
	}

	public static ColorMatrix CreateSepia(float opacity)
	{
		if (opacity < 0f || opacity > 1f)
		{
			throw new ArgumentOutOfRangeException(nameof(opacity));
		}
		// The argument is inverted as in CreateDesaturate. Opacity 0 yields the identity, and
		// opacity 1 leaves the fixed weights, such as RedR 0.393 and RedG 0.769. Unlike the
		// desaturate groups, these are not forced to sum to 1.
		opacity = 1f - opacity;
		return new ColorMatrix
		{
			RedR = 0.393f + 0.607f * opacity,
			RedG = 0.769f - 0.769f * opacity,
			RedB = 0.189f - 0.189f * opacity,
			GreenR = 0.349f - 0.349f * opacity,
			GreenG = 0.686f + 0.314f * opacity,
			GreenB = 0.168f - 0.168f * opacity,
			BlueR = 0.272f - 0.272f * opacity,
			BlueG = 0.534f - 0.534f * opacity,
			BlueB = 0.131f + 0.869f * opacity,
			AlphaA = 1f
		};
	}
}
