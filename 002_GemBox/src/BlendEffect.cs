using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

/// <summary>
/// Defines a pixel shader effect that blends two input brushes.
/// </summary>
sealed class BlendEffect : ShaderEffect
{
	/// <summary>
	/// Pushes the initial sampler values for registers 0 and 1 to the shader.
	/// </summary>
	public BlendEffect()
	{
		UpdateShaderValue(InputProperty);
		UpdateShaderValue(SecondInputProperty);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PixelShader[] shaders = new PixelShader[Enum.GetValues(typeof(BlendMode)).Length];

	/// <summary>
	/// Identifies the <see cref="GetInput"/> dependency property.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly DependencyProperty InputProperty =
		ShaderEffect.RegisterPixelShaderSamplerProperty(ResourceStrings.ResolveString(1898193743), typeof(BlendEffect), 0, SamplingMode.NearestNeighbor);
	/// <summary>
	/// Identifies the <see cref="GetSecondInput"/> dependency property.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly DependencyProperty SecondInputProperty =
		ShaderEffect.RegisterPixelShaderSamplerProperty(ResourceStrings.ResolveString(1898172419), typeof(BlendEffect), 1, SamplingMode.NearestNeighbor);

	/// <returns>
	/// Gets a cached shader for specified <paramref name="shaderKind"/>.
	/// </returns>
	private static PixelShader GetShader(BlendMode shaderKind)
	{
		// Values 0 and 1 have no shader and are rejected.
		if ((int)shaderKind <= 1)
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898172464), shaderKind, null);

		PixelShader shader;

		int j = (int)shaderKind;
		// Uses double-checked locking. A slot is only filled after Freeze, so a reader outside the
		// lock sees either null or a finished, frozen shader.
		shader = Volatile.Read(ref shaders[j]);
		if (shader is not null)
			return shader;

		lock (shaders)
		{
			shader = shaders[j];
			if (shader == null)
			{
				shader = new ();

				using (var stream = StreamExtensions3.MakeSeekable(ResourceLoader2.awss(
					typeof(BlendEffect).Assembly,
					ResourceStrings.ResolveString(1898172459),
					ResourceStrings.ResolveString(1898172496) + shaderKind.ToString() + ResourceStrings.ResolveString(1898172484))))
				{
					shader.SetStreamSource(stream);
				}

				// Freezing lets one cached shader be shared across threads and effects.
				shader.Freeze();

				shaders[j] = shader;
			}
		}

		return shader;
	}

	/// <summary>
	/// Compares by reference with the cached shaders. Returns default(BlendMode) when no cached
	/// shader matches.
	/// </summary>
	public BlendMode GetShaderKind()
	{
		PixelShader shader = PixelShader;

		for (int i = 0; i < shaders.Length; i++)
		{
			if (shaders[i] == shader)
				return (BlendMode)i;
		}

		return default;
	}

	public void SetShaderKind(BlendMode shaderKind) => PixelShader = GetShader(shaderKind);

	/// <summary>
	/// Gets the input <see cref="Brush"/>.
	/// </summary>
	public Brush GetInput()
	{
		return (Brush)GetValue(InputProperty);
	}

	/// <summary>
	/// Sets the input <see cref="Brush"/>.
	/// </summary>
	public void SetInput(Brush value)
	{
		SetValue(InputProperty, value);
	}

	/// <summary>
	/// Gets the second input <see cref="Brush"/>.
	/// </summary>
	public Brush GetSecondInput()
	{
		return (Brush)GetValue(SecondInputProperty);
	}

	/// <summary>
	/// Sets the second input <see cref="Brush"/>.
	/// </summary>
	public void SetSecondInput(Brush value)
	{
		SetValue(SecondInputProperty, value);
	}
}
