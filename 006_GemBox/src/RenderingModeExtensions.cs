/*
 * Converts between RenderingMode and FormattingSource by plain casts, so both enums must keep the
 * same numeric values. Validation, resolving and the internal encoder mapping all convert to the
 * native value and defer to BackendSelector. ValidateMode returns the value it was given, so calls
 * can be chained.
 */
using System.Runtime.CompilerServices;
using GemBox.Document;

internal static class RenderingModeExtensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static RenderingMode ValidateMode(this RenderingMode value)
	{
		BackendSelector.Validate(value.ToNative());
		return value;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static RenderingMode ResolveMode(this RenderingMode value, out bool isDefined)
	{
		// isDefined comes from BackendSelector, and the resolved native value is cast back.
		return BackendSelector.Resolve(value.ToNative(), out isDefined).FromNative();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ImageEncoder2 ToInternalMode(this RenderingMode value)
	{
		return BackendSelector.ToInternal(value.ToNative());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static FormattingSource ToNative(this RenderingMode value)
	{
		return (FormattingSource)value;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static RenderingMode FromNative(this FormattingSource value)
	{
		return (RenderingMode)value;
	}
}
