/*
 * Reads frames, metadata and pixels from a System.Drawing Bitmap. Static tables map GDI+
 * raw-format GUIDs to ImageFormat2 and GDI+ pixel formats to PixelFormat2. A BiMap pairs each
 * PixelFormat2 with the GDI+ format to lock bits in, plus an optional converter chain. Frames are
 * listed lazily across every frame dimension, and SelectFrame switches the active frame only when
 * the index changes. Nested helper classes take the reader and read the GIF header, frame delays,
 * pixels, size, resolution, palette and ICC data, or clone the bitmap. After Dispose, GetBitmap
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

#nullable disable

internal sealed partial class BitmapCodec : CodecBase2 {
	private sealed partial class GdiFrameReader : CodecFrameBase<PixelFormat> {
		/// <summary>
		/// The reader keeps the bitmap in adar and disposes it in Dispose, so the caller hands the
		/// bitmap over.
		/// </summary>
		internal GdiFrameReader(Stream stream, ImageFormat2 nativeFormat, Bitmap bitmap) : base(stream, nativeFormat) {
			this.adar = bitmap;
		}

		static GdiFrameReader() {
			// Lookup is by the format GUID. MemoryBmp is reported as Bmp and Exif as Jpeg.
			adam = new Dictionary<Guid, ImageFormat2> {
				{ ImageFormat.Bmp.Guid, ImageFormat2.Bmp },
				{ ImageFormat.Gif.Guid, ImageFormat2.Gif },
				{ ImageFormat.Icon.Guid, ImageFormat2.Icon },
				{ ImageFormat.Jpeg.Guid, ImageFormat2.Jpeg },
				{ ImageFormat.Png.Guid, ImageFormat2.Png },
				{ ImageFormat.Tiff.Guid, ImageFormat2.Tiff },
				{ ImageFormat.MemoryBmp.Guid, ImageFormat2.Bmp },
				{ ImageFormat.Exif.Guid, ImageFormat2.Jpeg },
				{ ImageFormat.Emf.Guid, ImageFormat2.Emf },
				{ ImageFormat.Wmf.Guid, ImageFormat2.Wmf }
			};

			// Several GDI+ formats collapse onto one PixelFormat2: 16bpp 555 and 565 and 32bppRgb
			// become Rgb24, and 16bpp Argb1555 becomes Bgra32.
			adan = new Dictionary<PixelFormat, PixelFormat2> {
				{ PixelFormat.Format1bppIndexed, PixelFormat2.Indexed1 },
				{ PixelFormat.Format4bppIndexed, PixelFormat2.Indexed4 },
				{ PixelFormat.Format8bppIndexed, PixelFormat2.Indexed8 },
				{ PixelFormat.Format16bppGrayScale, PixelFormat2.Gray16 },
				{ PixelFormat.Format16bppRgb555, PixelFormat2.Rgb24 },
				{ PixelFormat.Format16bppRgb565, PixelFormat2.Rgb24 },
				{ PixelFormat.Format16bppArgb1555, PixelFormat2.Bgra32 },
				{ PixelFormat.Format24bppRgb, PixelFormat2.Rgb24 },
				{ PixelFormat.Format32bppRgb, PixelFormat2.Rgb24 },
				{ PixelFormat.Format32bppArgb, PixelFormat2.Bgra32 },
				{ PixelFormat.Format32bppPArgb, PixelFormat2.Pbgra32 },
				{ PixelFormat.Format48bppRgb, PixelFormat2.Rgb48 },
				{ PixelFormat.Format64bppArgb, PixelFormat2.Rgba64 },
				{ PixelFormat.Format64bppPArgb, PixelFormat2.Prgba64 }
			};

			// Each PixelFormat2 is paired with the GDI+ format used when locking bits, plus an
			// optional chain of the listed converters. Prgba64 locks as Format64bppArgb and adds a
			// premultiply step. Cmyk32 locks as Format24bppRgb and runs three converters.
			var formats = new BiMap<PixelFormat2, PixelFormat>();
			formats.khs(PixelFormat2.Gray16, PixelFormat.Format16bppGrayScale, PixelConverter.Combine(BitmapCodec.adac, PixelConverter.Gray16LinearToSrgb));
			formats.khs(PixelFormat2.Indexed1, PixelFormat.Format1bppIndexed);
			formats.khs(PixelFormat2.Indexed4, PixelFormat.Format4bppIndexed);
			formats.khs(PixelFormat2.Indexed8, PixelFormat.Format8bppIndexed);
			formats.khs(PixelFormat2.Rgb24, PixelFormat.Format24bppRgb, PixelConverter.Rgb24Swap);
			formats.khs(PixelFormat2.Bgra32, PixelFormat.Format32bppArgb);
			formats.khs(PixelFormat2.Pbgra32, PixelFormat.Format32bppPArgb);
			formats.khs(PixelFormat2.Rgb48, PixelFormat.Format48bppRgb, PixelConverter.Combine(BitmapCodec.adae, PixelConverter.net, PixelConverter.Rgb48ChannelSwap));
			formats.khs(PixelFormat2.Rgba64, PixelFormat.Format64bppArgb, PixelConverter.Combine(BitmapCodec.adag, PixelConverter.Rgba64LinearToSrgb, PixelConverter.Rgba64ChannelSwap));
			formats.khs(PixelFormat2.Prgba64, PixelFormat.Format64bppArgb, PixelConverter.Combine(new PixelConverter[] { BitmapCodec.adag, PixelConverter.Rgba64LinearToSrgb, PixelConverter.Rgba64ChannelSwap, PixelConverter.Rgba64Premultiply }));
			formats.khs(PixelFormat2.Cmyk32, PixelFormat.Format24bppRgb, PixelConverter.Combine(PixelConverter.Rgb24Swap, PixelConverter.Rgb24ToBgra32Opaque, PixelConverter.BgraToCmyk));
			adao = formats;

			// Only one convertible pair is registered: 32bppPArgb with 24bppRgb.
			adap = new HashSet<CodecFrameBase<PixelFormat>.dxe> { new CodecFrameBase<PixelFormat>.dxe(PixelFormat.Format32bppPArgb, PixelFormat.Format24bppRgb) };
		}

		/// <summary>
		/// Any GUID missing from adam yields ImageFormat2.Unknown instead of throwing.
		/// </summary>
		internal static ImageFormat2 DetectFormat(Bitmap bitmap) {
			if (!adam.TryGetValue(bitmap.RawFormat.Guid, out var format))
				return ImageFormat2.Unknown;

			return format;
		}

		/// <summary>
		/// After Dispose sets adar to null, every helper that reads the bitmap fails here with
		/// ObjectDisposedException.
		/// </summary>
		private Bitmap GetBitmap() => adar ?? throw new ObjectDisposedException(StringResources.GetString(1104355281));

		/// <summary>
		/// The frame list is computed on first access, cached in adas, and dropped by Dispose.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ValueTuple<FrameDimension, int>[] Frames => adas ?? (adas = EnumerateFrames(GetBitmap()));

		/// <summary>
		/// Each entry pairs a dimension with an index inside it. A single dimension holding 3
		/// frames yields (dim, 0), (dim, 1), (dim, 2), and a null dimension list yields an empty
		/// array.
		/// </summary>
		private static ValueTuple<FrameDimension, int>[] EnumerateFrames(Bitmap bitmap) {
			var dimensionGuids = bitmap.FrameDimensionsList;
			if (dimensionGuids != null) {
				var dimensions = new List<ValueTuple<FrameDimension, int>>();

				for (int i = 0; i < dimensionGuids.Length; i++) {
					var frameDimension = new FrameDimension(dimensionGuids[i]);

					var numFrames = bitmap.GetFrameCount(frameDimension);
					for (int j = 0; j < numFrames; j++)
						dimensions.Add((frameDimension, j));
				}

				return dimensions.ToArray();
			} else return Array.Empty<ValueTuple<FrameDimension, int>>();
		}

		/// <summary>
		/// An empty frame list is still reported as one frame.
		/// </summary>
		protected override int GetFrameCount2() {
			var dimensions = Frames;
			return dimensions.Length == 0 ? 1 : dimensions.Length;
		}

		protected override IDictionary<PixelFormat, PixelFormat2> GetPixelFormatMap() => adan;

		protected override BiMap<PixelFormat2, PixelFormat> GetPixelFormatTable() => adao;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override HashSet<CodecFrameBase<PixelFormat>.dxe> ConvertiblePairs => adap;

		#region Metadata

		/// <summary>
		/// PropertyIdList is checked first, so a property the image lacks returns null instead of
		/// reaching GetPropertyItem.
		/// </summary>
		private static PropertyItem GetPropertyItemOrNull(Bitmap bitmap, int propId) {
			if (bitmap.PropertyIdList == null)
				return null;

			return bitmap.PropertyIdList.Contains(propId) ? bitmap.GetPropertyItem(propId) : null;
		}

		#endregion

		/// <summary>
		/// The size comes from GDI+ itself, for example 24 for Format24bppRgb.
		/// </summary>
		protected override int GetBitsPerPixel(PixelFormat format) => Image.GetPixelFormatSize(format);

		/// <summary>
		/// Clearing adas with adar keeps a stale frame list from outliving the bitmap. base.Dispose
		/// runs even when the bitmap was already released.
		/// </summary>
		public override void Dispose() {
			if (adar != null) {
				adar.Dispose();
				adar = null;
				adas = null;
			}

			base.Dispose();
		}

		/// <summary>
		/// adaq remembers the active frame, so repeated work on one frame calls SelectActiveFrame
		/// only once. The action then runs against the bitmap with that frame active.
		/// </summary>
		private TResult SelectFrame<TResult>(int frameIndex, Func<GdiFrameReader, TResult> action) {
			if (frameIndex != adaq) {
				var frames = Frames;
				var bitmap = GetBitmap();
				var frame = frames[frameIndex];
				bitmap.SelectActiveFrame(frame.Item1, frame.Item2);
				adaq = frameIndex;
			}

			return action(this);
		}

		#region General

		internal sealed partial class GifPropertyLoader {
			public GifPropertyLoader() {
			}

			internal bool LoadGifHeader(GdiFrameReader cbe) {
				var bitmap = cbe.GetBitmap();

				// Only GIF images get a ColorTable. For other formats nothing is added and the
				// method still returns true.
				if (adaz.acdw() == ImageFormat2.Gif) {
					var gifMeta = new ColorTable();
					adba.kvn(gifMeta);

					// Gif loop count.
					var meta = GdiFrameReader.GetPropertyItemOrNull(bitmap, 0x5101);
					if (meta != null) {
						// A stored 0 stays 0. Any other value n is stored as n + 1, so 2 becomes
						// 3.
						var loopCount = BitConverter.ToUInt16(meta.Value, 0);
						gifMeta.rjr((ushort)(loopCount == 0 ? 0 : loopCount + 1));
					}

					// Gif background color index.
					meta = GdiFrameReader.GetPropertyItemOrNull(bitmap, 0x5103);
					if (meta != null)
						gifMeta.rjx(meta.Value[0]);

					// Gif global color table.
					meta = GdiFrameReader.GetPropertyItemOrNull(bitmap, 0x5102);
					if (meta != null) {
						var meta_value = meta.Value;
						// Each entry takes three consecutive bytes with alpha 255, so 768 bytes
						// give 256 entries.
						var colors = gifMeta.aozr = new PaletteEntry[meta_value.Length / 3];

						var j = 0;
						for (int i = 0; i < meta_value.Length;) {
							colors[j] = new PaletteEntry(byte.MaxValue, meta_value[i], meta_value[i + 1], meta_value[i + 2]);
							i += 3;
							j++;
						}
					}
				}

				return true;
			}
		}

		#endregion

		#region Decoding

		internal sealed partial class PixelCopier {
			public PixelCopier() {
			}

			internal bool CopyPixels(GdiFrameReader cbe) {
				var bitmap = cbe.GetBitmap();

				if (adbc.acdw() == ImageFormat2.Unknown)
					throw new NotSupportedException(adbc.adar.RawFormat.ToString() + StringResources.GetString(1104355213));

				// When adbd.pgz() is true the whole bitmap is read. Otherwise the area is built
				// from the four adbd values.
				var area = adbd.pgz() ? new Rectangle(new Point(), bitmap.Size) : new Rectangle(adbd.pgl(), adbd.pgn(), adbd.pgt(), adbd.pgv());

				var targetStride = ImageMath.amor(Image.GetPixelFormatSize(adbe), area.Width);

				// On this path GDI+ writes straight into the pinned target array, using
				// targetStride as the row pitch. Otherwise the rows are copied one at a time, so
				// the array can keep a stride that is not a multiple of 4.
				if (BitmapCodec.adab || targetStride % 4 == 0) {
					var targetHandle = PinnedBuffer.PinArray(adbf.Array, adbf.Offset, out var targetAddress);

					try {
						var targetData = new BitmapData {
							Width = area.Width,
							Height = area.Height,
							PixelFormat = adbe,
							Stride = targetStride,
							Scan0 = targetAddress
						};

						try {
							// UnlockBits runs inside the pin's try block, so the array stays
							// pinned until GDI+ has finished with Scan0.
							bitmap.LockBits(area, ImageLockMode.ReadOnly | ImageLockMode.UserInputBuffer, adbe, targetData);
						} finally {
							bitmap.UnlockBits(targetData);
						}
					} finally {
						targetHandle.Dispose();
					}

					return true;
				}

				BitmapData sourceData = null;

				try {
					// Without UserInputBuffer, GDI+ fills its own buffer, whose stride may differ
					// from targetStride.
					sourceData = bitmap.LockBits(area, ImageLockMode.ReadOnly, adbe);

					var sourceAddress = (nint)sourceData.Scan0;
					var sourceArray = adbf.Array;
					var sourceStride = sourceData.Stride;
					var sourceIndex = adbf.Offset;

					// A negative stride means the rows are stored bottom-up. Scan0 still points at
					// the first row, so stepping by the stride visits the rows in order.

					for (int y = 0; y < area.Height; y++) {
						// Only targetStride bytes are taken from each source row, so any extra
						// bytes in sourceStride never reach the array.
						Marshal.Copy(sourceAddress, sourceArray, sourceIndex, targetStride);

						sourceAddress += sourceStride;
						sourceIndex += targetStride;
					}
				} finally {
					// sourceData stays null if LockBits throws, so UnlockBits is only called for a
					// successful lock.
					if (sourceData != null)
						bitmap.UnlockBits(sourceData);
				}

				return true;
			}
		}

		#endregion

		#region GIF

		internal sealed partial class GifDelayReader {
			public GifDelayReader() {
			}

			internal bool ReadFrameDelay(GdiFrameReader cbe) {
				var bitmap = cbe.GetBitmap();

				if (adbh.acdw() == ImageFormat2.Gif) {
					var pae = new GifFrameControl();
					adbi.ids(pae);

					// Gif frame delay.
					if (GdiFrameReader.GetPropertyItemOrNull(bitmap, 0x5100) is {} meta) {
						// The property holds one 32-bit delay per frame, and adbj picks its slot:
						// adbj of 2 reads bytes 8 to 11. Centiseconds are multiplied by 10, so 5
						// becomes 50 ms.
						var delayInCentiseconds = BitConverter.ToUInt32(meta.Value, adbj * 4);

						pae.SetTimeout(TimeSpan.FromMilliseconds(delayInCentiseconds * 10));
					}
				}

				return true;
			}
		}

		#endregion

		#region Encoding

#nullable enable

		internal sealed partial class BitmapCloner {
			public BitmapCloner() {
			}

			/// <summary>
			/// The whole bitmap is cloned into adbm's pixel format and wrapped with the source
			/// reader's stream and format. Any exception gives null instead of propagating.
			/// </summary>
			internal GdiFrameReader? CloneFrame(GdiFrameReader cbt) {
				try {
					var bitmap = cbt.GetBitmap();
					bitmap = bitmap.Clone(new Rectangle(new Point(), bitmap.Size), adbm);
					var format = bitmap.PixelFormat;

					return new GdiFrameReader(adbl.acdv(), adbl.acdw(), bitmap);
				} catch {
					return null;
				}
			}
		}

#nullable disable

		#endregion

		#region Internal classes

		[Serializable]
		internal sealed partial class ImageInfoAccessor {
			static ImageInfoAccessor() {
				adbo = new();
			}

			public ImageInfoAccessor() {
			}

			internal Size GetSize(GdiFrameReader cbv) => cbv.GetBitmap().Size;

			internal (double, double) GetResolution(GdiFrameReader cbv) {
				var bitmap = cbv.GetBitmap();

				// Resolution is reported only when GDI+ flags real DPI. Non-positive values, and
				// NaN (which fails the > test), become NaN, and without the flag both are NaN.
				if ((bitmap.Flags & (int)ImageFlags.HasRealDpi) != 0) {
					double horizontalResolution = bitmap.HorizontalResolution;
					double verticalResolution = bitmap.VerticalResolution;

					if (!(horizontalResolution > 0.0))
						horizontalResolution = double.NaN;

					if (!(verticalResolution > 0.0))
						verticalResolution = double.NaN;

					return (horizontalResolution, verticalResolution);
				} else return (double.NaN, double.NaN);
			}

			internal PixelFormat GetPixelFormat(GdiFrameReader cbv) => cbv.GetBitmap().PixelFormat;

			internal ColorPalette GetPalette(GdiFrameReader cbv) => cbv.GetBitmap().Palette;

			internal PaletteEntry ToPaletteColor(Color color) => (PaletteEntry)color;

			/// <summary>
			/// Returns null when the bitmap lacks property 0x8773.
			/// </summary>
			internal PropertyItem GetIccProfile(GdiFrameReader cbv) => GdiFrameReader.GetPropertyItemOrNull(cbv.GetBitmap(), 0x8773);
		}

		#endregion
	}
}
