/*
 * Decodes one generic-region segment from a JBIG2 segment reader. It reads the region flags and
 * the adaptive pixel offsets, finds the end of the data when no length is given, and then decodes
 * the bitmap. An immediate segment is combined straight into its page bitmap; any other is stored
 * with its segment number.
 */
using System;

internal sealed class ScanDecoder : DecoderBase
{
	private bool isImmediate;
	private bool hasUnknownLength;
	private FlagsState flags = new FlagsState();

	public ScanDecoder(Jbig2SegmentReader reader, bool isImmediate) : base(reader)
	{
		this.isImmediate = isImmediate;
	}

	public override void Decode()
	{
		if (Jbig2SegmentReader.DebugEnabled)
			Console.WriteLine(ResourceStrings.ResolveString(1898389448));

		// The base header must be read before the flags word, and the flags word before any flag
		// is looked up.
		base.Decode();
		this.ReadFlags();

		bool useMmr = this.flags.IndexOf(ResourceStrings.ResolveString(1898389431)) != 0;
		int template = this.flags.IndexOf(ResourceStrings.ResolveString(1898389417));
		var adaptiveX = new short[4];
		var adaptiveY = new short[4];

		if (!useMmr)
		{
			// Template 0 reads four x/y pairs; any other template reads one pair.
			if (template == 0)
			{
				adaptiveX[0] = this.ReadAdaptivePixel();
				adaptiveY[0] = this.ReadAdaptivePixel();
				adaptiveX[1] = this.ReadAdaptivePixel();
				adaptiveY[1] = this.ReadAdaptivePixel();
				adaptiveX[2] = this.ReadAdaptivePixel();
				adaptiveY[2] = this.ReadAdaptivePixel();
				adaptiveX[3] = this.ReadAdaptivePixel();
				adaptiveY[3] = this.ReadAdaptivePixel();
			}
			else
			{
				adaptiveX[0] = this.ReadAdaptivePixel();
				adaptiveY[0] = this.ReadAdaptivePixel();
			}

			this.CodecRunner.ResetContexts(template, null);
			this.CodecRunner.Start();
		}

		bool typicalPrediction = this.flags.IndexOf(ResourceStrings.ResolveString(1898389467)) != 0;
		int dataLength = this.ClockSource.GetDataLength();

		// With a length of -1, reads 16-bit values until two consecutive reads match the pair
		// chosen by useMmr. dataLength counts the reads before that pair, so 10 reads ending in
		// the pair give 8.
		if (dataLength == -1)
		{
			// The length is unknown, so scan for the end marker.
			this.hasUnknownLength = true;

			short firstMarker, secondMarker;
			if (useMmr)
			{
				firstMarker = 0;
				secondMarker = 0;
			}
			else
			{
				firstMarker = 255;
				secondMarker = 172;
			}

			int bytesRead = 0;
			while (true)
			{
				short value = this.ByteStream.ReadShort();
				bytesRead++;
				if (value == firstMarker)
				{
					short next = this.ByteStream.ReadShort();
					bytesRead++;
					if (next == secondMarker)
						break;
				}
			}

			dataLength = bytesRead - 2;
			this.ByteStream.SeekTo(-bytesRead);
		}

		var region = new BlockDecoder(this.RegionWidth, this.RegionHeight, this.CodecRunner, this.Scan, this.Accumulator);
		region.Clear(0);
		region.ReadGenericRegion(useMmr, template, typicalPrediction, false, null, adaptiveX, adaptiveY, useMmr ? 0 : dataLength - 18);

		if (this.isImmediate)
		{
			var page = this.ByteStream.GetPageSegment(this.ClockSource.GetPageAssociation());
			var pageBitmap = page.Generator();
			int combinationOperator = this.RegionFlags.IndexOf(ImageTags.CombinationOperator);

			// A page with height -1 grows to fit the region when the region reaches past the
			// bitmap's current bottom.
			if (page.Height() == -1 && this.RegionY + this.RegionHeight > pageBitmap.GetHeight())
				pageBitmap.Expand(this.RegionY + this.RegionHeight, page.GetRandomSource().IndexOf(FlagState.FirstFlagKey));

			pageBitmap.Combine(region, this.RegionX, this.RegionY, combinationOperator);
		}
		else
		{
			region.SetSegmentNumber(this.GetSegmentHeader().GetSegmentNumber());
			this.ByteStream.RegisterDecodedSegment(region);
		}

		// hasUnknownLength is set only in the scan branch above, so this final SeekTo runs only
		// after a scan.
		if (this.hasUnknownLength)
			this.ByteStream.SeekTo(4);
	}

	private void ReadFlags()
	{
		short value = this.ByteStream.ReadShort();
		this.flags.SetPosition(value);

		if (Jbig2SegmentReader.DebugEnabled)
			Console.WriteLine(ResourceStrings.ResolveString(1898388505) + value.ToString());
	}

	public FlagsState GetReader() => this.flags;
}
