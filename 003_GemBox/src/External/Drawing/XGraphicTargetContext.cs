#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Provides a context specifier whether the XGraphics object is used in the GDI or
	/// WPF context, or later maybe another context like GDI+ or Direct3D.
	/// </summary>
	internal enum XGraphicTargetContext
	{
		/// <summary>
		/// The XGraphics object is used in a GDI context.
		/// </summary>
		GDI = 1,

		/// <summary>
		/// The XGraphics object is used in a WPF context.
		/// </summary>
		WPF = 2,
	}
}
