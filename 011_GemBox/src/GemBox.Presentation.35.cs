/*
 * Holds several internal helpers of a document library. EntryDictionary exposes one optional PDF
 * dictionary entry of its owner as a collection of key/FieldEntry pairs; it creates the entry on
 * the first write and drops it once the last pair is removed. BoundingBox2 does integer rectangle
 * tests, and LiftingWavelet runs a floating-point lifting transform between low/high subbands and
 * an interleaved buffer. TiffReader3 detects byte order, walks the TIFF directory chain into
 * TiffPage objects, and HeaderValidator checks required tags. IndexedColorSpace builds and reads
 * PDF indexed color spaces, turning palettes into lookup tables and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

internal sealed partial class EntryDictionary : EnumerableView<KeyValuePair<BinarySequence, FieldEntry>> {
	/// <summary>
	/// The owner's inner dictionary holds the entry that backs this view under
	/// propertyDictionaryKey; every read and write goes through LoadSource or EnsureSource against
	/// it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfPageLayout owner;
	internal EntryDictionary(PdfPageLayout owner) : base(null) {
		this.owner = owner;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName propertyDictionaryKey = new VersionedName(StringTable.Get(-1061140469), PdfObjectType.Dictionary, 379, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence relationKey = BinarySequence.Intern(StringTable.Get(-1061130033));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence compressedSizeKey = BinarySequence.Intern(StringTable.Get(-1061140456));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence creationDateKey = BinarySequence.Intern(StringTable.Get(-1060962172));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence descriptionKey = BinarySequence.Intern(StringTable.Get(-1060766733));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence nameKey = BinarySequence.Intern(StringTable.Get(-1061140379));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence modDateKey = BinarySequence.Intern(StringTable.Get(-1061127832));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence sizeKey = BinarySequence.Intern(StringTable.Get(-1060905710));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence numberKey = BinarySequence.Intern(StringTable.Get(-1061140364));

	#region Source

	/// <summary>
	/// Looks up the backing dictionary once and stores it in cachedSource, so later calls skip both
	/// the lookup and the reserved-entry cleanup. Returns null when the owner has no such entry,
	/// and callers treat that as an empty collection.
	/// </summary>
	private PdfDictionary LoadSource() {
		if (!cachedSource.HasValue()) {
			var propertyDictionary = (PdfDictionary)owner.InnerDictionary().Get(propertyDictionaryKey);

			// Remove special metadata entry on read.
			if (propertyDictionary != null && propertyDictionary.ContainsKey(PdfDictionary.ReservedEntry.GetName())) {
				// The removal runs inside the deferral scope, which ends when the using block
				// disposes it.
				using (var _ = propertyDictionary.BeginDeferral())
				propertyDictionary.Remove(PdfDictionary.ReservedEntry.GetName());
			}

			cachedSource = (CachedValue<PdfDictionary>)propertyDictionary;
		}
		return cachedSource.GetValue();
	}
	/// <summary>
	/// Write paths call this instead of LoadSource, so the owner entry exists only once something
	/// is stored. The new dictionary is cached and attached to the owner together, which keeps
	/// later LoadSource calls returning the same instance.
	/// </summary>
	private PdfDictionary EnsureSource() {
		var source = LoadSource();
		if (source == null) {
			source = PdfDictionary.Create(1);
			cachedSource = (CachedValue<PdfDictionary>)source;
			owner.InnerDictionary().Set(propertyDictionaryKey, source);
		}
		return source;
	}
	/// <summary>
	/// Resets the cache and detaches the entry from the owner. The next LoadSource therefore reads
	/// the owner again and finds nothing, and the next write builds a fresh dictionary.
	/// </summary>
	private void ClearSource() {
		cachedSource = default(CachedValue<PdfDictionary>);
		owner.InnerDictionary().Remove(propertyDictionaryKey.GetName());
	}
	internal override PdfDictionary InnerDictionary() {
		return LoadSource();
	}
	internal override ObjectSource Source {
		get {
			return LoadSource();
		}
	}
	/// <summary>
	/// This view is reached only through the item-based overrides below, so the key, value and
	/// comparer accessors of the base are not supported.
	/// </summary>
	internal override PdfArray Keys() {
		throw new NotSupportedException();
	}
	internal override NodeFactory Values() {
		throw new NotSupportedException();
	}
	internal override IGeometryHolder Comparer() {
		throw new NotSupportedException();
	}
	/// <summary>
	/// Without a backing dictionary the view reports itself writable, because the first write will
	/// create one.
	/// </summary>
	internal override bool IsReadOnly() {
		return LoadSource()?.IsReadOnly ?? false;
	}
	private protected override bool IsReadOnly2() {
		return LoadSource()?.IsReadOnly ?? false;
	}
	private protected override bool IsSynchronized() {
		return ((ICollection)LoadSource())?.IsSynchronized ?? false;
	}
	private protected override object SyncRoot() {
		return ((ICollection)LoadSource())?.SyncRoot;
	}
	private protected override int DictionaryCount() {
		return LoadSource()?.GetDepth() ?? 0;
	}
	private protected override int GetCountCore() {
		return GetCount();
	}
	/// <summary>
	/// Counts pairs in the backing dictionary, or 0 when none exists. Index checks in GetItemAt and
	/// InsertItem rely on it.
	/// </summary>
	private int GetCount() {
		return LoadSource()?.Count ?? 0;
	}

	#endregion Source

	/// <summary>
	/// Creates the backing dictionary if needed and adds eight fields, each with a distinct order
	/// number from 0 through 7 and its own pair of flags.
	/// </summary>
	internal override void AddDefaultFields() {
		var dictionary = EnsureSource();
		dictionary.Add(relationKey, new FieldEntry(StringTable.Get(-1060841655), DocumentInfoField.AssociatedRelationship, 6, false, true).ToValue());
		dictionary.Add(compressedSizeKey, new FieldEntry(StringTable.Get(-1061140410), DocumentInfoField.CompressedSize, 7, true, true).ToValue());
		dictionary.Add(creationDateKey, new FieldEntry(StringTable.Get(-1060962122), DocumentInfoField.CreationDate, 4, true, true).ToValue());
		dictionary.Add(descriptionKey, new FieldEntry(StringTable.Get(-1060766733), DocumentInfoField.Description, 1, false, false).ToValue());
		dictionary.Add(nameKey, new FieldEntry(StringTable.Get(-1060955568), DocumentInfoField.Name, 0, false, false).ToValue());
		dictionary.Add(modDateKey, new FieldEntry(StringTable.Get(-1060962304), DocumentInfoField.ModificationDate, 2, false, true).ToValue());
		dictionary.Add(sizeKey, new FieldEntry(StringTable.Get(-1060905710), DocumentInfoField.Size, 3, false, true).ToValue());
		dictionary.Add(numberKey, new FieldEntry(StringTable.Get(-1061105926), DocumentInfoField.Number, 5, false, true).ToValue());
	}
	/// <summary>
	/// Builds a FieldEntry for the given field and name and rejects the reserved entry name before
	/// anything is stored. It then adds the pair through the base Add path, which ends in AddItem,
	/// and returns that pair.
	/// </summary>
	public KeyValuePair<BinarySequence, FieldEntry> AddField(DocumentInfoField field, string name) {
		var property = FieldEntry.Create(field, name);
		var key = BinarySequence.Parse(name);
		if (PdfDictionary.ReservedEntry.GetName().Equals(key)) {
			throw new ArgumentException(StringTable.Get(-1061140052));
		}
		var capturedItem = new KeyValuePair<BinarySequence, FieldEntry>(BinarySequence.Parse(name), property);
		Add(capturedItem);
		return capturedItem;
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public FieldEntry this[BinarySequence key] {
		// Returns null both when no backing dictionary exists and when the key is absent, so
		// callers cannot tell these two cases apart.
		get {
			var dictionary = LoadSource();
			if (dictionary == null || !dictionary.TryGetValue(key, out PdfValue capturedProperty))
				return null;
			return FieldEntry.FromValue(capturedProperty);
		}
		[param: DisallowNull]
		set {
			// The reserved-name check comes before EnsureSource, so a rejected key never creates
			// the owner entry.
			if (PdfDictionary.ReservedEntry.GetName().Equals(key)) {
				throw new ArgumentException(StringTable.Get(-1061140052));
			}
			var dictionary = EnsureSource();
			var storedKey = key;
			if (value == null) {
				throw new ArgumentNullException(StringTable.Get(-1061140069));
			}
			dictionary[storedKey] = value.ToValue();
		}
	}
	public bool HasKey(BinarySequence key) {
		return LoadSource()?.ContainsKey(key) ?? false;
	}
	/// <summary>
	/// On success, also drops the backing dictionary when it becomes empty, and removes everything
	/// filed under the same key in the owner's text format. That keeps the two structures in step.
	/// Returns false without side effects when nothing is removed.
	/// </summary>
	public bool RemoveKey(BinarySequence key) {
		var dictionary = LoadSource();
		if (dictionary != null && dictionary.Remove(key)) {
			if (dictionary.Count == 0) {
				ClearSource();
			}
			owner.GetTextFormat().RemoveAll(key);
			return true;
		}
		return false;
	}
	private protected override KeyValuePair<BinarySequence, FieldEntry> ReadItem(PdfValue item) {
		throw new NotSupportedException();
	}
	private protected override PdfValue GetHandle(KeyValuePair<BinarySequence, FieldEntry> item) {
		throw new NotSupportedException();
	}
	/// <summary>
	/// Finds the pair by walking the attribute enumerator from the start, so each call is linear in
	/// the index. For example, with 3 pairs, index 3 throws with the allowed range 0 to 2, and
	/// index 2 returns the third pair in enumeration order.
	/// </summary>
	private protected override KeyValuePair<BinarySequence, FieldEntry> GetItemAt(int index) {
		if (index < 0 || index >= GetCount()) {
			throw new ArgumentOutOfRangeException(StringTable.Get(-1061139986), index, RangeFormatter.Format(0, GetCount() - 1));
		}
		int i = 0;
		var enumerator = LoadSource().GetAttributeEnumerator();
		while (enumerator.MoveNext()) {
			if (i == index) {
				NamedValue item = enumerator.Current;
				return new KeyValuePair<BinarySequence, FieldEntry>(item.GetName(), FieldEntry.FromValue(item.GetValue()));
			}
			i++;
		}
		return default(KeyValuePair<BinarySequence, FieldEntry>);
	}
	private protected override void SetItemAt(int index, KeyValuePair<BinarySequence, FieldEntry> item) {
		throw new NotSupportedException(StringTable.Get(-1061102210));
	}
	/// <summary>
	/// A null FieldEntry is rejected before EnsureSource, so a failed add leaves no empty
	/// dictionary behind.
	/// </summary>
	private protected override void AddItem(KeyValuePair<BinarySequence, FieldEntry> item) {
		if (item.Value == null) {
			throw new ArgumentNullException(StringTable.Get(-1061139999));
		}
		EnsureSource().Add(item.Key, item.Value.ToValue());
	}
	/// <summary>
	/// Only appending is supported. With 2 pairs, inserting at index 2 adds the pair and any other
	/// index throws, because the backing dictionary has no positional order to insert into.
	/// </summary>
	private protected override void InsertItem(int index, KeyValuePair<BinarySequence, FieldEntry> item) {
		if (index != GetCount()) {
			throw new NotSupportedException(StringTable.Get(-1061102210));
		}
		AddItem(item);
	}
	/// <summary>
	/// GetItemAt validates the index and supplies the key. Removal then follows the same cleanup as
	/// RemoveKey: an empty dictionary is detached and the key is cleared from the owner's text
	/// format.
	/// </summary>
	private protected override void RemoveItemAt(int index) {
		var pair = GetItemAt(index);
		var dictionary = LoadSource();
		dictionary.Remove(pair.Key);
		if (dictionary.Count == 0) {
			ClearSource();
		}
		owner.GetTextFormat().RemoveAll(pair.Key);
	}
	/// <summary>
	/// A pair counts as present only when the stored value is the same object reference as
	/// item.Value.ToValue(). A value that is equal but is a different instance is not removed.
	/// </summary>
	private protected override bool RemoveItem(KeyValuePair<BinarySequence, FieldEntry> item) {
		var dictionary = LoadSource();
		var objItem = item.Value?.ToValue();
		if (dictionary != null && dictionary.TryGetValue(item.Key, out PdfValue storedObject) && ReferenceEquals(storedObject, objItem)) {
			dictionary.Remove(item.Key);
			if (dictionary.Count == 0) {
				ClearSource();
			}
			owner.GetTextFormat().RemoveAll(item.Key);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Detaches the whole backing dictionary and clears the owner's text format in one step, rather
	/// than removing keys one by one.
	/// </summary>
	private protected override void ClearItems() {
		ClearSource();
		owner.GetTextFormat().Clear();
	}
	/// <summary>
	/// Returns the enumeration position of the first entry whose key is equal and whose value is
	/// the same reference as item.Value.ToValue(), or -1. ContainsItem depends on this same
	/// reference rule.
	/// </summary>
	private protected override int IndexOfItem(KeyValuePair<BinarySequence, FieldEntry> item) {
		if (GetCount() == 0) {
			return -1;
		}
		int i = 0;
		var enumerator = LoadSource().GetAttributeEnumerator();
		var objItem = item.Value?.ToValue();
		while (enumerator.MoveNext()) {
			NamedValue current = enumerator.Current;
			if (current.GetName().Equals(item.Key) && ReferenceEquals(current.GetValue(), objItem))
				return i;
			i++;
		}
		return -1;
	}
	private protected override bool ContainsItem(KeyValuePair<BinarySequence, FieldEntry> item) {
		return IndexOfItem(item) >= 0;
	}
	/// <summary>
	/// Validates the target array against the current count first, then fills it in enumeration
	/// order starting at arrayIndex.
	/// </summary>
	private protected override void CopyItemsTo(KeyValuePair<BinarySequence, FieldEntry>[] array, int arrayIndex) {
		ListWrapperBase.ValidateCopyArguments(array, arrayIndex, GetCount());
		using (var enumerator = OpenEnumerator()) {
			while (enumerator.MoveNext()) {
				var item = enumerator.Current;
				array[arrayIndex++] = item;
			}
		}
	}

	/// <summary>
	/// The enumerator receives the result of LoadSource, which may be null when no backing
	/// dictionary exists.
	/// </summary>
	public Enumerator OpenEnumerator() {
		return new Enumerator(LoadSource());
	}

	private protected override IEnumerator<KeyValuePair<BinarySequence, FieldEntry>> GetItemEnumerator() {
		return OpenEnumerator();
	}
}

/// <summary>
/// Adapts a PdfPairEnumerator to the standard enumerator interfaces. Current wraps the underlying
/// enumerator in a new PdfPair on each access, and Dispose resets it rather than releasing
/// anything.
/// </summary>
internal struct ItemEnumerator : IEnumerator<PdfPair>, IEnumerator, IDisposable {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfPairEnumerator enumerator;
	internal ItemEnumerator(PdfPairEnumerator enumerator) {
		this.enumerator = enumerator;
	}
	public PdfPair Current {
		get {
			return new PdfPair(enumerator);
		}
	}
	public bool MoveNext() {
		return enumerator.MoveNext();
	}
	public void Dispose() {
		enumerator.Reset();
	}
	public void Reset() {
		enumerator.Reset();
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	object IEnumerator.Current {
		get { return Current; }
	}
}

/// <summary>
/// Stores rectangular bounds.
/// </summary>
internal struct BoundingBox2 {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public long MinX;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public long MinY;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public long MaxX;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public long MaxY;
	public BoundingBox2(long minX, long minY, long maxX, long maxY) {
		MinX = minX;
		MinY = minY;
		MaxX = maxX;
		MaxY = maxY;
	}
	/// <summary>
	/// Passing true gives an all-zero box. Passing false gives an inverted box with its minimums at
	/// long.MaxValue and its maximums at long.MinValue. IsEmpty returns true for both.
	/// </summary>
	public BoundingBox2(bool empty) {
		if (empty) {
			MinX = MinY = MaxX = MaxY = 0L;
		} else {
			MinX = MinY = long.MaxValue;
			MaxX = MaxY = long.MinValue;
		}
	}
	public BoundingBox2(BoundingBox2 other) {
		MinX = other.MinX;
		MinY = other.MinY;
		MaxX = other.MaxX;
		MaxY = other.MaxY;
	}
	public readonly long Width() {
		return MaxX - MinX;
	}
	public void SetWidth(long width) {
		MaxX = MinX + width;
	}
	public readonly long Height() {
		return MaxY - MinY;
	}
	public void SetHeight(long height) {
		MaxY = MinY + height;
	}
	/// <summary>
	/// A box with zero width or height counts as empty. For example, (0,0,0,5) is empty because
	/// MinX &gt;= MaxX.
	/// </summary>
	public readonly bool IsEmpty() {
		return MaxY <= MinY || MinX >= MaxX;
	}
	/// <summary>
	/// Integer division truncates, so a box from 1 to 4 on an axis has its center at 2.
	/// </summary>
	public readonly BrushValue Center() {
		return new BrushValue((MinX + MaxX) / 2L, (MinY + MaxY) / 2L, 0L);
	}
	/// <summary>
	/// Points on an edge are excluded, unlike ContainsBox and Intersects, which include edges.
	/// </summary>
	public readonly bool ContainsPoint(BrushValue point) {
		return point.X > MinX && point.X < MaxX && point.Y > MinY && point.Y < MaxY;
	}
	public readonly bool ContainsBox(BoundingBox2 box) {
		return box.MinX >= MinX && box.MaxX <= MaxX && box.MinY >= MinY && box.MaxY <= MaxY;
	}
	/// <summary>
	/// Touching boxes count as intersecting. For (0,0,10,10) and (10,0,20,10), the larger MinX is
	/// 10 and the smaller MaxX is 10, and 10 &lt;= 10 holds.
	/// </summary>
	public readonly bool Intersects(BoundingBox2 box) {
		return Math.Max(MinX, box.MinX) <= Math.Min(MaxX, box.MaxX) && Math.Max(MinY, box.MinY) <= Math.Min(MaxY, box.MaxY);
	}
	/// <summary>
	/// Corners are listed as (min,min), (max,min), (max,max), (min,max), all with z set to 0.
	/// </summary>
	public readonly ItemList GetCorners() {
		var points = new ItemList(4);
		points.Add(new BrushValue(MinX, MinY, 0L));
		points.Add(new BrushValue(MaxX, MinY, 0L));
		points.Add(new BrushValue(MaxX, MaxY, 0L));
		points.Add(new BrushValue(MinX, MaxY, 0L));
		return points;
	}
}

/// <summary>
/// Fixed floating-point lifting filter. It is not reversible, and both branches use four taps with
/// offset and delay 3. Each edge case uses twice the interior coefficient on the one existing
/// neighbour, for example 0.88701373 = 2 × 0.44350687, which acts as a mirrored boundary.
/// </summary>
internal sealed class LiftingWavelet : WaveletFilter {
	public LiftingWavelet() {
	}
	public override int LowpassLength() {
		return 4;
	}
	public override int HighpassLength() {
		return 4;
	}
	public override int LowpassOffset() {
		return 3;
	}
	public override int HighpassOffset() {
		return 3;
	}
	public override int LowpassDelay() {
		return 3;
	}
	public override int HighpassDelay() {
		return 3;
	}
	public override int LowpassTaps() {
		return 4;
	}
	public override int HighpassTaps() {
		return 4;
	}
	public override int DefaultPrecision() {
		return Phase.Middle;
	}
	public override bool IsReversible() {
		return false;
	}
	/// <summary>
	/// Output is interleaved in buffer: low samples go to even positions and high samples to odd
	/// positions, one bufStep apart. The first two passes write the even and then the odd positions
	/// from the scaled inputs. Two further passes update the even and then the odd positions in
	/// place. For len 5, the even positions 0, 2 and 4 consume 3 low samples and the odd positions
	/// 1 and 3 consume 2 high samples.
	/// </summary>
	public override void ForwardTransform(float[] low, int lowOff, int lowLen, int lowStep, float[] high, int highOff, int highLen, int highStep, float[] buffer, int bufOff, int bufStep) {
		int loIdx, hiIdx, bufIdx;
		int len = lowLen + highLen;
		int k;
		int step = 2 * bufStep;
		k = lowOff;
		hiIdx = highOff;
		bufIdx = bufOff;
		// A single sample has no neighbour, so it is copied straight through. All later passes
		// skip it because their guards need len > 1.
		if (len > 1) {
			buffer[bufIdx] = low[k] / 0.8128931f - 0.88701373f * high[hiIdx] / 1.2301741f;
		} else {
			buffer[bufIdx] = low[k];
		}
		k += lowStep;
		hiIdx += highStep;
		bufIdx += step;
		loIdx = 2;
		while (loIdx < len - 1) {
			buffer[bufIdx] = low[k] / 0.8128931f - 0.44350687f * (high[hiIdx - highStep] + high[hiIdx]) / 1.2301741f;
			loIdx += 2;
			bufIdx += step;
			k += lowStep;
			hiIdx += highStep;
		}
		// With an odd length the last even position has only a left neighbour, so the doubled
		// coefficient is used.
		if (len % 2 == 1 && len > 2) {
			buffer[bufIdx] = low[k] / 0.8128931f - 0.88701373f * high[hiIdx - highStep] / 1.2301741f;
		}
		k = lowOff;
		hiIdx = highOff;
		bufIdx = bufOff + bufStep;
		loIdx = 1;
		while (loIdx < len - 1) {
			buffer[bufIdx] = high[hiIdx] / 1.2301741f - 0.8829111f * (buffer[bufIdx - bufStep] + buffer[bufIdx + bufStep]);
			loIdx += 2;
			bufIdx += step;
			hiIdx += highStep;
			k += lowStep;
		}
		// With an even length the last odd position has only a left neighbour.
		if (len % 2 == 0) {
			buffer[bufIdx] = high[hiIdx] / 1.2301741f - 1.7658222f * buffer[bufIdx - bufStep];
		}
		// These update passes read the values written above, so they must run after both write
		// passes and in this order: even positions first, then odd.
		bufIdx = bufOff;
		if (len > 1) {
			buffer[bufIdx] -= -0.105960235f * buffer[bufIdx + bufStep];
		}
		bufIdx += step;
		loIdx = 2;
		while (loIdx < len - 1) {
			buffer[bufIdx] -= -0.052980117f * (buffer[bufIdx - bufStep] + buffer[bufIdx + bufStep]);
			loIdx += 2;
			bufIdx += step;
		}
		if (len % 2 == 1 && len > 2) {
			buffer[bufIdx] -= -0.105960235f * buffer[bufIdx - bufStep];
		}
		bufIdx = bufOff + bufStep;
		loIdx = 1;
		while (loIdx < len - 1) {
			buffer[bufIdx] -= -1.5861343f * (buffer[bufIdx - bufStep] + buffer[bufIdx + bufStep]);
			loIdx += 2;
			bufIdx += step;
		}
		if (len % 2 == 0) {
			buffer[bufIdx] -= -3.1722686f * buffer[bufIdx - bufStep];
		}
	}
	/// <summary>
	/// Divides the low and high inputs in place by the scale factors before using them, so the
	/// caller's arrays are changed. Here low feeds the odd buffer positions and high feeds the even
	/// ones, and every pass follows the same rule of a doubled coefficient at the edges.
	/// </summary>
	public override void InverseTransform(float[] low, int lowOff, int lowLen, int lowStep, float[] high, int highOff, int highLen, int highStep, float[] buffer, int bufOff, int bufStep) {
		int loIdx, hiIdx, bufIdx;
		int len = lowLen + highLen;
		int k;
		int step = 2 * bufStep;
		k = lowOff;
		hiIdx = highOff;
		// When len is 1 there is no scaling pass. The single high sample is halved instead and
		// later copied to buffer[bufOff].
		if (len != 1) {
			int end = len >> 1;
			for (loIdx = 0; loIdx < end; loIdx++) {
				low[k] /= 0.8128931f;
				high[hiIdx] /= 1.2301741f;
				k += lowStep;
				hiIdx += highStep;
			}
			// With an odd length there is one more high sample than there are loop iterations, so
			// the last one is scaled here.
			if (len % 2 == 1) {
				high[hiIdx] /= 1.2301741f;
			}
		} else {
			high[highOff] /= 2;
		}
		k = lowOff;
		hiIdx = highOff;
		bufIdx = bufOff + bufStep;
		loIdx = 1;
		while (loIdx < len - 1) {
			buffer[bufIdx] = low[k] - 0.44350687f * (high[hiIdx] + high[hiIdx + highStep]);
			bufIdx += step;
			k += lowStep;
			loIdx += 2;
			hiIdx += highStep;
		}
		if (len % 2 == 0 && len > 1) {
			buffer[bufIdx] = low[k] - 0.88701373f * high[hiIdx];
		}
		// The even positions depend on the odd values just written, so this pass has to follow the
		// previous one.
		hiIdx = highOff;
		bufIdx = bufOff;
		if (len > 1) {
			buffer[bufIdx] = high[hiIdx] - 1.7658222f * buffer[bufIdx + bufStep];
		} else {
			buffer[bufIdx] = high[hiIdx];
		}
		bufIdx += step;
		hiIdx += highStep;
		loIdx = 2;
		while (loIdx < len - 1) {
			buffer[bufIdx] = high[hiIdx] - 0.8829111f * (buffer[bufIdx - bufStep] + buffer[bufIdx + bufStep]);
			loIdx += 2;
			bufIdx += step;
			hiIdx += highStep;
		}
		if (len % 2 == 1 && len > 1) {
			buffer[bufIdx] = high[hiIdx] - 1.7658222f * buffer[bufIdx - bufStep];
		}
		// The final two update passes run in place, odd positions first and then even.
		bufIdx = bufOff + bufStep;
		loIdx = 1;
		while (loIdx < len - 1) {
			buffer[bufIdx] -= -0.052980117f * (buffer[bufIdx - bufStep] + buffer[bufIdx + bufStep]);
			loIdx += 2;
			bufIdx += step;
		}
		if (len % 2 == 0 && len > 1) {
			buffer[bufIdx] -= -0.105960235f * buffer[bufIdx - bufStep];
		}
		bufIdx = bufOff;
		if (len > 1) {
			buffer[bufIdx] -= -3.1722686f * buffer[bufIdx + bufStep];
		}
		bufIdx += step;
		loIdx = 2;
		while (loIdx < len - 1) {
			buffer[bufIdx] -= -1.5861343f * (buffer[bufIdx - bufStep] + buffer[bufIdx + bufStep]);
			loIdx += 2;
			bufIdx += step;
		}
		if (len % 2 == 1 && len > 1) {
			buffer[bufIdx] -= -3.1722686f * buffer[bufIdx - bufStep];
		}
	}
	/// <summary>
	/// An odd derivativeCount requires at least four rows as well as four columns. An even one
	/// requires four columns and three rows.
	/// </summary>
	public override bool CanTransform(int width, int height, int derivativeCount) {
		// For example, a 4×3 region passes with derivativeCount 2 but fails with derivativeCount
		// 3.
		if ((derivativeCount & 1) == 0) {
			if (width >= 4 && height >= 3) {
				return true;
			}
			return false;
		}
		if (width >= 4 && height >= 4) {
			return true;
		}
		return false;
	}
	public override string ToString() {
		return StringTable.Get(-1060669865);
	}
}

internal static class HeaderValidator {
	/// <summary>
	/// Missing primary or secondary tags are reported as unsupported, while a field without a value
	/// is reported as invalid.
	/// </summary>
	private static void ValidateRequiredTags(TiffPage page, TiffField field) {
		if (page.FindTag(CodeBase.PrimaryTag()) == null) {
			ErrorHelper.ThrowUnsupported(StringTable.Get(-1060747024));
		}
		if (page.FindTag(CodeBase.SecondaryTag()) == null) {
			ErrorHelper.ThrowUnsupported(StringTable.Get(-1060747259));
		}
		if (!field.GetValue().HasValue) {
			ErrorHelper.ThrowInvalid(StringTable.Get(-1060747179));
		}
	}
}

/// <summary>
/// Reads a TIFF stream in a fixed order: byte order, then the header, then the directory chain. The
/// fields set by ReadPages, including the IFD offset and the compact-layout flag, describe the last
/// stream read.
/// </summary>
internal sealed class TiffReader3 {
	private readonly Stream stream;
	private readonly MemoryPool memoryPool;
	private ulong ifdOffset;
	private ByteOrder byteOrder;
	private bool isCompactLayout;
	public TiffReader3(Stream stream, MemoryPool memoryPool) {
		this.stream = stream;
		this.memoryPool = memoryPool;
	}
	public ByteOrder ByteOrder() {
		return byteOrder;
	}
	private void SetByteOrder(ByteOrder byteOrder) {
		this.byteOrder = byteOrder;
	}
	public bool IsCompactLayout() {
		return isCompactLayout;
	}
	private void SetCompactLayout(bool isCompactLayout) {
		this.isCompactLayout = isCompactLayout;
	}
	/// <summary>
	/// The byte order has to be read first, because the TiffReader is built with it. The
	/// compact-layout flag is taken from the reader's big-TIFF result. All directories are parsed
	/// before this method returns.
	/// </summary>
	public IEnumerable<TiffPage> ReadPages() {
		SetByteOrder(ReadByteOrder(stream));
		var reader = new TiffReader(stream, ByteOrder());
		reader.ReadHeader();
		ifdOffset = reader.GetFirstIfdOffset();
		SetCompactLayout(reader.GetIsBigTiff());
		return ReadDirectories(reader.GetIsBigTiff());
	}
	/// <summary>
	/// Consumes the first two bytes of the stream: "II" gives little-endian, "MM" gives big-endian,
	/// and anything else, including a short read, throws.
	/// </summary>
	private static ByteOrder ReadByteOrder(Stream stream) {
		Span<byte> buffer = stackalloc byte[2];
		if (stream.Read(buffer) != 2) {
			throw ErrorHelper.InvalidHeader();
		}
		if (buffer[0] == (byte)'I' && buffer[1] == (byte)'I') {
			return global::ByteOrder.LittleEndian;
		}
		if (buffer[0] == (byte)'M' && buffer[1] == (byte)'M') {
			return global::ByteOrder.BigEndian;
		}
		throw ErrorHelper.InvalidHeader();
	}
	/// <summary>
	/// Follows the next-IFD links until an offset is 0 or lies past the end of the stream. Each
	/// next offset must be greater than the current one, so a chain that points backwards or to
	/// itself throws instead of looping forever. The directory count is capped at 65534.
	/// </summary>
	private IEnumerable<TiffPage> ReadDirectories(bool isBigTiff) {
		TiffIfdReader reader;
		var ifdReaders = new List<TiffIfdReader>();
		while (ifdOffset != 0 && ifdOffset < (ulong)stream.Length) {
			reader = new TiffIfdReader(stream, ByteOrder(), memoryPool);
			reader.Read(isBigTiff, ifdOffset);
			// Sort and remove extra strips.
			if (reader.Values.Count > 0) {
				// Values are sorted by their first item so that element 0 is the smallest. If that
				// element lies before the next directory, extra strips are removed right away.
				reader.Values.Sort((x, y) => x.Item1.CompareTo(y.Item1));
				if (reader.Values[0].Item1 < reader.NextIfdOffset()) {
					reader.RemoveExtraStrips();
				}
			}
			if (ifdOffset >= reader.NextIfdOffset() && reader.NextIfdOffset() != 0) {
				ErrorHelper.ThrowUnsupported(StringTable.Get(-1060735857));
			}
			ifdOffset = reader.NextIfdOffset();
			ifdReaders.Add(reader);
			if (ifdReaders.Count >= 65534) {
				ErrorHelper.ThrowUnsupported(StringTable.Get(-1060735756));
			}
		}
		// Parsing completed, create pages.
		var pages = new List<TiffPage>(ifdReaders.Count);
		TiffPage page;
		foreach (var ifdReader in ifdReaders) {
			ifdReader.RemoveExtraStrips();
			page = new TiffPage(ifdReader.GetImageData(), ifdReader.Tags);
			pages.Add(page);
		}
		return pages;
	}
}

internal sealed partial class IndexedColorSpace : ColorSpace {
	/// <summary>
	/// The backing PDF array is laid out as four items: index 0 holds the kind name, 1 the base
	/// space, 2 the highest index and 3 the lookup data. CreateFromLookup builds it in that order
	/// and the accessors read by these indexes.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfArray array;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColorSpace baseSpace;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Color3[] lookupColors;
	internal IndexedColorSpace(PdfArray array) {
		this.array = array;
		this.array.Owner = this;
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly TypedEntry baseSpaceEntry = new TypedEntry(PdfObjectType.NameOrArray, 164, ReferenceFlags.Required, default(ReferenceFlags?));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly TypedEntry highValueEntry = new TypedEntry(PdfObjectType.Number, 164, ReferenceFlags.Required, default(ReferenceFlags?));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly TypedEntry lookupEntry = new TypedEntry(PdfObjectType.StringOrStream, 164, ReferenceFlags.Required, default(ReferenceFlags?));
	public override ColorSpaceKind GetValue() {
		return ColorSpaceKind.Indexed;
	}
	public override int GetComponentCount() {
		return 1;
	}
	internal override int GetSampleCount() {
		// A single index component can expand to several base components, so the larger of the two
		// counts is reported.
		return Math.Max(GetComponentCount(), GetBaseSpace().GetSampleCount());
	}
	internal override DecodeRange[] GetDefaultRanges() {
		return new DecodeRange[] { new DecodeRange(0d, GetHighValue(), true) };
	}
	internal override Color3 GetComponents() {
		return ColorDefaults.Zero;
	}
	internal override PdfValue GetColorSpaceName() {
		return array;
	}
	internal override ObjectSource Source {
		get {
			return array;
		}
	}
	private PdfValue GetLookupObject() {
		return array.GetEntry(3, lookupEntry);
	}
	internal static IndexedColorSpace CreateFromLookup(ColorSpace colorSpace, int highValue, byte[] colorTable, int colorTableLength) {
		var entries = PdfArray.Create(4);
		entries.Add(EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.Indexed));
		entries.Add(colorSpace.GetColorSpaceName());
		entries.Add(PdfInteger.Create(highValue));
		entries.Add(PdfString.Create(StringEncoding.Hexadecimal, new ByteSegment(0, colorTableLength, colorTable)));
		return new IndexedColorSpace(entries);
	}
	/// <summary>
	/// The base space is resolved from array index 1 on first use and cached after that.
	/// </summary>
	internal ColorSpace GetBaseSpace() {
		return baseSpace ?? (baseSpace = ColorSpaceRegistry.Resolve(array.GetEntry(1, baseSpaceEntry)));
	}
	/// <summary>
	/// colorCount is the high value plus one. The table is read either as decoded stream bytes or
	/// from a string segment. It stays null for any other object type, and its length is not
	/// checked against colorCount here.
	/// </summary>
	internal byte[] ReadLookupData(out int colorCount, out ColorSpace baseColorSpace) {
		colorCount = GetHighValue() + 1;
		baseColorSpace = GetBaseSpace();
		byte[] colorTable = null;
		PdfValue obj = GetLookupObject();
		var pdfStream = obj as PdfStream;
		if (pdfStream != null) {
			using (var stream = pdfStream.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default)) {
				colorTable = StreamHelper.ReadAllBytes(stream);
			}
		} else if (obj is PdfString pdfString) {
			colorTable = pdfString.GetSegment().ToArray();
		}
		return colorTable;
	}
	internal override bool TryGetRgb(Color3 color, out double r, out double g, out double b) {
		// The component is clamped to the range 0 to high value and rounded to the nearest index.
		// For example, 2.6 becomes 3 and 2.4 becomes 2. IsBlackOrWhite and Normalize below
		// truncate without clamping.
		int idx = (int)(Clamp(color[0], new DecodeRange(0d, GetHighValue(), true)) + 0.5); // Transform from Decode range to 0..MaxValue range.
		return GetBaseSpace().TryGetRgb(GetLookupColors()[idx], out r, out g, out b);
	}
	internal override string GetComponentName(int index) {
		return StringTable.Get(-1060958206);
	}
	internal override bool? IsBlackOrWhite(Color3 color) {
		return GetBaseSpace().IsBlackOrWhite(GetLookupColors()[(int)color[0]]);
	}
	internal override Color3 Normalize(Color3 color) {
		return GetLookupColors()[(int)color[0]];
	}
	/// <summary>
	/// Packs each palette color as R, G, B bytes and drops alpha. With no ICC profile the base
	/// space is gray when every entry has equal channels, otherwise RGB. With a profile, a
	/// three-component ICC space is built. The high value is the palette length minus one.
	/// </summary>
	internal static IndexedColorSpace CreateFromPalette(BackgroundType[] palette, byte[] iccProfile, bool flag) {
		// Transform the palette into an array of bytes with R, G, B bytes.
		var colorTableBytes = new byte[palette.Length * 3];
		int index, colorTableBytesIndex;
		int i = 0;
		colorTableBytesIndex = 0;
		while (i < palette.Length) {
			byte r, g, b, a;
			palette[i].ToArgb(out a, out r, out g, out b);
			colorTableBytes[colorTableBytesIndex] = r;
			colorTableBytes[colorTableBytesIndex + 1] = g;
			colorTableBytes[colorTableBytesIndex + 2] = b;
			i++;
			colorTableBytesIndex += 3;
		}
		ColorSpace colorSpace;
		if (iccProfile == null) {
			// Check whether all colors are grayscale.
			bool isGrayScale = true;
			for (index = 0; index < colorTableBytes.Length; index += 3) {
				byte gray = colorTableBytes[index];
				if (colorTableBytes[index + 1] != gray || colorTableBytes[index + 2] != gray) {
					isGrayScale = false;
					break;
				}
			}
			if (isGrayScale) {
				int j, k;
				// Compress color table.
				j = 0;
				k = 0;
				// Keeps the first byte of every triple in place. For example, a 3-color gray
				// palette shrinks from 9 bytes to 3, matching a single-component gray base.
				while (j < colorTableBytes.Length) {
					colorTableBytes[k] = colorTableBytes[j];
					j += 3;
					k++;
				}
				Array.Resize(ref colorTableBytes, colorTableBytes.Length / 3);
				colorSpace = CreateGray();
			} else {
				colorSpace = CreateRgb();
			}
		} else {
			colorSpace = IccBasedColorSpace.Create(3, iccProfile, flag);
		}
		return CreateFromLookup(colorSpace, palette.Length - 1, colorTableBytes, colorTableBytes.Length);
	}
	/// <summary>
	/// Rebuilds an opaque palette (alpha 255) from the lookup table. It supports only gray and RGB
	/// bases, either device spaces or ICC spaces with 1 or 3 components; any other base returns
	/// null.
	/// </summary>
	internal BackgroundType[] ToPalette() {
		byte[] colorTable = ReadLookupData(out int colorCount, out ColorSpace baseColorSpace);
		var baseKind = baseColorSpace.GetValue();
		bool isGrayBase = baseKind == ColorSpaceKind.DeviceGray || (baseKind == ColorSpaceKind.ICCBased && baseColorSpace.GetComponentCount() == 1);
		// Only as many colors as the lookup data actually holds.
		int tableLength = colorTable?.Length ?? 0;
		int entrySize = isGrayBase ? 1 : 3;
		// The count is limited to the complete entries the table holds. For example, a high value
		// of 255 asks for 256 colors, but a 300-byte RGB table yields only 100. A null table
		// yields an empty array.
		colorCount = Math.Max(0, Math.Min(colorCount, tableLength / entrySize));
		var result = new BackgroundType[colorCount];
		int i, j;
		// Grayscale base color space.
		if (isGrayBase) {
			for (i = 0; i < result.Length; i++) {
				byte gray = colorTable[i];
				result[i] = new BackgroundType(255, gray, gray, gray);
			}
		}
		// RGB base color space.
		else if (baseKind == ColorSpaceKind.DeviceRGB || (baseKind == ColorSpaceKind.ICCBased && baseColorSpace.GetComponentCount() == 3)) {
			i = 0;
			j = 0;
			while (i < result.Length) {
				result[i] = new BackgroundType(255, colorTable[j], colorTable[j + 1], colorTable[j + 2]);
				i++;
				j += 3;
			}
		} else {
			result = null;
		}
		return result;
	}
}
