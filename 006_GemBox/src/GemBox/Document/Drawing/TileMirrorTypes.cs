namespace GemBox.Document.Drawing
{
	using System;

	/// <summary>
	/// Specifies image part that will be mirrored on surrounding tiles.
	/// </summary>
	[Flags]
	public enum TileMirrorTypes
	{
		/// <summary>
		/// Image part is not mirrored.
		/// </summary>
		None = 0,

		/// <summary>
		/// Image part is mirrored horizontally.
		/// </summary>
		Horizontal = 0x1,

		/// <summary>
		/// Image part is mirrored vertically.
		/// </summary>
		Vertical = 0x2,

		/// <summary>
		/// Image part is mirrored horizontally and vertically.
		/// </summary>
		Both = Horizontal | Vertical
	}
}
