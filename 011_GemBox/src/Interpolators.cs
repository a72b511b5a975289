/*
 * Blends pairs of pixels through a family of nested classes that differ only in which VectorMath
 * blend function they call. Every amount first goes through AlphaPremultiplier.Clamp with bounds 0
 * and 1 before reaching that function. A single pixel pair takes the path ToVector4, blend, then
 * FromVector4 into a fresh default(T). The span overloads work on Vector4 buffers and take either
 * one amount for every element or one amount per element. Most classes keep one shared object in a
 * static readonly field, returned by GetInstance, and hold no other state.
 */
using System;
using System.Numerics;

/// <summary>
/// T is restricted to unmanaged IPixel&lt;T&gt; structs, so pixels here are passed by value. Each
/// closed Interpolators&lt;T&gt; also gets its own copy of every static instance field: for pixel
/// types A and B, Interpolators&lt;A&gt;.ClampedVectorInterpolatorTwo.GetInstance() and
/// Interpolators&lt;B&gt;.ClampedVectorInterpolatorTwo.GetInstance() return two different objects.
/// </summary>
internal static class Interpolators<T> where T : unmanaged, IPixel<T>
{
	/// <summary>
	/// This class overrides only the two span overloads, with VectorMath.BlendOne as the blend. A
	/// single-pixel Interpolate call on it therefore runs whatever BlendStrategy&lt;T&gt; itself
	/// provides.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorOne : BlendStrategy<T>
	{
		/// <summary>
		/// Uniform-amount overload: one amount applies to every element, so it is clamped once
		/// before the loop. Because amount never changes, this gives the same values as clamping
		/// inside the loop.
		/// </summary>
		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			// default(float) is 0f, so the bounds handed to Clamp are 0 and 1.
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			// The loop bound is destination.Length, so x and y must be at least that long. A
			// shorter x or y makes the span indexer throw IndexOutOfRangeException partway
			// through, after the earlier destination elements have already been written. Extra
			// trailing elements in x or y are ignored.
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendOne(x[i], y[i], clamped);
			}
		}

		/// <summary>
		/// Per-element overload: each amounts[i] is clamped on its own, so amounts must also be at
		/// least destination.Length long. With amounts {-0.5, 0.25}, Clamp is called first with
		/// (-0.5, 0, 1) for element 0 and then with (0.25, 0, 1) for element 1.
		/// </summary>
		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendOne(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Blends with VectorMath.BlendTwo in all three methods. The class has no per-instance state,
	/// so the shared object and any newly constructed one behave identically.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorTwo : BlendStrategy<T>
	{
		/// <summary>
		/// Created during type initialization of the closed generic type. Being readonly, the
		/// reference cannot be replaced afterwards.
		/// </summary>
		private static readonly ClampedVectorInterpolatorTwo instance = new ClampedVectorInterpolatorTwo();

		/// <summary>
		/// The constructor is public, so callers can create instances besides the shared one; all
		/// of them give the same results.
		/// </summary>
		public ClampedVectorInterpolatorTwo()
		{
		}

		/// <summary>
		/// Returns the same object on every call for a given T, so reference comparisons against it
		/// hold.
		/// </summary>
		public static ClampedVectorInterpolatorTwo GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// Converts both pixels to Vector4, blends them with the clamped amount, and packs the
		/// result into a new T. x and y are struct copies, so the caller's values are not changed.
		/// </summary>
		public override T Interpolate(T x, T y, float amount)
		{
			// result is a local struct, so FromVector4 fills it in place. Starting from default(T)
			// means any field that FromVector4 does not set stays zero.
			T result = default(T);
			result.FromVector4(VectorMath.BlendTwo(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendTwo(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendTwo(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Same structure as the class above, with VectorMath.BlendThree in the single-pixel path and
	/// both span overloads. Using one function in all three keeps Interpolate consistent with the
	/// span results.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorThree : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorThree instance = new ClampedVectorInterpolatorThree();

		public ClampedVectorInterpolatorThree()
		{
		}

		public static ClampedVectorInterpolatorThree GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendThree(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendThree(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendThree(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendFour. Interpolate clamps the amount again on every call, while the span
	/// overloads clamp once per span or once per element.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorFour : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorFour instance = new ClampedVectorInterpolatorFour();

		public ClampedVectorInterpolatorFour()
		{
		}

		public static ClampedVectorInterpolatorFour GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendFour(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendFour(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendFour(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendFive for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorFive : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorFive instance = new ClampedVectorInterpolatorFive();

		public ClampedVectorInterpolatorFive()
		{
		}

		public static ClampedVectorInterpolatorFive GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendFive(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		/// <summary>
		/// With an empty destination the loop never runs, yet Clamp is still called once for the
		/// amount.
		/// </summary>
		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendFive(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendFive(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendSix for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorSix : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorSix instance = new ClampedVectorInterpolatorSix();

		public ClampedVectorInterpolatorSix()
		{
		}

		public static ClampedVectorInterpolatorSix GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendSix(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendSix(x[i], y[i], clamped);
			}
		}

		/// <summary>
		/// Each iteration reads only x[i] and y[i] before writing destination[i]. So when
		/// destination and x (or y) start at the same element, blending in place gives the same
		/// values as using separate buffers.
		/// </summary>
		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendSix(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendSeven for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorSeven : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorSeven instance = new ClampedVectorInterpolatorSeven();

		public ClampedVectorInterpolatorSeven()
		{
		}

		public static ClampedVectorInterpolatorSeven GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// Worked path for amount 2: Clamp receives (2, 0, 1), and whatever it returns, not 2
		/// itself, is what BlendSeven sees.
		/// </summary>
		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendSeven(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendSeven(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendSeven(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendEight for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorEight : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorEight instance = new ClampedVectorInterpolatorEight();

		public ClampedVectorInterpolatorEight()
		{
		}

		public static ClampedVectorInterpolatorEight GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendEight(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendEight(x[i], y[i], clamped);
			}
		}

		/// <summary>
		/// Differing values in amounts give each pixel its own weight. The uniform overload above
		/// applies one weight to every pixel.
		/// </summary>
		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendEight(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendNine for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorNine : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorNine instance = new ClampedVectorInterpolatorNine();

		public ClampedVectorInterpolatorNine()
		{
		}

		public static ClampedVectorInterpolatorNine GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// ToVector4 and FromVector4 are the only places where the layout of T matters; BlendNine
		/// itself sees only Vector4 values.
		/// </summary>
		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendNine(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendNine(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendNine(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendTen for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorTen : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorTen instance = new ClampedVectorInterpolatorTen();

		public ClampedVectorInterpolatorTen()
		{
		}

		public static ClampedVectorInterpolatorTen GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendTen(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			// Each destination element depends only on the same index of x and y, so the order of
			// iteration does not change the result.
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendTen(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendTen(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendEleven for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorEleven : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorEleven instance = new ClampedVectorInterpolatorEleven();

		public ClampedVectorInterpolatorEleven()
		{
		}

		public static ClampedVectorInterpolatorEleven GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendEleven(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendEleven(x[i], y[i], clamped);
			}
		}

		/// <summary>
		/// If amounts is longer than destination, the surplus weights are ignored. If it is
		/// shorter, amounts[i] throws once i reaches its length.
		/// </summary>
		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendEleven(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendTwelve for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorTwelve : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorTwelve instance = new ClampedVectorInterpolatorTwelve();

		public ClampedVectorInterpolatorTwelve()
		{
		}

		public static ClampedVectorInterpolatorTwelve GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// Each call makes two conversions into Vector4 and one back out, whatever the storage
		/// format of T.
		/// </summary>
		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendTwelve(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendTwelve(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendTwelve(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendThirteen for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorThirteen : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorThirteen instance = new ClampedVectorInterpolatorThirteen();

		public ClampedVectorInterpolatorThirteen()
		{
		}

		/// <summary>
		/// Returning the shared object avoids an allocation per request, and that object is
		/// interchangeable with any other instance of this class.
		/// </summary>
		public static ClampedVectorInterpolatorThirteen GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendThirteen(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendThirteen(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendThirteen(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendFourteen for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorFourteen : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorFourteen instance = new ClampedVectorInterpolatorFourteen();

		public ClampedVectorInterpolatorFourteen()
		{
		}

		public static ClampedVectorInterpolatorFourteen GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendFourteen(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			// This overload costs one Clamp plus one BlendFourteen per element. For example, a
			// destination of 1000 elements costs 1 clamp and 1000 blends, while the per-element
			// overload below costs 1000 of each.
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendFourteen(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendFourteen(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendFifteen for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorFifteen : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorFifteen instance = new ClampedVectorInterpolatorFifteen();

		public ClampedVectorInterpolatorFifteen()
		{
		}

		public static ClampedVectorInterpolatorFifteen GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// x is always passed to the blend first and y second, the same order the span overloads
		/// use.
		/// </summary>
		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendFifteen(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendFifteen(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendFifteen(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendSixteen for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorSixteen : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorSixteen instance = new ClampedVectorInterpolatorSixteen();

		public ClampedVectorInterpolatorSixteen()
		{
		}

		public static ClampedVectorInterpolatorSixteen GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendSixteen(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendSixteen(x[i], y[i], clamped);
			}
		}

		/// <summary>
		/// x, y and amounts arrive as ReadOnlySpan, so only destination is written here.
		/// </summary>
		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendSixteen(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendSeventeen for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorSeventeen : BlendStrategy<T>
	{
		/// <summary>
		/// Type initialization creates this object once per closed Interpolators&lt;T&gt;, so
		/// GetInstance needs no lazy check or lock.
		/// </summary>
		private static readonly ClampedVectorInterpolatorSeventeen instance = new ClampedVectorInterpolatorSeventeen();

		public ClampedVectorInterpolatorSeventeen()
		{
		}

		public static ClampedVectorInterpolatorSeventeen GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendSeventeen(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendSeventeen(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendSeventeen(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendEighteen for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorEighteen : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorEighteen instance = new ClampedVectorInterpolatorEighteen();

		public ClampedVectorInterpolatorEighteen()
		{
		}

		public static ClampedVectorInterpolatorEighteen GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			// The blended vector goes straight into FromVector4; this method applies no further
			// clamping to the color components.
			result.FromVector4(VectorMath.BlendEighteen(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendEighteen(x[i], y[i], clamped);
			}
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendEighteen(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}

	/// <summary>
	/// Uses VectorMath.BlendNineteen for both single pixels and spans.
	/// </summary>
	internal sealed class ClampedVectorInterpolatorNineteen : BlendStrategy<T>
	{
		private static readonly ClampedVectorInterpolatorNineteen instance = new ClampedVectorInterpolatorNineteen();

		public ClampedVectorInterpolatorNineteen()
		{
		}

		public static ClampedVectorInterpolatorNineteen GetInstance()
		{
			return instance;
		}

		public override T Interpolate(T x, T y, float amount)
		{
			T result = default(T);
			result.FromVector4(VectorMath.BlendNineteen(x.ToVector4(), y.ToVector4(), AlphaPremultiplier.Clamp(amount, default(float), 1f)));
			return result;
		}

		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, float amount)
		{
			float clamped = AlphaPremultiplier.Clamp(amount, default(float), 1f);
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendNineteen(x[i], y[i], clamped);
			}
		}

		/// <summary>
		/// As in every span overload here, destination indices 0 through destination.Length - 1 are
		/// overwritten and nothing beyond them is touched.
		/// </summary>
		protected override void InterpolateSpans(Span<Vector4> destination, ReadOnlySpan<Vector4> x, ReadOnlySpan<Vector4> y, ReadOnlySpan<float> amounts)
		{
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = VectorMath.BlendNineteen(x[i], y[i], AlphaPremultiplier.Clamp(amounts[i], default(float), 1f));
			}
		}
	}
}
