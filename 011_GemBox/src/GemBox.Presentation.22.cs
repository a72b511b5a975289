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

   public static UIntPair ReadFrom(Stream stream)
   {
      uint first;
      uint second;
      // The first value is read before the second. Swapping the reads would swap the fields.
      first = StreamExtensions.ReadUInt32(stream);
      second = StreamExtensions.ReadUInt32(stream);
      return new UIntPair(first, second);
   }
}

#endregion

#region Type 'ValueRecord2'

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
   /// Fields are read in flag-bit order, and only for set flags. Absent fields are zero and consume
   /// no bytes, so the order must match the stored layout.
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

internal sealed class CappedCache<TKey, TValue> : IDictionary<TKey, TValue>, ICollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable, IDictionary, ICollection
{
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly static bool disposableValues;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly static Dictionary<TKey, TValue> emptyEntries;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly int mergeThreshold;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly int retainedCount;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly int maxCount;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly Dictionary<TKey, TValue> pending;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly Action<TValue> evictionHandler;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly bool hasEvictionHandler;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private Dictionary<TKey, TValue> entries;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private int pendingLookups;

   static CappedCache()
   {
      CappedCache<TKey, TValue>.disposableValues = typeof(IDisposable).IsAssignableFrom(typeof(TValue));
      CappedCache<TKey, TValue>.emptyEntries = new Dictionary<TKey, TValue>();
   }

   public CappedCache(int mergeThreshold, int retainedCount, int maxCount, int pendingCapacity, IEnumerable<KeyValuePair<TKey, TValue>>? initialEntries, IEqualityComparer<TKey>? comparer, Action<TValue>? evictionHandler = null)
   {
      this.mergeThreshold = mergeThreshold;
      this.retainedCount = retainedCount;
      this.maxCount = maxCount;
      Dictionary<TKey, TValue> entries;
      if (initialEntries is not null)
      {
         entries = new Dictionary<TKey, TValue>(comparer);
         foreach (KeyValuePair<TKey, TValue> entry in initialEntries)
         {
            entries.Add(entry.Key, entry.Value);
         }
      }
      else
      {
         // The shared empty dictionary is never written to, because the first merge replaces it.
         // It uses the default comparer rather than the supplied one, which only matters while it
         // is empty.
         entries = CappedCache<TKey, TValue>.emptyEntries;
      }

      this.entries = entries;
      this.pending = new Dictionary<TKey, TValue>(pendingCapacity, comparer);
      this.evictionHandler = evictionHandler;
      this.hasEvictionHandler = (this.evictionHandler is not null);
   }

   private Dictionary<TKey, TValue> GetEntries()
   {
      // Interface reads flush first, so pending values are visible through them and the cap is
      // applied.
      this.Flush();
      return this.entries;
   }

   public TValue GetOrAdd(TKey key, Func<TKey, TValue> factory)
   {
      FactoryClosure closure = new FactoryClosure();
      closure.factory = factory;
      return this.GetOrAdd<bool>(key, new Func<TKey, bool, TValue>(closure.Adapt), false);
   }

   public TValue GetOrAdd(TKey key, TryFactory factory)
   {
      TryFactoryClosure closure = new TryFactoryClosure();
      closure.factory = factory;
      return this.GetOrAdd<bool>(key, new Func<TKey, bool, TValue>(closure.Adapt), false);
   }

   public TValue GetOrAdd<TArg>(TKey key, Func<TKey, TArg, TValue> factory, TArg argument)
   {
      // This read happens outside the lock. It depends on entries never being mutated once
      // published: merges always build a new dictionary and swap the reference.
      if (!this.entries.TryGetValue(key, out TValue value))
      {
         lock (this.pending)
         {
            // The check is repeated under the lock because another thread may have merged or added
            // the key since the unlocked read.
            if (!this.entries.TryGetValue(key, out value) && !this.pending.TryGetValue(key, out value))
            {
               // The factory runs inside the lock, so concurrent callers asking for the same key
               // get a single created value. A slow factory blocks every other miss.
               this.pending.Add(key, value = factory(key, argument));
            }

            // Every locked lookup counts, including hits in pending, so repeated misses force a
            // merge even when nothing new was added.
            this.pendingLookups++;
            if (this.pendingLookups >= this.mergeThreshold)
            {
               this.MergePending();
            }
         }
      }

      return value;
   }

   private void Flush()
   {
      lock (this.pending)
      {
         this.MergePending();
      }
   }

   private void MergePending()
   {
      if (this.pending.Count > 0)
      {
         this.pendingLookups = 0;
         Dictionary<TKey, TValue> merged;
         int count = this.entries.Count + this.pending.Count;
         // A merge that would reach maxCount keeps only retainedCount entries. Example: maxCount
         // 100, retainedCount 50, 90 entries and 10 pending give 100, which is not below 100, so
         // only 50 are kept.
         if (count < this.maxCount)
         {
            merged = new Dictionary<TKey, TValue>(count, this.pending.Comparer);
            foreach (KeyValuePair<TKey, TValue> existing in this.entries)
            {
               merged.Add(existing.Key, existing.Value);
            }

            foreach (KeyValuePair<TKey, TValue> entry in this.pending)
            {
               merged.Add(entry.Key, entry.Value);
            }
         }
         else
         {
            count = this.retainedCount;
            merged = new Dictionary<TKey, TValue>(count, this.pending.Comparer);
            // Existing entries take priority over pending ones, in dictionary enumeration order.
            // There is no least-recently-used ordering.
            foreach (KeyValuePair<TKey, TValue> existing in this.entries)
            {
               if (count > 0)
               {
                  merged.Add(existing.Key, existing.Value);
                  count--;
               }
               else if (CappedCache<TKey, TValue>.disposableValues)
               {
                  ((IDisposable)existing.Value).Dispose();
               }
               else
               {
                  // When values are neither disposable nor handled, nothing more needs to be
                  // visited, so the loop stops early.
                  if (!this.hasEvictionHandler)
                  {
                     break;
                  }

                  this.evictionHandler(existing.Value);
               }
            }

            foreach (KeyValuePair<TKey, TValue> entry in this.pending)
            {
               if (count > 0)
               {
                  merged.Add(entry.Key, entry.Value);
                  count--;
               }
               else if (CappedCache<TKey, TValue>.disposableValues)
               {
                  ((IDisposable)entry.Value).Dispose();
               }
               else
               {
                  if (!this.hasEvictionHandler)
                  {
                     break;
                  }

                  this.evictionHandler(entry.Value);
               }
            }
         }

         // The new dictionary is published only after it is fully built, which is what lets
         // readers skip the lock.
         this.entries = merged;
         this.pending.Clear();
      }
   }

   int ICollection<KeyValuePair<TKey, TValue>>.Count
   {
      get => this.GetEntries().Count;
   }

   int ICollection.Count
   {
      get => this.GetEntries().Count;
   }

   bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
   {
      get => true;
   }

   bool IDictionary.IsReadOnly
   {
      get => true;
   }

   bool IDictionary.IsFixedSize
   {
      get => false;
   }

   bool ICollection.IsSynchronized
   {
      get => ((ICollection)this.GetEntries()).IsSynchronized;
   }

   object ICollection.SyncRoot
   {
      get => ((ICollection)this.GetEntries()).SyncRoot;
   }

   ICollection<TKey> IDictionary<TKey, TValue>.Keys
   {
      get => this.GetEntries().Keys;
   }

   ICollection IDictionary.Keys
   {
      get => ((IDictionary)this.GetEntries()).Keys;
   }

   ICollection<TValue> IDictionary<TKey, TValue>.Values
   {
      get => this.GetEntries().Values;
   }

   ICollection IDictionary.Values
   {
      get => ((IDictionary)this.GetEntries()).Values;
   }

   TValue IDictionary<TKey, TValue>.this[TKey key]
   {
      get => this.GetEntries()[key];
      set => throw new NotSupportedException();
   }

   object? IDictionary.this[object key]
   {
      get => ((IDictionary)this.GetEntries())[key];
      set => throw new NotSupportedException();
   }

   bool IDictionary<TKey, TValue>.ContainsKey(TKey key)
   {
      return this.GetEntries().ContainsKey(key);
   }

   bool IDictionary.Contains(object key)
   {
      return ((IDictionary)this.GetEntries()).Contains(key);
   }

   bool IDictionary<TKey, TValue>.TryGetValue(TKey key, out TValue value)
   {
      return this.GetEntries().TryGetValue(key, out value);
   }

   bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
   {
      return ((ICollection<KeyValuePair<TKey, TValue>>)this.GetEntries()).Contains(item);
   }

   void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
   {
      ((ICollection<KeyValuePair<TKey, TValue>>)this.GetEntries()).CopyTo(array, arrayIndex);
   }

   void ICollection.CopyTo(Array array, int index)
   {
      ((ICollection)this.GetEntries()).CopyTo(array, index);
   }

   IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
   {
      return (IEnumerator<KeyValuePair<TKey, TValue>>)this.GetEntries().GetEnumerator();
   }

   IEnumerator IEnumerable.GetEnumerator()
   {
      return ((IEnumerable)this.GetEntries()).GetEnumerator();
   }

   IDictionaryEnumerator IDictionary.GetEnumerator()
   {
      return ((IDictionary)this.GetEntries()).GetEnumerator();
   }

   void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
   {
      throw new NotSupportedException();
   }

   void IDictionary.Add(object key, object? value)
   {
      throw new NotSupportedException();
   }

   void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
   {
      throw new NotSupportedException();
   }

   bool IDictionary<TKey, TValue>.Remove(TKey key)
   {
      throw new NotSupportedException();
   }

   void IDictionary.Remove(object key)
   {
      throw new NotSupportedException();
   }

   bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
   {
      throw new NotSupportedException();
   }

   void ICollection<KeyValuePair<TKey, TValue>>.Clear()
   {
      throw new NotSupportedException();
   }

   void IDictionary.Clear()
   {
      throw new NotSupportedException();
   }

   private sealed class FactoryClosure
   {
      public Func<TKey, TValue> factory;

      public FactoryClosure()
      {
      }

      internal TValue Adapt(TKey key, bool unused)
      {
         return this.factory(key);
      }
   }

   private sealed class TryFactoryClosure
   {
      public TryFactory factory;

      public TryFactoryClosure()
      {
      }

      internal TValue Adapt(TKey key, bool unused)
      {
         TValue value;
         // The return value of the try-factory is ignored. On failure, whatever the out parameter
         // holds, usually default, is cached.
         this.factory(key, out value);
         return value;
      }
   }

   public delegate bool TryFactory(TKey key, out TValue value);
}

#endregion

#region Type 'ReferenceExtensions'

internal static class ReferenceExtensions
{
   public static TextStyle ResolveDocument(this cb source)
   {
      // A style already attached to the source is returned without loading.
      if ((object)(source.__n2d5509ac188953124776cf74()) is TextStyle style)
      {
         return style;
      }
      else
      {
         cb target = source;
         TextStyle resolved;
         {
            TextStyle loaded = AssemblyResourceReader.xks(source.__ncc4c8fbfd5e5e86ac69bb444());
            if (loaded == null)
            {
               // A failed load is reported as a format error before anything is stored on the
               // source.
               throw new System.FormatException();
            }

            resolved = loaded;
         }

         style = resolved;
         // The loaded style is stored back on the source so later calls reuse it.
         target.__naa43e10af49eb0a69cc051c1(resolved);
         // If the stored value still reads back as null, the error names the source file.
         if (source.__n2d5509ac188953124776cf74() == null)
         {
            throw new InvalidOperationException(StringTable.bvwc(-1060794551) + global::System.IO.Path.GetFileName(source.__ncc4c8fbfd5e5e86ac69bb444().azwi().LocalPath) + StringTable.bvwc(-1060794531));
         }

         return style;
      }
   }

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
         // Two sources are the same when their location values are equal, even if they are
         // different objects.
         return source.__ncc4c8fbfd5e5e86ac69bb444().Equals(other.__ncc4c8fbfd5e5e86ac69bb444());
      }
   }

   public static int GetSourceHash(this cb source)
   {
      // The hash comes from the same value that equality compares, keeping the two consistent.
      return source.__ncc4c8fbfd5e5e86ac69bb444().GetHashCode();
   }
}

#endregion

#region Type 'PdfFormXObject'

internal sealed partial class PdfFormXObject : SimpleFont, FallbackBrush
{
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
      ObjectSource.tnn(PdfObjectFactory.ForDictionary<PdfFormXObject>(new Func<PdfDictionary, PdfFormXObject>(Creator.Instance.Create)));
   }

   internal PdfFormXObject(PdfDocument? document, CharMapBase charMap, string? fontName = null)
      : this(PdfDictionary.bikb(0))
   {
      // The Type 3 settings must be in place before the descriptor and widths are set from the
      // character map.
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

      // The group is always created here, and for a null group SetGroup also installs a new
      // dictionary rather than removing the entry.
      this.Group = PdfResourceDictionary.Create(true);
      code = range.bswu();
      BinarySequence? glyph;
      byte lastCode = range.bswv();
      KeyValueCollection2 builder = this.GetContentBuilder();
      // The equality test comes before the increment because code is a byte. A range ending at 255
      // would otherwise wrap to 0 and never terminate.
      while (true)
      {
         // Codes with no glyph in the map get no content entry, but the loop still walks the whole
         // range.
         if ((glyph = charMap[code]) != null)
         {
            builder.Add2(glyph, new(document));
         }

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

   private protected override EmptyLookup2 CreateForDocument(TextStyle style)
   {
      throw new NotSupportedException();
   }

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

   internal override void ResetFontType()
   {
      base.ResetFontType();
      this.SetFontType(PdfObjectType2.Type3);
      this.SetBoundingBox(BoundingBox3.Create(0, 0, 0, 0));
      // A 0.001 scale maps 1000 glyph-space units to one text-space unit.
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
      // An empty matrix is stored as null, which removes the entry instead of writing a default
      // array.
      adea.bikz(PdfFormXObject.matrixName, matrix == AffineTransform2.GetEmpty() ? null : matrix.ToMatrixValues());
   }

   private void SetProcedures(PdfDictionary procedures)
   {
      adea.bikz(PdfFormXObject.proceduresName, procedures);
   }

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
      set => adea.bikz(PdfFormXObject.resourcesName, value?.GetDictionary().blgy(true));
   }

   public void SetGroup(ChildGroup? group)
   {
      this.Group = group != null ? group.buda().lhe() : PdfResourceDictionary.Create(false);
   }

   [SpecialName]
   internal override double GetLineWidthThreshold()
   {
      AffineTransform2 matrix = this.GetMatrix();
      double scale = matrix.GetScaleX();
      // A zero or negative horizontal scale falls back to the base threshold.
      if (scale > 0)
      {
         return scale;
      }

      return base.GetLineWidthThreshold();
   }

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

      internal PdfFormXObject Create(PdfDictionary dictionary)
      {
         return new PdfFormXObject(dictionary);
      }
   }
}

#endregion

#region Type 'AesCbcCipher'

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
      // Versions 4 and below derive a key per object from its reference before every call. Later
      // versions set the file key once here. The Aes instance's Key and IV change on each call, so
      // calls on one instance must not overlap.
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
      // Object-level calls derive a per-object key only when no content type is given. Otherwise
      // the key from the previous call stays in place.
      if (this.perObjectKey && contentType == null)
      {
         this.aes.Key = base.ComputeMac(reference);
      }

      return this.DecryptCore(data, offset, count, out resultOffset, out resultCount);
   }

   private byte[] DecryptCore(byte[] data, int offset, int count, out int resultOffset, out int resultCount)
   {
      // Empty input is returned unchanged with no IV expected, so an empty string stays empty.
      if (count == 0)
      {
         resultOffset = offset;
         resultCount = count;
         return data;
      }

      // The first 16 bytes of the ciphertext are the IV, and they are excluded from the decrypted
      // range.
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
      // The space needed is a 16-byte IV plus the PKCS7-padded length. Example: count 20 needs 16
      // + 20 + 16 - 4 = 48, and count 32 needs 64, because full padding adds a whole block.
      base.EnsureBufferCapacity(16 + count + 16 - count % 16);
      // A fresh IV is generated for every call and written to the front of the output buffer,
      // where decryption reads it back.
      this.aes.GenerateIV();
      ByteArrays.CopyBytes(this.aes.IV, 0, base.ScratchBuffer, 0, 16);
      return yg.pxf(this.aes, data, offset, count, base.ScratchBuffer, out resultOffset, out resultCount);
   }

   public override void Dispose()
   {
      this.aes.Clear();
      base.Dispose();
   }
}

#endregion

#region Type 'LanguageRecord'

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

   public static LanguageRecord CreateDefault()
   {
      LanguageRecord record = new LanguageRecord();
      // The default record takes its type, length and language from the descriptors' default
      // values.
      record.__n592ff25a8c100359db146ec6(LanguageRecord.typeDescriptor.bmtt());
      record.__n45ab453974e537fd20837710(LanguageRecord.lengthDescriptor.bmtt());
      record.SetLanguageId(LanguageRecord.languageDescriptor.bmtt());
      return record;
   }

   public override LanguageRecord Clone()
   {
      LanguageRecord record = new LanguageRecord();
      // A clone copies the header values from this record rather than the descriptor defaults.
      record.__n592ff25a8c100359db146ec6(base.__n4c2562484e7cecb63bc03a2e());
      record.__n45ab453974e537fd20837710(base.GetReservedValue());
      record.SetLanguageId(this.GetLanguageId());
      return record;
   }
}

#endregion

#region Type 'PolarConverter3'

internal sealed class PolarConverter3
{
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public ikv ToPolar(in dnp color)
   {
      float hue, a, b;
      float lightness = color.antf;
      a = color.antg;
      b = color.anth;
      // Chroma is the length of the a/b vector. Example: a=3 and b=4 give 5.
      float chroma = System.MathF.Sqrt(a * a + b * b);
      hue = AngleConverter.biad(MathF.Atan2(b, a));
      // In C# the remainder keeps the sign of the dividend, so negative angles stay negative until
      // the loop adds 360. An angle of -90 becomes 270.
      hue %= 360;
      while (hue < 0)
      {
         hue += 360;
      }

      return new ikv(lightness, chroma, hue, color.anti);
   }
}

#endregion

#region Type 'PixelSwizzle'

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
      // The fast loop stops four bytes short of the end because each pass reads a whole uint but
      // consumes only three bytes, so the read never runs past the source. For a 6-byte source the
      // limit is offset 2: the pixel at 0 goes through the fast loop and the pixel at 3 goes
      // through the tail loop.
      ref byte sourceLimit = ref Unsafe.Subtract<byte>(ref sourceEnd, 4);
      while (Unsafe.IsAddressLessThan<byte>(in sourceRef, in sourceLimit))
      {
         // The fourth byte read here belongs to the next pixel. On a little-endian machine the OR
         // sets that byte to 255, so the next pixel's data is never copied as alpha. The
         // destination must hold four bytes for every three source bytes.
         Unsafe.As<byte, uint>(ref destinationRef) = Unsafe.As<byte, uint>(ref sourceRef) | 4278190080u;
         sourceRef = ref Unsafe.Add<byte>(ref sourceRef, 3);
         destinationRef = ref Unsafe.Add<byte>(ref destinationRef, 4);
      }

      // The last pixels are copied byte by byte, with alpha set explicitly, so nothing is read
      // beyond the source.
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
