/*
 * Builds sets of sampled complex-valued kernels from fixed parameter rows and caches them per
 * radius and component count. GetKernel picks a row by component count, samples one kernel per row
 * entry with CreateComplexKernel, and scales all of them together in NormalizeKernels before
 * storing the set. On a cache miss, concurrent callers may each build a set, but only the first
 * TryAdd is stored.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class KernelProvider
{
	private static readonly ConcurrentDictionary<KernelKey, KernelSet> KernelCache = new ConcurrentDictionary<KernelKey, KernelSet>();

	/// <summary>
	/// Entry i is the position scale used with row i of KernelComponents.
	/// </summary>
	private static readonly IReadOnlyList<float> KernelScales = new float[6] { 1.4f, 1.2f, 1.2f, 1.2f, 1.2f, 1.2f };

	/// <summary>
	/// Row i holds i + 1 components. X is the decay and Y the frequency in CreateComplexKernel; Z
	/// and W weight the real and imaginary parts in NormalizeKernels.
	/// </summary>
	private static readonly IReadOnlyList<Vector4[]> KernelComponents = new Vector4[6][]
	{
		new Vector4[1]
		{
			new Vector4(0.862325f, 1.624835f, 0.767583f, 1.862321f)
		},
		new Vector4[2]
		{
			new Vector4(0.886528f, 5.268909f, 0.411259f, -0.548794f),
			new Vector4(1.960518f, 1.558213f, 0.513282f, 4.56111f)
		},
		new Vector4[3]
		{
			new Vector4(2.17649f, 5.043495f, 1.621035f, -2.105439f),
			new Vector4(1.019306f, 9.027613f, -0.28086f, -0.162882f),
			new Vector4(2.81511f, 1.597273f, -0.366471f, 10.300301f)
		},
		new Vector4[4]
		{
			new Vector4(4.338459f, 1.553635f, -5.767909f, 46.1644f),
			new Vector4(3.839993f, 4.693183f, 9.795391f, -15.227561f),
			new Vector4(2.79188f, 8.178137f, -3.048324f, 0.302959f),
			new Vector4(1.34219f, 12.328289f, 0.010001f, 0.24465f)
		},
		new Vector4[5]
		{
			new Vector4(4.892608f, 1.685979f, -22.356787f, 85.91246f),
			new Vector4(4.71187f, 4.998496f, 35.918938f, -28.875618f),
			new Vector4(4.052795f, 8.244168f, -13.212253f, -1.578428f),
			new Vector4(2.929212f, 11.900859f, 0.507991f, 1.816328f),
			new Vector4(1.512961f, 16.116383f, 0.138051f, -0.01f)
		},
		new Vector4[6]
		{
			new Vector4(5.143778f, 2.079813f, -82.3266f, 111.231026f),
			new Vector4(5.612426f, 6.153387f, 113.87866f, 58.00488f),
			new Vector4(5.982921f, 9.802895f, 39.479084f, -162.02888f),
			new Vector4(6.505167f, 11.059237f, -71.286026f, 95.02707f),
			new Vector4(3.869579f, 14.81052f, 1.405746f, -3.704914f),
			new Vector4(2.201904f, 19.03291f, -0.152784f, -0.107988f)
		}
	};

	private static IReadOnlyList<float> GetKernelScales()
	{
		return KernelScales;
	}

	private static IReadOnlyList<Vector4[]> GetKernelComponents()
	{
		return KernelComponents;
	}

	/// <summary>
	/// Cached sets are shared between callers, so changing the returned arrays would affect later
	/// calls.
	/// </summary>
	public static KernelSet GetKernel(int radius, int kernelSize, int componentCount)
	{
		KernelKey key = new KernelKey(radius, componentCount);
		if (!KernelCache.TryGetValue(key, out var value))
		{
			(Vector4[] parameters, float scale) data = GetComponentData(componentCount);
			Vector4[] parameters = data.parameters;
			float scale = data.scale;
			ComplexValue[][] kernels = CreateComplexKernels(parameters, radius, kernelSize, scale);
			NormalizeKernels(kernels, parameters);
			value = new KernelSet(parameters, kernels);
			KernelCache.TryAdd(key, value);
		}
		return value;
	}

	private static (Vector4[] parameters, float scale) GetComponentData(int componentCount)
	{
		// Clamps the row index to 0..5: componentCount 0 uses row 0, and 9 uses row 5.
		int index = Math.Max(0, Math.Min(componentCount - 1, GetKernelComponents().Count - 1));
		return (parameters: GetKernelComponents()[index], scale: GetKernelScales()[index]);
	}

	private static ComplexValue[][] CreateComplexKernels(Vector4[] parameters, int radius, int kernelSize, float scale)
	{
		ComplexValue[][] kernels = new ComplexValue[parameters.Length][];
		ref Vector4 baseRef = ref MemoryMarshal.GetReference(parameters.AsSpan());
		for (int i = 0; i < parameters.Length; i++)
		{
			ref Vector4 component = ref Unsafe.Add(ref baseRef, i);
			kernels[i] = CreateComplexKernel(radius, kernelSize, scale, component.X, component.Y);
		}
		return kernels;
	}

	/// <summary>
	/// Samples x from -radius to -radius + kernelSize - 1, computes v = (x * scale / radius)^2, and
	/// stores exp(-decay * v) times (cos(frequency * v), sin(frequency * v)). Example: radius 2,
	/// scale 1.4 and x = -2 give v = 1.96.
	/// </summary>
	private static ComplexValue[] CreateComplexKernel(int radius, int kernelSize, float scale, float decay, float frequency)
	{
		ComplexValue[] kernel = new ComplexValue[kernelSize];
		ref ComplexValue baseRef = ref MemoryMarshal.GetReference(kernel.AsSpan());
		int r = radius;
		int x = -r;
		for (int i = 0; i < kernelSize; i++)
		{
			float value = (float)x * scale * (1f / (float)r);
			value *= value;
			Unsafe.Add(ref baseRef, i) = new ComplexValue(MathF.Exp(-decay * value) * MathF.Cos(frequency * value), MathF.Exp(-decay * value) * MathF.Sin(frequency * value));
			x++;
		}
		return kernel;
	}

	/// <summary>
	/// Sums Z times the real part plus W times the imaginary part of kernel[j] * kernel[k], over
	/// every component and every pair j, k. Multiplying each sample by 1/sqrt(total) multiplies
	/// each product, and so the sum, by 1/total, which brings the weighted total to 1.
	/// </summary>
	private static void NormalizeKernels(ComplexValue[][] kernels, Vector4[] parameters)
	{
		float total = 0f;
		ref ComplexValue[] kernelsRef = ref MemoryMarshal.GetReference(kernels.AsSpan());
		ref Vector4 parametersRef = ref MemoryMarshal.GetReference(parameters.AsSpan());
		for (int i = 0; i < parameters.Length; i++)
		{
			ref ComplexValue[] kernel = ref Unsafe.Add(ref kernelsRef, i);
			int length = kernel.Length;
			ref ComplexValue kernelRef = ref kernel[0];
			ref Vector4 component = ref Unsafe.Add(ref parametersRef, i);
			for (int j = 0; j < length; j++)
			{
				for (int k = 0; k < length; k++)
				{
					ref ComplexValue first = ref Unsafe.Add(ref kernelRef, j);
					ref ComplexValue second = ref Unsafe.Add(ref kernelRef, k);
					total += component.Z * (first.Real * second.Real - first.Imaginary * second.Imaginary) + component.W * (first.Real * second.Imaginary + first.Imaginary * second.Real);
				}
			}
		}
		float factor = 1f / MathF.Sqrt(total);
		for (int l = 0; l < kernels.Length; l++)
		{
			ref ComplexValue[] kernel = ref Unsafe.Add(ref kernelsRef, l);
			int length = kernel.Length;
			ref ComplexValue kernelRef = ref kernel[0];
			for (int m = 0; m < length; m++)
			{
				ref ComplexValue item = ref Unsafe.Add(ref kernelRef, m);
				item *= factor;
			}
		}
	}
}
