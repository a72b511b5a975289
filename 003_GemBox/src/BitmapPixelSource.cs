/*
 * Wraps a System.Drawing Bitmap as a pixel source. A static table maps each internal pixel format
 * to the GDI+ format used to store it, with an optional fdg conversion chain. LoadPixels builds a
 * new bitmap from raw bytes, then applies resolution, palette and ICC profile. CopyPixels reads
 * the locked bits back into a pooled buffer. Dispose releases the bitmap held through SetBitmap.
 */
using System;
using System.Buffers;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

internal sealed partial class BitmapPixelSource : edm<PixelFormat>, IDisposable
{
	public BitmapPixelSource() { }

	static BitmapPixelSource()
	{
		// Most formats without a native GDI+ counterpart are widened to 32bpp ARGB or 24bpp RGB
		// through the listed fdg steps. Gray16 and Bgra32 get no steps.
		var m = new dhj<icj, PixelFormat>();

		m.apit(icj.BlackWhite, PixelFormat.Format32bppArgb, fdg.bbgh(fdg.bbdu, fdg.bbed));
		m.apit(icj.Gray2, PixelFormat.Format32bppArgb, fdg.bbgh(fdg.bbdw, fdg.bbed));
		m.apit(icj.Gray4, PixelFormat.Format32bppArgb, fdg.bbgh(fdg.bbdx, fdg.bbed));
		m.apit(icj.Gray8, PixelFormat.Format32bppArgb, fdg.bbed);
		m.apit(icj.Gray16, PixelFormat.Format32bppArgb);

		m.apit(icj.Indexed1, PixelFormat.Format32bppArgb, fdg.bbek);
		m.apit(icj.Indexed2, PixelFormat.Format32bppArgb, fdg.bben);
		m.apit(icj.Indexed4, PixelFormat.Format32bppArgb, fdg.bbep);
		m.apit(icj.Indexed8, PixelFormat.Format32bppArgb, fdg.bbeq);

		m.apit(icj.Rgb24, PixelFormat.Format24bppRgb, fdg.bbfl);

		m.apit(icj.Bgra32, PixelFormat.Format32bppArgb);
		m.apit(icj.Pbgra32, PixelFormat.Format32bppPArgb);

		m.apit(icj.Rgb48, PixelFormat.Format48bppRgb, fdg.bbgh(fdg.bbfs, kwo.cmxw, fdg.bbfn));

		m.apit(icj.Rgba64, PixelFormat.Format64bppArgb, fdg.bbgh(fdg.bbfu, kwo.cmxy, fdg.bbfo));
		m.apit(icj.Prgba64, PixelFormat.Format64bppArgb, fdg.bbgh(fdg.bbfj, fdg.bbfu, kwo.cmxy, fdg.bbfo));

		m.apit(icj.Cmyk32, PixelFormat.Format24bppRgb, fdg.bbgh(fdg.bbfk, fdg.bbeu, fdg.bbfl));

		bbtw = m;
	}

	protected override dhj<icj, PixelFormat> FormatMap() => bbtw;

	public override int Width() => GetBitmap().Width;

	public override int Height() => GetBitmap().Height;

	public Bitmap GetBitmap() => bbtx;

	public void SetBitmap(Bitmap a)
	{
		bbtx = a;
	}

	protected override fye<byte> CopyPixels(ArrayPool<byte>? m, int n)
	{
		var rect = new Rectangle(0, 0, Width(), Height());
		var bitmap = GetBitmap();
		var data = bitmap.LockBits(rect, ImageLockMode.ReadOnly, bitmap.PixelFormat);
		nint scan0 = data.Scan0;
		int bytesCount = data.Stride * bitmap.Height;

		// The buffer holds at least n bytes, so a caller can ask for more room than the locked
		// image occupies. Only the first stride × height bytes are filled.
		var result = mdi<byte>.cvzl(Math.Max(bytesCount, n), m, false);
		Marshal.Copy(scan0, result.dgdv.Array, 0, bytesCount);
		// Scan0 is valid only while the bits are locked, so unlocking must come after the copy.
		bitmap.UnlockBits(data);

		return result;
	}

	protected override bool LoadPixels(hql m, ArraySegment<byte> n, int o)
	{
		var bitmap = new Bitmap(m.__nb8e3763dcb8dc3d7f482ebc5(), m.__ne3804684c69c8c97050c30bf(), dfrv.bczr);
		var rectangle = new Rectangle(0, 0, m.__nb8e3763dcb8dc3d7f482ebc5(), m.__ne3804684c69c8c97050c30bf());
		var data = bitmap.LockBits(rectangle, ImageLockMode.WriteOnly, bitmap.PixelFormat);

		try
		{
			// When the source length matches the locked layout exactly, one bulk copy is enough.
			// Otherwise rows are copied one by one, because the bitmap stride can include padding
			// that the tightly packed source rows lack.
			if (o == data.Stride * bitmap.Height)
			{
				Marshal.Copy(n.Array, n.Offset, data.Scan0, o);
			}
			else
			{
				int bytesPerRow = krr.clxo(Image.GetPixelFormatSize(dfrv.bczr), m.__nb8e3763dcb8dc3d7f482ebc5());
				long dest = (long)data.Scan0;
				var pixels = n.Array;
				int stride = data.Stride;
				int srcOffset = n.Offset;

				// With a negative stride rows run upward in memory; Scan0 still points at the
				// first row, so stepping by the stride visits the rows in order.

				for (int i = 0; i < rectangle.Height; i++)
				{
					Marshal.Copy(pixels, srcOffset, (IntPtr)dest, bytesPerRow);
					dest += stride;
					srcOffset += bytesPerRow;
				}
			}
		}
		finally
		{
			bitmap.UnlockBits(data);
		}

		bitmap.SetResolution((float)fgg.bbjo(m.__n0c305414e280c0a592ab7455(), 144.0), (float)fgg.bbjo(m.__n51cdff44ce87ce8fdebfa8ed(), 144.0));

		ApplyPalette(bitmap, m.__ne910b1050bff7bdb690c53da());
		ApplyIccProfile(bitmap, m.__nc5272f2a379f51dff1c5741c());

		SetBitmap(bitmap);
		return true;
	}

	public void Dispose()
	{
		GetBitmap()?.Dispose();
	}

	/// <summary>
	/// Only indexed bitmaps get a palette. Given colours are copied in order and the remaining
	/// entries are set to zero. HasAlpha is set if any given colour is not fully opaque.
	/// </summary>
	private static void ApplyPalette(Bitmap a, jui[]? b)
	{
		if ((a.PixelFormat & PixelFormat.Indexed) > 0)
		{
			var colors = b is not null ? Array.ConvertAll(b, c => (Color)c) : null;
			var paletteFlags = default(PaletteFlags);
			if (colors is not null)
			{
				if (colors.Any(c => c.A != 255))
				{
					paletteFlags |= PaletteFlags.HasAlpha;
				}
			}
			else
			{
				// With no palette supplied, a grey ramp is built. For a 4-bit format there are 16
				// entries, coeff is 255 / 15 = 17, and the levels are 0, 17, …, 255. A 1-bit
				// format gives just 0 and 255.
				int paletteEntriesCount = 1 << Image.GetPixelFormatSize(a.PixelFormat);
				int coeff = 255 / (paletteEntriesCount - 1);

				colors = Enumerable.Range(0, paletteEntriesCount).Select(l => (byte)(l * coeff)).Select(l => Color.FromArgb(l, l, l)).ToArray();
				paletteFlags |= PaletteFlags.GrayScale;
			}

			var palette = a.Palette;

			for (int i = 0; i < colors.Length; i++)
			{
				palette.Entries[i] = colors[i];
			}

			for (int i = colors.Length; i < palette.Entries.Length; i++)
			{
				palette.Entries[i] = default;
			}

			// ColorPalette exposes no public setter for Flags, so the private "flags" field is
			// written through reflection. If the field is not found, the flags stay as they were.
			if (palette.Flags != (int)paletteFlags)
			{
				string fieldName = "flags";
				var flagFieldInfo = typeof(ColorPalette).GetField(fieldName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

				if (flagFieldInfo is not null)
				{
					flagFieldInfo.SetValue(palette, (int)paletteFlags);
				}
			}

			// Bitmap.Palette returns a copy, so the edited entries take effect only when the
			// palette is assigned back.
			a.Palette = palette;
		}
	}

	private static void ApplyIccProfile(Bitmap a, byte[]? b)
	{
		if (b is not null)
		{
			try
			{
				// PropertyItem has no public constructor, so an uninitialised instance is created
				// and filled in. Tag 0x8773 is the GDI+ ICC profile tag, and type 1 marks a byte
				// array. Any failure is swallowed, which leaves the bitmap without a profile.
				var propertyItem = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));

				propertyItem.Id = 0x8773;
				propertyItem.Len = b.Length;
				propertyItem.Type = 1;
				propertyItem.Value = b;

				a.SetPropertyItem(propertyItem);
			}
			catch { }
		}
	}
}
