/*
 * Bridges the public RenderingMode and the internal FormattingMode by plain casts, so both rely on
 * matching underlying values. Validation and resolution are handed to FormattingMode.
 */
using GemBox.Presentation;
using System.Runtime.CompilerServices;

internal static class RenderingModeExtensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static RenderingMode Refresh(this RenderingMode mode)
	{
		((FormattingMode)mode).EnsureValid();
		// The mode comes back unchanged, so only EnsureValid's checks have any effect.
		return mode;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static RenderingMode ResolveWithFlag(this RenderingMode mode, out bool flag)
	{
		// The flag is set by FormattingMode.Resolve, and the resolved value is cast back.
		return (RenderingMode)((FormattingMode)mode).Resolve(out flag);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static FormattingMode ToInternalMode(this RenderingMode mode)
	{
		return (FormattingMode)mode;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static RenderingMode ToRenderingMode(this FormattingMode mode)
	{
		return (RenderingMode)mode;
	}
}
