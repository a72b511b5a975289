using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Presentation;

internal sealed class GeometryPair
{
	public ListNode First;

	public ListNode Second;

	/// <summary>
	/// Both references are stored as given, and either may be null because nothing here checks
	/// them.
	/// </summary>
	public GeometryPair(ListNode first, ListNode second)
	{
		First = first;
		Second = second;
	}
}
/// <summary>
/// Shape geometry data that also carries an arbitrary tag object; the tag counts toward emptiness
/// and is carried over when cloning.
/// </summary>
internal sealed class TaggedShapeGeometryData : ShapeGeometryData
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private GeometryGuideCollectionData guides;

	private object tag;

	public override GeometryGuideCollectionData Guides
	{
		get
		{
			return guides;
		}
		set
		{
			guides = value;
		}
	}

	/// <summary>
	/// The object is empty only when the base data is empty and no tag is set, so a tag alone keeps
	/// otherwise blank geometry from being treated as empty.
	/// </summary>
	public override bool IsEmpty
	{
		get
		{
			if (base.IsEmpty)
			{
				return GetTag() == null;
			}
			return false;
		}
	}

	public TaggedShapeGeometryData()
	{
	}

	internal object GetTag()
	{
		return tag;
	}

	internal void SetTag(object value)
	{
		tag = value;
	}

	/// <summary>
	/// The adjust-value and guide collections are rebuilt as new collection objects, so edits to
	/// the clone's collections do not touch this instance's collections; a null collection stays
	/// null.
	/// </summary>
	public override ShapeGeometryData Clone()
	{
		TaggedShapeGeometryData clone = new TaggedShapeGeometryData
		{
			AdjustValues = ((AdjustValues != null) ? new GeometryGuideCollectionData(AdjustValues) : null),
			Guides = ((Guides != null) ? new GeometryGuideCollectionData(Guides) : null),
			AdjustGeometry = AdjustGeometry.bqof()
		};
		// The tag is passed by reference, so the clone and the original point to the same tag
		// object.
		clone.SetTag(GetTag());
		return clone;
	}
}
/// <summary>
/// Property store for a single numeric value: reads and writes go through the first part of a
/// property set as a double, wrapped in a NumericValue.
/// </summary>
internal sealed class ValueHandler2 : IPropertyStore
{
	[SpecialName]
	public VersionedName GetColorTable()
	{
		return Annotation2.bafi;
	}

	public void ApplyRule(ColorRange range, Annotation2 annotation)
	{
		// A null top margin from the annotation becomes 0 through GetValueOrDefault, so the fill
		// alpha is still set in that case.
		GraphicsStateExtensions.SetFillAlpha(range, annotation.GetTopMargin().GetValueOrDefault(), true);
	}

	public PdfValue GetProperty(PropertySet set)
	{
		return NumericValue.Create(set.FirstPart().bhrg());
	}

	/// <summary>
	/// The value must be a NumericValue; any other PdfValue fails the cast with an
	/// InvalidCastException.
	/// </summary>
	public void SetProperty(PropertySet set, PdfValue value)
	{
		set.FirstPart().bhrh(((NumericValue)(object)value).GetDouble());
	}

	/// <summary>
	/// Equality and hashing use the same DoubleComparer instance, which keeps the two consistent
	/// when values are grouped in hash-based collections.
	/// </summary>
	public bool IsSameValue(PdfValue x, PdfValue y)
	{
		return DoubleComparer.lvc.Equals(((NumericValue)(object)x).GetDouble(), ((NumericValue)(object)y).GetDouble());
	}

	public int ComputeHash(PdfValue value)
	{
		return DoubleComparer.lvc.GetHashCode(((NumericValue)(object)value).GetDouble());
	}
}
internal sealed class HelpLinkException : cqw
{
	/// <summary>
	/// The inner exception is always null, and the help link is produced from the numeric help id.
	/// </summary>
	internal HelpLinkException(string message, int helpId)
		: base(message, null)
	{
		HelpLink = MessageFormatter2.nyk(helpId, false);
	}
}
internal sealed class BezierSegment : CurveSegmentBase
{
	private readonly double[] cornerValues0;

	private readonly double[] cornerValues1;

	private readonly double[] cornerValues2;

	private readonly double[] cornerValues3;

	/// <summary>
	/// The four arrays hold per-corner output values; each must have at least as many entries as
	/// any result span later passed to TryEvaluate.
	/// </summary>
	public BezierSegment(DecodeRange first, DecodeRange second, in BezierPatch patch, HitContext context, double[] values0, double[] values1, double[] values2, double[] values3)
		: base(first, second, in patch, context)
	{
		cornerValues0 = values0;
		cornerValues1 = values1;
		cornerValues2 = values2;
		cornerValues3 = values3;
	}

	/// <summary>
	/// Returns false, leaving result untouched, when the point fails the aakg check or TrySolve
	/// cannot find parameters u and v for it.
	/// </summary>
	public override bool TryEvaluate(double x, double y, Span<double> result)
	{
		if (aakg(x, y) && TrySolve(x, y, out var u, out var v))
		{
			// The complements are computed once, outside the loop, and reused for every output
			// component.
			double oneMinusU = 1.0 - u;
			double oneMinusV = 1.0 - v;
			// The result span's length sets how many components are blended, so a span longer than
			// the corner arrays would index past their end.
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = CurveSegmentBase.Blend(u, v, oneMinusU, oneMinusV, cornerValues0[i], cornerValues1[i], cornerValues2[i], cornerValues3[i]);
			}
			return true;
		}
		return false;
	}
}
internal sealed class SegmentTable
{
	private readonly cko[] segments;

	/// <summary>
	/// Seeks to the absolute offset from the stream start, reads a 16-bit count (so at most 65535
	/// segments), then reads that many segments in order; a count of zero yields an empty array.
	/// </summary>
	public SegmentTable(BinaryStreamReader reader, ushort format, long offset)
	{
		reader.bkpr(offset, SeekOrigin.Begin);
		ushort count = reader.bkqc();
		segments = new cko[count];
		for (int i = 0; i < count; i++)
		{
			// Every segment gets the same table offset rather than its own position.
			GetSegments()[i] = new cko(reader, format, offset);
		}
	}

	public cko[] GetSegments()
	{
		return segments;
	}
}
internal sealed class MatrixTransformOperation : ProcessorFactoryBase
{
	private readonly Brush2 source;

	private readonly Matrix4x4 matrix;

	private readonly BoxSize options;

	/// <summary>
	/// The matrix is rejected before any field is assigned, so an instance never holds an invalid
	/// transform.
	/// </summary>
	public MatrixTransformOperation(Matrix4x4 matrix, Brush2 source, BoxSize options)
	{
		Guard.NotNull(source, StringTable.bvwc(-1060755791));
		Guard.NotNull(source, StringTable.bvwc(-1060755791));
		if (MatrixMath.IsInvalidTransform(matrix))
		{
			throw new InvalidMatrixException(StringTable.bvwc(-1060756499));
		}
		this.source = source;
		this.matrix = matrix;
		this.options = options;
	}

	public Brush2 GetSource()
	{
		return source;
	}

	public Matrix4x4 GetMatrix()
	{
		return matrix;
	}

	public BoxSize GetOptions()
	{
		return options;
	}

	/// <summary>
	/// A new processor is created on each call, and it receives this operation so it can read the
	/// source, matrix and options.
	/// </summary>
	public override bwv<TPixel> CreateProcessor<TPixel>(RenderContext2 context, Canvas3<TPixel> canvas, BoxRect bounds)
	{
		return new irh<TPixel>(context, this, canvas, bounds);
	}
}
internal abstract partial class SortedPairCollection<T0, T1> : EnumerableView<KeyValuePair<T0, T1>> where T0 : ValueBase
{
	/// <summary>
	/// Supplies the root dictionary through its getter and replaces or removes it through its
	/// setter; a null root means the collection has no entries.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly NodeFactory nodeFactory;

	/// <summary>
	/// Incremented on every successful add, overwrite, remove and clear.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int version;

	/// <summary>
	/// Cached entry count, where -1 means the count is not known yet and must be found by
	/// enumerating.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int count = -1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T1 this[T0 key]
	{
		// A missing key yields default(T1) instead of an exception, unlike a typical dictionary
		// indexer.
		get
		{
			if (!TryGetValue(key, out var value))
			{
				return default(T1);
			}
			return value;
		}
		[param: DisallowNull]
		set
		{
			// The setter overwrites an existing entry, whereas AddPair throws for a duplicate key.
			SetValue(key, value, overwrite: true);
		}
	}

	internal sealed override ObjectSource Source => nodeFactory.__n134d211ec1f5141df25a11ca();

	private protected SortedPairCollection(NodeFactory nodeFactory)
		: base(null)
	{
		this.nodeFactory = nodeFactory;
	}

	private protected abstract T1 NodeToValue(PdfValue node);

	private protected abstract PdfValue ValueToNode(T1 value);

	[SpecialName]
	internal override PdfDictionary GetRootNode()
	{
		return nodeFactory.__n134d211ec1f5141df25a11ca();
	}

	[SpecialName]
	internal sealed override PdfArray GetChildList()
	{
		throw new NotSupportedException();
	}

	[SpecialName]
	internal sealed override NodeFactory GetParentNode()
	{
		throw new NotSupportedException();
	}

	[SpecialName]
	internal sealed override IGeometryHolder GetNodeInfo()
	{
		throw new NotSupportedException();
	}

	[SpecialName]
	internal sealed override bool IsFixedSize()
	{
		return false;
	}

	[SpecialName]
	private protected sealed override bool IsReadOnlyNode()
	{
		return false;
	}

	[SpecialName]
	private protected sealed override bool IsKeyValid()
	{
		return false;
	}

	[SpecialName]
	private protected sealed override object GetSyncRoot()
	{
		return null;
	}

	[SpecialName]
	private protected sealed override int GetVersionCounter()
	{
		return version;
	}

	internal int GetVersion()
	{
		return version;
	}

	[SpecialName]
	private protected sealed override int __nfd7ce8f39351a9ccdaba7c65()
	{
		return CountEntries();
	}

	/// <summary>
	/// Enumerates all pairs only on the first call, or after the cache was reset to -1; later calls
	/// return the cached value.
	/// </summary>
	private int CountEntries()
	{
		if (count == -1)
		{
			int total = 0;
			using (PairEnumerator enumerator = GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					total++;
				}
			}
			count = total;
		}
		return count;
	}

	private void SetCount(int value)
	{
		count = value;
	}

	public bool ContainsKey(T0 key)
	{
		Guard2.NotNull(key, StringTable.bvwc(-1061130951));
		PdfArray entries = FindLeafEntries(key);
		if (entries != null && SortedPairCollection<T0, T1>.BinarySearch(entries, key, out var index))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Searches only the leaf chosen by the key's range, so the whole tree is never scanned; the
	/// value sits in the slot right after its key in the flat key/value array.
	/// </summary>
	public bool TryGetValue(T0 key, out T1 value)
	{
		Guard2.NotNull(key, StringTable.bvwc(-1061130951));
		PdfArray entries = FindLeafEntries(key);
		int index;
		if (entries != null && SortedPairCollection<T0, T1>.BinarySearch(entries, key, out index))
		{
			value = NodeToValue(entries[index + 1].atsj());
			return true;
		}
		value = default(T1);
		return false;
	}

	private protected sealed override KeyValuePair<T0, T1> NodeToPair(PdfValue node)
	{
		throw new NotSupportedException();
	}

	private protected sealed override PdfValue PairToNode(KeyValuePair<T0, T1> pair)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Scalar values, and values passing the second check, are stored inline. Other values are
	/// stored as a reference: a dictionary is first passed through bike(), then its existing parent
	/// object is reused or a new indirect object is created around it. A null node becomes the
	/// PdfValue.atsi() value.
	/// </summary>
	private PdfValue ToStoredValue(T1 value)
	{
		PdfValue node = ValueToNode(value);
		if (node != null)
		{
			if (node.IsScalar() || node.__naf5656e6cf3187def325bf9a())
			{
				return node;
			}
			DataNode2 dataNode = (DataNode2)(object)node;
			if (dataNode.GetKind() == ValueKind.Dictionary)
			{
				dataNode = ((PdfDictionary)(object)dataNode).bike();
			}
			node = dataNode.ParentObject ?? IndirectObject.Create((PdfValue)dataNode);
		}
		else
		{
			node = PdfValue.atsi();
		}
		return node;
	}

	/// <summary>
	/// Finds the pair by walking the enumerator to the requested position, so the cost grows
	/// linearly with the index.
	/// </summary>
	private protected sealed override KeyValuePair<T0, T1> GetPairAt(int index)
	{
		if ((uint)index >= (uint)CountEntries())
		{
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061129155), index, RangeFormatter.bqkw(0, CountEntries() - 1));
		}
		int position = 0;
		using (PairEnumerator enumerator = GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<T0, T1> current = enumerator.Current;
				if (position == index)
				{
					return current;
				}
				position++;
			}
		}
		return default(KeyValuePair<T0, T1>);
	}

	private protected sealed override void ThrowOnSetPair(int index, KeyValuePair<T0, T1> pair)
	{
		throw new NotSupportedException(StringTable.bvwc(-1061102210));
	}

	public void AddPair(T0 key, T1 value)
	{
		SetValue(key, value, overwrite: false);
	}

	private protected override void AddItem(KeyValuePair<T0, T1> pair)
	{
		SetValue(pair.Key, pair.Value, overwrite: false);
	}

	/// <summary>
	/// Only an index equal to the current count is accepted, and even then the pair is placed in
	/// key order, not at that index.
	/// </summary>
	private protected sealed override void __naedd0ce2bd76ab91d37c8c25(int index, KeyValuePair<T0, T1> pair)
	{
		if (index != CountEntries())
		{
			throw new NotSupportedException(StringTable.bvwc(-1061102210));
		}
		SetValue(pair.Key, pair.Value, overwrite: false);
	}

	/// <summary>
	/// The entries array is fetched, which flattens any multi-level tree, and the value is
	/// converted before searching; a duplicate key with overwrite off then throws after that work
	/// is already done.
	/// </summary>
	private void SetValue(T0 key, T1 value, bool overwrite)
	{
		Guard2.NotNull(key, StringTable.bvwc(-1061130951));
		ValidateValue(value);
		PdfArray entries = GetEntries();
		PdfValue node = ToStoredValue(value);
		if (SortedPairCollection<T0, T1>.BinarySearch(entries, key, out var index))
		{
			if (!overwrite)
			{
				throw new ArgumentException(RangeFormatter.bqky(key), StringTable.bvwc(-1061129168));
			}
			entries[index + 1] = node;
		}
		else
		{
			// On a miss, BinarySearch returns the insertion slot, so the key and value go in as an
			// adjacent pair that keeps the array sorted.
			entries.Insert(index, (PdfValue)key);
			entries.Insert(index + 1, node);
			// An unknown count (-1) is left unknown, because the next CountEntries call will count
			// the new entry anyway.
			if (count >= 0)
			{
				int newCount = CountEntries() + 1;
				SetCount(newCount);
			}
		}
		version++;
	}

	private protected virtual void ValidateValue(T1 value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(StringTable.bvwc(-1061129205));
		}
	}

	/// <summary>
	/// The pair index is doubled to reach the key slot. Removing twice at the same position deletes
	/// the key and then the value that shifts down into that slot. For example, pair 1 of
	/// [a,va,b,vb] removes positions 2 and 2.
	/// </summary>
	private protected sealed override void RemoveAtIndex(int index)
	{
		if ((uint)index >= (uint)CountEntries())
		{
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061129186), index, RangeFormatter.bqkw(0, CountEntries() - 1));
		}
		PdfArray entries = GetEntries();
		index *= 2;
		entries.RemoveAt(index);
		entries.RemoveAt(index);
		int newCount = CountEntries() - 1;
		SetCount(newCount);
		version++;
		// When the last entry goes, the root is dropped entirely through the factory setter
		// instead of leaving an empty dictionary behind.
		if (CountEntries() == 0)
		{
			nodeFactory.__nd96561f027fec3c5208576dd(null);
		}
	}

	public bool RemoveKey(T0 key)
	{
		if (TryGetValue(key, out var value))
		{
			RemoveEntry(key);
			return true;
		}
		return false;
	}

	private protected sealed override bool RemoveItem(KeyValuePair<T0, T1> pair)
	{
		if (TryGetValue(pair.Key, out var value) && EqualityComparer<T1>.Default.Equals(pair.Value, value))
		{
			RemoveEntry(pair.Key);
			return true;
		}
		return false;
	}

	private void RemoveEntry(T0 key)
	{
		PdfArray entries = GetEntries();
		if (SortedPairCollection<T0, T1>.BinarySearch(entries, key, out var index))
		{
			entries.RemoveAt(index);
			entries.RemoveAt(index);
		}
		if (count >= 0)
		{
			int newCount = CountEntries() - 1;
			SetCount(newCount);
		}
		version++;
		if (CountEntries() == 0)
		{
			nodeFactory.__nd96561f027fec3c5208576dd(null);
		}
	}

	private protected sealed override void ClearAll()
	{
		nodeFactory.__nd96561f027fec3c5208576dd(null);
		SetCount(0);
		version++;
	}

	/// <summary>
	/// Does a linear scan that matches both the key, by the ordering comparer, and the value, by
	/// default equality; returns -1 when no pair matches.
	/// </summary>
	private protected sealed override int IndexOfItem(KeyValuePair<T0, T1> pair)
	{
		if (pair.Key == null)
		{
			throw new ArgumentNullException(StringTable.bvwc(-1061129199));
		}
		IComparer<T0> comparer = bxr<T0>.actr;
		EqualityComparer<T1> valueComparer = EqualityComparer<T1>.Default;
		int position = 0;
		using (PairEnumerator enumerator = GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<T0, T1> current = enumerator.Current;
				if (comparer.Compare(pair.Key, current.Key) == 0 && valueComparer.Equals(pair.Value, current.Value))
				{
					return position;
				}
				position++;
			}
		}
		return -1;
	}

	private protected sealed override bool ContainsItem(KeyValuePair<T0, T1> pair)
	{
		if (TryGetValue(pair.Key, out var value))
		{
			return EqualityComparer<T1>.Default.Equals(pair.Value, value);
		}
		return false;
	}

	private protected sealed override void CopyToArray(KeyValuePair<T0, T1>[] array, int arrayIndex)
	{
		ListWrapperBase.ValidateCopyArguments(array, arrayIndex, Count);
		using (PairEnumerator enumerator = GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<T0, T1> current = enumerator.Current;
				array[arrayIndex++] = current;
			}
		}
	}

	public PairEnumerator GetEnumerator()
	{
		return new PairEnumerator(this);
	}

	private protected sealed override IEnumerator<KeyValuePair<T0, T1>> GetEnumeratorNonGeneric()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Returns a single flat sorted key/value array on the root, creating an empty root and array
	/// when there is none. A root that only has child nodes is flattened: each child dictionary's
	/// entries are appended in order, the children array is removed, and the merged array is
	/// attached to the root, so every write works on one level.
	/// </summary>
	private PdfArray GetEntries()
	{
		PdfDictionary root = nodeFactory.__n134d211ec1f5141df25a11ca();
		PdfArray entries = null;
		if (root == null)
		{
			nodeFactory.__nd96561f027fec3c5208576dd(root = PdfDictionary.bikb(0));
			bxr<T0>.actv(root, entries = PdfArray.bbxq());
		}
		else
		{
			entries = bxr<T0>.actu(root);
			if (entries == null)
			{
				entries = PdfArray.bbxq(CountEntries());
				List<PdfValue> buffer = null;
				using (NodeListEnumerator enumerator = new NodeListEnumerator(blw.aaco(root)))
				{
					while (enumerator.MoveNext())
					{
						PdfDictionary current = enumerator.Current;
						IList<PdfValue> childEntries = bxr<T0>.actu(current);
						// If any child entry is neither scalar nor passes the second check, its
						// entries are moved into a reusable buffer and the child's own list is
						// cleared before appending, so those objects end up held by the merged
						// array only.
						if (!((IEnumerable<PdfValue>)childEntries).All(delegate(PdfValue node)
						{
							if (!node.IsScalar())
							{
								return node.__naf5656e6cf3187def325bf9a();
							}
							return true;
						}))
						{
							if (buffer == null)
							{
								buffer = new List<PdfValue>(childEntries);
							}
							else
							{
								buffer.Clear();
								buffer.AddRange(childEntries);
							}
							childEntries.Clear();
							childEntries = buffer;
						}
						entries.bbyb(childEntries);
					}
				}
				blw.aacp(root, null);
				bxr<T0>.actv(root, entries);
			}
		}
		return entries;
	}

	/// <summary>
	/// Descends from the root while the current node has a children array, choosing the child whose
	/// range covers the key; returns null when there is no root or no child covers the key.
	/// </summary>
	private PdfArray FindLeafEntries(T0 key)
	{
		PdfDictionary node = nodeFactory.__n134d211ec1f5141df25a11ca();
		if (node == null)
		{
			return null;
		}
		PdfArray children = blw.aaco(node);
		while (children != null)
		{
			node = SortedPairCollection<T0, T1>.FindChild(children, key);
			if (node == null)
			{
				return null;
			}
			children = blw.aaco(node);
		}
		return bxr<T0>.actu(node);
	}

	/// <summary>
	/// Binary search over children ordered by their two-element limits array of lower and upper
	/// keys. A key inside [low, high] counts as a match. For example, limits [d,h] and key f:
	/// d&lt;f, then h&gt;f, so the comparison becomes 0 and this child is returned.
	/// </summary>
	private static PdfDictionary FindChild(PdfArray children, T0 key)
	{
		IComparer<T0> comparer = bxr<T0>.actr;
		int comparison;
		int low = 0;
		int high = children.Count - 1;
		while (low <= high)
		{
			int mid = low + (high - low >> 1);
			PdfDictionary child = (PdfDictionary)(object)children[mid].atsj();
			PdfArray limits = blw.aacq(child);
			comparison = comparer.Compare((T0)(object)limits[0].atsj(), key);
			if (comparison < 0)
			{
				comparison = comparer.Compare((T0)(object)limits[1].atsj(), key);
				if (comparison > 0)
				{
					comparison = 0;
				}
			}
			if (comparison == 0)
			{
				return child;
			}
			if (comparison < 0)
			{
				low = mid + 1;
			}
			else
			{
				high = mid - 1;
			}
		}
		return null;
	}

	/// <summary>
	/// Searches pair indices 0..Count/2-1 and reads keys at even positions. On a miss, index is the
	/// even slot where the key belongs. For example, [a,va,c,vc] searched for b ends with low=1,
	/// giving index 2.
	/// </summary>
	private static bool BinarySearch(PdfArray entries, T0 key, out int index)
	{
		IComparer<T0> comparer = bxr<T0>.actr;
		int comparison;
		int low = 0;
		int high = entries.Count / 2 - 1;
		while (low <= high)
		{
			int mid = low + (high - low >> 1);
			index = mid * 2;
			comparison = comparer.Compare((T0)(object)entries[index], key);
			if (comparison == 0)
			{
				return true;
			}
			if (comparison < 0)
			{
				low = mid + 1;
			}
			else
			{
				high = mid - 1;
			}
		}
		index = low * 2;
		return false;
	}
}
/// <summary>
/// Holds a root value and a list of items; GetItems returns the live list, so callers change the
/// state by editing that list directly.
/// </summary>
internal sealed class ContainerState
{
	private gyx root;

	private readonly List<bmq> items = new List<bmq>();

	public gyx GetRoot()
	{
		return root;
	}

	public void SetRoot(gyx value)
	{
		root = value;
	}

	public List<bmq> GetItems()
	{
		return items;
	}
}
