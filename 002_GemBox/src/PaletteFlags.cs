using System;

/// <summary>
/// Represents flags used to create a logical palette.
/// </summary>
[Flags]
internal enum PaletteFlags {

	/// <summary>
	/// The logical palette entry will be used for palette animation; this prevents other
	/// windows from matching colors to the palette entry.
	/// </summary>
	PC_RESERVED = 1,

	/// <summary>
	/// The low-order word of the logical palette entry designates a hardware palette index.
	/// </summary>
	PC_EXPLICIT = 2,

	/// <summary>
	/// The color is placed in an unused entry of the system palette instead of being
	/// matched to an existing color.
	/// </summary>
	PC_NOCOLLAPSE = 4
}
