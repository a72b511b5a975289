/*
 * Decodes, builds and transforms small binary and PDF structures. It reads a pair of 32-bit values
 * and a flag-driven positioning value record, resolves and caches a TextStyle for a source object,
 * and builds a Type3 font whose glyph procedures come from a character map. It also encrypts and
 * decrypts with AES-CBC under either per-object or fixed keys, models a small language record,
 * converts a lightness/a/b color to polar form, and expands 3-byte pixels to 4 bytes with an
 * opaque fourth byte. None of these types calls another, so each can be changed on its own.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 8600, 8601, 8602, 8603, 8604, 8618, 8625, 8629
#pragma warning disable 659, 693, 1591

#region Type 'UIntPair'

/// <summary>
/// Immutable pair of unsigned 32-bit values; they can only be built through ReadFrom.
/// </summary>
internal readonly struct UIntPair : fzm
{
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly uint first;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly uint second;

   private UIntPair(uint first, uint second)
   {
      this.first = first;
      this.second = second;
   }

   public uint First()
   {
      return this.first;
   }

   public uint Second()
   {
      return this.second;
   }

   /// <summary>
   /// Consumes exactly two ReadUInt32 reads from the stream's current position; the first read
   /// becomes First and the second becomes Second.
   /// </summary>
   public static UIntPair ReadFrom(Stream stream)
   {
      uint first;
      uint second;
      first = StreamExtensions.ReadUInt32(stream);
      second = StreamExtensions.ReadUInt32(stream);
      return new UIntPair(first, second);
   }
}

#endregion

#region Type 'ValueRecord2'

/// <summary>
/// Positioning adjustments whose fields are present only when the matching ValueFormat bit is set;
/// any field that is absent reads as zero.
/// </summary>
internal readonly struct ValueRecord2
{
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly short xPlacement;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly short yPlacement;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly short xAdvance;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly short yAdvance;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly short xPlacementDevice;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly short yPlacementDevice;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly short xAdvanceDevice;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly short yAdvanceDevice;

   /// <summary>
   /// Fields are read in a fixed order, and only for set flags, so the reader advances by two bytes
   /// per set bit. Example: a format of XPlacement|XAdvance consumes two shorts, first xPlacement
   /// and then xAdvance, and leaves the other six fields at 0. Changing the order of these lines
   /// would misread the data.
   /// </summary>
   public ValueRecord2(BinaryStreamReader reader, ValueFormat format)
   {
      this.xPlacement = ((format & ValueFormat.XPlacement) != 0) ? reader.bkpv() : (short)0;
      this.yPlacement = ((format & ValueFormat.YPlacement) != 0) ? reader.bkpv() : (short)0;
      this.xAdvance = ((format & ValueFormat.XAdvance) != 0) ? reader.bkpv() : (short)0;
      this.yAdvance = ((format & ValueFormat.YAdvance) != 0) ? reader.bkpv() : (short)0;
      this.xPlacementDevice = ((format & ValueFormat.XPlacementDevice) != 0) ? reader.bkpv() : (short)0;
      this.yPlacementDevice = ((format & ValueFormat.YPlacementDevice) != 0) ? reader.bkpv() : (short)0;
      this.xAdvanceDevice = ((format & ValueFormat.XAdvanceDevice) != 0) ? reader.bkpv() : (short)0;
      this.yAdvanceDevice = ((format & ValueFormat.YAdvanceDevice) != 0) ? reader.bkpv() : (short)0;
   }

   public short GetXPlacement()
   {
      return this.xPlacement;
   }

   public short GetYPlacement()
   {
      return this.yPlacement;
   }

   public short GetXAdvance()
   {
      return this.xAdvance;
   }

   public short GetYAdvance()
   {
      return this.yAdvance;
   }

   public short GetXPlacementDevice()
   {
      return this.xPlacementDevice;
   }

   public short GetYPlacementDevice()
   {
      return this.yPlacementDevice;
   }

   public short GetXAdvanceDevice()
   {
      return this.xAdvanceDevice;
   }

   public short GetYAdvanceDevice()
   {
      return this.yAdvanceDevice;
   }
}

#endregion

#region Type 'CappedCache<TKey, TValue>'

#endregion

#region Type 'ReferenceExtensions'

/// <summary>
/// Extensions on cb that load its TextStyle on demand, and equality and hashing keyed on the value
/// returned by __ncc4c8fbfd5e5e86ac69bb444.
/// </summary>
internal static class ReferenceExtensions
{
   /// <summary>
   /// Returns the style already stored on the source when there is one. Otherwise it loads the
   /// style through AssemblyResourceReader, stores it back on the source, and returns it, so later
   /// calls skip the load.
   /// </summary>
   public static TextStyle ResolveDocument(this cb source)
   {
      if ((object)(source.__n2d5509ac188953124776cf74()) is TextStyle style)
      {
         return style;
      }
      else
      {
         cb target = source;
         TextStyle resolved;
         {
            // A null load result is treated as malformed input and throws FormatException before
            // anything is stored on the source.
            TextStyle loaded = AssemblyResourceReader.xks(source.__ncc4c8fbfd5e5e86ac69bb444());
            if (loaded == null)
            {
               throw new System.FormatException();
            }

            resolved = loaded;
         }

         style = resolved;
         target.__naa43e10af49eb0a69cc051c1(resolved);
         // Re-reads the stored value after setting it. If the setter did not keep it,
         // InvalidOperationException is raised with the file name of the source's local path
         // inserted between two table strings.
         if (source.__n2d5509ac188953124776cf74() == null)
         {
            throw new InvalidOperationException(StringTable.bvwc(-1060794551) + global::System.IO.Path.GetFileName(source.__ncc4c8fbfd5e5e86ac69bb444().azwi().LocalPath) + StringTable.bvwc(-1060794531));
         }

         return style;
      }
   }

   /// <summary>
   /// A null other gives false and the same instance gives true; otherwise the two sources match
   /// when their keys are Equal, even if they are different objects.
   /// </summary>
   public static bool IsSameSource(this cb source, cb other)
   {
      if (other is null)
      {
         return false;
      }
      else if (object.ReferenceEquals(source, other))
      {
         return true;
      }
      else
      {
         return source.__ncc4c8fbfd5e5e86ac69bb444().Equals(other.__ncc4c8fbfd5e5e86ac69bb444());
      }
   }

   /// <summary>
   /// Hashes the same key that IsSameSource compares, so sources that compare equal also hash
   /// equally; keep the two methods in step.
   /// </summary>
   public static int GetSourceHash(this cb source)
   {
      return source.__ncc4c8fbfd5e5e86ac69bb444().GetHashCode();
   }
}

#endregion

#region Type 'PdfFormXObject'

internal sealed partial class PdfFormXObject : SimpleFont, FallbackBrush
{
   /// <summary>
   /// Dictionary entry descriptors shared by every instance. Each is tagged with an object type,
   /// PDF 1.0 and a required/optional flag, and each is set once in the static constructor.
   /// </summary>
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly static VersionedName boundingBoxName;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly static VersionedName matrixName;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly static VersionedName proceduresName;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly static VersionedName resourcesName;

   static PdfFormXObject()
   {
      PdfFormXObject.boundingBoxName = new VersionedName(StringTable.bvwc(-1060719525), PdfObjectType.Array, 267, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));
      PdfFormXObject.matrixName = new VersionedName(StringTable.bvwc(-1060719493), PdfObjectType.Array, 267, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));
      PdfFormXObject.proceduresName = new VersionedName(StringTable.bvwc(-1061102775), PdfObjectType.Dictionary, 267, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));
      PdfFormXObject.resourcesName = new VersionedName(StringTable.bvwc(-1061094346), PdfObjectType.Dictionary, 267, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));
      // Registers a factory so that dictionaries of this kind are turned into PdfFormXObject
      // instances through the private dictionary constructor.
      ObjectSource.tnn(PdfObjectFactory.ForDictionary<PdfFormXObject>(new Func<PdfDictionary, PdfFormXObject>(Creator.Instance.Create)));
   }

   /// <summary>
   /// Builds a new font from an empty dictionary. It sets the Type3 defaults, an empty procedures
   /// dictionary, the char map and the widths for the map's code range. When fontName is given it
   /// also attaches an encoding context; it then adds a content entry for every code in the range
   /// that has a glyph.
   /// </summary>
   internal PdfFormXObject(PdfDocument? document, CharMapBase charMap, string? fontName = null)
      : this(PdfDictionary.bikb(0))
   {
      this.ResetFontType();
      this.SetProcedures(PdfDictionary.bika());
      this.FontDescriptor = charMap;
      CodeRange range;
      DocumentContext context;
      byte code;
      this.ReplaceWidths(range = charMap.CreateCodeRange());
      if (fontName is not null)
      {
         context = DocumentContext.aksi((PdfDocument?)null, true);
         context.aksk(new aql(fontName));
         context.akss(bbg.xeb(FontDescriptorFlags.None, charMap.altb()));
         context.aksw(0d);
         this.SetEncodingReference(context);
      }

      this.Group = PdfResourceDictionary.Create(true);
      code = range.bswu();
      BinarySequence? glyph;
      byte lastCode = range.bswv();
      KeyValueCollection2 builder = this.GetContentBuilder();
      // Walks the codes from bswu to bswv inclusive. Codes whose charMap lookup is null are
      // skipped and produce no content entry.
      while (true)
      {
         if ((glyph = charMap[code]) != null)
         {
            builder.Add2(glyph, new(document));
         }

         // The end test comes before the increment so that a last code of 255 ends the loop
         // instead of wrapping the byte back to 0.
         if (code == lastCode)
         {
            break;
         }

         code++;
      }
   }

   private PdfFormXObject(PdfDictionary dictionary)
      : base(dictionary)
   {
   }

   /// <summary>
   /// Fonts of this kind cannot be created from a TextStyle; this path always throws.
   /// </summary>
   private protected override EmptyLookup2 CreateForDocument(TextStyle style)
   {
      throw new NotSupportedException();
   }

   /// <summary>
   /// Picks the Unicode map source by the concrete type of FontDescriptor. Any other descriptor
   /// falls back to the map from Defaults.trp().
   /// </summary>
   private protected override SurrogatePairReader BuildUnicodeMap()
   {
      CharMapBase descriptor = this.FontDescriptor;
      if (descriptor is CharMap charMap)
      {
         return charMap.shr();
      }
      else if (descriptor is CharacterMap characterMap)
      {
         return characterMap.BuildFont(null);
      }

      return Defaults.trp().shr();
   }

   /// <summary>
   /// Resets to Type3 with a zero bounding box and a matrix that scales both axes by 0.001. With
   /// this matrix, a glyph-space value of 1000 maps to 1 unit of text space.
   /// </summary>
   internal override void ResetFontType()
   {
      base.ResetFontType();
      this.SetFontType(PdfObjectType2.Type3);
      this.SetBoundingBox(BoundingBox3.Create(0, 0, 0, 0));
      this.SetMatrix(new AffineTransform2(0.001d, 0, 0, 0.001d, 0, 0));
   }

   [SpecialName]
   internal override PdfObjectType2 GetFontType()
   {
      return PdfObjectHelper.aoly(this, true, false, PdfObjectType2.Type3);
   }

   [SpecialName]
   internal override void SetFontType(PdfObjectType2 fontType)
   {
      PdfObjectHelper.aoma(this, fontType, true, false, PdfObjectType2.Type3);
   }

   internal void SetBoundingBox(BoundingBox3 box)
   {
      adea.bikz(PdfFormXObject.boundingBoxName, box.Source.blgy(false));
   }

   public void SetBoundingBox(double left, double bottom, double right, double top)
   {
      this.SetBoundingBox(BoundingBox3.Create(left, bottom, right, top));
   }

   internal AffineTransform2 GetMatrix()
   {
      return AffineTransform2.bvlx((PdfArray)adea.biky(PdfFormXObject.matrixName));
   }

   internal void SetMatrix(AffineTransform2 matrix)
   {
      // A matrix equal to the empty transform is written as null rather than as six values.
      adea.bikz(PdfFormXObject.matrixName, matrix == AffineTransform2.GetEmpty() ? null : matrix.ToMatrixValues());
   }

   private void SetProcedures(PdfDictionary procedures)
   {
      adea.bikz(PdfFormXObject.proceduresName, procedures);
   }

   /// <summary>
   /// Reuses the content package already attached to this object, cast to KeyValueCollection2; it
   /// constructs a new builder for this font only when none is attached.
   /// </summary>
   internal KeyValueCollection2 GetContentBuilder()
   {
      IContentPackage? package = this.bjwt().cfcv;
      if (package == null)
      {
         return new KeyValueCollection2(this);
      }

      return (KeyValueCollection2)package;
   }

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   internal PdfResourceDictionary? Group
   {
      // Setting null passes null for the resources entry. Otherwise the group's dictionary is
      // converted before it is stored.
      set => adea.bikz(PdfFormXObject.resourcesName, value?.GetDictionary().blgy(true));
   }

   public void SetGroup(ChildGroup? group)
   {
      // A null group does not clear the entry; it is replaced with a dictionary from
      // PdfResourceDictionary.Create(false).
      this.Group = group != null ? group.buda().lhe() : PdfResourceDictionary.Create(false);
   }

   [SpecialName]
   internal override double GetLineWidthThreshold()
   {
      // Uses the matrix's horizontal scale when it is positive, which is 0.001 after
      // ResetFontType. A zero or negative scale defers to the base class.
      AffineTransform2 matrix = this.GetMatrix();
      double scale = matrix.GetScaleX();
      if (scale > 0)
      {
         return scale;
      }

      return base.GetLineWidthThreshold();
   }

   /// <summary>
   /// This font supplies no encoding table and no fallback metrics; both builders return null.
   /// </summary>
   private protected override BinaryTableBase CreateEncoding()
   {
      return null;
   }

   protected override CharMap? BuildFallbackMetrics()
   {
      return null;
   }

   PdfResourceDictionary FallbackBrush.__nf98d9e2831beddb1be2c047e()
   {
      return this.Group;
   }

   [Serializable]
   private sealed class Creator
   {
      public readonly static PdfFormXObject.Creator Instance = new PdfFormXObject.Creator();

      public Creator()
      {
      }

      /// <summary>
      /// Used by the factory registered in the static constructor to wrap an existing dictionary
      /// without applying the new-font defaults.
      /// </summary>
      internal PdfFormXObject Create(PdfDictionary dictionary)
      {
         return new PdfFormXObject(dictionary);
      }
   }
}

#endregion

#region Type 'AesCbcCipher'

/// <summary>
/// AES-CBC with PKCS7 padding, where every encrypted payload starts with its 16-byte IV. The single
/// Aes instance is reused and rekeyed, so one cipher must not be used by two calls at once.
/// </summary>
internal sealed class AesCbcCipher : MacCipherBase
{
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly bool perObjectKey;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly Aes aes;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly byte[] iv;

   public AesCbcCipher(EncryptionHandler handler, byte[] key, MD5 hash)
      : base(handler, key, hash)
   {
      // A handler version of 4 or lower derives a key per object reference with ComputeMac. Higher
      // versions set the shared Secret once in the constructor.
      this.perObjectKey = (handler.GetVersion() <= 4);
      this.aes = Aes.Create();
      this.aes.KeySize = handler.GetEncryptionMode().aoye();
      this.aes.Mode = CipherMode.CBC;
      this.aes.Padding = PaddingMode.PKCS7;
      this.iv = new byte[16];
      if (!this.perObjectKey)
      {
         this.aes.Key = base.Secret;
      }
   }

   protected internal override byte[] Decrypt(ColumnIndex reference, byte[] data, int offset, int count, out int resultOffset, out int resultCount)
   {
      if (this.perObjectKey)
      {
         this.aes.Key = base.ComputeMac(reference);
      }

      return this.DecryptCore(data, offset, count, out resultOffset, out resultCount);
   }

   protected internal override byte[] DecryptObject(ColumnIndex reference, ContentType contentType, byte[] data, int offset, int count, out int resultOffset, out int resultCount)
   {
      // The key is re-derived only when contentType is null; otherwise the object is processed
      // with whatever key the Aes instance already holds.
      if (this.perObjectKey && contentType == null)
      {
         this.aes.Key = base.ComputeMac(reference);
      }

      return this.DecryptCore(data, offset, count, out resultOffset, out resultCount);
   }

   private byte[] DecryptCore(byte[] data, int offset, int count, out int resultOffset, out int resultCount)
   {
      // Empty input is returned unchanged, with the same offset and count, and no IV is read.
      if (count == 0)
      {
         resultOffset = offset;
         resultCount = count;
         return data;
      }

      // The first 16 bytes are taken as the IV and excluded from the ciphertext. Example: a count
      // of 48 gives a 16-byte IV and 32 bytes to decrypt.
      ByteArrays.CopyBytes(data, offset, this.iv, 0, 16);
      offset += 16;
      count -= 16;
      this.aes.IV = this.iv;
      base.EnsureBufferCapacity(count);
      return yg.pxe(this.aes, data, offset, count, base.ScratchBuffer, out resultOffset, out resultCount);
   }

   protected internal override byte[] Encrypt(ColumnIndex reference, byte[] data, int offset, int count, out int resultOffset, out int resultCount)
   {
      if (this.perObjectKey)
      {
         this.aes.Key = base.ComputeMac(reference);
      }

      return this.EncryptCore(data, offset, count, out resultOffset, out resultCount);
   }

   protected internal override byte[] EncryptObject(ColumnIndex reference, ContentType contentType, byte[] data, int offset, int count, out int resultOffset, out int resultCount)
   {
      if (this.perObjectKey && contentType == null)
      {
         this.aes.Key = base.ComputeMac(reference);
      }

      return this.EncryptCore(data, offset, count, out resultOffset, out resultCount);
   }

   private byte[] EncryptCore(byte[] data, int offset, int count, out int resultOffset, out int resultCount)
   {
      // Reserves space for the IV plus the PKCS7-padded data. A count of 20 gives 16+20+16-4 = 48,
      // which is the IV plus 32 bytes; a count of 32 gives 64, because PKCS7 adds a full block
      // when the length is already aligned.
      base.EnsureBufferCapacity(16 + count + 16 - count % 16);
      // A fresh random IV is generated for each call and copied to the front of the scratch
      // buffer, so encrypting the same data twice gives different output.
      this.aes.GenerateIV();
      ByteArrays.CopyBytes(this.aes.IV, 0, base.ScratchBuffer, 0, 16);
      return yg.pxf(this.aes, data, offset, count, base.ScratchBuffer, out resultOffset, out resultCount);
   }

   public override void Dispose()
   {
      // Clears the Aes instance before the base class releases its own state.
      this.aes.Clear();
      base.Dispose();
   }
}

#endregion

#region Type 'LanguageRecord'

/// <summary>
/// A record whose header descriptors default to a type of 20 and a length of 4, with a body that
/// holds one 32-bit language id.
/// </summary>
internal sealed class LanguageRecord : RecordBase<LanguageRecord>
{
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly static FieldDescriptor<ushort>.Descriptor typeDescriptor;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly static FieldDescriptor<uint>.Descriptor lengthDescriptor;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly static FieldDescriptor<uint>.Descriptor languageDescriptor;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private uint languageId;

   static LanguageRecord()
   {
      // The default length of 4 matches the single uint that WriteBody emits; the language
      // descriptor's default is 1033.
      LanguageRecord.typeDescriptor = new FieldDescriptor<ushort>.Descriptor(StringTable.bvwc(-1060855130), 20);
      LanguageRecord.lengthDescriptor = new FieldDescriptor<uint>.Descriptor(StringTable.bvwc(-1060905710), 4u);
      LanguageRecord.languageDescriptor = new FieldDescriptor<uint>.Descriptor(StringTable.bvwc(-1061034956), 1033u);
   }

   public LanguageRecord()
      : base(LanguageRecord.typeDescriptor, LanguageRecord.lengthDescriptor)
   {
   }

   public uint GetLanguageId()
   {
      return this.languageId;
   }

   public void SetLanguageId(uint languageId)
   {
      this.languageId = languageId;
   }

   protected override void WriteBody(RecordWriter writer)
   {
      writer.Write(this.GetLanguageId());
   }

   /// <summary>
   /// Fills the header and the language id from each descriptor's bmtt value. A record made with
   /// the plain constructor keeps languageId at 0 until it is set.
   /// </summary>
   public static LanguageRecord CreateDefault()
   {
      LanguageRecord record = new LanguageRecord();
      record.__n592ff25a8c100359db146ec6(LanguageRecord.typeDescriptor.bmtt());
      record.__n45ab453974e537fd20837710(LanguageRecord.lengthDescriptor.bmtt());
      record.SetLanguageId(LanguageRecord.languageDescriptor.bmtt());
      return record;
   }

   /// <summary>
   /// Copies both header values and the language id into a new instance, so changing the clone does
   /// not touch the original.
   /// </summary>
   public override LanguageRecord Clone()
   {
      LanguageRecord record = new LanguageRecord();
      record.__n592ff25a8c100359db146ec6(base.__n4c2562484e7cecb63bc03a2e());
      record.__n45ab453974e537fd20837710(base.GetReservedValue());
      record.SetLanguageId(this.GetLanguageId());
      return record;
   }
}

#endregion

#region Type 'PolarConverter3'

/// <summary>
/// Converts a three-component color into lightness, chroma and hue, and carries the fourth
/// component through unchanged.
/// </summary>
internal sealed class PolarConverter3
{
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public ikv ToPolar(in dnp color)
   {
      float hue, a, b;
      float lightness = color.antf;
      a = color.antg;
      b = color.anth;
      // Chroma is the length of the (a, b) vector. Example: a = 3, b = 4 gives a chroma of 5.
      float chroma = System.MathF.Sqrt(a * a + b * b);
      hue = AngleConverter.biad(MathF.Atan2(b, a));
      hue %= 360;
      // The remainder keeps the sign of the dividend, so a negative angle stays negative and is
      // raised into [0, 360). Example: -90 becomes 270.
      while (hue < 0)
      {
         hue += 360;
      }

      return new ikv(lightness, chroma, hue, color.anti);
   }
}

#endregion

#region Type 'PixelSwizzle'

/// <summary>
/// Expands packed 3-byte pixels into 4-byte pixels whose fourth byte is 255. The destination must
/// hold 4 bytes for every 3 source bytes.
/// </summary>
internal readonly struct PixelSwizzle : gkf, IBlockCipher
{
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   [SpecialName]
   public byte GetBlockSize()
   {
      return ByteOps.gvf.bjui(3, 2, 1, 0);
   }

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public void Transform(ReadOnlySpan<byte> source, Span<byte> destination)
   {
      ref byte sourceRef = ref MemoryMarshal.GetReference<byte>(source);
      ref byte destinationRef = ref MemoryMarshal.GetReference<byte>(destination);
      ref byte sourceEnd = ref Unsafe.Add<byte>(ref sourceRef, source.Length);
      // The fast loop reads 4 source bytes at a time, so it stops while at least 4 bytes remain
      // and does not read past the end.
      ref byte sourceLimit = ref Unsafe.Subtract<byte>(ref sourceEnd, 4);
      while (Unsafe.IsAddressLessThan<byte>(in sourceRef, in sourceLimit))
      {
         // Copies 4 bytes and ORs the high byte to 255. On little-endian memory, the overwritten
         // byte is the fourth one, which belongs to the next pixel and is read again on the next
         // pass. The pointers advance 3 and 4 bytes.
         Unsafe.As<byte, uint>(ref destinationRef) = Unsafe.As<byte, uint>(ref sourceRef) | 4278190080u;
         sourceRef = ref Unsafe.Add<byte>(ref sourceRef, 3);
         destinationRef = ref Unsafe.Add<byte>(ref destinationRef, 4);
      }

      // Finishes the remaining pixels byte by byte. Example: with 6 source bytes, the fast loop
      // handles offset 0 and this loop handles offset 3, producing 8 output bytes.
      while (Unsafe.IsAddressLessThan<byte>(in sourceRef, in sourceEnd))
      {
         Unsafe.Add<byte>(ref destinationRef, 0) = Unsafe.Add<byte>(ref sourceRef, 0);
         Unsafe.Add<byte>(ref destinationRef, 1) = Unsafe.Add<byte>(ref sourceRef, 1);
         Unsafe.Add<byte>(ref destinationRef, 2) = Unsafe.Add<byte>(ref sourceRef, 2);
         Unsafe.Add<byte>(ref destinationRef, 3) = byte.MaxValue;
         sourceRef = ref Unsafe.Add<byte>(ref sourceRef, 3);
         destinationRef = ref Unsafe.Add<byte>(ref destinationRef, 4);
      }
   }
}

#endregion
