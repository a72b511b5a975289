/*
 * Checks that layout options contain the width and height tags and that the node has a mode,
 * raising a format error for a missing tag and a not-supported error otherwise.
 */
using System.Buffers.Binary;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class ImageValidator {
	static void ValidateTags(LayoutOptions options, SecondaryNode node) {
		if (options.GetTag(TiffTagId.GetWidthTag()) is null)
			ThrowHelper3.ThrowFormatError(StringResources.GetString(1104329598));
		if (options.GetTag(TiffTagId.GetHeightTag()) is null)
			ThrowHelper3.ThrowFormatError(StringResources.GetString(1104328877));
		if (node.GetMode() is null)
			ThrowHelper3.ThrowNotSupported(StringResources.GetString(1104328733));
	}
}
