/*
 * Bridges the library's pixel formats and System.Drawing bitmaps: it reads pixels out of a wrapped
 * Bitmap and builds a new Bitmap from raw pixel bytes. A static map pairs each PixelFormatKind
 * with the GDI+ format used to hold it, plus the converters handed to shu, and the FormatMap
 * override exposes that map. ReadPixels copies the locked bitmap into a pooled buffer. WritePixels
 * creates a fresh bitmap, copies rows into it, then sets resolution, palette and embedded profile
 * before replacing the held bitmap. The instance owns that bitmap and disposes it.
 */
using System;
using System.Buffers;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
internal sealed class BitmapImageData : PixelConversionBase<System.Drawing.Imaging.PixelFormat>, System.IDisposable {
    private static readonly BiDirectionalMap<PixelFormatKind, System.Drawing.Imaging.PixelFormat> pixelFormatMap;
    private System.Drawing.Bitmap bitmap;
    public BitmapImageData() {
    }
    static BitmapImageData() {
        BiDirectionalMap<PixelFormatKind, System.Drawing.Imaging.PixelFormat> map = new BiDirectionalMap<PixelFormatKind, System.Drawing.Imaging.PixelFormat>();
        // Many source kinds, including every gray and indexed kind, are held as Format32bppArgb,
        // while Gray16 and Bgra32 are registered without any converter.
        map.shu(PixelFormatKind.BlackWhite, System.Drawing.Imaging.PixelFormat.Format32bppArgb, PixelConverters.sxj(PixelConverters.suw, PixelConverters.svf));
        map.shu(PixelFormatKind.Gray2, System.Drawing.Imaging.PixelFormat.Format32bppArgb, PixelConverters.sxj(PixelConverters.suy, PixelConverters.svf));
        map.shu(PixelFormatKind.Gray4, System.Drawing.Imaging.PixelFormat.Format32bppArgb, PixelConverters.sxj(PixelConverters.suz, PixelConverters.svf));
        map.shu(PixelFormatKind.Gray8, System.Drawing.Imaging.PixelFormat.Format32bppArgb, PixelConverters.svf);
        map.shu(PixelFormatKind.Gray16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        map.shu(PixelFormatKind.Indexed1, System.Drawing.Imaging.PixelFormat.Format32bppArgb, PixelConverters.svm);
        map.shu(PixelFormatKind.Indexed2, System.Drawing.Imaging.PixelFormat.Format32bppArgb, PixelConverters.svp);
        map.shu(PixelFormatKind.Indexed4, System.Drawing.Imaging.PixelFormat.Format32bppArgb, PixelConverters.svr);
        map.shu(PixelFormatKind.Indexed8, System.Drawing.Imaging.PixelFormat.Format32bppArgb, PixelConverters.svs);
        map.shu(PixelFormatKind.Rgb24, System.Drawing.Imaging.PixelFormat.Format24bppRgb, PixelConverters.swn);
        map.shu(PixelFormatKind.Bgra32, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        map.shu(PixelFormatKind.Pbgra32, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        map.shu(PixelFormatKind.Rgb48, System.Drawing.Imaging.PixelFormat.Format48bppRgb, PixelConverters.sxj(PixelConverters.swu, GdiImageCodec.adlv, PixelConverters.swp));
        map.shu(PixelFormatKind.Rgba64, System.Drawing.Imaging.PixelFormat.Format64bppArgb, PixelConverters.sxj(PixelConverters.sww, GdiImageCodec.adlx, PixelConverters.swq));
        // Prgba64 puts swl in front of the same converter chain used for Rgba64.
        map.shu(PixelFormatKind.Prgba64, System.Drawing.Imaging.PixelFormat.Format64bppArgb, PixelConverters.sxj(new PixelConverters[]{PixelConverters.swl, PixelConverters.sww, GdiImageCodec.adlx, PixelConverters.swq}));
        // Cmyk32 is stored as 24-bit RGB and ends with swn, the same converter registered for
        // Rgb24.
        map.shu(PixelFormatKind.Cmyk32, System.Drawing.Imaging.PixelFormat.Format24bppRgb, PixelConverters.sxj(PixelConverters.swm, PixelConverters.svw, PixelConverters.swn));
        pixelFormatMap = map;
    }
    protected override BiDirectionalMap<PixelFormatKind, System.Drawing.Imaging.PixelFormat> FormatMap() {
        return pixelFormatMap;
    }
    public override int Width() {
        return GetBitmap().Width;
    }
    public override int Height() {
        return GetBitmap().Height;
    }
    public System.Drawing.Bitmap GetBitmap() {
        return bitmap;
    }
    public void SetBitmap(System.Drawing.Bitmap value) {
        bitmap = value;
    }
    protected override PooledBuffer<byte> ReadPixels(System.Buffers.ArrayPool<byte> pool, int minimumLength) {
        System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, Width(), Height());
        System.Drawing.Bitmap source = GetBitmap();
        // The whole bitmap is locked read-only in its current format, so the bytes come out in
        // that format's layout, including any row padding counted in Stride.
        System.Drawing.Imaging.BitmapData data = source.LockBits(bounds, System.Drawing.Imaging.ImageLockMode.ReadOnly, source.PixelFormat);
        nint scan0 = data.Scan0;
        int length = data.Stride * source.Height;
        // The pooled buffer is at least minimumLength long even when the bitmap needs fewer bytes,
        // and only its first Stride * Height bytes are filled.
        PooledBuffer<byte> result = PooledBufferFactory<byte>.abxe(System.Math.Max(length, minimumLength), pool, false);
        System.Runtime.InteropServices.Marshal.Copy(scan0, result.alos.Array, 0, length);
        source.UnlockBits(data);
        return result;
    }
    protected override bool WritePixels(SizeProvider size, System.ArraySegment<byte> pixels, int length) {
        // A new bitmap is created in the alul.akux format each time, and it later replaces any
        // held bitmap.
        System.Drawing.Bitmap target = new System.Drawing.Bitmap(size.__nd1569754624ce12720fb649a(), size.__nc4425950c3b940b7b2d63ac9(), alul.akux);
        System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, size.__nd1569754624ce12720fb649a(), size.__nc4425950c3b940b7b2d63ac9());
        System.Drawing.Imaging.BitmapData data = target.LockBits(bounds, System.Drawing.Imaging.ImageLockMode.WriteOnly, target.PixelFormat);
        try {
            // When the source length equals Stride * Height, the rows already carry the bitmap's
            // padding and are copied in one block. Otherwise each packed row of rowLength bytes
            // goes to the start of its padded destination row. For example, GDI+ pads a 3-pixel
            // 24-bit row to a 12-byte stride, so 3 packed rows of 9 bytes (27) do not match 36 and
            // take the loop.
            if (length == data.Stride * target.Height) {
                System.Runtime.InteropServices.Marshal.Copy(pixels.Array, pixels.Offset, data.Scan0, length);
            } else {
                int rowLength = StrideCalculator.afuf(System.Drawing.Image.GetPixelFormatSize(alul.akux), size.__nd1569754624ce12720fb649a());
                long address = (long)data.Scan0;
                byte[] source = pixels.Array;
                int stride = data.Stride;
                int offset = pixels.Offset;
                // A negative stride means the bitmap is stored bottom-up; Scan0 still points at
                // the first row, so stepping by the stride visits the rows in order.
                for (int row = 0; row < bounds.Height; row++) {
                    System.Runtime.InteropServices.Marshal.Copy(source, offset, new System.IntPtr(address), rowLength);
                    address += stride;
                    offset += rowLength;
                }
            }
        } finally {
            // Unlocking in finally releases the lock even if a copy throws.
            target.UnlockBits(data);
        }
        // Resolution, palette and profile are applied only after the bits are unlocked.
        target.SetResolution((float)dhj.agqm(size.__nf5b4851073172810e07ad82c(), 144d), (float)dhj.agqm(size.__n7ab70f344b3eb24c3120e959(), 144d));
        ApplyPalette(target, size.__nda5b266f171805686a9affbc());
        ApplyIccProfile(target, size.__n5148a84f421863cd544ac3de());
        SetBitmap(target);
        return true;
    }
    public void Dispose() {
        // Null-conditional, so disposing before any bitmap is set does nothing.
        GetBitmap()?.Dispose();
    }
    /// <summary>
    /// Only indexed bitmaps get a palette: the supplied colors, or a generated gray ramp when none
    /// is given, with every remaining entry cleared.
    /// </summary>
    private static void ApplyPalette(System.Drawing.Bitmap target, Color32[] palette) {
        if ((target.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0) {
            System.Drawing.Color[] colors = palette != null ? System.Array.ConvertAll<Color32, System.Drawing.Color>(palette, color => (System.Drawing.Color)color) : null;
            System.Drawing.Imaging.PaletteFlags flags = (System.Drawing.Imaging.PaletteFlags)0;
            if (colors != null) {
                // Any entry with alpha below 255 marks the palette as having alpha.
                if (colors.Any(color => color.A != 255)) {
                    flags |= System.Drawing.Imaging.PaletteFlags.HasAlpha;
                }
            } else {
                // The gray ramp has one entry per index value, spaced evenly. For 4 bits per
                // pixel, count is 16 and step is 255 / 15 = 17, giving 0, 17, ... 255; for 1 bit
                // the entries are 0 and 255.
                int count = 1 << System.Drawing.Image.GetPixelFormatSize(target.PixelFormat);
                int step = 255 / (count - 1);
                colors = System.Linq.Enumerable.Range(0, count)
                    .Select(index => (byte)(index * step))
                    .Select(value => System.Drawing.Color.FromArgb(value, value, value))
                    .ToArray();
                flags |= System.Drawing.Imaging.PaletteFlags.GrayScale;
            }
            System.Drawing.Imaging.ColorPalette colorPalette = target.Palette;
            for (int i = 0; i < colors.Length; i++) {
                colorPalette.Entries[i] = colors[i];
            }
            for (int i = colors.Length; i < colorPalette.Entries.Length; i++) {
                // Leftover entries become default(Color), whose components are all zero.
                colorPalette.Entries[i] = default(System.Drawing.Color);
            }
            // ColorPalette.Flags has no public setter, so the flags are written through a
            // non-public field found by reflection. If that field is not found, the flags stay as
            // they were.
            if (colorPalette.Flags != (int)flags) {
                string fieldName = ResourceLookup.jym(-59174187);
                System.Reflection.FieldInfo field = typeof(System.Drawing.Imaging.ColorPalette).GetField(fieldName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (field != null) {
                    field.SetValue(colorPalette, (int)flags);
                }
            }
            // Bitmap.Palette returns a copy, so the edited palette takes effect only when it is
            // assigned back.
            target.Palette = colorPalette;
        }
    }
    private static void ApplyIccProfile(System.Drawing.Bitmap target, byte[] profile) {
        if (profile != null) {
            // Any failure while attaching the profile is swallowed, leaving the bitmap without it.
            try {
                // PropertyItem has no public constructor, so an uninitialized instance is created
                // and then filled in.
                System.Drawing.Imaging.PropertyItem item = (System.Drawing.Imaging.PropertyItem)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(System.Drawing.Imaging.PropertyItem));
                item.Id = 34675;
                item.Len = profile.Length;
                // Type 1 marks the value as an array of bytes; the profile bytes go in unchanged,
                // with Len equal to their count.
                item.Type = 1;
                item.Value = profile;
                target.SetPropertyItem(item);
            } catch {
            }
        }
    }
}
