/*
 * Chooses how to read the asset stored at a given stream offset.
 */
using System;
using System.IO;

internal static class AssetFactory
{
	#region [  Extensions  ]

	public static Asset LoadAsset(BigEndianReader stream, Int64 offset, ColorMapperOptions options)
	{
		stream.Seek(offset, SeekOrigin.Begin);
		// Any marker other than 1 yields an EmptyAsset rather than an error.
		if (stream.Peek() == 1)
			return SequenceRewriteRule.Read(stream, offset, options);
		return new EmptyAsset();
	}

	#endregion
}
