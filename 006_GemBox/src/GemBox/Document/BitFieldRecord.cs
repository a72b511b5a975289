/*
 * Unpacks a packed integer: SetPosition keeps the raw value in position and stores each one- or
 * two-bit field under its own key in aedr, printing aedr when debug logging is on.
 */
namespace GemBox.Document
{
	internal sealed class BitFieldRecord : NamedIndexBase
	{
		public BitFieldRecord()
		{
		}

		public override void SetPosition(int bits)
		{
			this.position = bits;
			this.aedr[ResourceStrings.GetString(-1865164381)] = bits & 0x0001;
			this.aedr[ResourceStrings.GetString(-1865164395)] = bits >> 1 & 0x0001;

			// Two-bit fields are shifted, then masked with 3, so bits = 0x2C gives 3 here (bits
			// 2-3) and 2 on the next line (bits 4-5).
			this.aedr[ResourceStrings.GetString(-1865164412)] = bits >> 2 & 0x0003;
			this.aedr[ResourceStrings.GetString(-1865164301)] = bits >> 4 & 0x0003;

			this.aedr[ResourceStrings.GetString(-1865164318)] = bits >> 6 & 0x0001;
			this.aedr[ResourceStrings.GetString(-1865164324)] = bits >> 7 & 0x0001;
			this.aedr[ResourceStrings.GetString(-1865164747)] = bits >> 8 & 0x0001;
			this.aedr[ResourceStrings.GetString(-1865164768)] = bits >> 9 & 0x0001;
			this.aedr[ResourceStrings.GetString(-1865164793)] = bits >> 10 & 0x0003;

			this.aedr[ResourceStrings.GetString(-1865164683)] = bits >> 12 & 0x0001;

			if (SegmentReader2.DebugLog)
				System.Console.WriteLine(this.aedr);
		}
	}
}
