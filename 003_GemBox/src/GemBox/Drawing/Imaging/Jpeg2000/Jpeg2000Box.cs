/*
 * Records a JPEG 2000 box header and works out where the box's data lies; Offset is counted from
 * the data start of the parent box.
 */
using System.IO;

namespace GemBox.Drawing.Imaging.Jpeg2000
{
	internal readonly struct Jpeg2000Box
	{
		public Jpeg2000Box(long offset, int length, Jpeg2000BoxType boxType, long extendedLength)
		{
			this.Offset = offset;
			this.Length = length;
			this.BoxType = boxType;
			this.ExtendedLength = extendedLength;
		}

		public long Offset { get; }
		public int Length { get; }
		public Jpeg2000BoxType BoxType { get; }
		public long ExtendedLength { get; }

		/// <summary>
		/// A Length of 0 means the data runs to the end of the stream and 1 means a 16-byte header
		/// with ExtendedLength as the full size; any other Length means an 8-byte header. For
		/// example, Length 20 at Offset 4 under parent data at 100 gives position 112 and length
		/// 12.
		/// </summary>
		public void GetDataPositionAndLength(long parentBoxDataPosition, Stream stream, out long position, out long length)
		{
			switch (this.Length)
			{
				case 0:
					position = parentBoxDataPosition + this.Offset + 8;
					length = stream.Length - position;
					break;

				case 1:
					position = parentBoxDataPosition + this.Offset + 16;
					length = this.ExtendedLength - 16;
					break;

				default:
					position = parentBoxDataPosition + this.Offset + 8;
					length = this.Length - 8;
					break;
			}
		}

		public override string ToString()
		{
			string text = this.BoxType + " (" + this.BoxType.GetDescription() + ")";
			if (this.Length > 0)
				text += ", Length = " + this.Length;

			return text;
		}
	}
}
