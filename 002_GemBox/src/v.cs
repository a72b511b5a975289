/*
 * Reads a PNG stream's chunks and keeps the header values, palette, transparency, colour profile,
 * rendering intent, resolution and the list of IDAT chunks, then serves the image either as
 * decoded pixels or as an image written into a bkl target. The constructor walks the chunks once
 * through bgyf and fills the fields that every other method reads, and IDAT bytes are read again
 * from ziy() whenever they are needed. CreateImageDataStream joins and inflates the IDAT payloads,
 * and CreateDecoder adds row unfiltering on top of that. The cih write entry point picks a writer
 * by colour type and bit depth. Plain layouts copy the compressed IDAT bytes unchanged, while
 * 16-bit reductions and alpha layouts decode into a pooled buffer, split it with a fan helper and
 * write colour, soft-mask or 1-bit mask streams separately.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed partial class v : agl<bjo>, cih
{
	/// <summary>
	/// Maps each PNG colour type and bit depth pair to the pixel format reported for it. Grey with
	/// alpha (type 4) has no format of its own and shares Bgra32 and Rgba64 with truecolour with
	/// alpha, so GetPostProcessor runs an extra fan pass on those buffers after decoding.
	/// </summary>
	private static readonly Dictionary<bjo, eac> bgxp;

	/// <summary>
	/// For each pixel format that can be written, gives the PNG colour type and depth used. zks
	/// entries also carry a fan converter applied on the way, and zkr entries pass none. Several
	/// formats share one layout: Bgra32 and Pbgra32 both go to type 6 at depth 8, and Cmyk32 goes
	/// to truecolour at depth 8.
	/// </summary>
	private static readonly bzw<eac, bjo> bgxq;

	static v()
	{
		var formatMap = new Dictionary<bjo, eac>();
		formatMap.Add(new bjo((efs)(byte)0, 1), eac.BlackWhite);
		formatMap.Add(new bjo((efs)(byte)0, 2), eac.Gray2);
		formatMap.Add(new bjo((efs)(byte)0, 4), eac.Gray4);
		formatMap.Add(new bjo((efs)(byte)0, 8), eac.Gray8);
		formatMap.Add(new bjo((efs)(byte)0, 16), eac.Gray16);
		formatMap.Add(new bjo((efs)(byte)3, 1), eac.Indexed1);
		formatMap.Add(new bjo((efs)(byte)3, 2), eac.Indexed2);
		formatMap.Add(new bjo((efs)(byte)3, 4), eac.Indexed4);
		formatMap.Add(new bjo((efs)(byte)3, 8), eac.Indexed8);
		formatMap.Add(new bjo((efs)(byte)2, 8), eac.Rgb24);
		formatMap.Add(new bjo((efs)(byte)6, 8), eac.Bgra32);
		formatMap.Add(new bjo((efs)(byte)2, 16), eac.Rgb48);
		formatMap.Add(new bjo((efs)(byte)6, 16), eac.Rgba64);
		formatMap.Add(new bjo((efs)(byte)4, 8), eac.Bgra32);
		formatMap.Add(new bjo((efs)(byte)4, 16), eac.Rgba64);
		bgxp = formatMap;
		var conversions = new bzw<eac, bjo>();
		conversions.zkr(eac.BlackWhite, new bjo((efs)(byte)0, 1));
		conversions.zkr(eac.Gray2, new bjo((efs)(byte)0, 2));
		conversions.zkr(eac.Gray4, new bjo((efs)(byte)0, 4));
		conversions.zkr(eac.Gray8, new bjo((efs)(byte)0, 8));
		conversions.zks(eac.Gray16, new bjo((efs)(byte)0, 16), fan.aukf);
		conversions.zkr(eac.Indexed1, new bjo((efs)(byte)3, 1));
		conversions.zkr(eac.Indexed2, new bjo((efs)(byte)3, 2));
		conversions.zkr(eac.Indexed4, new bjo((efs)(byte)3, 4));
		conversions.zkr(eac.Indexed8, new bjo((efs)(byte)3, 8));
		conversions.zkr(eac.Rgb24, new bjo((efs)(byte)2, 8));
		conversions.zks(eac.Bgra32, new bjo((efs)(byte)6, 8), fan.aujs);
		// Premultiplied formats chain two fan steps with aukn: the same first step as their
		// straight counterpart, then a second one.
		conversions.zks(eac.Pbgra32, new bjo((efs)(byte)6, 8), fan.aukn(fan.aujs, fan.aujd));
		conversions.zks(eac.Rgb48, new bjo((efs)(byte)2, 16), fan.aukh);
		conversions.zks(eac.Rgba64, new bjo((efs)(byte)6, 16), fan.auki);
		conversions.zks(eac.Prgba64, new bjo((efs)(byte)6, 16), fan.aukn(fan.auki, fan.aujo));
		conversions.zks(eac.Cmyk32, new bjo((efs)(byte)2, 8), fan.aukn(fan.auix, fan.aujf));
		bgxq = conversions;
	}

	/// <summary>
	/// Parses the whole chunk list up front. Fields that no chunk sets keep the defaults set below
	/// or their type default, so a file without pHYs reports NaN resolution and one without PLTE
	/// leaves bgxw null.
	/// </summary>
	internal v(Stream stream)
		: base(stream, fab.Png)
	{
		bgxt = double.NaN;
		bgxu = double.NaN;
		// bgxz stays 12 unless the header's compression, filter or interlace byte is nonzero, in
		// which case it becomes 0. cih.__n5d139c07ea62284979ae775f reports this value.
		bgxz = 12;
		bgya = new List<qd>();
		zjc(false);
		// bgyf leaves the stream just after each chunk's type field, and it seeks to the next
		// chunk by position itself, so a case may read fewer bytes than its chunk holds.
		foreach (qd chunk in bgyf(stream, 0L, stream.Length))
		{
			switch (chunk.jxo())
			{
			case amp.IHDR :
				// IHDR starts with width and then height, and a zero or negative value in either
				// rejects the file.
				bgxr = bij.utk(stream);
				bgxs = bij.utk(stream);
				if (bgxr <= 0 || bgxs <= 0)
				{
					throw new InvalidDataException();
				}
				// Bit depth precedes colour type in IHDR, so this bjo overload takes them in that
				// order.
				bgxv = new bjo(stream.ReadByte(), (efs)(byte)stream.ReadByte());
				// The last three header bytes are compression, filter and interlace, and bgyd is
				// set only when all three are 0. The && stops reading at the first nonzero byte,
				// which does no harm because the next chunk is found by position.
				if (stream.ReadByte() == 0 && stream.ReadByte() == 0 && stream.ReadByte() == 0)
				{
					bgyd = true;
				}
				else
				{
					bgxz = 0;
				}
				break;
			case amp.PLTE :
				// PLTE is stored only for indexed images, and a suggested palette in any other
				// colour type is skipped.
				if (bgxv.vbu == efs.Indexed)
				{
					// Each entry takes three bytes, so a 768-byte chunk gives 256 opaque entries.
					// A remainder under 3 is dropped by the integer division.
					bgxw = new cae[chunk.jxn() / 3];
					for (int index = 0; index < bgxw.Length; index++)
					{
						bgxw[index] = new cae((byte)255, (byte)stream.ReadByte(), (byte)stream.ReadByte(), (byte)stream.ReadByte());
					}
				}
				break;
			case amp.IDAT :
				bgya.Add(chunk);
				break;
			case amp.IEND :
				return;
			// What tRNS means depends on the colour type read from IHDR. For greyscale and
			// truecolour it holds one or three sample values, kept in bgyb as a colour key.
			case amp.tRNS :
				switch (bgxv.vbu)
				{
				case efs.Greyscale :
					bgyb = new int[]
					{
						bij.utg(stream)
					};
					break;
				case efs.Truecolor :
					bgyb = new int[]
					{
						bij.utg(stream),
						bij.utg(stream),
						bij.utg(stream)
					};
					break;
				case efs.Indexed :
				{
					// For indexed images tRNS holds one alpha byte per palette entry and may list
					// fewer than the palette, so the count is capped at the palette length and
					// extra bytes are ignored. Entries whose alpha is not 255 get it folded into
					// the palette colour through znb.
					bool hasTransparency = false;
					bgyc = new byte[Math.Min(chunk.jxn(), bgxw.Length)];
					for (int index = 0; index < bgyc.Length; index++)
					{
						byte alpha = (byte)stream.ReadByte();
						bgyc[index] = alpha;
						if (alpha != 255)
						{
							bgxw[index] = bgxw[index].znb(alpha);
							hasTransparency = true;
						}
					}
					// When every listed alpha is 255 the table is dropped, so WriteIndexed takes
					// the plain palette path with no mask.
					if (!hasTransparency)
					{
						bgyc = null;
					}
					break;
				}
				}
				break;
			case amp.iCCP :
			{
				// The iCCP body is a null-terminated name, one compression-method byte and then
				// the compressed profile, and the 2 subtracted covers the terminator and the
				// method byte. For example, a 300-byte chunk with a 10-character name leaves 288
				// profile bytes.
				string profileName = bij.utv(stream);
				stream.ReadByte();
				int profileLength = chunk.jxn() - profileName.Length - 2;
				if (profileLength >= 0)
				{
					bgxx = new byte[profileLength];
					// bgxx keeps the profile still compressed. __n876d69e0d0920cb873c66b5c
					// inflates it on request, and the cih accessor hands it out as stored.
					bij.uuc(stream, bgxx);
				}
				break;
			}
			case amp.sRGB :
				// The single sRGB byte is the rendering intent, which is applied to written images
				// only when they have no ICC profile.
				bgxy = (ebb)(byte)stream.ReadByte();
				break;
			case amp.pHYs :
			{
				int pixelsPerUnitX = bij.utk(stream);
				int pixelsPerUnitY = bij.utk(stream);
				int unit = stream.ReadByte();
				double unitScale;
				// Unit 1 means per metre, so the scale passed is 0.0254 metres per inch. Unit 0
				// passes 0 and any other unit passes -1, and bzo.zjf decides the resolution in
				// every case.
				switch (unit)
				{
				case 0 :
					unitScale = 0d;
					break;
				case 1 :
					unitScale = 0.0254d;
					break;
				default :
					unitScale = -1d;
					break;
				}
				bzo.zjf(pixelsPerUnitX, pixelsPerUnitY, unitScale, out bgxt, out bgxu);
				break;
			}
			}
		}
	}

	/// <summary>
	/// True only when IHDR gave 0 for compression, filter and interlace.
	/// </summary>
	public bool bgye()
	{
		return bgyd;
	}

	/// <summary>
	/// Lazily lists the chunks between start and end once the signature at start matches; otherwise
	/// nothing is yielded. Each qd holds the chunk's offset, data length and type, and the stream
	/// is left just after the type so the caller can read the body.
	/// </summary>
	internal static IEnumerable<qd> bgyf(Stream stream, long start, long end)
	{
		long originalPosition = stream.Position;
		stream.Position = start;
		if (bij.utu(stream, StringLookup.aoha(-1295067941), false))
		{
			long chunkPosition = stream.Position;
			while (chunkPosition < end)
			{
				// A length with the top bit set reads as negative and ends the walk, so the loop
				// never seeks backwards.
				int chunkLength = bij.utk(stream);
				if (chunkLength < 0)
				{
					break;
				}
				yield return new qd(chunkPosition, chunkLength, (amp)bij.utk(stream));
				// The 12 bytes cover the 4-byte length, 4-byte type and 4-byte CRC around the
				// data, so a 13-byte IHDR at offset 8 puts the next chunk at 33. CRCs are skipped
				// over, never checked.
				chunkPosition += 12L + chunkLength;
				stream.Position = chunkPosition;
			}
		}
		stream.Position = originalPosition;
	}

	[SpecialName]
	protected override int __n4ed6aba929633c7d15c8783c()
	{
		return 1;
	}

	protected override void __n48f0484397c37b8be6c4b64a(int imageIndex, out int width, out int height)
	{
		width = bgxr;
		height = bgxs;
	}

	protected override void __n3b479a7f18abae688dace6fd(int imageIndex, out double horizontalResolution, out double verticalResolution)
	{
		// Both values are NaN unless a pHYs chunk set them.
		horizontalResolution = bgxt;
		verticalResolution = bgxu;
	}

	protected override cae[] __n66fc6e6ee333f0d15ff49a11(int imageIndex)
	{
		return bgxw;
	}

	protected override byte[] __n876d69e0d0920cb873c66b5c(int imageIndex)
	{
		// Inflates the stored iCCP payload through dvp and reads it to the end, and returns null
		// when the file had no profile.
		if (bgxx != null)
		{
			using var profileStream = new MemoryStream(bgxx);
			using var decompressor = new dvp(profileStream, false);
			return alo.pga(decompressor);
		}
		return null;
	}

	internal override bcy __nae021f2ce9610d77c7e6c788()
	{
		return null;
	}

	internal override dzt __nb694676ad7f5f2dcdf936018(int imageIndex)
	{
		return null;
	}

	internal override bzo __na8e8350046d993c8627434a6(int imageIndex, eac pixelFormat)
	{
		// Converts by re-encoding the current image in the requested pixel format through fit into
		// memory, then parsing the result with a new v, so the converted image is decoded by this
		// same class.
		var output = new MemoryStream();
		using (var writer = new fit(output))
		{
			writer.__nfae9b9dde46b7099ee795d4f(ziz().zjj(imageIndex), null, pixelFormat, null, null);
		}
		// The writer is closed before the stream is rewound and parsed.
		output.Position = 0;
		return new v(output);
	}

	[SpecialName]
	protected override IDictionary<bjo, eac> __na2d61733b48b95c01e30201e()
	{
		return bgxp;
	}

	[SpecialName]
	protected override bzw<eac, bjo> __ned7336f535a618ddd6203cdf()
	{
		return bgxq;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override HashSet<agm> bhxd
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	protected override int __n35445143c5c2db2d7aa63b91(bjo format)
	{
		return format.vbx();
	}

	protected override bjo __nb9e62501f4f77771f98f7b71(int imageIndex)
	{
		return bgxv;
	}

	/// <summary>
	/// Fills buffer with unfiltered rows. When converter.avqt() holds, the decoder writes straight
	/// into the caller's buffer. Otherwise rows are decoded into a pooled array sized by czv.agzi
	/// per row times height, and czt.agyo converts them into the target.
	/// </summary>
	protected override bool __nae5ab2069fd973a64374bb62(int imageIndex, ArraySegment<byte> buffer, bjo format, fih converter, ArrayPool<byte> pool)
	{
		if (converter.avqt())
		{
			using (acg decoder = CreateDecoder())
			{
				bij.uue(decoder, buffer.Array, buffer.Offset, buffer.Count);
			}
		}
		else
		{
			int sourceLength = czv.agzi(format.vbx(), bgxr) * bgxs;
			// Rent may return a longer array, so only sourceLength bytes are used. The finally
			// block returns the array even when decoding throws.
			byte[] source = pool.Rent(sourceLength);
			try
			{
				using (var decoder = CreateDecoder())
				{
					bij.uue(decoder, source, 0, sourceLength);
				}
				czt.agyo(source, 0, buffer.Array, buffer.Offset, bgxr, converter, format.vbx());
			}
			finally
			{
				pool.Return(source);
			}
		}
		// The pass is chosen from the file's own layout rather than from the requested format.
		fan postProcessor = GetPostProcessor(bgxv);
		if (postProcessor != null)
		{
			postProcessor.__n3e018dcbb64e07b89abc5ce2(buffer.Array, buffer.Offset, bgxr, bgxs);
		}
		return true;
	}

	/// <summary>
	/// Each call builds a fresh decoder over a newly joined IDAT stream, so the image can be
	/// decoded more than once. vbw() fills the slot that other calls fill with a component count.
	/// </summary>
	private acg CreateDecoder()
	{
		return new acg(bgxv.vbw(), bgxv.vbv, bgxr, CreateImageDataStream(), false);
	}

	private Stream CreateImageDataStream()
	{
		// Joins the IDAT payloads read through ziy() into one stream and inflates it. The result
		// is still made of filtered rows, each led by its PNG filter-type byte. The ConvertAll
		// delegate is created once and cached in a static field of ghf.
		return new dvp(new ael(bgya.ConvertAll(ghf.bhak ?? (ghf.bhak = ghf.bhaj.bhat)).ToArray(), ziy(), true), false);
	}

	/// <summary>
	/// Only grey with alpha at depth 8 or 16 gets a pass, because bgxp reports those as
	/// colour-with-alpha formats. Every other layout returns null.
	/// </summary>
	private static fan GetPostProcessor(bjo format)
	{
		if (format.vbu == efs.GreyscaleWithAlpha)
		{
			switch (format.vbv)
			{
			case 8 :
				return fan.aukb;
			case 16 :
				return fan.aukd;
			}
		}
		return null;
	}

	int cih.__n5d139c07ea62284979ae775f()
	{
		return bgxz;
	}

	int cih.__n8d35f7e4fb8a90014c6ec34c()
	{
		return bgxr;
	}

	int cih.__n1c33fad3549f1ab9647cc35d()
	{
		return bgxs;
	}

	double cih.__n891dccd124762bf582af58d5()
	{
		return bgxt;
	}

	double cih.__n6ce4c2689452a67b86e3f5fe()
	{
		return bgxu;
	}

	byte[] cih.__ne97acf71f0f75eebde528526()
	{
		return null;
	}

	/// <summary>
	/// Only index 0 exists.
	/// </summary>
	bool cih.__n8afc426ba5ddc6a17d741c4d(int imageIndex)
	{
		if (imageIndex == 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the iCCP payload exactly as read, so isCompressed is true whenever a profile exists.
	/// </summary>
	byte[] cih.__n47492fb531320731c095750f(out bool isCompressed)
	{
		isCompressed = bgxx != null;
		return bgxx;
	}

	/// <summary>
	/// Applies colour space, palette, profile, bits per component and an optional colour key to the
	/// target. The rendering intent is passed only when there is no ICC profile.
	/// </summary>
	private static void SetImageProperties(bkl image, cah colorSpace, cae[] palette, byte[] iccProfile, int bitsPerComponent, ebb? renderingIntent, int[] colorKey)
	{
		image.__n34fd4782ea87bcdabb0e2dc5(colorSpace, palette, iccProfile, iccProfile != null);
		image.__n471f5c7ae6a6d7f34bca7d50(bitsPerComponent);
		if (renderingIntent.HasValue && iccProfile == null)
		{
			image.__n0bc9f6510bf6868d16f3c19b(renderingIntent.GetValueOrDefault());
		}
		if (colorKey != null)
		{
			image.__n0b47b21b7bd583135726a2d4(colorKey);
		}
	}

	/// <summary>
	/// Copies each IDAT chunk's data, still compressed, into the image stream, skipping each
	/// chunk's 8-byte length and type header. The stream is opened with the file's width, component
	/// count and depth.
	/// </summary>
	private void CopyImageData(bkl image)
	{
		using Stream output = image.__n79b00e12dee1bdfb67e6ffad(15, bgxr, bgxv.vbw(), bgxv.vbv);
		foreach (qd chunk in bgya)
		{
			ziy().Position = chunk.jxm() + 8;
			alo.pgh(ziy(), output, chunk.jxn());
		}
	}

	private void WriteGray(int bitDepth, bkl image)
	{
		// Depths 1 to 8 keep the original compressed data and carry any tRNS value as a colour
		// key.
		SetImageProperties(image, cah.Gray, null, bgxx, bitDepth, bgxy, bgyb);
		CopyImageData(image);
	}

	private void WriteGray16(bkl image)
	{
		SetImageProperties(image, cah.Gray, null, bgxx, 16, bgxy, bgyb);
		CopyImageData(image);
	}

	/// <summary>
	/// Reduces 16-bit grey to 8 bits when the option level is below 15. The 16-bit key no longer
	/// fits the reduced data, so it is not set as a colour key; when a key exists, a 1-bit mask is
	/// built from full-depth samples instead.
	/// </summary>
	private void WriteGray16As8(bkl image, ArrayPool<byte> pool)
	{
		SetImageProperties(image, cah.Gray, null, bgxx, 8, bgxy, null);
		int length = ggt.bgyy.__nd9386ad10974c96038fc8f8f(bgxr) * bgxs;
		// With a key the buffer is doubled: the first half keeps the filtered rows for ggt, and
		// the second half gets a copy for the key test.
		byte[] buffer = pool.Rent(bgyb == null ? length : length * 2);
		try
		{
			using (Stream input = CreateImageDataStream())
			{
				bij.uue(input, buffer, 0, length);
			}
			if (bgyb != null)
			{
				// acg.myn unfilters in place, so it works on the copy and leaves the first half
				// intact for ggt.
				Buffer.BlockCopy(buffer, 0, buffer, length, length);
				acg.myn(buffer, length, bgxr, bgxs, 1, 16);
				var maskBuilder = new ggu(bgyb[0]);
				maskBuilder.__n3e018dcbb64e07b89abc5ce2(buffer, length, bgxr, bgxs);
				// A mask image is created only when ggu reports bgzc true, and its packed 1-bit
				// rows come from the second half.
				if (maskBuilder.bgzc())
				{
					var mask = image.__n9949f0a741a3e8d0a250f59b();
					using (var maskStream = new azw(new acd(8, 7, false, 2, 0u), mask.__n79b00e12dee1bdfb67e6ffad(1, -1, -1, -1), false))
					{
						maskStream.Write(buffer, length, czv.agzi(1, bgxr) * bgxs);
					}
				}
			}
			// ggt rewrites the first half into rows of one filter byte plus one byte per pixel.
			// Width 10 and height 4 give (1+10)*4 = 44 bytes.
			ggt.bgyy.__n3e018dcbb64e07b89abc5ce2(buffer, 0, bgxr, bgxs);
			using (var output = new azw(new acd(8, 7, false, 2, 0u), image.__n79b00e12dee1bdfb67e6ffad(15, bgxr, 1, 8), false))
			{
				output.Write(buffer, 0, (1 + bgxr) * bgxs);
			}
		}
		finally
		{
			pool.Return(buffer);
		}
	}

	private void WriteRgb24(bkl image)
	{
		SetImageProperties(image, cah.Rgb, null, bgxx, 8, bgxy, bgyb);
		CopyImageData(image);
	}

	private void WriteRgb48(bkl image)
	{
		SetImageProperties(image, cah.Rgb, null, bgxx, 16, bgxy, bgyb);
		CopyImageData(image);
	}

	private void WriteRgb48As24(bkl image, ArrayPool<byte> pool)
	{
		// Uses the same scheme as WriteGray16As8 for three channels. ggw compares each pixel with
		// the three key samples, and ghe reduces rows to 1 + 3*width bytes, so width 10 and height
		// 4 give 124 bytes.
		SetImageProperties(image, cah.Rgb, null, bgxx, 8, bgxy, null);
		int length = ghe.bhai.__nd9386ad10974c96038fc8f8f(bgxr) * bgxs;
		byte[] buffer = pool.Rent(bgyb == null ? length : length * 2);
		try
		{
			using (Stream input = CreateImageDataStream())
			{
				bij.uue(input, buffer, 0, length);
			}
			if (bgyb != null)
			{
				Buffer.BlockCopy(buffer, 0, buffer, length, length);
				acg.myn(buffer, length, bgxr, bgxs, 3, 16);
				var maskBuilder = new ggw(bgyb[0], bgyb[1], bgyb[2]);
				maskBuilder.__n3e018dcbb64e07b89abc5ce2(buffer, length, bgxr, bgxs);
				if (maskBuilder.bgzl())
				{
					var mask = image.__n9949f0a741a3e8d0a250f59b();
					using (var maskStream = new azw(new acd(8, 7, false, 2, 0u), mask.__n79b00e12dee1bdfb67e6ffad(1, -1, -1, -1), false))
					{
						maskStream.Write(buffer, length, czv.agzi(1, bgxr) * bgxs);
					}
				}
			}
			ghe.bhai.__n3e018dcbb64e07b89abc5ce2(buffer, 0, bgxr, bgxs);
			using (var output = new azw(new acd(8, 7, false, 2, 0u), image.__n79b00e12dee1bdfb67e6ffad(15, bgxr, 3, 8), false))
			{
				output.Write(buffer, 0, (1 + 3 * bgxr) * bgxs);
			}
		}
		finally
		{
			pool.Return(buffer);
		}
	}

	/// <summary>
	/// Colour data always goes out as the original compressed indices through CopyImageData at the
	/// end, and the decoding below only derives transparency. Without a tRNS alpha table, just the
	/// properties are set.
	/// </summary>
	private void WriteIndexed(int bitDepth, bkl image, fid options, ArrayPool<byte> pool)
	{
		if (bgyc != null)
		{
			// The buffer holds one byte per pixel after expansion, and checked makes a
			// width*height overflow throw instead of renting a short buffer.
			byte[] buffer = pool.Rent(checked(bgxr * bgxs));
			try
			{
				fan expander;
				// For depths below 8, the matching fan unpacks the indices in place. Depth 8 is
				// already one byte per pixel and needs no pass.
				switch (bitDepth)
				{
				case 1 :
					expander = fan.auip;
					break;
				case 2 :
					expander = fan.auis;
					break;
				case 4 :
					expander = fan.auiu;
					break;
				case 8 :
					expander = null;
					break;
				default :
					expander = null;
					break;
				}
				int pixelCount = bgxr * bgxs;
				int packedLength;
				using (acg decoder = CreateDecoder())
				{
					packedLength = czv.agzi(bitDepth, bgxr) * bgxs;
					bij.uue(decoder, buffer, 0, packedLength);
				}
				if (expander != null)
				{
					expander.__n3e018dcbb64e07b89abc5ce2(buffer, 0, bgxr, bgxs);
				}
				// At option level 14 or above with the flag set, bix replaces each index by its
				// tRNS alpha, and the result is written as an 8-bit soft mask. Otherwise efj
				// processes the indices against the matte colour, using kk.iqx when none is given.
				// The palette becomes efj.appa() only when a matte was supplied, and a 1-bit mask
				// is written only if apoz() is true.
				if (options.__n42d1d27d3af9360d59d726d9() >= 14 && options.__nd9f7d2bec683aa6a56fa497f())
				{
					SetImageProperties(image, cah.Indexed, bgxw, bgxx, bitDepth, bgxy, null);
					new bix(bgyc).__n3e018dcbb64e07b89abc5ce2(buffer, 0, bgxr, bgxs);
					using (var softMaskStream = new cwa((dvs)15, 1, 8, bgxr, new azw(new acd(8, 7, false, 2, 0u), image.__n559257e20fdf8c949824a1da(8).__n79b00e12dee1bdfb67e6ffad(15, bgxr, 1, 8), false), false))
					{
						softMaskStream.Write(buffer, 0, pixelCount);
					}
				}
				else
				{
					System.Nullable<cae> matteColor = options.__n05af19278d519b21c5767a55();
					var paletteConverter = new efj(bgxw, bgyc, matteColor.GetValueOrDefault(kk.iqx));
					paletteConverter.__n3e018dcbb64e07b89abc5ce2(buffer, 0, bgxr, bgxs);
					SetImageProperties(image, cah.Indexed, matteColor.HasValue ? paletteConverter.appa() : bgxw, bgxx, bitDepth, bgxy, null);
					if (paletteConverter.apoz())
					{
						var mask = image.__n9949f0a741a3e8d0a250f59b();
						using var maskStream = new azw(new acd(8, 7, false, 2, 0u), mask.__n79b00e12dee1bdfb67e6ffad(1, -1, -1, -1), false);
						maskStream.Write(buffer, 0, czv.agzi(1, bgxr) * bgxs);
					}
				}
			}
			finally
			{
				pool.Return(buffer);
			}
		}
		else
		{
			SetImageProperties(image, cah.Indexed, bgxw, bgxx, bitDepth, bgxy, null);
		}
		CopyImageData(image);
	}

	/// <summary>
	/// Splits 8-bit grey-with-alpha data, and 16-bit data when the option level is below 15, since
	/// the dispatcher passes different reader delegates for each depth. readForMatte is kept in a
	/// gha instance and read from its bhaa field.
	/// </summary>
	private void WriteGrayAlpha(bkl image, fid options, ArrayPool<byte> pool, Func<v, int, ArrayPool<byte>, byte[]> readForSoftMask, Func<v, int, ArrayPool<byte>, byte[]> readForMatte)
	{
		var closure = new gha();
		closure.bhaa = readForMatte;
		if (options.__n42d1d27d3af9360d59d726d9() >= 14 && options.__nd9f7d2bec683aa6a56fa497f())
		{
			// On the soft-mask path, ggv leaves a grey plane at offset 0 and an alpha plane at
			// (1+2*width)*height, each (1+width)*height bytes. Width 10 and height 4 give 44-byte
			// planes with alpha at 84.
			int bufferLength = ggv.bgzd.__nd9386ad10974c96038fc8f8f(bgxr) * bgxs;
			int alphaOffset = (1 + 2 * bgxr) * bgxs;
			int planeLength = (1 + bgxr) * bgxs;
			byte[] buffer = null;
			try
			{
				buffer = readForSoftMask.Invoke(this, bufferLength, pool);
				ggv.bgzd.__n3e018dcbb64e07b89abc5ce2(buffer, 0, bgxr, bgxs);
				SetImageProperties(image, cah.Gray, null, bgxx, 8, bgxy, null);
				using (var softMaskStream = new azw(new acd(8, 7, false, 2, 0u), image.__n559257e20fdf8c949824a1da(8).__n79b00e12dee1bdfb67e6ffad(15, bgxr, 1, 8), false))
				{
					softMaskStream.Write(buffer, alphaOffset, planeLength);
				}
				using (var output = new azw(new acd(8, 7, false, 2, 0u), image.__n79b00e12dee1bdfb67e6ffad(15, bgxr, 1, 8), false))
				{
					output.Write(buffer, 0, planeLength);
				}
			}
			finally
			{
				if (buffer != null)
				{
					pool.Return(buffer);
				}
			}
		}
		else
		{
			System.Nullable<cae> matteColor = options.__n05af19278d519b21c5767a55();
			// With no matte, or a matte whose zmo() value reports 0, the image stays grey. Any
			// other matte sends it through WriteRgbAlphaWithMatte.
			if (!matteColor.HasValue || (int)matteColor.GetValueOrDefault().zmo().__n45b1bb4f555dccc4ccd32b62() == 0)
			{
				var converter = new ghd(matteColor.HasValue, matteColor.GetValueOrDefault());
				int bufferLength = converter.__nd9386ad10974c96038fc8f8f(bgxr) * bgxs;
				int pixelCount = bgxr * bgxs;
				// ghd leaves one grey byte per pixel at 0 and packed mask bits at 2*pixelCount, so
				// width 10 and height 4 give 40 grey bytes and a mask at 80. cwa receives rows
				// without filter bytes, unlike the azw writes on the soft-mask path.
				int maskOffset = 2 * pixelCount;
				int grayLength = pixelCount;
				byte[] buffer = null;
				try
				{
					buffer = closure.bhaa.Invoke(this, bufferLength, pool);
					converter.__n3e018dcbb64e07b89abc5ce2(buffer, 0, bgxr, bgxs);
					SetImageProperties(image, cah.Gray, null, bgxx, 8, bgxy, null);
					if (converter.bhah())
					{
						var mask = image.__n9949f0a741a3e8d0a250f59b();
						using var maskStream = new azw(new acd(8, 7, false, 2, 0u), mask.__n79b00e12dee1bdfb67e6ffad(1, -1, -1, -1), false);
						maskStream.Write(buffer, maskOffset, czv.agzi(1, bgxr) * bgxs);
					}
					using var output = new cwa((dvs)15, 1, 8, bgxr, new azw(new acd(8, 7, false, 2, 0u), image.__n79b00e12dee1bdfb67e6ffad(15, bgxr, 1, 8), false), false);
					output.Write(buffer, 0, grayLength);
				}
				finally
				{
					if (buffer != null)
					{
						pool.Return(buffer);
					}
				}
			}
			else
			{
				WriteRgbAlphaWithMatte(image, options, pool, closure.bhab);
			}
		}
	}

	private void WriteGrayAlpha16(bkl image, ArrayPool<byte> pool)
	{
		// Raw rows are 1 + 4*width bytes, two bytes of grey and two of alpha per pixel. ghb leaves
		// grey at 0 and alpha right after the raw data, each in rows of 1 + 2*width bytes. Width
		// 10 and height 4 give 164 data bytes and 84-byte planes, with alpha at 164.
		int bufferLength = ghb.bhac.__nd9386ad10974c96038fc8f8f(bgxr) * bgxs;
		int dataLength = (1 + 4 * bgxr) * bgxs;
		int planeLength = (1 + 2 * bgxr) * bgxs;
		byte[] buffer = pool.Rent(bufferLength);
		try
		{
			using (Stream input = CreateImageDataStream())
			{
				bij.uue(input, buffer, 0, dataLength);
			}
			ghb.bhac.__n3e018dcbb64e07b89abc5ce2(buffer, 0, bgxr, bgxs);
			SetImageProperties(image, cah.Gray, null, bgxx, 16, bgxy, null);
			using (var softMaskStream = new azw(new acd(8, 7, false, 2, 0u), image.__n559257e20fdf8c949824a1da(16).__n79b00e12dee1bdfb67e6ffad(15, bgxr, 1, 16), false))
			{
				softMaskStream.Write(buffer, dataLength, planeLength);
			}
			using (var output = new azw(new acd(8, 7, false, 2, 0u), image.__n79b00e12dee1bdfb67e6ffad(15, bgxr, 1, 16), false))
			{
				output.Write(buffer, 0, planeLength);
			}
		}
		finally
		{
			pool.Return(buffer);
		}
	}

	private void WriteRgbAlpha(bkl image, fid options, ArrayPool<byte> pool, Func<v, int, ArrayPool<byte>, byte[]> readForSoftMask, Func<v, int, ArrayPool<byte>, byte[]> readForMatte)
	{
		// On the soft-mask path, ggx leaves colour rows of 1 + 3*width bytes at 0 and alpha rows
		// of 1 + width bytes at (1+4*width)*height. Width 10 and height 4 give 124 colour bytes
		// and 44 alpha bytes at 164.
		if (options.__n42d1d27d3af9360d59d726d9() >= 14 && options.__nd9f7d2bec683aa6a56fa497f())
		{
			int bufferLength = ggx.bgzm.__nd9386ad10974c96038fc8f8f(bgxr) * bgxs;
			int alphaOffset = (1 + 4 * bgxr) * bgxs;
			int colorLength = (1 + 3 * bgxr) * bgxs;
			int alphaLength = (1 + bgxr) * bgxs;
			byte[] buffer = null;
			try
			{
				buffer = readForSoftMask.Invoke(this, bufferLength, pool);
				ggx.bgzm.__n3e018dcbb64e07b89abc5ce2(buffer, 0, bgxr, bgxs);
				SetImageProperties(image, cah.Rgb, null, bgxx, 8, bgxy, null);
				using (var softMaskStream = new azw(new acd(8, 7, false, 2, 0u), image.__n559257e20fdf8c949824a1da(8).__n79b00e12dee1bdfb67e6ffad(15, bgxr, 1, 8), false))
				{
					softMaskStream.Write(buffer, alphaOffset, alphaLength);
				}
				using (var output = new azw(new acd(8, 7, false, 2, 0u), image.__n79b00e12dee1bdfb67e6ffad(15, bgxr, 3, 8), false))
				{
					output.Write(buffer, 0, colorLength);
				}
			}
			finally
			{
				if (buffer != null)
				{
					pool.Return(buffer);
				}
			}
		}
		else
		{
			WriteRgbAlphaWithMatte(image, options, pool, readForMatte);
		}
	}

	/// <summary>
	/// Handles the matte path for colour with alpha and for grey with a non-grey matte. fjp leaves
	/// three bytes per pixel at 0 and the packed mask at 4*pixelCount, so width 10 and height 4
	/// give 120 colour bytes with the mask at 160. A mask image is added only when avxu() is true.
	/// </summary>
	private void WriteRgbAlphaWithMatte(bkl image, fid options, ArrayPool<byte> pool, Func<v, int, ArrayPool<byte>, byte[]> read)
	{
		System.Nullable<cae> matteColor = options.__n05af19278d519b21c5767a55();
		var converter = new fjp(matteColor.HasValue, matteColor.GetValueOrDefault());
		int bufferLength = converter.__nd9386ad10974c96038fc8f8f(bgxr) * bgxs;
		int pixelCount = bgxr * bgxs;
		int maskOffset = 4 * pixelCount;
		int colorLength = 3 * pixelCount;
		byte[] buffer = null;
		try
		{
			buffer = read.Invoke(this, bufferLength, pool);
			converter.__n3e018dcbb64e07b89abc5ce2(buffer, 0, bgxr, bgxs);
			SetImageProperties(image, cah.Rgb, null, bgxx, 8, bgxy, null);
			if (converter.avxu())
			{
				var mask = image.__n9949f0a741a3e8d0a250f59b();
				using var maskStream = new azw(new acd(8, 7, false, 2, 0u), mask.__n79b00e12dee1bdfb67e6ffad(1, -1, -1, -1), false);
				maskStream.Write(buffer, maskOffset, czv.agzi(1, bgxr) * bgxs);
			}
			using var output = new cwa((dvs)15, 3, 8, bgxr, new azw(new acd(8, 7, false, 2, 0u), image.__n79b00e12dee1bdfb67e6ffad(15, bgxr, 3, 8), false), false);
			output.Write(buffer, 0, colorLength);
		}
		finally
		{
			if (buffer != null)
			{
				pool.Return(buffer);
			}
		}
	}

	private void WriteRgbAlpha16(bkl image, ArrayPool<byte> pool)
	{
		// Raw rows are 1 + 8*width bytes, and ghh produces colour rows of 1 + 6*width bytes at 0
		// and alpha rows of 1 + 2*width bytes at dataLength. Width 10 and height 4 give 324, 244
		// and 84 bytes, with alpha at 324.
		int bufferLength = ghh.bhbd.__nd9386ad10974c96038fc8f8f(bgxr) * bgxs;
		int dataLength = (1 + 8 * bgxr) * bgxs;
		int colorLength = (1 + 6 * bgxr) * bgxs;
		int alphaLength = (1 + 2 * bgxr) * bgxs;
		byte[] buffer = pool.Rent(bufferLength);
		try
		{
			using (Stream input = CreateImageDataStream())
			{
				bij.uue(input, buffer, 0, dataLength);
			}
			ghh.bhbd.__n3e018dcbb64e07b89abc5ce2(buffer, 0, bgxr, bgxs);
			SetImageProperties(image, cah.Rgb, null, bgxx, 16, bgxy, null);
			using (var softMaskStream = new azw(new acd(8, 7, false, 2, 0u), image.__n559257e20fdf8c949824a1da(16).__n79b00e12dee1bdfb67e6ffad(15, bgxr, 1, 16), false))
			{
				softMaskStream.Write(buffer, dataLength, alphaLength);
			}
			using (var output = new azw(new acd(8, 7, false, 2, 0u), image.__n79b00e12dee1bdfb67e6ffad(15, bgxr, 3, 16), false))
			{
				output.Write(buffer, 0, colorLength);
			}
		}
		finally
		{
			pool.Return(buffer);
		}
	}

	/// <summary>
	/// Picks a writer by the header's colour type and depth. 16-bit data keeps full depth only at
	/// option level 15 or above and is otherwise reduced to 8 bits. Alpha layouts receive two
	/// reader delegates from ghf, one for the soft-mask path and one for the matte path, each
	/// created once and cached.
	/// </summary>
	void cih.__n78be0f7a5d4d82c75307c714(bkl image, fid options, ArrayPool<byte> pool)
	{
		efs colorType = bgxv.vbu;
		int bitDepth = bgxv.vbv;
		switch (colorType)
		{
		case efs.Greyscale :
			switch (bitDepth)
			{
			case 1 :
			case 2 :
			case 4 :
			case 8 :
				WriteGray(bitDepth, image);
				break;
			case 16 :
				if (options.__n42d1d27d3af9360d59d726d9() >= 15)
				{
					WriteGray16(image);
				}
				else
				{
					WriteGray16As8(image, pool);
				}
				break;
			}
			break;
		case efs.Truecolor :
			switch (bitDepth)
			{
			case 8 :
				WriteRgb24(image);
				break;
			case 16 :
				if (options.__n42d1d27d3af9360d59d726d9() >= 15)
				{
					WriteRgb48(image);
				}
				else
				{
					WriteRgb48As24(image, pool);
				}
				break;
			}
			break;
		case efs.Indexed :
			WriteIndexed(bitDepth, image, options, pool);
			break;
		case efs.GreyscaleWithAlpha :
			switch (bitDepth)
			{
			case 8 :
				WriteGrayAlpha(image, options, pool, ghf.bhal ?? (ghf.bhal = ghf.bhaj.bhau), ghf.bham ?? (ghf.bham = ghf.bhaj.bhav));
				break;
			case 16 :
				if (options.__n42d1d27d3af9360d59d726d9() >= 15)
				{
					WriteGrayAlpha16(image, pool);
				}
				else
				{
					WriteGrayAlpha(image, options, pool, ghf.bhan ?? (ghf.bhan = ghf.bhaj.bhaw), ghf.bhao ?? (ghf.bhao = ghf.bhaj.bhax));
				}
				break;
			}
			break;
		case efs.TruecolorWithAlpha :
			switch (bitDepth)
			{
			case 8 :
				WriteRgbAlpha(image, options, pool, ghf.bhap ?? (ghf.bhap = ghf.bhaj.bhay), ghf.bhaq ?? (ghf.bhaq = ghf.bhaj.bhaz));
				break;
			case 16 :
				if (options.__n42d1d27d3af9360d59d726d9() >= 15)
				{
					WriteRgbAlpha16(image, pool);
				}
				else
				{
					WriteRgbAlpha(image, options, pool, ghf.bhar ?? (ghf.bhar = ghf.bhaj.bhba), ghf.bhas ?? (ghf.bhas = ghf.bhaj.bhbb));
				}
				break;
			}
			break;
		}
	}

	private sealed partial class ggs : fan
	{
		public ggs()
		{
		}

		static ggs()
		{
			bgyx = new ggs();
		}
	}

	private sealed partial class ggt : fan
	{
		public ggt()
		{
		}

		static ggt()
		{
			// bgyy is the shared instance that WriteGray16As8 uses both to size its buffer and to
			// convert rows.
			bgyy = new ggt();
		}
	}

	private sealed partial class ggu : fan
	{
		/// <summary>
		/// Splits the 16-bit key into high and low bytes to match PNG's big-endian samples, so key
		/// 0x1234 gives 0x12 and 0x34.
		/// </summary>
		public ggu(int colorKey)
		{
			bgyz = (byte)(colorKey >> 8);
			bgza = (byte)colorKey;
		}
	}

	private sealed partial class ggv : fan
	{
		public ggv()
		{
		}

		static ggv()
		{
			// bgzd is the shared splitter that WriteGrayAlpha uses on its soft-mask path.
			bgzd = new ggv();
		}
	}

	private sealed partial class ggw : fan
	{
		/// <summary>
		/// Splits each 16-bit channel key the same way as ggu, high byte first.
		/// </summary>
		public ggw(int red, int green, int blue)
		{
			bgze = (byte)(red >> 8);
			bgzf = (byte)red;
			bgzg = (byte)(green >> 8);
			bgzh = (byte)green;
			bgzi = (byte)(blue >> 8);
			bgzj = (byte)blue;
		}
	}

	private sealed partial class ggx : fan
	{
		public ggx()
		{
		}

		static ggx()
		{
			// bgzm is the shared splitter that WriteRgbAlpha uses on its soft-mask path.
			bgzm = new ggx();
		}
	}

	private sealed partial class ggz : fan
	{
		public ggz()
		{
		}

		static ggz()
		{
			bgzz = new ggz();
		}
	}

	private sealed partial class gha
	{
		/// <summary>
		/// Carries the matte reader delegate from WriteGrayAlpha into its matte branch.
		/// </summary>
		public gha()
		{
		}
	}

	private sealed partial class ghb : fan
	{
		public ghb()
		{
		}

		static ghb()
		{
			// bhac is the shared splitter that WriteGrayAlpha16 uses.
			bhac = new ghb();
		}
	}

	private sealed partial class ghc : fan
	{
		public ghc()
		{
		}

		static ghc()
		{
			bhad = new ghc();
		}
	}

	private sealed partial class ghd : fan
	{
		public ghd(bool hasMatte, cae matteColor)
		{
			bhae = hasMatte;
			// bhaf is set, to the red value, only when the matte parses through zmt with equal
			// red, green and blue; otherwise it keeps its default.
			if (hasMatte && matteColor.zmt(out var alpha, out var red, out var green, out var blue) && red == green && red == blue)
			{
				bhaf = red;
			}
		}
	}

	private sealed partial class ghe : fan
	{
		public ghe()
		{
		}

		static ghe()
		{
			// bhai is the shared reducer that WriteRgb48As24 uses.
			bhai = new ghe();
		}
	}

	[Serializable]
	private sealed partial class ghf
	{
		/// <summary>
		/// bhaj is the single instance whose methods back the delegates cached in ghf's static
		/// fields.
		/// </summary>
		static ghf()
		{
			bhaj = new ghf();
		}

		public ghf()
		{
		}
	}

	private sealed partial class ghg : fan
	{
		public ghg()
		{
		}

		static ghg()
		{
			bhbc = new ghg();
		}
	}

	private sealed partial class ghh : fan
	{
		public ghh()
		{
		}

		static ghh()
		{
			// bhbd is the shared splitter that WriteRgbAlpha16 uses.
			bhbd = new ghh();
		}
	}
}
