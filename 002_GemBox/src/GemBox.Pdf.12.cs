/*
 * Collects several small internal helpers. They are a bounds-tolerant table of paired unsigned and
 * signed values, a HarfBuzz availability probe with an ordered fallback for one native call, a
 * four-edge border map, annotation flag helpers, an ECDSA signature check, file stream opening, a
 * lazily measured stream-backed image and an equatable screening element. Several of these get
 * their exception and format text from ResourceStrings.ResolveString. That method serves cached
 * strings without locking and otherwise decodes them from one shared embedded-resource reader
 * under a lock. The reader is opened and keyed on first use and released once the cache reaches a
 * fixed size.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Holds unsigned values for the first pairCount entries and signed values for all totalCount
/// entries, so the signed array can be longer than the unsigned one.
/// </summary>
internal sealed class IndexedTable : ReservedBase
{
	private readonly short[] signedValues;

	private readonly ushort[] unsignedValues;

	public IndexedTable(ushort[] unsigned, short[] signed)
	{
		unsignedValues = unsigned;
		signedValues = signed;
	}

	public ushort GetUnsigned(int index)
	{
		// An index past the end returns entry 0 instead of throwing; a negative index still
		// throws, as does any index into an empty array.
		if (index >= unsignedValues.Length)
		{
			return unsignedValues[0];
		}
		return unsignedValues[index];
	}

	internal short GetSigned(int index)
	{
		// Same fallback as GetUnsigned, applied to the longer signed array.
		if (index >= signedValues.Length)
		{
			return signedValues[0];
		}
		return signedValues[index];
	}

	/// <summary>
	/// Reads pairCount interleaved lar/lak pairs, then the remaining signed-only values, so
	/// pairCount 3 and totalCount 5 leaves three paired signed values followed by two trailing
	/// ones.
	/// </summary>
	public static IndexedTable ReadTable(ByteReader reader, int pairCount, int totalCount)
	{
		int num = totalCount - pairCount;
		ushort[] array = new ushort[pairCount];
		short[] array2 = new short[totalCount];
		for (int i = 0; i < pairCount; i++)
		{
			array[i] = reader.lar();
			array2[i] = reader.lak();
		}
		for (int i = 0; i < num; i++)
		{
			array2[pairCount + i] = reader.lak();
		}
		return new IndexedTable(array, array2);
	}
}

/// <summary>
/// Reports whether the HarfBuzzSharp assembly loads, and sets a font's point size through
/// hb_font_set_ptem, trying the libHarfBuzzSharp import first and the __Internal import second.
/// </summary>
internal static class HarfBuzzFontSupport
{
	private delegate void SetPtemDelegate(nint font, float ptem);

	private static class InternalFontNative
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "hb_font_set_ptem")]
		internal static extern void hb_font_set_ptem(nint font, float ptem);
	}

	private static class LibraryFontNative
	{
		[DllImport("libHarfBuzzSharp", CallingConvention = CallingConvention.Cdecl, EntryPoint = "hb_font_set_ptem")]
		internal static extern void hb_font_set_ptem(nint font, float ptem);
	}

	/// <summary>
	/// Ordered fallback list; currentIndex marks the first setter not yet seen to throw
	/// DllNotFoundException and only moves forward.
	/// </summary>
	private static readonly SetPtemDelegate[] setters;

	private static int currentIndex;

	public static readonly bool IsAvailable;

	static HarfBuzzFontSupport()
	{
		currentIndex = 0;
		setters = new SetPtemDelegate[2]
		{
			LibraryFontNative.hb_font_set_ptem,
			InternalFontNative.hb_font_set_ptem
		};
		// Evaluated once during type initialization, so IsSupported and ThrowIfUnsupported never
		// probe again.
		IsAvailable = CheckAvailable();
	}

	private static bool CheckAvailable()
	{
		try
		{
			// The typeof check sits in its own method so that resolving HarfBuzzSharp happens when
			// ProbeAssembly is called inside this try; only a FileNotFoundException whose FileName
			// starts with the resolved prefix is turned into false, others propagate.
			return ProbeAssembly();
		}
		catch (FileNotFoundException ex) when (ex.FileName.StartsWith(ResourceStrings.ResolveString(1898200123), StringComparison.Ordinal))
		{
			return false;
		}
	}

	private static bool ProbeAssembly()
	{
		return typeof(HarfBuzzSharp.Buffer) != null;
	}

	public static bool IsSupported()
	{
		return IsAvailable;
	}

	public static void ThrowIfUnsupported()
	{
		if (!IsAvailable)
		{
			throw new NotSupportedException(ResourceStrings.ResolveString(1898200153))
			{
				HelpLink = ResourceStrings.ResolveString(1898200330)
			};
		}
	}

	public static void SetFontPtem(nint font, float ptem)
	{
		int index;
		// The volatile read lets each thread see an advance made by another; CompareExchange moves
		// past a failing setter only if no other thread already did, and the loop then retries
		// with the next setter. After both fail, every call throws at once.
		while ((index = System.Threading.Volatile.Read(ref currentIndex)) < setters.Length)
		{
			try
			{
				setters[index](font, ptem);
			}
			catch (DllNotFoundException)
			{
				System.Threading.Interlocked.CompareExchange(ref currentIndex, index + 1, index);
				continue;
			}
			return;
		}
		throw new DllNotFoundException(ResourceStrings.ResolveString(1898200405));
	}
}

/// <summary>
/// Stores one BorderSpec per edge and exposes it through getters and setters, an Edge or Side
/// indexer, and enumeration as edge/value pairs.
/// </summary>
internal class EdgeValueMap : IEnumerable<KeyValuePair<Edge, BorderSpec>>, IEnumerable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BorderSpec left;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BorderSpec right;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BorderSpec top;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BorderSpec bottom;

	/// <summary>
	/// Enumeration and ToString follow this Left, Top, Right, Bottom order, not the field order,
	/// unless a subclass overrides EnumerateEdges.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Edge[] edgeOrder = new Edge[4]
	{
		Edge.Left,
		Edge.Top,
		Edge.Right,
		Edge.Bottom
	};

	public BorderSpec GetLeft()
	{
		return left;
	}

	public void SetLeft(BorderSpec value)
	{
		left = value;
	}

	public BorderSpec GetRight()
	{
		return right;
	}

	public void SetRight(BorderSpec value)
	{
		right = value;
	}

	public BorderSpec GetTop()
	{
		return top;
	}

	public void SetTop(BorderSpec value)
	{
		top = value;
	}

	public BorderSpec GetBottom()
	{
		return bottom;
	}

	public void SetBottom(BorderSpec value)
	{
		bottom = value;
	}

	protected virtual IEnumerable<Edge> EnumerateEdges()
	{
		return edgeOrder;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public virtual BorderSpec this[Edge edge]
	{
		get
		{
			return edge switch
			{
				Edge.Left => GetLeft(),
				Edge.Right => GetRight(),
				Edge.Top => GetTop(),
				Edge.Bottom => GetBottom(),
				_ => throw new NotSupportedException(ResourceStrings.ResolveString(1898334592)),
			};
		}
		set
		{
			switch (edge)
			{
			case Edge.Left:
				SetLeft(value);
				break;
			case Edge.Right:
				SetRight(value);
				break;
			case Edge.Top:
				SetTop(value);
				break;
			case Edge.Bottom:
				SetBottom(value);
				break;
			default:
				throw new NotSupportedException(ResourceStrings.ResolveString(1898334592));
			}
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public BorderSpec this[Side side]
	{
		get
		{
			// Read-only; the Side is mapped by ToEdge and then read through the virtual Edge
			// indexer.
			return this[ToEdge(side)];
		}
	}

	public static Edge ToEdge(Side side)
	{
		return side switch
		{
			Side.Left => Edge.Left,
			Side.Right => Edge.Right,
			Side.Top => Edge.Top,
			Side.Bottom => Edge.Bottom,
			_ => throw new NotSupportedException(ResourceStrings.ResolveString(1898334625)),
		};
	}

	public IEnumerator<KeyValuePair<Edge, BorderSpec>> GetEnumerator()
	{
		// Yields lazily, so a value changed during enumeration is seen for edges not yet reached.
		foreach (Edge item in EnumerateEdges())
		{
			yield return new KeyValuePair<Edge, BorderSpec>(item, this[item]);
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public sealed override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (KeyValuePair<Edge, BorderSpec> item in this)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898334667), item.Key, item.Value);
		}
		// Drops the last two characters left by the final formatted entry; an empty map gives an
		// empty string.
		if (stringBuilder.Length >= 2)
		{
			stringBuilder.Length -= 2;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Sealed to object's reference equality, so two maps holding the same borders are not equal
	/// and subclasses cannot change that.
	/// </summary>
	public sealed override bool Equals(object obj)
	{
		return base.Equals(obj);
	}

	public sealed override int GetHashCode()
	{
		return base.GetHashCode();
	}
}

internal static class FlagExtensions
{
	public static bool ContainsAll(this AnnotationFlags flags, AnnotationFlags required)
	{
		// True when every bit of required is set; an empty required mask always yields true.
		return (flags & required) == required;
	}

	public static AnnotationFlags SetFlag(this AnnotationFlags flags, AnnotationFlags flag, bool value)
	{
		// Clears flag's bits when value is false and sets them when true; the enum is passed by
		// value, so callers must keep the returned result.
		if (!value)
		{
			return flags & ~flag;
		}
		return flags | flag;
	}
}

/// <summary>
/// Checks a UTF-8 message against a Base64 ECDSA signature over SHA-256, using a P-256 key built
/// from a resolved resource string.
/// </summary>
internal static class SignatureVerifier2
{
	public static bool VerifySignature(string message, string encodedSignature)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(message);
		byte[] signature;
		try
		{
			// Malformed Base64 in the signature returns false instead of throwing.
			signature = Convert.FromBase64String(encodedSignature);
		}
		catch (FormatException)
		{
			return false;
		}
		try
		{
			using ECDsa eCDsa = ECDsa.Create(CreateParameters(ResourceStrings.ResolveString(1898178228)));
			return eCDsa.VerifyData(bytes, signature, HashAlgorithmName.SHA256);
		}
		catch (Exception ex)
		{
			// Only platform-not-supported or not-implemented failures fall back to ckj.aeds with
			// the original inputs; anything else, including key parsing errors, is rethrown.
			if (ex is PlatformNotSupportedException || ex is NotImplementedException || ex is NotSupportedException)
			{
				return ckj.aeds(message, encodedSignature);
			}
			throw;
		}
	}

	private static ECParameters CreateParameters(string encodedKey)
	{
		// X and Y come from two successive kv.lsu calls on the decoded key bytes, and D is filled
		// only when kv.lss returns true.
		using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(encodedKey)))
		{
			ECParameters result = default(ECParameters);
			result.Curve = ECCurve.NamedCurves.nistP256;
			result.Q = new ECPoint
			{
				X = kv.lsu(memoryStream),
				Y = kv.lsu(memoryStream)
			};
			if (kv.lss(memoryStream))
			{
				result.D = kv.lsu(memoryStream);
			}
			return result;
		}
	}
}

/// <summary>
/// Opens a file for reading or creates or truncates one for writing; the caller owns and disposes
/// the returned stream.
/// </summary>
internal sealed class FileStreamProvider : Codec
{
	public Stream OpenReadStream(string path)
	{
		return File.OpenRead(path);
	}

	public Stream CreateWriteStream(string path)
	{
		return File.Create(path);
	}
}

/// <summary>
/// Image drawn from a stream with a layout budget; its size is measured only when first asked for.
/// </summary>
internal sealed class EmbeddedStreamImage : ImageBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object dataKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stream stream;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EdgeThickness crop;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LayoutBudget budget;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DoubleSize size;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool sizePending = true;

	public override object DataKey => dataKey;

	public override DoubleSize Size
	{
		get
		{
			// Measures through Document3.acvn on first access; on failure it throws and
			// sizePending stays true, so a later access tries again.
			if (sizePending)
			{
				if (!Document3.acvn(stream, out size))
				{
					throw new NotSupportedException(ResourceStrings.ResolveString(1898330716));
				}
				sizePending = false;
			}
			return size;
		}
	}

	public override EdgeThickness Crop => crop;

	public override bool IsDrawable => true;

	public EmbeddedStreamImage(object dataKey, Stream stream, EdgeThickness crop, LayoutBudget budget)
	{
		this.dataKey = dataKey;
		this.stream = stream;
		this.crop = crop;
		this.budget = budget;
	}

	public override void Draw(DrawingContext3 context)
	{
		DrawingExtensions.DrawStream(context, stream, budget);
	}

	public override ImageBase WithCrop(EdgeThickness newCrop)
	{
		// Returns a new image sharing this key, stream and budget with only the crop changed; its
		// size is measured again on its own first access.
		return new EmbeddedStreamImage(dataKey, stream, newCrop, budget);
	}

	public override string ToString(string format, IFormatProvider provider)
	{
		return string.Format(provider, ResourceStrings.ResolveString(1898436919), stream.ToString());
	}
}

/// <summary>
/// Screening element of IccTagType.Screening holding a source and an ordered element array;
/// equality covers base state, source and elements.
/// </summary>
internal sealed class ScreeningOperation : ElementBase, IEquatable<ScreeningOperation>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly fkq source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly fap[] elements;

	public ScreeningOperation(fkq source, fap[] elements)
		: this(source, elements, CurveKind.Unknown)
	{
	}

	public ScreeningOperation(fkq source, fap[] elements, CurveKind kind)
		: base(IccTagType.Screening, kind)
	{
		this.source = source;
		// A null element array is rejected, while source may be null.
		this.elements = elements ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898409425));
	}

	public fkq GetSource()
	{
		return source;
	}

	public fap[] GetElements()
	{
		// Returns the stored array itself, so changing its items changes this object's equality
		// and hash.
		return elements;
	}

	public override bool Equals(ElementBase other)
	{
		return other is ScreeningOperation operation && Equals(operation);
	}

	public bool Equals(ScreeningOperation other)
	{
		if (other == null)
		{
			return false;
		}
		if ((object)this == other)
		{
			return true;
		}
		// Source uses ==, which is reference equality unless fkq overloads it; elements are
		// compared in order, so the same items reordered are unequal.
		return base.Equals(other) && GetSource() == other.GetSource() && GetElements().AsSpan().SequenceEqual(other.GetElements());
	}

	public override bool Equals(object obj)
	{
		return obj is ScreeningOperation operation && Equals(operation);
	}

	public override int GetHashCode()
	{
		HashCode hash = default(HashCode);
		// Mixes ihc(), the source and every element in array order, so reordered elements change
		// the hash just as they fail Equals.
		hash.Add(ihc());
		hash.Add(GetSource());
		foreach (fap element in GetElements())
		{
			hash.Add(element);
		}
		return hash.ToHashCode();
	}
}

internal static partial class ResourceStrings
{
	/// <summary>
	/// Small little-endian reader over the resource stream with a reused four-byte buffer for
	/// integer reads.
	/// </summary>
	private sealed class ResourceStreamReader
	{
		private Stream stream;

		private byte[] buffer;

		public ResourceStreamReader(Stream stream)
		{
			this.stream = stream;
			buffer = new byte[4];
		}

		public Stream GetStream()
		{
			return stream;
		}

		public short ReadInt16()
		{
			Fill(2);
			// Little-endian: bytes 0x34 then 0x12 give 0x1234.
			return (short)(buffer[0] | (buffer[1] << 8));
		}

		public int ReadInt32()
		{
			Fill(4);
			return buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
		}

		private static void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		/// <summary>
		/// Loops until count bytes are buffered because Stream.Read may return fewer; a zero-byte
		/// read means end of stream and throws. count must not exceed four.
		/// </summary>
		private void Fill(int count)
		{
			int num = 0;
			int num2 = 0;
			if (count == 1)
			{
				num2 = stream.ReadByte();
				if (num2 == -1)
				{
					ThrowEndOfStream();
				}
				buffer[0] = (byte)num2;
				return;
			}
			do
			{
				num2 = stream.Read(buffer, num, count - num);
				if (num2 == 0)
				{
					ThrowEndOfStream();
				}
				num += num2;
			}
			while (num < count);
		}

		public void Close()
		{
			// Fields are cleared before closing so a second Close does nothing.
			Stream current = stream;
			stream = null;
			if (current != null)
			{
				current.Close();
			}
			buffer = null;
		}

		/// <summary>
		/// Stops at end of stream and returns a shorter array rather than throwing; only a negative
		/// count throws.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] array = new byte[count];
			int num = 0;
			do
			{
				int num2 = stream.Read(array, num, count);
				if (num2 == 0)
				{
					break;
				}
				num += num2;
				count -= num2;
			}
			while (count > 0);
			if (num != array.Length)
			{
				byte[] array2 = new byte[num];
				Buffer.BlockCopy(array, 0, array2, 0, num);
				array = array2;
			}
			return array;
		}
	}

	private static fzi options;

	private static byte[] publicKeyToken;

	private static int state;

	private static int decodeKey;

	private static short fixedKeyLength;

	private static int pendingKey;

	/// <summary>
	/// Id-to-string cache; it is also the lock guarding the reader, the key fields and stream
	/// positioning.
	/// </summary>
	private static ConcurrentDictionary<int, string> cache;

	private static byte[] sharedKey;

	private static ResourceStreamReader reader;

	[MethodImpl(MethodImplOptions.NoInlining)]
	static ResourceStrings()
	{
		int n = 604797271;
		int n2 = 40167066 + n;
		cache = new ConcurrentDictionary<int, string>();
		options |= (fzi)16;
		pendingKey += -~-~-~~-~((n ^ -1031746768) - n2);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string ResolveString(int id)
	{
		// Lock-free fast path; a miss decodes, and decoding may store the result here for later
		// calls.
		if (cache.TryGetValue(id, out string value))
		{
			return value;
		}
		return DecryptString(id, true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string DecryptString(int id, bool store)
	{
		int seed = 380279614;
		int mask = seed ^ -825432613;
		string value = null;
		bool lookedUp = false;
		while (!lookedUp || !cache.TryGetValue(id, out value))
		{
			lookedUp = true;
			int resultFlags;
			int length;
			byte[] data;
			byte[] key;
			byte[] token;
			int currentState;
			int expectedState;
			int marker;
			lock (cache)
			{
				int streamKey;
				// First use only: opens the manifest resource and reads the key-mode header,
				// captures the assembly's public key token, and derives decodeKey from pendingKey
				// through a mixing sequence.
				if (reader == null)
				{
					Assembly assembly = Assembly.GetExecutingAssembly();
					state |= -282490971 - seed ^ mask;
					StringBuilder nameBuilder = new StringBuilder();
					int part = seed + 672026856 - mask;
					nameBuilder.Append((char)(byte)(part >> 24)).Append((char)(byte)part)
						.Append((char)(byte)(part >> 8))
						.Append((char)(byte)(part >> 16));
					part = -1595481624 - seed ^ mask;
					nameBuilder.Append((char)(byte)(part >> 24)).Append((char)(byte)part)
						.Append((char)(byte)(part >> 8))
						.Append((char)(byte)(part >> 16));
					part = (789608300 ^ seed) - mask;
					nameBuilder.Append((char)(byte)(part >> 16)).Append((char)(byte)(part >> 8))
						.Append((char)(byte)(part >> 24))
						.Append((char)(byte)part);
					part = 56;
					nameBuilder.Append((char)(byte)part);
					Stream manifestResourceStream = assembly.GetManifestResourceStream(nameBuilder.ToString());
					reader = new ResourceStreamReader(manifestResourceStream);
					// A zero header length means no shared key; the next field then gives a fixed
					// per-entry key length, where -1 means each entry stores its own length.
					short headerLength = (short)(reader.ReadInt16() ^ (short)~-~-(-~~-~(-284110430 - seed ^ mask)));
					if (headerLength == 0)
					{
						fixedKeyLength = (short)(reader.ReadInt16() ^ (short)(-~-~~-(-~~((825438516 ^ seed) + mask))));
					}
					else
					{
						sharedKey = reader.ReadBytes(headerLength);
					}
					AssemblyName assemblyName = GetAssemblyName(assembly);
					publicKeyToken = GetPublicKeyToken(assemblyName);
					streamKey = pendingKey;
					// pendingKey is cleared so its seed is used only once.
					pendingKey = 0;
					streamKey ^= seed + -939386790 - mask;
					int mixed = (seed + 284097162 + mask) * (streamKey ^ (455246122 - seed ^ mask)) % (-815028170 ^ seed ^ mask);
					int offset = seed + -1044650980 - mask;
					IIterator<int> sequence = ((EnumerableBase<int>)new IntSequences.OffsetSequence(1044651095 - seed + mask)
					{
						Start = mixed
					}).GetEnumerator();
					try
					{
						while (sequence.__ncd2bc427f8e6c8c023a6a16f())
						{
							int current = sequence.__nd5f1564519da1e8ca4f3bb33();
							mixed ^= current - offset;
							offset -= 3 + mixed >> 8;
						}
					}
					finally
					{
						if (sequence != null)
						{
							sequence.Flush();
						}
					}
					streamKey ^= -~-~-~~-~((169170519 ^ seed) - mask);
					streamKey += mixed;
					state = state & (-1058085287 + seed ^ mask) ^ -284085081 - seed - mask;
					decodeKey = streamKey;
					if (((int)options & -~~-~-~-~(284091850 + seed | mask)) == 0)
					{
						state = 1044695059 - seed + mask;
					}
				}
				else
				{
					// Later calls reuse the stored decodeKey instead of deriving it again.
					streamKey = decodeKey;
				}
				// For one particular state value, a fixed three-character string is returned
				// without reading the entry or caching it.
				if (state == (seed ^ -825471391 ^ mask))
				{
					char[] chars = new char[3];
					chars[0] = (char)(seed + -1044651009 - mask);
					chars[1] = '0';
					chars[2] = (char)(-284091909 - seed ^ mask);
					return new string(chars);
				}
				// The entry offset is id mixed with streamKey and constants, so each id lands on
				// its own position.
				int position = id ^ (-1738067325 ^ seed) - mask ^ streamKey;
				position ^= seed + 1785875386 ^ mask;
				reader.GetStream().Position = position;
				if (sharedKey != null)
				{
					key = sharedKey;
				}
				else
				{
					short entryKeyLength;
					if (fixedKeyLength == -1)
					{
						entryKeyLength = (short)(reader.ReadInt16() ^ (825452008 ^ seed) + mask ^ position);
					}
					else
					{
						entryKeyLength = fixedKeyLength;
					}
					if (entryKeyLength == 0)
					{
						key = null;
					}
					else
					{
						key = reader.ReadBytes(entryKeyLength);
						for (int i = 0; i != key.Length; i = 1 + i)
						{
							// Unmasks the entry key with decodeKey's bytes in rotation: byte i
							// uses bits from 8*(i mod 4), so index 5 uses decodeKey's second byte.
							key[i] ^= (byte)(decodeKey >> ((i & 3) << 3));
						}
					}
				}
				length = reader.ReadInt32() ^ position ^ ~-(-~~-~-~(548958186 + seed ^ mask)) ^ streamKey;
				// One decoded length value marks a redirect: the next four bytes, reordered and
				// mixed with streamKey, give the id to decode instead.
				if (length == (-825432611 ^ seed) - mask)
				{
					byte[] redirect = reader.ReadBytes(4);
					id = -548958189 - seed ^ mask ^ streamKey;
					id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
					continue;
				}
				currentState = state;
				expectedState = -1043043283 + seed - mask;
				marker = currentState - 12;
				// resultFlags keeps the whole header for the text-kind, compression and caching
				// bits tested below; length keeps only the masked size bits.
				resultFlags = length;
				length &= 1313086552 - seed + mask;
				data = reader.ReadBytes(length);
				token = publicKeyToken;
			}
			bool asciiText = (resultFlags & (1322051035 ^ seed ^ mask)) != 0;
			bool compressed = (resultFlags & 1581522009 - seed + mask) != 0;
			bool transient = (resultFlags & (-2118392921 + seed ^ mask)) != 0;
			// Decoding reads key bytes 0 to 2, so the key used here needs at least three bytes.
			byte keyByte = key[1];
			int count = data.Length;
			byte last = (byte)(11 + count ^ 7 + keyByte);
			uint generator = (key[0] | (uint)key[2] << 8) + ((uint)last << 3);
			ushort random = 0;
			// Each byte is XORed with key byte 1, with 3 plus the previous stored byte, and with a
			// keystream byte; the generator steps on even indexes and supplies its low byte first,
			// then its high byte.
			for (int k = 0; k < count; k++)
			{
				if ((1 & k) == 0)
				{
					generator = generator * (uint)(1044865110 - seed + mask) + (uint)(seed + -1042120086 - mask);
					random = (ushort)(generator >> 16);
				}
				byte noise = (byte)random;
				random >>= 8;
				byte current = data[k];
				data[k] = (byte)(keyByte ^ current ^ 3 + last ^ noise);
				last = current;
			}
			// With a token present and state equal to expectedState, each token byte, cycling over
			// eight, is rotated left three bits before XOR, so 0x81 becomes 0x0C.
			if (token != null != !(currentState == expectedState))
			{
				for (int j = 0; j < length; j++)
				{
					byte tokenByte = token[j & 7];
					tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
					data[j] ^= tokenByte;
				}
			}
			int textLength;
			byte[] text;
			if (!compressed)
			{
				textLength = length;
				text = data;
			}
			else
			{
				// The first four bytes give the output length, with bytes 1, 0, 3 and 2 carrying
				// bits 24, 16, 8 and 0; Decompress then fills exactly that many bytes, starting
				// from index 4.
				textLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
				text = new byte[textLength];
				Decompress(data, 4, text);
			}
			// Single-byte entries widen each byte to a char, but only while state matched
			// expectedState; otherwise bytes pair as UTF-16 little-endian, so 8 bytes give 4
			// chars.
			if (asciiText && marker == expectedState - 12)
			{
				char[] chars = new char[textLength];
				for (int k = 0; k < textLength; k = 1 + k)
				{
					chars[k] = (char)text[k];
				}
				value = new string(chars);
			}
			else
			{
				char[] chars = new char[textLength / 2];
				int charIndex = 0;
				for (int k = 0; k < textLength; k += 2)
				{
					chars[charIndex++] = (char)(text[k] | text[1 + k] << 8);
				}
				value = new string(chars);
			}
			// marker is advanced and checked against a value derived from expectedState; if they
			// differ, the text is replaced by a number built from length, id and marker.
			marker += (-825432668 ^ seed ^ mask) + (marker & 3) << 5;
			if (marker != expectedState - 12 + (1044651224 - seed + mask + (expectedState - 12 & 3) << 5))
			{
				int number = length + id ^ seed + -1043714529 - mask ^ marker & (seed ^ -825433898 ^ mask);
				value = number.ToString(new string((char)(byte)(-1044651009 + seed - mask), 1));
			}
			// Transient entries and calls with store false skip caching. Others are interned and
			// cached, and when the cache reaches a fixed count the reader and key material are
			// released under the lock; a later miss would take the first-use path again.
			if (!transient && store)
			{
				value = string.Intern(value);
				cache[id] = value;
				if (cache.Count == (-284101516 - seed ^ mask))
				{
					lock (cache)
					{
						if (reader != null)
						{
							reader.Close();
							reader = null;
							sharedKey = null;
							publicKeyToken = null;
						}
					}
				}
			}
			return value;
		}
		return value;
	}

	/// <summary>
	/// Falls back to parsing FullName if GetName throws, so a public key token can still be read.
	/// </summary>
	private static AssemblyName GetAssemblyName(Assembly assembly)
	{
		try
		{
			return assembly.GetName();
		}
		catch
		{
			return new AssemblyName(assembly.FullName);
		}
	}

	private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
	{
		// An empty token becomes null, so DecryptString treats an empty token and a missing one
		// alike.
		byte[] token = assemblyName.GetPublicKeyToken();
		if (token != null && token.Length == 0)
		{
			token = null;
		}
		return token;
	}

	/// <summary>
	/// Each flag byte covers the next eight items, low bit first; a set bit means a two-byte
	/// back-reference and a clear bit a literal byte.
	/// </summary>
	private static void Decompress(byte[] source, int sourceIndex, byte[] target)
	{
		int targetIndex = 0;
		int bit = 128;
		int flags = 0;
		int targetLength = target.Length;
		while (targetIndex < targetLength)
		{
			if ((bit <<= 1) == 256)
			{
				bit = 1;
				flags = source[sourceIndex++];
			}
			if ((flags & bit) != 0)
			{
				// The upper six bits of the first byte give length minus 3, and its low two bits
				// with the next byte give a 10-bit distance: 0x09, 0x05 copies 5 bytes from 261
				// back.
				int runLength = (source[sourceIndex] >> 2) + 3;
				int distance = ((source[sourceIndex] << 8) | source[sourceIndex + 1]) & 0x3FF;
				sourceIndex += 2;
				int copyIndex = targetIndex - distance;
				// A distance that reaches before the output start stops decoding and leaves the
				// rest of target as zeros.
				if (copyIndex < 0)
				{
					return;
				}
				// The byte-by-byte copy lets a run overlap its own output, so distance 1 repeats
				// the last byte; a run is also cut off at the end of target.
				while (--runLength >= 0 && targetIndex < targetLength)
				{
					target[targetIndex++] = target[copyIndex++];
				}
			}
			else
			{
				target[targetIndex++] = source[sourceIndex++];
			}
		}
	}
}
