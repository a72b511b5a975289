/*
 * Converts a lightness and u, v colour in a PaintPresets value to XYZ, relative to the white point
 * ajkj. The white point's chromaticity comes from ComputeUPrime and ComputeVPrime. Y comes from
 * lightness alone, and X and Z are then solved from u, v and Y.
 */
using System;
using System.Runtime.CompilerServices;
using static System.MathF;

internal sealed class LuvConverter
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static float ComputeUPrime(in ContextType white)
	{
		return 4f * white.anqx / (white.anqx + 15f * white.anqy + 3f * white.anqz);
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static float ComputeVPrime(in ContextType white)
	{
		return 9f * white.anqy / (white.anqx + 15f * white.anqy + 3f * white.anqz);
	}
	public ContextType ToXyz(in PaintPresets a)
	{
		var lightness = a.ajkg;
		var whiteU = ComputeUPrime(in a.ajkj);
		var whiteV = ComputeVPrime(in a.ajkj);
		var kappa = 903.2963f;
		var threshold = 8.000001f;
		var u = a.ajkh;
		var v = a.ajki;
		float y;
		float x;
		float z;
		if (lightness > threshold)
		{
			y = AbsDifferenceSums.vtm((lightness + 16f) / 116f);
		}
		else
		{
			y = lightness / kappa;
		}
		// X and Z are solved linearly through slope and offset, with Z = X·slope + offset. At
		// lightness 0 with u and v at 0, slope is 0/0, so X and Z become NaN. The clamps below
		// turn them into 0, and the result is black.
		var slope = (52f * lightness / (u + 13f * lightness * whiteU) - 1f) / 3f;
		var offset = -5f * y;
		x = (y * (39f * lightness / (v + 13f * lightness * whiteV) - 5f) - offset) / (slope - -0.3333333f);
		z = x * slope + offset;
		if (float.IsNaN(x) || x < 0f)
		{
			x = 0f;
		}
		if (float.IsNaN(y) || y < 0f)
		{
			y = 0f;
		}
		if (float.IsNaN(z) || z < 0f)
		{
			z = 0f;
		}
		return new ContextType(x, y, z);
	}
}
