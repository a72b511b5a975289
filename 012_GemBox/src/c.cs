using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable enable

internal abstract class CurveNode {
    public bool HasChildren;
    public int ChildIndex;
    public int Depth;
    public int Level;
    public IntPoint Payload;
    public int ResolutionLevel;
    public int NodeIndex;
    public int SubbandWidth;
    public int SubbandHeight;
    public int X;
    public int Y;
    public int Width;
    public int Height;
    public int Stage;
    public int Marker;
    public abstract CurveNode GetNext();
    public abstract CurveNode GetPrevious();
    public abstract CurveNode GetEast();
    public abstract CurveNode GetSouth();
    public abstract CurveNode GetSouthEast();
    public abstract BoundsBase GetLowFilter();
    public abstract BoundsBase GetHighFilter();
    protected internal abstract CurveNode CreateChild(BoundsBase lowFilter, BoundsBase highFilter);
 public CurveNode() {
 }
 public CurveNode(int width, int height, int subbandWidth, int subbandHeight, int levels, BoundsBase[] lowFilters, BoundsBase[] highFilters) {
  Width = width;
  Height = height;
  SubbandWidth = subbandWidth;
  SubbandHeight = subbandHeight;

  Level = levels;
  int i, lowIndex, highIndex;
  CurveNode node = this;
  for (i = 0; i < levels; i++) {
   // Levels beyond the end of a filter array reuse its last filter; with two filters, Level 5 uses
   // index 1.
   lowIndex = node.Level <= lowFilters.Length ? node.Level - 1 : lowFilters.Length - 1;
   highIndex = node.Level <= highFilters.Length ? node.Level - 1 : highFilters.Length - 1;

   node = node.CreateChild(lowFilters[lowIndex], highFilters[highIndex]);
  }
 }

 /// <summary>
 /// A node at depth 0 has no following leaf. GetNext is followed until Level changes, then the east
 /// node is taken and GetPrevious is followed down to a leaf.
 /// </summary>
 public virtual CurveNode? FindNextLeaf() {
  if (Depth == 0) {
   return null;
  }
  CurveNode node = this;
  do {
   node = node.GetNext();
   if (node == null) {
    return null;
   }
  } while (node.Level == Level);
  node = node.GetEast();
  for (; node.HasChildren; node = node.GetPrevious()) {
  }
  return node;
 }

 /// <summary>
 /// GetPrevious, GetEast, GetSouth and GetSouthEast must already return distinct nodes; this only
 /// fills in their layout.
 /// </summary>
 protected internal virtual void Subdivide() {
  CurveNode first = GetPrevious();
  CurveNode east = GetEast();
  CurveNode south = GetSouth();
  CurveNode southEast = GetSouthEast();
  first.Depth = Depth + 1;
  // Additions bind tighter than shifts, so this is (SubbandWidth + 1) >> 1. The first quadrant
  // takes the rounded-up half: SubbandWidth 0 and Width 5 give first.Width 3 and east.Width 2, and
  // SubbandWidth 3 and Width 10 give 5 and 5.
  first.SubbandWidth = SubbandWidth + 1 >> 1;
  first.SubbandHeight = SubbandHeight + 1 >> 1;
  first.X = X;
  first.Y = Y;
  first.Width = (SubbandWidth + Width + 1 >> 1) - first.SubbandWidth;
  first.Height = (SubbandHeight + Height + 1 >> 1) - first.SubbandHeight;
  // Only the first child of a first child drops one level; every other child keeps this node's
  // Level.
  first.Level = ChildIndex == 0 ? Level - 1 : Level;
  first.ResolutionLevel = ResolutionLevel;
  // Children of node n get indices 4n to 4n + 3, in the order first, east, south, southEast.
  first.NodeIndex = NodeIndex << 2;
  east.ChildIndex = 1;
  east.Depth = first.Depth;
  east.SubbandWidth = SubbandWidth >> 1;
  east.SubbandHeight = first.SubbandHeight;
  east.X = X + first.Width;
  east.Y = Y;
  east.Width = (SubbandWidth + Width >> 1) - east.SubbandWidth;
  east.Height = first.Height;
  east.Level = Level;
  east.ResolutionLevel = ResolutionLevel + 1;
  east.NodeIndex = (NodeIndex << 2) + 1;
  south.ChildIndex = 2;
  south.Depth = first.Depth;
  south.SubbandWidth = first.SubbandWidth;
  south.SubbandHeight = SubbandHeight >> 1;
  south.X = X;
  south.Y = Y + first.Height;
  south.Width = first.Width;
  south.Height = (SubbandHeight + Height >> 1) - south.SubbandHeight;
  south.Level = Level;
  south.ResolutionLevel = ResolutionLevel + 1;
  south.NodeIndex = (NodeIndex << 2) + 2;
  southEast.ChildIndex = 3;
  southEast.Depth = first.Depth;
  southEast.SubbandWidth = east.SubbandWidth;
  southEast.SubbandHeight = south.SubbandHeight;
  southEast.X = east.X;
  southEast.Y = south.Y;
  southEast.Width = east.Width;
  southEast.Height = south.Height;
  southEast.Level = Level;
  southEast.ResolutionLevel = ResolutionLevel + 2;
  southEast.NodeIndex = (NodeIndex << 2) + 3;
 }

 /// <summary>
 /// Only valid on leaves. Returns null when GetNext is null or leaves this Level; a run of index-3
 /// nodes is climbed first and the result is followed down through GetPrevious.
 /// </summary>
 public virtual CurveNode? FindAdjacentNode() {
  if (HasChildren) {
   throw new ArgumentException();
  }
  CurveNode node;
  int index = ChildIndex;
  switch (index) {
  case 0:
   node = GetNext();
   if (node == null || node.Level != Level) {
    return null;
   }
   return node.GetEast();
  case 1:
   return GetNext().GetSouth();
  case 2:
   return GetNext().GetSouthEast();
  case 3:
   node = this;
   for (; node.ChildIndex == 3; node = node.GetNext()) {
   }
   switch (node.ChildIndex) {
   case 0:
    node = node.GetNext();
    if (node == null || node.Level != Level) {
     return null;
    }
    node = node.GetEast();
    break;
   case 1:
    node = node.GetNext().GetSouth();
    break;
   case 2:
    node = node.GetNext().GetSouthEast();
    break;
   default:
    throw new InvalidOperationException(StringResources.GetString(1104392110));
   }
   for (; node.HasChildren; node = node.GetPrevious()) {
   }
   return node;
  default:
   throw new InvalidOperationException(StringResources.GetString(1104392110));
  }
 }

 /// <summary>
 /// Level must lie in 0..Level. Index 1 to 3 picks a quadrant; any other index returns the node at
 /// that level itself.
 /// </summary>
 public virtual CurveNode FindNodeByLevel(int level, int index) {
  CurveNode node = this;
  if (level > node.Level || level < 0) {
   throw new ArgumentException(StringResources.GetString(1104392181));
  }
  if (level == node.Level && index == node.NodeIndex) {
   return node;
  }
  if (node.NodeIndex != 0) {
   node = node.GetNext();
  }
  while (node.Level > level) {
   node = node.GetPrevious();
  }
  for (; node.Level < level; node = node.GetNext()) {
  }
  switch (index) {
  case 1:
   return node.GetEast();
  case 2:
   return node.GetSouth();
  case 3:
   return node.GetSouthEast();
  default:
   return node;
  }
 }

 /// <summary>
 /// Points on the southEast split lines belong to the east or south side; points outside this
 /// node's bounds throw.
 /// </summary>
 public virtual CurveNode FindLeafAtPoint(int x, int y) {
  if (x < X || y < Y || x >= X + Width || y >= Y + Height) {
   throw new ArgumentException();
  }
  CurveNode node = this;
  while (node.HasChildren) {
   CurveNode southEast = node.GetSouthEast();
   if (x < southEast.X) {
    if (y < southEast.Y) {
     node = node.GetPrevious();
    } else {
     node = node.GetSouth();
    }
   } else if (y < southEast.Y) {
    node = node.GetEast();
   } else {
    node = node.GetSouthEast();
   }
  }
  return node;
 }

 public override string ToString() {
  return StringResources.GetString(1104391967) + Width.ToString() + StringResources.GetString(1104289816) + Height.ToString() + StringResources.GetString(1104391942) + X.ToString() + StringResources.GetString(1104290018) + Y.ToString() + StringResources.GetString(1104391946) + SubbandWidth.ToString() + StringResources.GetString(1104391993) + SubbandHeight.ToString() + StringResources.GetString(1104290037) + NodeIndex.ToString() + StringResources.GetString(1104391980) + ChildIndex.ToString() + StringResources.GetString(1104392029) + HasChildren.ToString() + StringResources.GetString(1104392000) + Depth.ToString() + StringResources.GetString(1104392054) + Level.ToString() + StringResources.GetString(1104392039) + Stage.ToString() + StringResources.GetString(1104391318) + Marker.ToString() + StringResources.GetString(1104391297) + Payload?.ToString();
 }
}

/// <summary>
/// Pack = 1 makes the record 9 bytes in machine byte order.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct BlockHeader2 {
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly ushort width;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly ushort height;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly ushort offsetX;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly ushort offsetY;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly byte flags;
 public BlockHeader2(ushort width, ushort height, ushort offsetX, ushort offsetY, byte flags) {
  this.width = width;
  this.height = height;
  this.offsetX = offsetX;
  this.offsetY = offsetY;
  this.flags = flags;
 }

 public ushort GetWidth() {
  return width;
 }

 public ushort GetHeight() {
  return height;
 }

 public ushort GetOffsetX() {
  return offsetX;
 }

 public ushort GetOffsetY() {
  return offsetY;
 }

 public byte GetFlags() {
  return flags;
 }

 public bool IsCompressed() {
  return (GetFlags() & 128) >> 7 == 1;
 }

 public int GetBlockSize() {
  // The low three flag bits give the size: code 0 gives 2 and code 7 gives 256.
  return 2 << (GetFlags() & 7);
 }

 public bool HasAlpha() {
  return (GetFlags() & 64) >> 6 == 1;
 }

 /// <summary>
 /// Destination needs at least 10 bytes: the marker byte 44 followed by the 9 packed bytes.
 /// </summary>
 public void WriteTo(Span<byte> destination) {
  destination[0] = 44;
  Unsafe.As<byte, BlockHeader2>(ref MemoryMarshal.GetReference(destination.Slice(1))) = this;
 }

 /// <summary>
 /// Source must start after the marker byte and hold at least 9 bytes, otherwise indexing the cast
 /// span throws.
 /// </summary>
 public static BlockHeader2 ReadFrom(ReadOnlySpan<byte> source) {
  return MemoryMarshal.Cast<byte, BlockHeader2>(source)[0];
 }

 public static byte BuildFlags(bool isCompressed, bool hasAlpha, bool hasExtra, int sizeCode) {
  byte result = 0;
  if (isCompressed) {
   result |= 128;
  }
  if (hasAlpha) {
   result |= 64;
  }
  if (hasExtra) {
   result |= 32;
  }
  // SizeCode is ORed in unmasked, so only 0..7 stays out of the flag bits.
  result |= (byte)sizeCode;
  return result;
 }
}

internal sealed class Configuration {
 private readonly TableStreamProvider streamProvider;
 private readonly RenderChain renderChain;
 /// <summary>
 /// Created on first lookup. Null results are cached too, so a failed conversion is not retried for
 /// an equal node.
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
   if (cache == null) {
    cache = new Dictionary<BitmapNode, ImageResource?>(KeyComparer.Instance);
   } else if (cache.TryGetValue(node, out resource)) {
    return resource;
   }
   resource = BuildEntry(node, streamProvider, renderChain);
   cache.Add(node, resource);
   return resource;
  }
 }
 public static ImageResource? BuildEntry(BitmapNode node, TableStreamProvider? provider, RenderChain chain) {
  // A provider, when present, supplies the stream instead of the node itself.
  Stream? stream = provider != null ? provider[node] : node.GetStream();
  string? formatName;
  // Unreadable formats are converted to PNG first; if that conversion throws, the entry is null.
  if (ImageReader.DetectFormat(stream, out formatName) == ImageFormat2.Unknown) {
   try {
    stream = chain.ConvertFormat(stream, ImageFormat2.Png);
   } catch {
    return null;
   }
  }
  // Effects are applied only when a palette, effects or a priority are set.
  if (node.Palette() != default(ColorProfile) || node.Effects().HasEffects || node.Priority().HasValue) {
   try {
    stream = chain.CreateSourceStream(stream, node.Palette(), node.Effects(), node.Priority(), null);
   } catch (Exception exception) when (exception is OutOfMemoryException || exception is ExternalException || exception is ArgumentException) {
   }
   if (stream == null) {
    return null;
   }
  }
  return new ImageResource(stream, node.Title, node.Description);
 }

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
   // Null and empty Title or Description count as equal; a null priority differs from 0 here but
   // hashes the same, which keeps equal keys on equal hashes.
   if (priorityX.GetValueOrDefault() == priorityY.GetValueOrDefault() & priorityX.HasValue == priorityY.HasValue && x.Palette() == y.Palette() && object.Equals(x.Effects(), y.Effects())) if (string.IsNullOrEmpty(x.Title) ? string.IsNullOrEmpty(y.Title) : x.Title == y.Title) if (string.IsNullOrEmpty(x.Description) ? string.IsNullOrEmpty(y.Description) : x.Description == y.Description) return object.Equals(x.Tag(), y.Tag());
   return false;
  }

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
/// Pack = 1 makes the record 14 bytes; ReadFrom needs at least that many.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct RecordHeader5 {
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly short id;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly int position;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly int size;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly short rank;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly short version;
 public RecordHeader5(short id, int position, int size, short rank, short version) {
  this.id = id;
  this.position = position;
  this.size = size;
  this.rank = rank;
  this.version = version;
 }

 public short GetId() {
  return id;
 }

 public int GetPosition() {
  return position;
 }

 public int GetSize() {
  return size;
 }

 public short GetRank() {
  return rank;
 }

 public short GetVersion() {
  return version;
 }

 public static RecordHeader5 ReadFrom(Span<byte> source) {
  return MemoryMarshal.Cast<byte, RecordHeader5>(source)[0];
 }
}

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
  // A tile and component without a shift value pass through unchanged, as does a null block.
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
  regionMask = (1 << node.depth) - 1 << 31 - node.depth;
  // Worked example for depth 3: ((1 << 3) - 1) << 28 gives 0x70000000, the three magnitude bits
  // under the sign bit, so lowMask is 0x0FFFFFFF.
  lowMask = ~regionMask & int.MaxValue;
  stride = block.Offset - width;
  // The walk starts at the last sample of the last row and runs backwards; stride skips the Offset
  // - width gap between rows.
  index = block.Samples + block.Offset * (height - 1) + width - 1;
  for (row = height; row > 0; row--) {
   column = width;
   while (column > 0) {
    value = data[index];
    // Samples with none of the region bits set are scaled up by shift and keep their sign bit;
    // samples with region bits and nonzero low bits get their low bits replaced by the single bit
    // 1 << (30 - depth).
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
 /// Registers the 'R' option; when it is set or no region shifts exist, the instance passes blocks
 /// through unchanged.
 /// </summary>
 public static CodecBase Create(ChannelInfo source, OptionMap options, DecodeContext context) {
  options.Register('R', OptionMap.FirstElements(defaultSpec));
  if (options.GetOption(StringResources.GetString(1104386784)) != null || context.RegionShifts == null) {
   return new CodecBase(source, null);
  }
  return new CodecBase(source, context.RegionShifts);
 }
}

internal sealed class Interner {
 private readonly Dictionary<LayoutSource, LayoutSource> layouts = new Dictionary<LayoutSource, LayoutSource>();
 private readonly Dictionary<FontSpec, FontSpec> fonts = new Dictionary<FontSpec, FontSpec>();
 private readonly Dictionary<FontDescriptor2, FontDescriptor2> descriptors = new Dictionary<FontDescriptor2, FontDescriptor2>();
 public Interner() {
 }

 /// <summary>
 /// Returns the stored instance on a hit. On a miss a new object is built from interned parts,
 /// stored under itself and returned, so nested fonts and descriptors are shared.
 /// </summary>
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
 /// Every face is registered before the stamp is read.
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
 /// The stamp is updated only when at least one face matched, and is read after enumeration ends.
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
/// Pack = 1 makes the struct 5 bytes, matching GetSize.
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
  // Version is always 4 for headers built here.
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
  // Mask 28 selects bits 2 to 4; bit 1 marks continuation and bit 0 the final segment.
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
  // The write is not bounds-checked; destination needs at least 5 bytes.
  Unsafe.As<byte, SegmentHeader>(ref MemoryMarshal.GetReference(destination)) = this;
  return ((IBinaryReader)this).GetSize();
 }

 public static SegmentHeader ReadFrom(ReadOnlySpan<byte> source) {
  return MemoryMarshal.Cast<byte, SegmentHeader>(source)[0];
 }

 public static byte BuildFlags(FrameDisposal mode, bool continued, bool isFinal) {
  byte result = 0;
  // Mode values above 7 spill past bit 4.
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

internal sealed class Cursor2 : CloneableSettings {
 private int positionX;
 private int positionY;
 private FrameDisposal mode;
 public Cursor2() {
 }

 private Cursor2(Cursor2 other) {
  SetPositionX(other.GetPositionX());
  SetPositionY(other.GetPositionY());
  SetMode(other.GetMode());
 }

 public int GetPositionX() {
  return positionX;
 }

 public void SetPositionX(int value) {
  positionX = value;
 }

 public int GetPositionY() {
  return positionY;
 }

 public void SetPositionY(int value) {
  positionY = value;
 }

 public FrameDisposal GetMode() {
  return mode;
 }

 public void SetMode(FrameDisposal value) {
  mode = value;
 }

 /// <summary>
 /// Returns an independent copy holding the same position and mode.
 /// </summary>
 public CloneableSettings Chain() {
  return new Cursor2(this);
 }
}

internal struct ChunkRef {
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 int offset;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 uint size;
 public readonly int GetOffset() {
  return offset;
 }

 public void SetOffset(int value) {
  offset = value;
 }

 public readonly uint GetSize() {
  return size;
 }

 public void SetSize(uint value) {
  size = value;
 }
}
