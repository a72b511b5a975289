/*
 * Flags classifying a group, so one group can carry several at once; Unknown is zero, meaning no
 * flag is set.
 */
using System;

namespace GemBox.Pdf.External.Svg
{
	[Flags]
	internal enum SvgGroupType
	{
		Unknown = 0,
		Root = 1,
		Explicit = 1 << 1,
		Layer = 1 << 2,
		Hyperlink = 1 << 3,
		SkippedHyperlink = 1 << 4,
		Implicit = 1 << 5,
		Transform = 1 << 6,
		Clip = 1 << 7,

		/// <summary>
		/// Combined values, for example ImplicitTransformAndClip is 32 + 64 + 128 = 224.
		/// </summary>
		ImplicitTransform = Transform | Implicit,
		ImplicitClip = Clip | Implicit,
		ImplicitTransformAndClip = Transform | Clip | Implicit
	}
}
