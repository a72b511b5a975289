/*
 * Supplies 4x5 color matrices: fixed preset filters kept in static fields, and factory methods
 * that build an adjustment from an amount. The grayscale preset spreads each input channel's
 * weight across one row, so rows are the input red, green, blue and alpha, columns are the
 * outputs, and the Offset fields add a constant to each output channel. Sepia and vintage are
 * composed when the type loads by multiplying a base matrix with desaturate and contrast matrices.
 */
using System;

internal static class ColorMatrices
{
	private static readonly Matrix4x5 highContrast = new Matrix4x5
	{
		M11 = 0.618f, M12 = 0.163f, M13 = 0.163f, M21 = 0.32f, M22 = 0.775f, M23 = 0.32f, M31 = 0.062f, M32 = 0.062f, M33 = 0.516f, M44 = 1f,
	};

	/// <summary>
	/// Uses the luma weights 0.299, 0.587 and 0.114, so every output channel gets the same gray
	/// value, and white stays white because the weights sum to 1.
	/// </summary>
	private static readonly Matrix4x5 grayscale = new Matrix4x5
	{
		M11 = 0.299f, M12 = 0.299f, M13 = 0.299f, M21 = 0.587f, M22 = 0.587f, M23 = 0.587f, M31 = 0.114f, M32 = 0.114f, M33 = 0.114f, M44 = 1f,
	};

	private static readonly Matrix4x5 warm = new Matrix4x5
	{
		M11 = 0.8f, M12 = 0.258f, M21 = 0.2f, M22 = 0.742f, M23 = 0.142f, M33 = 0.858f, M44 = 1f,
	};

	private static readonly Matrix4x5 cool = new Matrix4x5
	{
		M11 = 0.625f, M12 = 0.7f, M21 = 0.375f, M22 = 0.3f, M23 = 0.3f, M33 = 0.7f, M44 = 1f,
	};

	private static readonly Matrix4x5 soft = new Matrix4x5
	{
		M11 = 0.817f, M12 = 0.333f, M21 = 0.183f, M22 = 0.667f, M23 = 0.125f, M33 = 0.875f, M44 = 1f,
	};

	private static readonly Matrix4x5 muted = new Matrix4x5
	{
		M11 = 0.567f, M12 = 0.558f, M21 = 0.433f, M22 = 0.442f, M23 = 0.242f, M33 = 0.758f, M44 = 1f,
	};

	private static readonly Matrix4x5 faded = new Matrix4x5
	{
		M11 = 0.967f, M21 = 0.33f, M22 = 0.733f, M23 = 0.183f, M32 = 0.267f, M33 = 0.817f, M44 = 1f,
	};

	private static readonly Matrix4x5 darkened = new Matrix4x5
	{
		M11 = 0.95f, M21 = 0.05f, M22 = 0.433f, M23 = 0.475f, M32 = 0.567f, M33 = 0.525f, M44 = 1f,
	};

	private static readonly Matrix4x5 invert = new Matrix4x5
	{
		M11 = 1.5f, M12 = 1.5f, M13 = 1.5f, M21 = 1.5f, M22 = 1.5f, M23 = 1.5f, M31 = 1.5f, M32 = 1.5f, M33 = 1.5f, M44 = 1f, OffsetX = -1f,
		OffsetY = -1f, OffsetZ = -1f,
	};

	/// <summary>
	/// The base scales each channel and lifts it by a small offset, and the result is then
	/// multiplied by a desaturation of 1.2 and a contrast of 1.35.
	/// </summary>
	private static readonly Matrix4x5 sepia = new Matrix4x5
	{
		M11 = 0.7297023f, M22 = 0.6109577f, M33 = 0.597218f, M44 = 1f, OffsetX = 0.105f, OffsetY = 0.145f, OffsetZ = 0.155f
	} * CreateDesaturateMatrix(1.2f) * CreateContrastMatrix(1.35f);

	private static readonly Matrix4x5 vintage = new Matrix4x5
	{
		M11 = 1.5f, M22 = 1.45f, M33 = 1.16f, M44 = 1f, OffsetX = -0.1f, OffsetY = -0.02f, OffsetZ = -0.07f
	} * CreateDesaturateMatrix(1.1f) * CreateContrastMatrix(1.33f);

	private static readonly Matrix4x5 vivid = new Matrix4x5
	{
		M11 = 1.538f, M12 = -0.062f, M13 = -0.262f, M21 = -0.022f, M22 = 1.578f, M23 = -0.022f, M31 = 0.216f, M32 = -0.16f, M33 = 1.5831f,
		M44 = 1f, OffsetX = 0.02f, OffsetY = -0.05f, OffsetZ = -0.05f,
	};

	public static Matrix4x5 GetHighContrastMatrix()
	{
		return ColorMatrices.highContrast;
	}

	public static Matrix4x5 GetGrayscaleMatrix()
	{
		return ColorMatrices.grayscale;
	}

	public static Matrix4x5 GetWarmMatrix()
	{
		return ColorMatrices.warm;
	}

	public static Matrix4x5 GetCoolMatrix()
	{
		return ColorMatrices.cool;
	}

	public static Matrix4x5 GetSoftMatrix()
	{
		return ColorMatrices.soft;
	}

	public static Matrix4x5 GetMutedMatrix()
	{
		return ColorMatrices.muted;
	}

	public static Matrix4x5 GetFadedMatrix()
	{
		return ColorMatrices.faded;
	}

	public static Matrix4x5 GetDarkenedMatrix()
	{
		return ColorMatrices.darkened;
	}

	public static Matrix4x5 GetInvertMatrix()
	{
		return ColorMatrices.invert;
	}

	public static Matrix4x5 GetSepiaMatrix()
	{
		return ColorMatrices.sepia;
	}

	public static Matrix4x5 GetVintageMatrix()
	{
		return ColorMatrices.vintage;
	}

	public static Matrix4x5 GetVividMatrix()
	{
		return ColorMatrices.vivid;
	}

	/// <summary>
	/// Scales red, green and blue by amount and leaves alpha as it is; amount is checked against a
	/// lower bound of 0.
	/// </summary>
	public static Matrix4x5 CreateScaleMatrix(float amount)
	{
		Guard.EnsureNotLessThan(amount, 0f, ResourceStrings.GetString(-1865160587));
		return new Matrix4x5
		{
			M11 = amount, M22 = amount, M33 = amount, M44 = 1f
		};
	}

	/// <summary>
	/// Stretches values around mid-gray: the offset is 0.5 - 0.5 * amount, so for 1.35 it is -0.175
	/// and 0.5 maps to 0.675 - 0.175 = 0.5, while amount 0 turns every color into 0.5.
	/// </summary>
	public static Matrix4x5 CreateContrastMatrix(float amount)
	{
		Guard.EnsureNotLessThan(amount, 0f, ResourceStrings.GetString(-1865160587));
		float offset = (-0.5f * amount) + 0.5f;
		return new Matrix4x5
		{
			M11 = amount, M22 = amount, M33 = amount, M44 = 1f, OffsetX = offset, OffsetY = offset, OffsetZ = offset
		};
	}

	/// <summary>
	/// After amount is inverted, input 0 gives the identity and input 1 gives the 0.299/0.587/0.114
	/// gray matrix. The blue weight of each output is 1 minus its red and green weights, so every
	/// output's weights sum to 1 and white stays white.
	/// </summary>
	public static Matrix4x5 CreateSaturationMatrix(float amount)
	{
		Guard.EnsureInRange(amount, 0f, 1f, ResourceStrings.GetString(-1865160587));
		amount = 1f - amount;
		Matrix4x5 result = default(Matrix4x5);
		result.M11 = 0.299f + (0.701f * amount);
		result.M21 = 0.587f - (0.587f * amount);
		result.M31 = 1f - (result.M11 + result.M21);
		result.M12 = 0.299f - (0.299f * amount);
		result.M22 = 0.587f + (0.413f * amount);
		result.M32 = 1f - (result.M12 + result.M22);
		result.M13 = 0.299f - (0.299f * amount);
		result.M23 = 0.587f - (0.587f * amount);
		result.M33 = 1f - (result.M13 + result.M23);
		result.M44 = 1f;
		return result;
	}

	/// <summary>
	/// Same scheme with the Rec. 709 weights 0.2126 and 0.7152, with the blue weight again derived
	/// as 1 minus the others.
	/// </summary>
	public static Matrix4x5 CreateRec709SaturationMatrix(float amount)
	{
		Guard.EnsureInRange(amount, 0f, 1f, ResourceStrings.GetString(-1865160587));
		amount = 1f - amount;
		Matrix4x5 result = default(Matrix4x5);
		result.M11 = 0.2126f + (0.7874f * amount);
		result.M21 = 0.7152f - (0.7152f * amount);
		result.M31 = 1f - (result.M11 + result.M21);
		result.M12 = 0.2126f - (0.2126f * amount);
		result.M22 = 0.7152f + (0.2848f * amount);
		result.M32 = 1f - (result.M12 + result.M22);
		result.M13 = 0.2126f - (0.2126f * amount);
		result.M23 = 0.7152f - (0.7152f * amount);
		result.M33 = 1f - (result.M13 + result.M23);
		result.M44 = 1f;
		return result;
	}

	/// <summary>
	/// Normalizes the angle into [0, 360): the C# remainder keeps the sign, so -90 stays -90 and
	/// the loop lifts it to 270. At 0 degrees cos is 1 and sin is 0, which reduces the matrix to
	/// the identity.
	/// </summary>
	public static Matrix4x5 CreateHueRotateMatrix(float degrees)
	{
		degrees %= 360f;
		while (degrees < 0f) {
			degrees += 360f;
		}

		float radians = AngleConverter.DegreesToRadians(degrees);
		float cos = MathF.Cos(radians);
		float sin = MathF.Sin(radians);
		return new Matrix4x5
		{
			M11 = (0.213f + (cos * 0.787f)) - (sin * 0.213f), M21 = (0.715f - (cos * 0.715f)) - (sin * 0.715f), M31 = (0.072f - (cos * 0.072f)) + (sin * 0.928f), M12 = (0.213f - (cos * 0.213f)) + (sin * 0.143f), M22 = (0.715f + (cos * 0.285f)) + (sin * 0.14f),
			M32 = (0.072f - (cos * 0.072f)) - (sin * 0.283f), M13 = (0.213f - (cos * 0.213f)) - (sin * 0.787f), M23 = (0.715f - (cos * 0.715f)) + (sin * 0.715f), M33 = (0.072f + (cos * 0.928f)) + (sin * 0.072f), M44 = 1f
		};
	}

	/// <summary>
	/// Each channel becomes c * (1 - 2a) + a, so a = 0 keeps c, a = 1 gives 1 - c, and a = 0.5
	/// flattens every channel to 0.5.
	/// </summary>
	public static Matrix4x5 CreateInvertBlendMatrix(float amount)
	{
		Guard.EnsureInRange(amount, 0f, 1f, ResourceStrings.GetString(-1865160587));
		float scale = 1f - (2f * amount);
		return new Matrix4x5
		{
			M11 = scale, M22 = scale, M33 = scale, M44 = 1f, OffsetX = amount, OffsetY = amount, OffsetZ = amount
		};
	}

	public static Matrix4x5 CreateOpacityMatrix(float amount)
	{
		Guard.EnsureInRange(amount, 0f, 1f, ResourceStrings.GetString(-1865160587));
		return new Matrix4x5
		{
			M11 = 1f, M22 = 1f, M33 = 1f, M44 = amount
		};
	}

	/// <summary>
	/// Unlike CreateSaturationMatrix, amount is used without inverting and may exceed 1: 1 gives
	/// the identity, 0 gives full gray, and values above 1, such as the 1.2 used for sepia, push
	/// colors away from gray.
	/// </summary>
	public static Matrix4x5 CreateDesaturateMatrix(float amount)
	{
		Guard.EnsureNotLessThan(amount, 0f, ResourceStrings.GetString(-1865160587));
		Matrix4x5 result = default(Matrix4x5);
		result.M11 = 0.213f + (0.787f * amount);
		result.M21 = 0.715f - (0.715f * amount);
		result.M31 = 1f - (result.M11 + result.M21);
		result.M12 = 0.213f - (0.213f * amount);
		result.M22 = 0.715f + (0.285f * amount);
		result.M32 = 1f - (result.M12 + result.M22);
		result.M13 = 0.213f - (0.213f * amount);
		result.M23 = 0.715f - (0.715f * amount);
		result.M33 = 1f - (result.M13 + result.M23);
		result.M44 = 1f;
		return result;
	}

	/// <summary>
	/// Amount 1 is the identity, and anything else becomes an offset added to each color channel,
	/// e.g. 1.2 adds 0.2 and 0.5 subtracts 0.5.
	/// </summary>
	public static Matrix4x5 CreateBrightnessMatrix(float amount)
	{
		Guard.EnsureNotLessThan(amount, 0f, ResourceStrings.GetString(-1865160587));
		amount -= 1f;
		return new Matrix4x5
		{
			M11 = 1f, M22 = 1f, M33 = 1f, M44 = 1f, OffsetX = amount, OffsetY = amount, OffsetZ = amount
		};
	}

	/// <summary>
	/// Interpolates between the identity at 0 and the full sepia coefficients at 1, where the red
	/// output is 0.393 R + 0.769 G + 0.189 B.
	/// </summary>
	public static Matrix4x5 CreateSepiaMatrix(float amount)
	{
		Guard.EnsureInRange(amount, 0f, 1f, ResourceStrings.GetString(-1865160587));
		amount = 1f - amount;
		return new Matrix4x5
		{
			M11 = 0.393f + (0.607f * amount), M21 = 0.769f - (0.769f * amount), M31 = 0.189f - (0.189f * amount), M12 = 0.349f - (0.349f * amount), M22 = 0.686f + (0.314f * amount), M32 = 0.168f - (0.168f * amount), M13 = 0.272f - (0.272f * amount), M23 = 0.534f - (0.534f * amount), M33 = 0.131f + (0.869f * amount), M44 = 1f
		};
	}
}
