/*
 * Holds where a PNG chunk starts in a stream, how many data bytes it has and its type, and formats
 * these as a readable label for inspection.
 */
using GemBox.Drawing.Text.Fonts.TrueTypeOpen;
using System;

namespace GemBox.Drawing.Imaging.Png
{
	internal readonly struct PngChunk
	{
		public long Offset { get; }

		public int Length { get; }

		public PngChunkType ChunkType { get; }

		public PngChunk(long offset, int length, PngChunkType chunkType)
		{
			this.Offset = offset;
			this.Length = length;
			this.ChunkType = chunkType;
		}

		public override string ToString()
		{
			string toString = Enum.IsDefined(typeof(PngChunkType), this.ChunkType)
				? this.ChunkType.ToString() + " (" + EnumHelper.GetDescription(this.ChunkType) + ")"
				: TrueTypeOpenConvert.ToTagString((uint)this.ChunkType);

			// Only a positive length is appended, so a chunk with no data shows just its type.
			if (this.Length > 0)
				toString += ", Length = " + this.Length;

			return toString;
		}
	}
}
