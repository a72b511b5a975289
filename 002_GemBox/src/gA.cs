/*
 * Rewrites a tiled codestream in place: packets are regrouped into tile parts of a chosen size,
 * packet headers can move into PPM segments after the main header or PPT segments in tile-part
 * headers, and SOP and EPH markers can be dropped. Optimize runs the steps in a fixed order.
 * ScanCodestream edits flag bytes and records segment offsets, and ReadSegments copies the header,
 * marker, packet-header and body bytes into arrays. BuildTileParts then assembles each new tile
 * part, and WriteCodestream writes everything back from position zero. Each step fills arrays the
 * next one reads, so the steps cannot be reordered or run alone.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class StreamOptimizer
{
	private readonly bool usePpm;
	private readonly bool usePpt;
	private readonly bool removeSop;
	private readonly bool removeEph;
	private readonly int tileCount;
	private int packetsPerTilePart;
	private readonly Stream stream;
	private int maxTilePartCount;
	private int[] packetCounts;
	private int[] segmentOffsets;
	private byte[] mainHeader;
	private byte[][][] tileParts;
	private byte[][] tileHeaders;
	private byte[][][] packetHeaders;
	private byte[][][] packetBodies;
	private byte[][][] sopSegments;

	public StreamOptimizer(Stream stream, int tileCount, int packetsPerTilePart, bool usePpm, bool usePpt, bool removeSop, bool removeEph)
	{
		InitializePacketCounts();
		this.stream = stream;
		this.tileCount = tileCount;
		this.packetsPerTilePart = packetsPerTilePart;
		this.usePpm = usePpm;
		this.usePpt = usePpt;
		this.removeSop = removeSop;
		this.removeEph = removeEph;
	}

	private void InitializePacketCounts()
	{
		packetCounts = new int[tileCount];
	}

	public int Optimize()
	{
		int sizeChange = 0;
		packetCounts = new int[tileCount];
		tileParts = new byte[tileCount][][];
		tileHeaders = new byte[tileCount][];
		packetHeaders = new byte[tileCount][][];
		packetBodies = new byte[tileCount][][];
		sopSegments = new byte[tileCount][][];
		// With no header relocation and zero packets per tile part nothing would change, so the
		// stream is left alone and the result is zero.
		if (!usePpm && !usePpt && packetsPerTilePart == 0)
			return 0;

		FlateCodec codec = new FlateCodec(stream, false);
		// The result is new length minus old length, so a negative value means the stream shrank.
		sizeChange -= codec.GetLength();
		ScanCodestream(codec);
		ReadSegments(codec);
		// Output overwrites the stream from its start; everything still needed was already copied
		// into arrays.
		codec.SetPosition(0);
		BuildTileParts();
		WriteCodestream(codec);
		codec.Flush();
		sizeChange += codec.GetLength();
		codec.Rewind();
		return sizeChange;
	}

	/// <summary>
	/// Reads the byte just after the segment's length field and clears bit value 2 when SOP is
	/// dropped and bit value 4 when EPH is dropped. It then seeks back, because the read advanced,
	/// and overwrites that byte.
	/// </summary>
	private void ClearMarkerFlags(BufferedBinaryStream input, int segmentStart)
	{
		int flags = input.ReadFlagByte();
		if (removeSop)
			flags &= 253;
		if (removeEph)
			flags &= 251;
		input.SetPosition(segmentStart + 2);
		input.WriteByteValue(flags);
	}

	private void ScanCodestream(BufferedBinaryStream input)
	{
		List<int> offsets = new List<int>(10);
		// Skips the first two-byte marker, then walks header segments, each length counted from
		// its own length field, until marker -112 starts the first tile part.
		input.ReadCount();
		short marker = (short)input.ReadCount();
		while (marker != -112)
		{
			int start = input.GetPosition();
			int length = input.ReadCount();
			if (marker == -174)
				ClearMarkerFlags(input, start);
			input.SetPosition(start + length);
			marker = (short)input.ReadCount();
		}

		int position = input.GetPosition();
		// Steps back over that marker so the tile loop reads it again.
		input.SetPosition(position - 2);
		for (int tile = 0; tile < tileCount; tile++)
		{
			// Reads exactly tileCount tile parts, one per tile in order. Each offset is taken just
			// after a marker, so every later slice starts two bytes earlier, at the marker itself.
			input.ReadCount();
			position = input.GetPosition();
			offsets.Add(position);
			// Skips four bytes, then reads the four-byte tile-part length, which counts from the
			// marker; hence the end is position plus length minus two.
			input.ReadInt32();
			int tilePartLength = input.ReadInt32();
			input.ReadCount();
			int tilePartEnd = position + tilePartLength - 2;

			marker = (short)input.ReadCount();
			// Tile-part header segments up to -109 get the same flag edit as the main header.
			while (marker != -109)
			{
				int start = input.GetPosition();
				int length = input.ReadCount();
				if (marker == -174)
					ClearMarkerFlags(input, start);
				input.SetPosition(start + length);
				marker = (short)input.ReadCount();
			}

			// A 255 byte is joined with the next into a marker. Packets are counted only by -111,
			// whose four remaining bytes are skipped, and -110 records where a packet header ends.
			for (int index = input.GetPosition(); index < tilePartEnd; index++)
			{
				int value = input.ReadFlagByte();
				if (value == 255)
				{
					marker = (short)((value << 8) + input.ReadFlagByte());
					index++;
					if (marker == -111)
					{
						offsets.Add(input.GetPosition());
						packetCounts[tile]++;
						input.Skip(4);
						index += 4;
					}
					if (marker == -110)
						offsets.Add(input.GetPosition());
				}
			}
		}

		// The last offset sits two bytes past the data end so that, like the others, it marks a
		// boundary two bytes before itself.
		offsets.Add(input.GetPosition() + 2);
		segmentOffsets = new int[offsets.Count];
		offsets.CopyTo(segmentOffsets);
	}

	/// <summary>
	/// Consumes offsets in a fixed pattern, one per tile header and then two per packet (-111, then
	/// -110), so slices line up only when every packet carries both markers.
	/// </summary>
	private void ReadSegments(BufferedBinaryStream input)
	{
		input.SetPosition(0);
		// The main header ends where the first tile part's marker begins.
		int length = segmentOffsets[0] - 2;
		mainHeader = new byte[length];
		input.Write(mainHeader, 0, length);
		int segment = 0;
		for (int tile = 0; tile < tileCount; tile++)
		{
			int count = packetCounts[tile];
			packetHeaders[tile] = new byte[count][];
			packetBodies[tile] = new byte[count][];
			sopSegments[tile] = new byte[count][];
			length = segmentOffsets[segment + 1] - segmentOffsets[segment];
			tileHeaders[tile] = new byte[length];
			input.Write(tileHeaders[tile], 0, length);
			segment++;
			for (int packet = 0; packet < count; packet++)
			{
				length = segmentOffsets[segment + 1] - segmentOffsets[segment];
				// The six bytes are the -111 segment, kept aside or skipped; a 40-byte span gives
				// a 34-byte header, or 36 when the two following -110 bytes are kept with it.
				length -= 6;
				if (removeSop)
				{
					input.Skip(6);
				}
				else
				{
					sopSegments[tile][packet] = new byte[6];
					input.Write(sopSegments[tile][packet], 0, 6);
				}
				if (!removeEph)
					length += 2;
				packetHeaders[tile][packet] = new byte[length];
				input.Write(packetHeaders[tile][packet], 0, length);
				segment++;

				length = segmentOffsets[segment + 1] - segmentOffsets[segment];
				// Minus two because the -110 marker was already taken into the header or is
				// skipped here.
				length -= 2;
				if (removeEph)
					input.Skip(2);
				packetBodies[tile][packet] = new byte[length];
				input.Write(packetBodies[tile][packet], 0, length);
				segment++;
			}
		}
	}

	/// <summary>
	/// Writes one header-holding segment: marker, two-byte length, index byte, then headers from
	/// index from up to to. The length counts itself and the index byte, hence callers start it at
	/// 3.
	/// </summary>
	private static void WritePptSegment(MemoryStream buffer, byte[][] headers, int segmentLength, int segmentIndex, int from, int to)
	{
		buffer.WriteByte((byte)Parsing.ShiftRight(-159, 8));
		buffer.WriteByte((byte)97);
		buffer.WriteByte((byte)Parsing.ShiftRight(segmentLength, 8));
		buffer.WriteByte((byte)segmentLength);
		buffer.WriteByte((byte)segmentIndex);
		for (int index = from; index < to; index++)
			buffer.Write(headers[index], 0, headers[index].Length);
	}

	private void BuildTileParts()
	{
		MemoryStream buffer = new MemoryStream();
		tileParts = new byte[tileCount][][];
		maxTilePartCount = 0;
		for (int tile = 0; tile < tileCount; tile++)
		{
			// Zero packets per part means one part per tile, sized from that tile's own count.
			int tilePackets = packetsPerTilePart;
			if (tilePackets == 0)
				tilePackets = Math.Max(1, packetCounts[tile]);

			int remainingPackets = packetCounts[tile];
			// Ten packets at four per part give three parts of 4, 4 and 2 packets; a tile with no
			// packets still gets one part.
			int partCount = Math.Max(1, (int)Math.Ceiling((double)remainingPackets / (double)tilePackets));
			maxTilePartCount = partCount > maxTilePartCount ? partCount : maxTilePartCount;
			tileParts[tile] = new byte[partCount][];
			int firstPacket = 0;
			int firstHeader = 0;
			int packet = 0;
			for (int part = 0; part < partCount; part++)
			{
				int partPackets = tilePackets > remainingPackets ? remainingPackets : tilePackets;
				// Part 0 reuses the original tile header minus its last two bytes, the -109 marker
				// written again below. Later parts start with 12 zero bytes patched once the
				// length is known.
				if (part == 0)
					buffer.Write(tileHeaders[tile], 0, tileHeaders[tile].Length - 2);
				else
					buffer.Write(new byte[12], 0, 12);

				if (usePpt)
				{
					int segmentLength = 3;
					int segmentIndex = 0;
					packet = firstHeader;
					for (int left = partPackets; left > 0; left--)
					{
						int headerLength = packetHeaders[tile][packet].Length;
						// A two-byte length cannot pass 65535, so the headers so far are written
						// and a new segment with the next index begins.
						if (segmentLength + headerLength > 65535)
						{
							WritePptSegment(buffer, packetHeaders[tile], segmentLength, segmentIndex++, firstHeader, packet);
							segmentLength = 3;
							firstHeader = packet;
						}
						segmentLength += headerLength;
						packet++;
					}
					WritePptSegment(buffer, packetHeaders[tile], segmentLength, segmentIndex, firstHeader, packet);
				}
				// The next part's headers start where this part's stopped.
				firstHeader = packet;

				buffer.WriteByte((byte)Parsing.ShiftRight(-109, 8));
				buffer.WriteByte((byte)147);
				for (packet = firstPacket; packet < firstPacket + partPackets; packet++)
				{
					if (!removeSop)
						buffer.Write(sopSegments[tile][packet], 0, 6);
					// Headers stay inline only when neither PPM nor PPT holds them.
					if (!usePpm && !usePpt)
						buffer.Write(packetHeaders[tile][packet], 0, packetHeaders[tile][packet].Length);
					buffer.Write(packetBodies[tile][packet], 0, packetBodies[tile][packet].Length);
				}
				firstPacket += partPackets;

				byte[] data = buffer.ToArray();
				tileParts[tile][part] = data;
				int partLength = (int)buffer.Length;
				// The length covers the whole part from its marker. Patching data after storing it
				// works because tileParts holds the same array. Part 0 gets its length, part index
				// 0 and part count patched. Later parts get the full 12 bytes, including tile
				// index and a fixed length value of 10.
				if (part == 0)
				{
					data[6] = (byte)Parsing.ShiftRight(partLength, 24);
					data[7] = (byte)Parsing.ShiftRight(partLength, 16);
					data[8] = (byte)Parsing.ShiftRight(partLength, 8);
					data[9] = (byte)partLength;
					data[10] = (byte)Parsing.Truncate(0L);
					data[11] = (byte)partCount;
				}
				else
				{
					data[0] = (byte)Parsing.ShiftRight(-112, 8);
					data[1] = 144;
					data[2] = (byte)Parsing.Truncate(0L);
					data[3] = (byte)Parsing.Truncate(10L);
					data[4] = (byte)Parsing.ShiftRight(tile, 8);
					data[5] = (byte)tile;
					data[6] = (byte)Parsing.ShiftRight(partLength, 24);
					data[7] = (byte)Parsing.ShiftRight(partLength, 16);
					data[8] = (byte)Parsing.ShiftRight(partLength, 8);
					data[9] = (byte)partLength;
					data[10] = (byte)part;
					data[11] = (byte)partCount;
				}
				// Emptying the buffer lets it be reused for the next part.
				buffer.SetLength(0L);
				remainingPackets -= partPackets;
			}
		}
		buffer.Dispose();
	}

	/// <summary>
	/// The two zero bytes are placeholders for the length that FlushPpmSegment fills in.
	/// </summary>
	private static void StartPpmSegment(MemoryStream buffer, int segmentIndex)
	{
		buffer.SetLength(0L);
		buffer.WriteByte((byte)Parsing.ShiftRight(-160, 8));
		buffer.WriteByte((byte)96);
		buffer.WriteByte((byte)0);
		buffer.WriteByte((byte)0);
		buffer.WriteByte((byte)segmentIndex);
	}

	private static void FlushPpmSegment(BufferedBinaryStream output, MemoryStream buffer)
	{
		byte[] data = buffer.ToArray();
		// The length excludes the two marker bytes, so a 100-byte buffer is patched with 98.
		int length = data.Length - 2;
		data[2] = (byte)Parsing.ShiftRight(length, 8);
		data[3] = (byte)length;
		output.WriteBytes(data, 0, length + 2);
	}

	private void WriteCodestream(BufferedBinaryStream output)
	{
		int tiles = tileParts.Length;
		// Each part's headers are preceded in the PPM data by their four-byte total, so totals are
		// computed in a first pass.
		int[][] headerSizes = new int[tiles][];
		for (int tile = 0; tile < tiles; tile++)
			headerSizes[tile] = new int[maxTilePartCount];

		output.WriteBytes(mainHeader, 0, mainHeader.Length);
		if (usePpm)
		{
			MemoryStream buffer = new MemoryStream();
			int segmentIndex = 0;
			int[] remaining = new int[tiles];
			for (int tile = 0; tile < tiles; tile++)
				remaining[tile] = packetHeaders[tile].Length;

			// Parts outer and tiles inner matches the order tile parts are written at the end, so
			// header data lines up with the parts that use it.
			for (int part = 0; part < maxTilePartCount; part++)
			{
				for (int tile = 0; tile < tiles; tile++)
				{
					if (tileParts[tile].Length > part)
					{
						// A tile's last part takes all remaining packets and others take
						// packetsPerTilePart. When that field is zero every tile has one part, so
						// remaining is always used.
						int count = part == tileParts[tile].Length - 1 ? remaining[tile] : packetsPerTilePart;
						int first = packetHeaders[tile].Length - remaining[tile];
						for (int packet = first; packet < first + count; packet++)
							headerSizes[tile][part] += packetHeaders[tile][packet].Length;
						remaining[tile] -= count;
					}
				}
			}

			StartPpmSegment(buffer, segmentIndex++);
			int segmentLength = 3;

			// The first pass used up remaining, so it is reset for the writing pass.
			for (int tile = 0; tile < tiles; tile++)
				remaining[tile] = packetHeaders[tile].Length;

			for (int part = 0; part < maxTilePartCount; part++)
			{
				for (int tile = 0; tile < tiles; tile++)
				{
					if (tileParts[tile].Length > part)
					{
						int count = part == tileParts[tile].Length - 1 ? remaining[tile] : packetsPerTilePart;
						int first = packetHeaders[tile].Length - remaining[tile];
						// The segment is split before the four-byte total or a header would push
						// its length past 65535.
						if (segmentLength + 4 > 65535)
						{
							FlushPpmSegment(output, buffer);
							StartPpmSegment(buffer, segmentIndex++);
							segmentLength = 3;
						}

						int size = headerSizes[tile][part];
						buffer.WriteByte((byte)Parsing.ShiftRight(size, 24));
						buffer.WriteByte((byte)Parsing.ShiftRight(size, 16));
						buffer.WriteByte((byte)Parsing.ShiftRight(size, 8));
						buffer.WriteByte((byte)size);
						segmentLength += 4;

						for (int packet = first; packet < first + count; packet++)
						{
							byte[] header = packetHeaders[tile][packet];
							if (segmentLength + header.Length > 65535)
							{
								FlushPpmSegment(output, buffer);
								StartPpmSegment(buffer, segmentIndex++);
								segmentLength = 3;
							}
							buffer.Write(header, 0, header.Length);
							segmentLength += header.Length;
						}
						remaining[tile] -= count;
					}
				}
			}

			FlushPpmSegment(output, buffer);
		}

		// Tile parts are interleaved, part 0 of every tile, then part 1 of tiles that have one,
		// and so on, followed by the two-byte end marker.
		for (int part = 0; part < maxTilePartCount; part++)
		{
			for (int tile = 0; tile < tileCount; tile++)
			{
				if (tileParts[tile].Length > part)
				{
					byte[] data = tileParts[tile][part];
					output.WriteBytes(data, 0, data.Length);
				}
			}
		}
		output.WriteBytes(new byte[] { 255, 217 }, 0, 2);
	}
}
