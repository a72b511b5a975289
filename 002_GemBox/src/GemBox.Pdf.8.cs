/*
 * Detects image formats from a stream's leading bytes and gives lazy, cached access to the frames
 * of a decoded image. The base decoder also reads EXIF orientation and can rewrite it.
 * FrameCollection sizes itself from the decoder's frame count on first use and makes one FrameView
 * per index; each view calls the decoder's abstract per-frame methods only when a value is first
 * needed. The file also wraps PKCS#11 token objects, converts between HSV and RGB, defines an HSL
 * color whose hash comes from its resolved ARGB value, and provides a reusable state object that a
 * cache helper fills in.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

/// <summary>
/// Base class for format-specific decoders. Subclasses implement the per-frame abstract members,
/// and callers reach them through GetFrames() and the FrameView instances it returns.
/// </summary>
internal abstract class ImageDecoder3 : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stream stream;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ImageFormat3 format;

	/// <summary>
	/// Set once in the constructor, so GetFrames() is never null; Dispose empties it rather than
	/// replacing it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FrameCollection frames;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;

	protected abstract int GetFrameCount2();

	protected abstract void GetFrameSize(int frameIndex, out int width, out int height);

	/// <summary>
	/// Produces the horizontal and vertical DPI of a frame; subclasses can derive these with
	/// ComputeResolution.
	/// </summary>
	protected abstract void ReadRange(int frameIndex, out double horizontalDpi, out double verticalDpi);

	protected abstract PixelFormat3 GetFrameInfo(int frameIndex);

	protected abstract Brush4[] GetFramePaints(int frameIndex);

	protected abstract byte[] GetFrameBytes(int frameIndex);

	internal abstract DocumentProperties GetProperties();

	internal abstract ResourceHolder2 GetFrameProperties(int frameIndex);

	/// <summary>
	/// Pixels are handed to the write callback as array segments instead of being returned as one
	/// buffer.
	/// </summary>
	protected abstract void ReadFrame(int frameIndex, Action<ArraySegment<byte>> write, PixelFormat3 pixelFormat, PixelConverter2 converter, DecodeOptions options, ArrayPool<byte> pool);

	internal abstract ImageDecoder3 CreateView(int frameIndex, PixelFormat3 pixelFormat);

	/// <summary>
	/// Defaults to true; only SetInitialized changes it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool initialized = true;

	private protected ImageDecoder3(Stream stream, ImageFormat3 format)
	{
		this.stream = stream;
		this.format = format;
		SetFrames(new FrameCollection(this));
	}

	/// <summary>
	/// Keys are leading-byte signatures compared as text, one char per byte; several keys can map
	/// to the same format.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<string, ImageFormat3> signatures = new Dictionary<string, ImageFormat3>
	{
		{ ResourceStrings.ResolveString(1898297788), ImageFormat3.Bmp },
		{ ResourceStrings.ResolveString(1898297781), ImageFormat3.Bmp },
		{ ResourceStrings.ResolveString(1898297774), ImageFormat3.Bmp },
		{ ResourceStrings.ResolveString(1898297767), ImageFormat3.Bmp },
		{ ResourceStrings.ResolveString(1898297816), ImageFormat3.Bmp },
		{ ResourceStrings.ResolveString(1898297809), ImageFormat3.Bmp },
		{ ResourceStrings.ResolveString(1898297802), ImageFormat3.Gif },
		{ ResourceStrings.ResolveString(1898297855), ImageFormat3.Gif },
		{ ResourceStrings.ResolveString(1898297836), ImageFormat3.Icon },
		{ ResourceStrings.ResolveString(1898297831), ImageFormat3.Jpeg },
		{ ResourceStrings.ResolveString(1898298905), ImageFormat3.Png },
		{ ResourceStrings.ResolveString(1898298888), ImageFormat3.Tiff },
		{ ResourceStrings.ResolveString(1898298883), ImageFormat3.Tiff },
		{ ResourceStrings.ResolveString(1898298934), ImageFormat3.Wmp },
		{ ResourceStrings.ResolveString(1898298921), ImageFormat3.Jpeg2000 },
		{ ResourceStrings.ResolveString(1898298964), ImageFormat3.Jpeg2000 },
		{ ResourceStrings.ResolveString(1898298959), ImageFormat3.Wmf },
		{ ResourceStrings.ResolveString(1898299004), ImageFormat3.Wmf },
		{ ResourceStrings.ResolveString(1898298993), ImageFormat3.Wmf },
		{ ResourceStrings.ResolveString(1898298982), ImageFormat3.Wmf },
		{ ResourceStrings.ResolveString(1898299035), ImageFormat3.Wmf },
		{ ResourceStrings.ResolveString(1898299022), ImageFormat3.Emf },
		{ ResourceStrings.ResolveString(1898299009), ImageFormat3.Svg },
		{ ResourceStrings.ResolveString(1898299061), ImageFormat3.Svg },
		{ ResourceStrings.ResolveString(1898299044), ImageFormat3.Svg },
		{ ResourceStrings.ResolveString(1898299098), ImageFormat3.Svg },
		{ ResourceStrings.ResolveString(1898299080), ImageFormat3.Svg },
		{ ResourceStrings.ResolveString(1898299128), ImageFormat3.Svg },
		{ ResourceStrings.ResolveString(1898299112), ImageFormat3.Svg },
		{ ResourceStrings.ResolveString(1898299165), ImageFormat3.Svg },
		{ ResourceStrings.ResolveString(1898299149), ImageFormat3.Svg },
		{ ResourceStrings.ResolveString(1898299196), ImageFormat3.Svg },
		{ ResourceStrings.ResolveString(1898299187), ImageFormat3.Svg },
		{ ResourceStrings.ResolveString(1898299228), ImageFormat3.Svg }
	};

	/// <summary>
	/// Sets how many header bytes DetectFormat reads, since no key can be longer than this.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly int maxSignatureLength = signatures.Keys.Max(key => key.Length);

	/// <summary>
	/// Keys are ordered longest first, so the ordered regex alternation prefers a longer signature
	/// over a shorter key that is its prefix. Each key is regex-escaped, so its bytes match
	/// literally.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Regex signatureRegex = RegexFactory.Create(
		ResourceStrings.ResolveString(1898299213) + string.Join(
			ResourceStrings.ResolveString(1898299205),
			Array.ConvertAll(
				signatures.Keys.OrderByDescending(key => key.Length).ToArray(),
				key => ResourceStrings.ResolveString(1898437039) + Regex.Escape(key) + ResourceStrings.ResolveString(1898437031))),
		RegexOptions.None);

	/// <summary>
	/// Fallback text pattern, tried only when no fixed signature matches.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Regex svgRegex = RegexFactory.Create(ResourceStrings.ResolveString(1898299261), RegexOptions.None);

	/// <summary>
	/// Returns the detected format and the matched text. The caller's stream position is saved and
	/// restored, so detection does not move the stream.
	/// </summary>
	public static ImageFormat3 DetectFormat(Stream stream, out string signature)
	{
		byte[] header = new byte[maxSignatureLength];
		long position = stream.Position;
		// Signatures are checked from the start of the stream, whatever the current position is.
		stream.Position = 0L;
		StreamExtensions2.ReadBlock(stream, header);
		stream.Position = position;
		// Widens each byte to a char of the same code, so the byte signatures can be matched as
		// strings.
		string text = new string(Array.ConvertAll(header, value => (char)value));
		Match match = signatureRegex.Match(text);
		// The dictionary lookup confirms that the matched text is exactly one key before its
		// format is used.
		if (match.Success && signatures.TryGetValue(match.Value, out ImageFormat3 detected))
		{
			signature = match.Value;
			return detected;
		}
		match = svgRegex.Match(text);
		if (match.Success)
		{
			signature = match.Value;
			return ImageFormat3.Svg;
		}
		// Neither pattern matched, so the signature reported is the unsuccessful match's value.
		signature = match.Value;
		return ImageFormat3.Unknown;
	}

	public Stream GetStream()
	{
		return stream;
	}

	public ImageFormat3 GetFormat()
	{
		return format;
	}

	public FrameCollection GetFrames()
	{
		return frames;
	}

	private void SetFrames(FrameCollection value)
	{
		frames = value;
	}

	internal virtual bool SupportsFrameOption(bool value)
	{
		return false;
	}

	internal bool IsInitialized()
	{
		return initialized;
	}

	internal void SetInitialized(bool value)
	{
		initialized = value;
	}

	internal bool IsDisposed()
	{
		return disposed;
	}

	internal void SetDisposed(bool value)
	{
		disposed = value;
	}

	/// <summary>
	/// Releases the cached frame views so the frame collection reports zero frames afterwards.
	/// </summary>
	public virtual void Dispose()
	{
		GetFrames().ReleaseFrames();
	}

	/// <summary>
	/// Derives DPI from the two axis values and a scale. A negative scale gives NaN for both. A
	/// zero scale treats the values as an aspect ratio: the larger axis gets 96 and the other is
	/// scaled down, so horizontal 3 and vertical 2 give 96 and 64. A positive scale multiplies each
	/// value, and a single positive axis fills both: horizontal 72, vertical 0, scale 2 gives 144
	/// and 144.
	/// </summary>
	protected static void ComputeResolution(double horizontal, double vertical, double scale, out double horizontalDpi, out double verticalDpi)
	{
		if (scale < 0d)
		{
			horizontalDpi = double.NaN;
			verticalDpi = double.NaN;
			return;
		}
		if (scale == 0d)
		{
			if (horizontal > 0d && vertical > 0d)
			{
				if (horizontal == vertical)
				{
					horizontalDpi = 96d;
					verticalDpi = 96d;
					return;
				}
				horizontalDpi = horizontal / vertical;
				verticalDpi = vertical / horizontal;
				// Compares how far each ratio is from 1; for unequal positive values the larger
				// axis always has the larger distance. Example: 2 and 1 give ratios 2 and 0.5,
				// distances 1 and 0.5, difference 0.5 > 0, so vertical becomes 48.
				double difference = Math.Abs(1d - horizontalDpi) - Math.Abs(1d - verticalDpi);
				if (difference < 0d)
				{
					horizontalDpi = horizontalDpi * 96d;
					verticalDpi = 96d;
					return;
				}
				if (difference > 0d)
				{
					horizontalDpi = 96d;
					verticalDpi = verticalDpi * 96d;
					return;
				}
				horizontalDpi = 96d;
				verticalDpi = 96d;
				return;
			}
			horizontalDpi = double.NaN;
			verticalDpi = double.NaN;
			return;
		}
		if (horizontal > 0d && vertical > 0d)
		{
			horizontalDpi = horizontal * scale;
			verticalDpi = vertical * scale;
			return;
		}
		if (horizontal > 0d)
		{
			horizontalDpi = horizontal * scale;
			verticalDpi = horizontal * scale;
			return;
		}
		if (vertical > 0d)
		{
			horizontalDpi = vertical * scale;
			verticalDpi = vertical * scale;
			return;
		}
		horizontalDpi = double.NaN;
		verticalDpi = double.NaN;
	}

	/// <summary>
	/// Reads the orientation tag for JPEG, TIFF or PNG from the start of the stream and maps it to
	/// a transform by subtracting one, so orientation 1 gives transform 0. Other formats, or a
	/// missing tag, also give 0.
	/// </summary>
	internal static ImageTransform ReadOrientation(ImageFormat3 format, Stream stream)
	{
		using (StreamExtensions3.SeekTemporarily(stream, 0L))
		{
			bool found;
			ushort orientation;
			switch (format)
			{
				case ImageFormat3.Jpeg:
					using (JpegFile jpeg = new JpegFile(stream))
					{
						found = jpeg.TryGetOrientationTag(out orientation, out _, out _, out _);
					}
					break;
				case ImageFormat3.Tiff:
					found = new TiffFaxDecoder(stream).TryGetOrientation(out orientation, out _, out _, out _);
					break;
				case ImageFormat3.Png:
					using (PngDecoder png = new PngDecoder(stream))
					{
						found = png.TryGetExifOrientation(out orientation, out _, out _, out _);
					}
					break;
				default:
					found = false;
					orientation = 0;
					break;
			}
			return (ImageTransform)(found ? orientation - 1 : 0);
		}
	}

	/// <summary>
	/// Returns null when there is nothing to change (no tag and transform 0, or the tag already
	/// matches), false when the change cannot be written, and true when the tag was overwritten.
	/// Only JPEG streams are modified.
	/// </summary>
	internal static bool? ApplyOrientation(Stream stream, out Stream result, ImageTransform transform, bool inPlace)
	{
		using (StreamExtensions3.SeekTemporarily(stream, 0L))
		{
			result = null;
			// Inverse of the mapping in ReadOrientation: transform 0 becomes orientation 1.
			ushort orientation = (ushort)((int)transform + 1);
			if (DetectFormat(stream, out _) != ImageFormat3.Jpeg || !new JpegFile(stream).TryGetOrientationTag(out ushort currentOrientation, out long offset, out int entryIndex, out bool littleEndian))
			{
				if (transform != 0)
				{
					return false;
				}
				return null;
			}
			if (orientation == currentOrientation)
			{
				return null;
			}
			if (offset > 0L)
			{
				ImageFileDirectoryEntry entry = new ImageFileDirectoryEntry(ExifTag.Orientation, (int)orientation, TiffFieldType.Short);
				// With inPlace the caller's stream is overwritten; otherwise the edit goes into a
				// copy in memory.
				result = inPlace ? stream : StreamExtensions3.ToMemoryStream(stream, true);
				// In TIFF/EXIF layout an image file directory starts with a 2-byte entry count,
				// followed by 12-byte entries. Directory offset 100 with entry index 3 gives
				// position 100 + 2 + 36 = 138.
				result.Position = offset + 2L + 12 * entryIndex;
				// The entry is written in the same byte order as the existing EXIF data, so the
				// other fields stay readable.
				if (littleEndian)
				{
					entry.WriteEntry(result);
				}
				else
				{
					entry.WriteEntryBig(result);
				}
				if (!inPlace)
				{
					// The copy is rewound so the caller can read it from the start.
					result.Position = 0L;
				}
				return true;
			}
			return false;
		}
	}

	[DefaultMember("Item")]
	[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView))]
	public sealed class FrameCollection : IList<RasterImageFrame>, ICollection<RasterImageFrame>, IEnumerable<RasterImageFrame>, IEnumerable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ImageDecoder3 decoder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RasterImageFrame[] items;

		internal FrameCollection(ImageDecoder3 decoder)
		{
			this.decoder = decoder;
		}

		/// <summary>
		/// The decoder is asked for the frame count only once, on first access. After ReleaseFrames
		/// the array is empty rather than null, so the count stays 0 and is not queried again.
		/// </summary>
		private RasterImageFrame[] GetItems()
		{
			if (items == null)
			{
				items = new RasterImageFrame[decoder.GetFrameCount2()];
			}
			return items;
		}

		public int Count
		{
			get
			{
				return GetItems().Length;
			}
		}

		/// <summary>
		/// Each index gets one FrameView, created on first request and then reused, so repeated
		/// calls return the same instance. An index outside the count throws from the array access.
		/// </summary>
		public RasterImageFrame GetFrame(int index)
		{
			ref RasterImageFrame frame = ref GetItems()[index];
			if (frame == null)
			{
				frame = new FrameView(decoder, index);
			}
			return frame;
		}

		public bool Contains(RasterImageFrame item)
		{
			FrameView view = item as FrameView;
			// Membership is tested by decoder identity only, and reference comparison avoids any
			// overloaded equality on the decoder.
			return view != null && (object)view.decoder == (object)decoder;
		}

		public int IndexOf(RasterImageFrame item)
		{
			FrameView view = item as FrameView;
			if (view == null || (object)view.decoder != (object)decoder)
			{
				return -1;
			}
			// A view's index is its position, because views are stored in the slot of their own
			// index.
			return view.frameIndex;
		}

		public IEnumerator<RasterImageFrame> GetEnumerator()
		{
			// Count is re-read on every step, so an enumeration running during ReleaseFrames stops
			// early.
			for (int index = 0; index < Count; index++)
			{
				yield return GetFrame(index);
			}
		}

		/// <summary>
		/// No bounds checks are made; a destination that is too short throws from the array
		/// assignment.
		/// </summary>
		public void CopyTo(RasterImageFrame[] array, int arrayIndex)
		{
			for (int index = 0; index < Count; index++)
			{
				array[arrayIndex + index] = GetFrame(index);
			}
		}

		internal void ReleaseFrames()
		{
			items = Array.Empty<RasterImageFrame>();
		}

		bool ICollection<RasterImageFrame>.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		RasterImageFrame IList<RasterImageFrame>.this[int index]
		{
			get
			{
				return GetFrame(index);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		void ICollection<RasterImageFrame>.Add(RasterImageFrame item)
		{
			throw new NotSupportedException();
		}

		void IList<RasterImageFrame>.Insert(int index, RasterImageFrame item)
		{
			throw new NotSupportedException();
		}

		bool ICollection<RasterImageFrame>.Remove(RasterImageFrame item)
		{
			throw new NotSupportedException();
		}

		void IList<RasterImageFrame>.RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		void ICollection<RasterImageFrame>.Clear()
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Lazy per-frame view. Each property is fetched from the decoder on first use and cached in
	/// fields, using zero or default as the "not yet read" marker.
	/// </summary>
	private sealed class FrameView : RasterImageFrame
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly int frameIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly ImageDecoder3 decoder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int pixelWidth;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int pixelHeight;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double horizontalDpi;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double verticalDpi;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PixelFormat3 pixelFormat;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CachedValue<Brush4[]> paints;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CachedValue<byte[]> rawData;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CachedValue<ResourceHolder2> colorProfile;

		internal FrameView(ImageDecoder3 decoder, int frameIndex)
		{
			this.decoder = decoder;
			this.frameIndex = frameIndex;
		}

		public override ImageDecoder3 GetColorTable()
		{
			return decoder;
		}

		/// <summary>
		/// One call fills both width and height. A frame whose size is 0 is asked for again on
		/// every access, because 0 is also the unread marker.
		/// </summary>
		public override int GetPixelWidth()
		{
			if (pixelWidth == 0)
			{
				GetColorTable().GetFrameSize(frameIndex, out pixelWidth, out pixelHeight);
			}
			return pixelWidth;
		}

		public override int GetPixelHeight()
		{
			if (pixelHeight == 0)
			{
				GetColorTable().GetFrameSize(frameIndex, out pixelWidth, out pixelHeight);
			}
			return pixelHeight;
		}

		/// <summary>
		/// A NaN result from ReadRange differs from 0, so it is cached like any other value.
		/// </summary>
		public override double GetHorizontalDpi()
		{
			if (horizontalDpi == 0d)
			{
				GetColorTable().ReadRange(frameIndex, out horizontalDpi, out verticalDpi);
			}
			return horizontalDpi;
		}

		public override double GetVerticalDpi()
		{
			if (verticalDpi == 0d)
			{
				GetColorTable().ReadRange(frameIndex, out horizontalDpi, out verticalDpi);
			}
			return verticalDpi;
		}

		public override PixelFormat3 GetPixelFormat()
		{
			// The default pixel format means unread, so a decoder that returns the default is
			// queried again on each call.
			if (pixelFormat == default(PixelFormat3))
			{
				pixelFormat = GetColorTable().GetFrameInfo(frameIndex);
			}
			return pixelFormat;
		}

		public override Brush4[] GetPaints()
		{
			if (!paints.HasValue())
			{
				paints = (CachedValue<Brush4[]>)GetColorTable().GetFramePaints(frameIndex);
			}
			return paints.GetValue();
		}

		public override byte[] GetRawData()
		{
			if (!rawData.HasValue())
			{
				rawData = (CachedValue<byte[]>)GetColorTable().GetFrameBytes(frameIndex);
			}
			return rawData.GetValue();
		}

		public override ResourceHolder2 ColorProfile
		{
			get
			{
				if (!colorProfile.HasValue())
				{
					colorProfile = new CachedValue<ResourceHolder2>(GetColorTable().GetFrameProperties(frameIndex));
				}
				return colorProfile.GetValue();
			}
		}

		/// <summary>
		/// Passes straight to the decoder with this view's index, so pixels are not cached in the
		/// view.
		/// </summary>
		public override void ReadPixels(Action<ArraySegment<byte>> write, PixelFormat3 pixelFormat = PixelFormat3.Default, PixelConverter2 converter = null, DecodeOptions options = default, ArrayPool<byte> pool = null)
		{
			decoder.ReadFrame(frameIndex, write, pixelFormat, converter, options, pool);
		}
	}
}

/// <summary>
/// Wraps a PKCS#11 object handle and the token used to reach its session. The label is read once at
/// construction and cached.
/// </summary>
internal abstract class ObjectBase
{
	private readonly IObjectHandle handle;

	private readonly Token token;

	private readonly string name;

	private EncryptionContext owner;

	private protected ObjectBase(IObjectHandle handle, Token token)
	{
		this.handle = handle;
		this.token = token;
		using AttributeList attributes = ReadAttributes(new CKA[1] { CKA.CKA_LABEL });
		name = attributes[0].GetValueAsString();
	}

	private protected IObjectHandle GetHandle()
	{
		return handle;
	}

	protected internal Token GetSession()
	{
		return token;
	}

	public string GetName()
	{
		return name;
	}

	internal EncryptionContext GetOwner()
	{
		return owner;
	}

	internal void SetOwner(EncryptionContext value)
	{
		owner = value;
	}

	public override string ToString()
	{
		// Falls back to the type name when the object has no label.
		return GetName() ?? base.ToString();
	}

	/// <summary>
	/// Requests the given attributes of this handle through the token's session. Callers should
	/// dispose the returned list.
	/// </summary>
	private protected AttributeList ReadAttributes(CKA[] attributeTypes)
	{
		return new AttributeList(GetSession().Session().GetAttributeValue(GetHandle(), new List<CKA>((IEnumerable<CKA>)attributeTypes)));
	}

	private protected sealed class AttributeList : ReadOnlyCollection<IObjectAttribute>, IDisposable
	{
		internal AttributeList(IList<IObjectAttribute> attributes)
			: base(attributes)
		{
		}

		/// <summary>
		/// Disposes every attribute the list holds.
		/// </summary>
		public void Dispose()
		{
			foreach (IObjectAttribute attribute in this)
			{
				((IDisposable)attribute).Dispose();
			}
		}
	}
}

internal sealed class ColorConverter
{
	public ColorConverter()
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public RenderModePresets HsvToRgb(in HsvColor color)
	{
		float saturation = color.Saturation;
		float value = color.Value;
		if (MathF.Abs(saturation) < ColorTolerance.Epsilon)
		{
			return new RenderModePresets(value, value, value);
		}
		float sector = ((MathF.Abs(color.Hue - 360f) < ColorTolerance.Epsilon) ? 0f : (color.Hue / 60f));
		int sectorIndex = (int)Math.Truncate((double)sector);
		float fraction = sector - (float)sectorIndex;
		float p = value * (1f - saturation);
		float q = value * (1f - saturation * fraction);
		float t = value * (1f - saturation * (1f - fraction));
		float red;
		float green;
		float blue;
		switch (sectorIndex)
		{
		case 0:
			red = value;
			green = t;
			blue = p;
			break;
		case 1:
			red = q;
			green = value;
			blue = p;
			break;
		case 2:
			red = p;
			green = value;
			blue = t;
			break;
		case 3:
			red = p;
			green = q;
			blue = value;
			break;
		case 4:
			red = t;
			green = p;
			blue = value;
			break;
		// Covers sector 5 and any index beyond 0-4, such as a hue above 360.
		default:
			red = value;
			green = p;
			blue = q;
			break;
		}
		return new RenderModePresets(red, green, blue);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public HsvColor RgbToHsv(in RenderModePresets color)
	{
		float red = color.Red;
		float green = color.Green;
		float blue = color.Blue;
		float max = MathF.Max(red, MathF.Max(green, blue));
		float min = MathF.Min(red, MathF.Min(green, blue));
		float delta = max - min;
		float hue = 0f;
		float saturation = 0f;
		float value = max;
		// Gray inputs have no defined hue, so hue and saturation are both reported as 0.
		if (MathF.Abs(delta) < ColorTolerance.Epsilon)
		{
			return new HsvColor(0f, saturation, value);
		}
		if (MathF.Abs(red - max) < ColorTolerance.Epsilon)
		{
			hue = (green - blue) / delta;
		}
		else if (MathF.Abs(green - max) < ColorTolerance.Epsilon)
		{
			hue = 2f + (blue - red) / delta;
		}
		else if (MathF.Abs(blue - max) < ColorTolerance.Epsilon)
		{
			hue = 4f + (red - green) / delta;
		}
		hue *= 60f;
		if (hue < 0.0)
		{
			hue += 360f;
		}
		saturation = delta / value;
		return new HsvColor(hue, saturation, value);
	}
}

/// <summary>
/// Immutable HSL color. Changing its transforms produces a new instance with the same components.
/// </summary>
internal sealed class HslColorSpace : ColorFormat2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double hue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double saturation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double lightness;

	public HslColorSpace(double hue, double saturation, double lightness, IList<ColorTransform2> transforms)
		: base(transforms)
	{
		this.hue = hue;
		this.saturation = saturation;
		this.lightness = lightness;
	}

	public double GetHue()
	{
		return hue;
	}

	public double GetSaturation()
	{
		return saturation;
	}

	public double GetLightness()
	{
		return lightness;
	}

	public override ColorSpaceKind ColorSpace()
	{
		return ColorSpaceKind.Hsl;
	}

	public override NamedColor GetNamedColor()
	{
		return NamedColor.Custom;
	}

	/// <summary>
	/// The resolved color is always fully opaque, and the HSL components are copied unchanged.
	/// </summary>
	protected override ColorValue ResolveColor(ISourceResolver resolver)
	{
		ColorValue color = new ColorValue();
		color.SetOpacity(1.0);
		color.SetHue(GetHue());
		color.SetSaturation(GetSaturation());
		color.SetLightness(GetLightness());
		return color;
	}

	protected override ColorFormat2 WithItems(IList<ColorTransform2> transforms)
	{
		return new HslColorSpace(GetHue(), GetSaturation(), GetLightness(), transforms);
	}

	protected override bool IsCompatible(ColorFormat2 other)
	{
		ColorSpaceKind kind = other.ColorSpace();
		// HSL can be compared with RGB, RGBA and preset colors, since all of them resolve to the
		// same ARGB form; the base check must also pass.
		return (kind == ColorSpaceKind.Rgb || kind == ColorSpaceKind.Rgba || kind == ColorSpaceKind.Hsl || kind == ColorSpaceKind.Preset) && base.IsCompatible(other);
	}

	protected override int ComputeHashCode()
	{
		// Hashing the resolved ARGB value gives equal hashes to an HSL color and an RGB color that
		// resolve to the same ARGB value.
		return (int)HashHelper.ComputeHash(GetColor(null).ToArgb());
	}

	public override string ToString()
	{
		return string.Format(null, ResourceStrings.ResolveString(1898171708), ColorSpace(), GetHue(), GetSaturation(), GetLightness());
	}
}

/// <summary>
/// Reusable state object handed to CacheHelper through IFormatState. Each TryResolve resets the
/// key, paint and lock flag before resolving.
/// </summary>
internal sealed class ResultCache : IFormatState, IEquatable<IFormatState>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CacheKey key;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontSelectionBase paint;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool locked;

	public ResultCache()
	{
	}

	/// <summary>
	/// Returns false when the helper set the lock flag during resolution. The result is returned in
	/// either case.
	/// </summary>
	internal bool TryResolve(CacheKey key, out FontSelectionBase result)
	{
		this.key = key;
		paint = null;
		locked = false;
		result = CacheHelper.Resolve(this);
		return !locked;
	}

	bool IEquatable<IFormatState>.Equals(IFormatState other)
	{
		return CacheHelper.AreEqual(this, other);
	}

	ref CacheKey IFormatState.GetFlagsRef()
	{
		return ref key;
	}

	FontSelectionBase IFormatState.GetPaint()
	{
		return paint;
	}

	void IFormatState.SetPaint(FontSelectionBase value)
	{
		paint = value;
	}

	bool IFormatState.IsLocked()
	{
		return locked;
	}

	void IFormatState.SetLocked(bool value)
	{
		locked = value;
	}

	/// <summary>
	/// This state is never hidden.
	/// </summary>
	bool IFormatState.IsHidden()
	{
		return false;
	}
}
