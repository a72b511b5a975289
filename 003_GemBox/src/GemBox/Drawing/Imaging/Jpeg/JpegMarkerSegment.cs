/*
 * Holds one JPEG marker segment as a read-only record of its stream position, marker code and
 * length; its text form shows the length only when it is positive.
 */
namespace GemBox.Drawing.Imaging.Jpeg
{
	internal readonly struct JpegMarkerSegment
	{
		public JpegMarkerSegment(long offset, JpegMarkerCode code, int length)
		{
			this.Offset = offset;
			this.Code = code;
			this.Length = length;
		}

		public long Offset { get; }
		public JpegMarkerCode Code { get; }
		public int Length { get; }

		public override string ToString()
		{
			string text = this.Code + " (" + this.Code.GetDescription() + ")";
			if (this.Length > 0)
				text += ", Length = " + this.Length;

			return text;
		}
	}
}
