/*
 * Wraps a WPF pixel shader that combines two brushes, with the input on sampler register 0 and a
 * mask on register 1, and picks its shader by BlendMode. Loaded shaders are cached in one static
 * array that all instances share, indexed by the numeric BlendMode value. Each shader is loaded
 * from an embedded resource on first use and frozen so every effect can share it. The current mode
 * is recovered by finding which cached shader is assigned.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

internal sealed class PixelShaderEffect : ShaderEffect
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PixelShader[] Shaders = new PixelShader[Enum.GetValues(typeof(BlendMode)).Length];

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("InputBrush", typeof(PixelShaderEffect), 0, SamplingMode.NearestNeighbor);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly DependencyProperty SecondInputProperty = RegisterPixelShaderSamplerProperty("MaskBrush", typeof(PixelShaderEffect), 1, SamplingMode.NearestNeighbor);

    public PixelShaderEffect()
    {
        // Pushes the samplers' current values to the shader, so both inputs are wired up from
        // construction.
        UpdateShaderValue(InputProperty);
        UpdateShaderValue(SecondInputProperty);
    }

    private static PixelShader GetShader(BlendMode symmetry)
    {
        // Values of 1 or below are rejected, so those modes never get a shader.
        if ((int)symmetry <= 1)
            throw new ArgumentOutOfRangeException(nameof(symmetry), symmetry, null);

        var i = (int)symmetry;

        // The lock-free fast path uses Volatile.Read to see a shader already fully published by
        // another thread. On a miss, LoadShader takes the lock and checks again, so each mode is
        // loaded only once.
        return Volatile.Read(ref Shaders[i]) is { } shader
            ? shader
            : LoadShader(i);

        PixelShader LoadShader(int index)
        {
            lock (Shaders)
            {
                if (Shaders[index] is not { } newShader)
                {
                    newShader = new PixelShader();

                    using (var stream = StreamHelper.amdm(ResourceLoader.gbb(typeof(PixelShaderEffect).Assembly, StringResources.GetString(1104258388), string.Concat(StringResources.GetString(1104258371), symmetry.ToString(), StringResources.GetString(1104258423)))))
                        newShader.SetStreamSource(stream);

                    newShader.Freeze();

                    Shaders[index] = newShader;
                }

                return newShader;
            }
        }
    }

    public BlendMode GetShaderKind()
    {
        var shader = PixelShader;

        for (var i = 0; i < Shaders.Length; i++)
            if (ReferenceEquals(Shaders[i], shader))
                return (BlendMode)i;

        // Reached when the assigned shader matches none of the cached ones, such as before any
        // mode has been set.
        return BlendMode.Normal;
    }

    public void SetShaderKind(BlendMode symmetry) => PixelShader = GetShader(symmetry);

    public Brush GetInput() => (Brush)GetValue(InputProperty);
    public void SetInput(Brush inputBrush) => SetValue(InputProperty, inputBrush);

    public Brush GetSecondInput() => (Brush)GetValue(SecondInputProperty);
    public void SetSecondInput(Brush maskBrush) => SetValue(SecondInputProperty, maskBrush);
}
