/*
 * Lists four rendering modes; the obsolete Default still holds 0, the zero value.
 */
using System;

namespace GemBox.Spreadsheet
{
	public enum RenderingMode
	{
		[Obsolete("Default rendering mode is no longer supported. Use Internal instead.")]
		Default = 0,
		WPF = 1,
		Skia = 2,
		Internal = 3,
	}
}
