/*
 * Holds several unrelated image and font helpers. A per-node cache builds image resources from a
 * node's stream, converting unrecognized formats to PNG and applying palette, effects and
 * priority. A block processor rewrites integer samples against a bit mask for regions. An interner
 * hands out one shared instance per equal layout, font or descriptor value. Extension methods
 * register installed font faces into a parser, and a packed five-byte header struct is copied
 * straight to and from raw bytes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable enable

internal sealed class Configuration {
 private readonly TableStreamProvider streamProvider;
 private readonly RenderChain renderChain;
 /// <summary>
 /// Created on the first indexer access. Keys are compared with KeyComparer, so distinct nodes with
 /// equal properties share one entry, and null results are cached like any other.
 /// </summary>
 private Dictionary<BitmapNode, ImageResource?>? cache;
 public Configuration(TableStreamProvider streamProvider, RenderChain renderChain) {
  this.streamProvider = streamProvider;
  this.renderChain = renderChain;
 }

 [IndexerName("Resource")]
 public ImageResource? this[BitmapNode node] {
  get {
   ImageResource? resource;
   // On the first call there is nothing to look up, so control falls through to building the
   // entry.
   if (cache == null) {
    cache = new Dictionary<BitmapNode, ImageResource?>(KeyComparer.Instance);
   } else if (cache.TryGetValue(node, out resource)) {
    return resource;
   }
   // A null result is stored as well, so a node that failed once is not rebuilt on later lookups.
   resource = BuildEntry(node, streamProvider, renderChain);
   cache.Add(node, resource);
   return resource;
  }
 }
 public static ImageResource? BuildEntry(BitmapNode node, TableStreamProvider? provider, RenderChain chain) {
  // A provider, when given, supplies the stream for the node; otherwise the node opens its own.
  Stream? stream = provider != null ? provider[node] : node.GetStream();
  string? formatName;
  // A stream whose format is not recognized is converted to PNG; any failure in that conversion
  // yields null instead of a resource.
  if (ImageReader.DetectFormat(stream, out formatName) == ImageFormat2.Unknown) {
   try {
    stream = chain.ConvertFormat(stream, ImageFormat2.Png);
   } catch {
    return null;
   }
  }
  // The stream is rebuilt only when the node has a non-default palette, any effects, or a
  // priority.
  if (node.Palette() != default(ColorProfile) || node.Effects().HasEffects || node.Priority().HasValue) {
   try {
    stream = chain.CreateSourceStream(stream, node.Palette(), node.Effects(), node.Priority(), null);
   } catch (Exception exception) when (exception is OutOfMemoryException || exception is ExternalException || exception is ArgumentException) {
   }
   // The three caught exception types leave stream at its earlier value, so this returns null only
   // when CreateSourceStream returned null or the stream was already null.
   if (stream == null) {
    return null;
   }
  }
  return new ImageResource(stream, node.Title, node.Description);
 }

 /// <summary>
 /// Compares nodes by value: priority including whether it is present, palette, effects, title,
 /// description and tag, with null and empty text treated as equal.
 /// </summary>
 internal sealed class KeyComparer : IEqualityComparer<BitmapNode> {
  private KeyComparer() {
  }
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly Configuration.KeyComparer Instance = new Configuration.KeyComparer();
  public bool Equals(BitmapNode? x, BitmapNode? y) {
   if (object.ReferenceEquals(x, y)) {
    return true;
   }
   if (x == null || y == null) {
    return false;
   }
   int? priorityX = x.Priority();
   int? priorityY = y.Priority();
   // Presence of priority is compared too: a missing priority and a priority of 0 both give 0 from
   // GetValueOrDefault, but their HasValue differs, so the nodes are unequal.
   if (priorityX.GetValueOrDefault() == priorityY.GetValueOrDefault() & priorityX.HasValue == priorityY.HasValue && x.Palette() == y.Palette() && object.Equals(x.Effects(), y.Effects())) if (string.IsNullOrEmpty(x.Title) ? string.IsNullOrEmpty(y.Title) : x.Title == y.Title) if (string.IsNullOrEmpty(x.Description) ? string.IsNullOrEmpty(y.Description) : x.Description == y.Description) return object.Equals(x.Tag(), y.Tag());
   return false;
  }

  /// <summary>
  /// Mixes the same fields Equals uses. Null or empty text hashes to 0 so it agrees with Equals,
  /// and a missing priority hashes like 0, which only causes a collision.
  /// </summary>
  public int GetHashCode(BitmapNode node) {
   HashCode hash;
   hash = default(HashCode);
   hash.Add(NullSafeEquality.GetHashCodeOrZero<object>(node.Tag()));
   hash.Add(node.Palette());
   hash.Add(node.Effects().GetHashCode());
   hash.Add(!string.IsNullOrEmpty(node.Title) ? node.Title.GetHashCode() : 0);
   hash.Add(!string.IsNullOrEmpty(node.Description) ? node.Description.GetHashCode() : 0);
   hash.Add(node.Priority().GetValueOrDefault(0));
   return hash.ToHashCode();
  }
 }
}

/// <summary>
/// Wraps a channel source, passing through its size and pixel reads, and post-processes each block
/// the source produces.
/// </summary>
internal sealed class CodecBase : ChannelSourceBase, ChannelInfo, IPixelGrid, IPixelOperations {
 private TypedRange? shifts;
 private ChannelInfo source;
 public CodecBase(ChannelInfo source, TypedRange? shifts) : base(source) {
  this.source = source;
  this.shifts = shifts;
 }

 private static readonly string[][] defaultSpec = new[] { new[] { StringResources.GetString(1104386784), null!, StringResources.GetString(1104386582), null! } };

 [SpecialName]
 public int Width() {
  return source.Width();
 }

 [SpecialName]
 public int Height() {
  return source.Height();
 }

 public static string[][] GetDefaultSpec() {
  return defaultSpec;
 }

 public override QuadNode GetPixel(int x, int y) {
  return source.GetPixel(x, y);
 }

 public ImageInfo ApplyFilter(int component, int x, int y, QuadNode node, ImageInfo block) {
  return ProcessBlock(component, x, y, node, block);
 }

 public ImageInfo ProcessBlock(int component, int x, int y, QuadNode node, ImageInfo block) {
  block = source.ProcessBlock(component, x, y, node, block);
  int index, value, row, column, width;
  int[] data;
  int height;
  bool skip = false;
  // Blocks pass through unchanged when there are no shifts or none is set for the current tile and
  // component.
  if (shifts == null || shifts.GetValue(GetTileIndex(), component) == null) {
   skip = true;
  }
  if (skip || block == null) {
   return block;
  }
  data = (int[])block.GetPayload();
  width = block.Channels;
  height = block.TileSize;
  int regionMask, lowMask, stride;
  int shift = (int)shifts.GetValue(GetTileIndex(), component);
  // Marks the depth bits just below the sign bit, e.g. depth 3 gives ((1<<3)-1)<<28 = 0x70000000,
  // and lowMask is then 0x0FFFFFFF.
  regionMask = (1 << node.depth) - 1 << 31 - node.depth;
  lowMask = ~regionMask & int.MaxValue;
  stride = block.Offset - width;
  // Starts at the last sample of the last row and walks backwards; stride is the gap between the
  // end of one row's samples and the next row's Offset.
  index = block.Samples + block.Offset * (height - 1) + width - 1;
  for (row = height; row > 0; row--) {
   column = width;
   while (column > 0) {
    value = data[index];
    // Samples with no region bits keep their sign bit and are shifted left by the tile's shift.
    if ((value & regionMask) == 0) {
     data[index] = value & int.MinValue | value << shift;
    } else if ((value & lowMask) != 0) {
     data[index] = (value & ~lowMask) | (1 << 30 - node.depth);
    }
    column--;
    index--;
   }
   index -= stride;
  }
  return block;
 }

 /// <summary>
 /// Registers option 'R' with the spec's first elements. The processor gets null shifts, and so
 /// passes blocks through, when that option is given or the context has no region shifts.
 /// </summary>
 public static CodecBase Create(ChannelInfo source, OptionMap options, DecodeContext context) {
  options.Register('R', OptionMap.FirstElements(defaultSpec));
  if (options.GetOption(StringResources.GetString(1104386784)) != null || context.RegionShifts == null) {
   return new CodecBase(source, null);
  }
  return new CodecBase(source, context.RegionShifts);
 }
}

/// <summary>
/// Interning returns one canonical instance per equal value. A miss builds a new object from
/// recursively interned parts and stores that object rather than the argument.
/// </summary>
internal sealed class Interner {
 private readonly Dictionary<LayoutSource, LayoutSource> layouts = new Dictionary<LayoutSource, LayoutSource>();
 private readonly Dictionary<FontSpec, FontSpec> fonts = new Dictionary<FontSpec, FontSpec>();
 private readonly Dictionary<FontDescriptor2, FontDescriptor2> descriptors = new Dictionary<FontDescriptor2, FontDescriptor2>();
 public Interner() {
 }

 internal LayoutSource Intern(LayoutSource source) {
  LayoutSource result;
  if (!layouts.TryGetValue(source, out result)) {
   result = new LayoutSource(Intern(source.GetFontSpec()), source.GetStyle(), source.GetWeight(), source.GetColor());
   layouts.Add(result, result);
  }
  return result;
 }

 internal FontSpec Intern(FontSpec spec) {
  FontSpec result;
  if (!fonts.TryGetValue(spec, out result)) {
   result = new FontSpec(Intern(spec.GetDescriptor()), spec.GetSize());
   fonts.Add(result, result);
  }
  return result;
 }

 internal FontDescriptor2 Intern(FontDescriptor2 descriptor) {
  FontDescriptor2 result;
  if (!descriptors.TryGetValue(descriptor, out result)) {
   result = new FontDescriptor2(descriptor.GetFamily(), descriptor.GetStyle(), descriptor.GetWeight());
   descriptors.Add(result, result);
  }
  return result;
 }
}

internal sealed class PlaceholderFilter : SingletonSource {
 public PlaceholderFilter() {
 }
}

internal static class SourceExtensions {
 /// <summary>
 /// Registers every face the fallback registry lists, then copies the registry's stamp into the
 /// parser.
 /// </summary>
 public static FontTableParser AddAll(this FontTableParser parser) {
  using (IEnumerator<ElementProcessor> enumerator = ((IFontFamilyResolver)FontFallback.GetRegistry()).GetFaces()) {
   while (enumerator.MoveNext()) {
    ElementProcessor face = enumerator.Current;
    ((ILocalizer)parser).Register(face);
   }
  }
  parser.UpdateStamp(FontFallback.GetRegistry().GetStamp());
  return parser;
 }

 /// <summary>
 /// Registers only the faces the filter accepts; the stamp is updated only if at least one face
 /// matched.
 /// </summary>
 public static FontTableParser AddWhere(this FontTableParser parser, Predicate<ElementProcessor> filter) {
  bool added = false;
  using (IEnumerator<ElementProcessor> enumerator = ((IFontFamilyResolver)FontFallback.GetRegistry()).GetFaces()) {
   while (enumerator.MoveNext()) {
    ElementProcessor face = enumerator.Current;
    bool matches = filter.Invoke(face);
    added |= matches;
    if (matches) {
     ((ILocalizer)parser).Register(face);
    }
   }
  }
  if (added) {
   parser.UpdateStamp(FontFallback.GetRegistry().GetStamp());
  }
  return parser;
 }
}

/// <summary>
/// Pack = 1 lays the fields out as 1+1+2+1 = 5 bytes, matching GetSize, so ReadBytes and ReadFrom
/// can reinterpret raw bytes directly in machine byte order.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct SegmentHeader : IBinaryReader {
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly byte version;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly byte flags;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly ushort length;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly byte level;
 public SegmentHeader(byte flags, ushort length, byte level) {
  // Headers built here always carry version 4; ReadFrom returns whatever version the bytes hold.
  version = 4;
  this.flags = flags;
  this.length = length;
  this.level = level;
 }

 public byte GetVersion() {
  return version;
 }

 public byte GetFlags() {
  return flags;
 }

 public ushort GetLength() {
  return length;
 }

 public byte GetLevel() {
  return level;
 }

 public FrameDisposal GetCompressionMode() {
  // Bits 2 to 4 (mask 28) hold the mode, as written by BuildFlags; bit 1 marks continuation and
  // bit 0 marks the final segment.
  return (FrameDisposal)((GetFlags() & 28) >> 2);
 }

 public bool IsFinal() {
  return (GetFlags() & 1) == 1;
 }

 byte IBinaryReader.ReadByte() {
  return 249;
 }

 int IBinaryReader.GetSize() {
  return 5;
 }

 public int ReadBytes(Span<byte> destination) {
  // destination must hold at least five bytes, because this write does not check its length.
  Unsafe.As<byte, SegmentHeader>(ref MemoryMarshal.GetReference(destination)) = this;
  return ((IBinaryReader)this).GetSize();
 }

 public static SegmentHeader ReadFrom(ReadOnlySpan<byte> source) {
  // A source shorter than five bytes casts to an empty span, so indexing it throws.
  return MemoryMarshal.Cast<byte, SegmentHeader>(source)[0];
 }

 public static byte BuildFlags(FrameDisposal mode, bool continued, bool isFinal) {
  // For example, mode 3 with isFinal gives (3<<2)|1 = 13.
  byte result = 0;
  result |= (byte)((int)mode << 2);
  if (continued) {
   result |= 2;
  }
  if (isFinal) {
   result |= 1;
  }
  return result;
 }
}
