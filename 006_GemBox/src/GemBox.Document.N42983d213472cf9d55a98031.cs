/*
 * Decodes rows of raw pixel bytes into an ImageBuffer<T> region, keeps a tree of part containers,
 * holds a record of gradient fill and stroke values with value equality, and keeps a drawing
 * element collection with a settable container. Every reader fills rows y to y+height-1 and
 * columns x to x+width-1, reading the byte span from the start with a running offset.
 * CompositePartContainer sets parent links on insert and remove, and passes ChildrenChanged events
 * up the tree. Its public mutators refuse changes once HasTerminalAncestor() is true, while the
 * Internal variants skip that check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Document;
using GemBox.Document.Drawing;

/// <summary>
/// Each pixel takes 16 bytes, four 32-bit floats in red, green, blue, alpha order, so bytes must
/// hold at least width*height*16 bytes or Slice throws. For example, with width 2, the second
/// pixel's red value starts at offset 16.
/// </summary>
internal sealed class RgbaFloatReader<T> : VectorReaderBase<T> where T : unmanaged, IPixel<T>
{
	private bool isPixelBigEndian;

	public RgbaFloatReader(bool usePixelBigEndian)
	{
		this.isPixelBigEndian = usePixelBigEndian;
	}

	public override void Decode(ReadOnlySpan<byte> bytes, ImageBuffer<T> bitmap, int x, int y, int width, int height)
	{
		T pixel = default(T);
		pixel.__n76542da1a12fabc19f4c7cf7(MathUtil.auoi());
		int b = 0;
		// One scratch array is reused for every component, because BitConverter.ToSingle reads
		// from an array.
		byte[] rgb = new byte[4];

		for (int row = y; row < y + height; row++)
		{
			Span<T> span = bitmap.bsjx(row).Slice(x, width);

			if (this.isPixelBigEndian)
			{
				for (int col = 0; col < span.Length; col++)
				{
					var encodedRgba = bytes.Slice(b, 4);
					encodedRgba.CopyTo(rgb);
					// The 4 bytes are reversed before conversion, so the stored big-endian order
					// is the reverse of the order BitConverter reads.
					Array.Reverse(rgb);
					float r = BitConverter.ToSingle(rgb, 0);
					b += 4;

					encodedRgba = bytes.Slice(b, 4);
					encodedRgba.CopyTo(rgb);
					Array.Reverse(rgb);
					float g = BitConverter.ToSingle(rgb, 0);
					b += 4;

					encodedRgba = bytes.Slice(b, 4);
					encodedRgba.CopyTo(rgb);
					Array.Reverse(rgb);
					float ab = BitConverter.ToSingle(rgb, 0);
					b += 4;

					encodedRgba = bytes.Slice(b, 4);
					encodedRgba.CopyTo(rgb);
					Array.Reverse(rgb);
					float a = BitConverter.ToSingle(rgb, 0);
					b += 4;

					pixel.__n76542da1a12fabc19f4c7cf7(new Vector4(r, g, ab, a));
					// T is an unmanaged value type, so this stores a copy and the same pixel
					// variable can be reused for the next column.
					span[col] = pixel;
				}
			}
			else
			{
				for (int col = 0; col < span.Length; col++)
				{
					var encodedRgba = bytes.Slice(b, 4);
					encodedRgba.CopyTo(rgb);
					float r = BitConverter.ToSingle(rgb, 0);
					b += 4;

					encodedRgba = bytes.Slice(b, 4);
					encodedRgba.CopyTo(rgb);
					float g = BitConverter.ToSingle(rgb, 0);
					b += 4;

					encodedRgba = bytes.Slice(b, 4);
					encodedRgba.CopyTo(rgb);
					float ab = BitConverter.ToSingle(rgb, 0);
					b += 4;

					encodedRgba = bytes.Slice(b, 4);
					encodedRgba.CopyTo(rgb);
					float a = BitConverter.ToSingle(rgb, 0);
					b += 4;

					pixel.__n76542da1a12fabc19f4c7cf7(new Vector4(r, g, ab, a));
					span[col] = pixel;
				}
			}
		}
	}
}

internal sealed class PixelConvertingReader<T> : VectorReaderBase<T> where T : unmanaged, IPixel<T>
{
	private ExecutionSettings settings;

	public PixelConvertingReader(ExecutionSettings settings)
	{
		this.settings = settings;
	}

	/// <summary>
	/// Takes one byte per pixel and hands each row's slice and span to the shared converter. Row n
	/// therefore starts at byte n*width.
	/// </summary>
	public override void Decode(ReadOnlySpan<byte> bytes, ImageBuffer<T> bitmap, int x, int y, int width, int height)
	{
		int b = 0;

		for (int row = y; row < y + height; row++)
		{
			Span<T> span = bitmap.bsjx(row).Slice(x, width);
			int length = span.Length;
			Encoder2<T>.cyuq.boxb(this.settings, bytes.Slice(b, length), span, span.Length);
			b += length;
		}
	}
}

internal sealed class CompositePartContainer : PartContainer, IList<PartContainer>
{
	private List<PartContainer> children;
	private byte[] rawData;
	private byte[] rawHeader;

	internal CompositePartContainer(IList<AddressHeader> units) : base(units)
	{
		this.children = new List<PartContainer>();
	}

	internal CompositePartContainer(IList<AddressHeader> units, IEnumerable<PartContainer> items) : base(units)
	{
		this.children = new List<PartContainer>();

		// Items that are null fail here; null entries fail in the loop with ArgumentException.
		// These internal constructors add items without SetParent.
		ArgumentValidator.NotNull(items, ResourceStrings.GetString(-1865332260));

		foreach (var item in items)
		{
			if (item == null)
				throw new ArgumentException(ResourceStrings.GetString(-1865057633), ResourceStrings.GetString(-1865057568));

			this.children.Add(item);

			// An item that reports IsReadOnly() is cast to CompositePartContainer, whose override
			// returns true, so nested change events reach this container's listeners.
			if (item.IsReadOnly())
				((CompositePartContainer) item).ChildrenChanged += this.OnChildChanged;
		}
	}

	public CompositePartContainer(string name)
	{
		this.children = new List<PartContainer>();
		this.SetContentFormat(new NameKey(ResourceStrings.GetString(-1865052196), name));
		// SetName writes through the same cifw call, and GetName reads it back with cifv.
		this.GetContentTypePart().cifw(PasswordGenerator.GeneratePassword());
	}

	public CompositePartContainer(string name, IEnumerable<PartContainer> items) : this(name)
	{
		ArgumentValidator.NotNull(items, ResourceStrings.GetString(-1865332260));

		foreach (var item in items)
		{
			if (item == null)
				throw new ArgumentException(ResourceStrings.GetString(-1865057633), ResourceStrings.GetString(-1865057579));

			this.children.Add(item);

			if (item.IsReadOnly())
				((CompositePartContainer) item).ChildrenChanged += this.OnChildChanged;
		}
	}

	internal event CollectionChangeEventHandler ChildrenChanged;

	bool ICollection<PartContainer>.IsReadOnly => false;

	[SpecialName]
	internal override bool __nabf0e77e9b9997654594fbd1()
	{
		if (this.GetContentFormat() == FileFormatRegistry.ExtensionFormat15)
			return true;

		return this.Any(q => q.IsComposite());
	}

	[SpecialName]
	internal override bool IsDefault() => false;

	[SpecialName]
	internal override bool IsComposite() => false;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte[] RawData
	{
		get => this.rawData;
		set => this.rawData = value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte[] RawHeader
	{
		get => this.rawHeader;
		set => this.rawHeader = value;
	}

	[SpecialName]
	public override bool IsReadOnly() => true;

	public int Count => this.children.Count;

	public string GetName() => this.GetContentTypePart().cifv();

	public void SetName(string value)
	{
		if (string.IsNullOrEmpty(value))
			throw new ArgumentException(ResourceStrings.GetString(-1865057574), ResourceStrings.GetString(-1865058014));
		this.GetContentTypePart().cifw(value);
	}

	public PartContainer this[int index]
	{
		get => this.children[index];
		set
		{
			// Detaches the old child and parents the new one. Then it raises Remove before Add, so
			// the handlers on the old composite are dropped and those on the new one are attached.
			// There is no duplicate check, unlike InsertInternal.
			ArgumentValidator.NotNull(value, ResourceStrings.GetString(-1865273197));
			var oldItem = this.children[index];
			this.children[index].SetParent(null);
			value.SetParent(this);
			this.children[index] = value;
			this.NotifyChanged(CollectionChangeAction.Remove, oldItem);
			this.NotifyChanged(CollectionChangeAction.Add, value);
		}
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.children.GetEnumerator();

	IEnumerator<PartContainer> IEnumerable<PartContainer>.GetEnumerator() => this.children.GetEnumerator();

	/// <summary>
	/// Forwards with the original sender, so a listener at the root sees which nested container
	/// changed at any depth.
	/// </summary>
	private void OnChildChanged(object sender, CollectionChangeEventArgs e)
	{
		if (this.ChildrenChanged != null)
			this.ChildrenChanged(sender, e);
	}

	/// <summary>
	/// Subscriptions change only for composite items. The event is then raised with this container
	/// as sender.
	/// </summary>
	private void NotifyChanged(CollectionChangeAction action, PartContainer item)
	{
		if (item.IsReadOnly())
		{
			var collection = ((CompositePartContainer) item);

			switch (action)
			{
				case CollectionChangeAction.Add:
					collection.ChildrenChanged += this.OnChildChanged;
					break;
				case CollectionChangeAction.Remove:
					// 'Remove' is also called when 'Clear' is called. 
					collection.ChildrenChanged -= this.OnChildChanged;
					break;
			}
		}

		if (this.ChildrenChanged != null)
			this.ChildrenChanged(this, new CollectionChangeEventArgs(action, item));
	}

	internal void InsertInternal(int index, PartContainer item)
	{
		// Null throws ArgumentNullException and a duplicate, found with Contains, throws
		// ArgumentException. The parent is set before the item enters the list.
		if (item == null)
			throw new ArgumentNullException(ResourceStrings.GetString(-1865058025));

		if (this.children.Contains(item))
			throw new ArgumentException(ResourceStrings.GetString(-1865058020));

		item.SetParent(this);
		this.children.Insert(index, item);
		this.NotifyChanged(CollectionChangeAction.Add, item);
	}

	/// <summary>
	/// Appends by inserting at Count, so it has the same null and duplicate rules.
	/// </summary>
	internal void AddInternal(PartContainer item) => this.InsertInternal(this.Count, item);

	public override PartContainer Clone()
	{
		// Copies the parts list via aywe(), the content bytes and the loaded flag, then
		// deep-clones each child. RawData and RawHeader are not copied. Children go straight into
		// the list, so no change events fire and no parents are set.
		CompositePartContainer n = new CompositePartContainer(this.Parts.aywe());
		n.SetContentBytes(this.GetContentBytes());
		n.SetLoaded(this.IsLoaded());

		foreach (var item in this.children)
			n.children.Add(item.Clone());

		return n;
	}

	public override PartContainer Find2(Func<PartContainer, bool> matchFunc)
	{
		// Searches depth-first in pre-order, checking this node before its children and calling
		// Find on each child. The first match is returned, or null when nothing matches.
		if (matchFunc(this))
			return this;

		foreach (var item in this.children)
		{
			var result = item.Find(matchFunc);

			if (result != null)
				return result;
		}

		return null;
	}

	public int IndexOf(PartContainer item) => this.children.IndexOf(item);

	public bool Contains(PartContainer item) => this.children.Contains(item);

	public void Add(PartContainer item)
	{
		if (this.HasTerminalAncestor())
			throw new InvalidOperationException(ResourceStrings.GetString(-1865057948));

		this.AddInternal(item);
	}

	public void Insert(int index, PartContainer item)
	{
		if (this.HasTerminalAncestor())
			throw new InvalidOperationException(ResourceStrings.GetString(-1865057948));

		this.InsertInternal(index, item);
	}

	public bool Remove(PartContainer item)
	{
		// Null returns false before the ancestor check, so removing null never throws.
		if (item == null)
			return false;

		if (this.HasTerminalAncestor())
			throw new InvalidOperationException(ResourceStrings.GetString(-1865057948));

		if (this.children.Remove(item))
		{
			item.SetParent(null);
			this.NotifyChanged(CollectionChangeAction.Remove, item);
			return true;
		}

		return false;
	}

	public void RemoveAt(int index)
	{
		if (this.HasTerminalAncestor())
			throw new InvalidOperationException(ResourceStrings.GetString(-1865057948));

		var item = this.children[index];
		this.children[index].SetParent(null);
		this.children.RemoveAt(index);
		this.NotifyChanged(CollectionChangeAction.Remove, item);
	}

	public void Clear()
	{
		if (this.HasTerminalAncestor())
			throw new InvalidOperationException(ResourceStrings.GetString(-1865057948));

		// Each item is detached and announced while it is still in the list, and the list is
		// emptied afterwards.
		foreach (var item in this.children)
		{
			item.SetParent(null);
			this.NotifyChanged(CollectionChangeAction.Remove, item);
		}

		this.children.Clear();
	}

	public void CopyTo(PartContainer[] array, int arrayIndex) => this.children.CopyTo(array, arrayIndex);

	internal override PartContainer __ncec2c9fdd7f1e8f935ccc74a()
	{
		// Builds a copy that keeps only parts for which IsVersionPart() is true, each cloned, and
		// applies the same method to every child.
		CompositePartContainer n = new CompositePartContainer(this.Parts.Where(q => q.IsVersionPart()).Select(q => q.Clone()).ToList());

		foreach (var item in this.children)
			n.children.Add(item.__ncec2c9fdd7f1e8f935ccc74a());

		return n;
	}
}

internal sealed class EmfGradientRecord : EmfRecord
{
	private BoundingBox3 fill;
	private GraphicsMode stroke;
	private float thickness;
	private float miterLimit;
	private uint order;
	private IReadOnlyList<GradientStop> stops;

	private EmfGradientRecord(EmfRecordType recordType, uint size, BoundingBox3 fill, GraphicsMode stroke, float thickness, float miterLimit, uint order, IReadOnlyList<GradientStop> stops) : base(recordType, size)
	{
		this.fill = fill;
		this.stroke = stroke;
		this.thickness = thickness;
		this.miterLimit = miterLimit;
		this.order = order;
		this.stops = stops;
	}

	protected EmfGradientRecord(EmfGradientRecord original) : base(original)
	{
		fill = original.fill;
		stroke = original.stroke;
		thickness = original.thickness;
		miterLimit = original.miterLimit;
		order = original.order;
		stops = original.stops;
	}

	[SpecialName]
	protected override Type GetCloneType()
	{
		return typeof(EmfGradientRecord);
	}

	public BoundingBox3 GetFill() => fill;

	public GraphicsMode GetStroke() => stroke;

	public float GetThickness() => thickness;

	public float GetMiterLimit() => miterLimit;

	public uint GetOrder() => order;

	public IReadOnlyList<GradientStop> GetStops() => stops;

	public override string ToString()
	{
		var sb = new StringBuilder(ResourceStrings.GetString(-1865245517));
		sb.Append(ResourceStrings.GetString(-1865244562));

		// The override always returns true, so a space always comes before the closing brace.
		if (this.__n50beac722ec7c316f738c403(sb))
			sb.Append(' ');

		sb.Append('}');

		return sb.ToString();
	}

	protected override bool __n50beac722ec7c316f738c403(StringBuilder sb)
	{
		// A separator is added only when the base class wrote fields, so the text never starts
		// with one.
		if (base.__n50beac722ec7c316f738c403(sb))
			sb.Append(ResourceStrings.GetString(-1865244128));

		sb.Append(ResourceStrings.GetString(-1865242704));
		sb.Append(GetFill().ToString());

		sb.Append(ResourceStrings.GetString(-1865246470));
		sb.Append(GetStroke().ToString());

		sb.Append(ResourceStrings.GetString(-1865246511));
		sb.Append(GetThickness().ToString());

		sb.Append(ResourceStrings.GetString(-1865246514));
		sb.Append(GetMiterLimit().ToString());

		sb.Append(ResourceStrings.GetString(-1865245523));
		sb.Append(GetOrder().ToString());

		sb.Append(ResourceStrings.GetString(-1865245543));
		// Cast to object, so the list's own ToString is appended rather than its elements.
		sb.Append((object) GetStops());

		return true;
	}

	public static bool operator !=(EmfGradientRecord left, EmfGradientRecord right) => !(left == right);

	/// <summary>
	/// Reference equality short-circuits, and a null left side equals only null.
	/// </summary>
	public static bool operator ==(EmfGradientRecord left, EmfGradientRecord right) => ReferenceEquals(left, right) ||
		(!(left is null) && left.Equals(right));

	/// <summary>
	/// Hashes the same fields in the same order as Equals, so equal records give equal hashes.
	/// </summary>
	public override int GetHashCode() =>
		(((((base.GetHashCode() * -1521134295 + EqualityComparer<BoundingBox3>.Default.GetHashCode(fill)) * -1521134295 + EqualityComparer<GraphicsMode>.Default.GetHashCode(stroke)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(thickness)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(miterLimit)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(order)) * -1521134295 + EqualityComparer<IReadOnlyList<GradientStop>>.Default.GetHashCode(stops);

	public override bool Equals(object obj) => this.Equals(obj as EmfGradientRecord);

	/// <summary>
	/// Goes through Equals(object), which casts to EmfGradientRecord. A record of another type
	/// gives null and compares unequal.
	/// </summary>
	public sealed override bool Equals(EmfRecord other) => ((object) this).Equals(other);

	/// <summary>
	/// Stops are compared with the list objects' own Equals, not element by element.
	/// </summary>
	public bool Equals(EmfGradientRecord other) => ReferenceEquals(this, other) ||
		(base.Equals((EmfRecord) other) &&
		EqualityComparer<BoundingBox3>.Default.Equals(fill, other.fill) &&
		EqualityComparer<GraphicsMode>.Default.Equals(stroke, other.stroke) &&
		EqualityComparer<float>.Default.Equals(thickness, other.thickness) &&
		EqualityComparer<float>.Default.Equals(miterLimit, other.miterLimit) &&
		EqualityComparer<uint>.Default.Equals(order, other.order) &&
		EqualityComparer<IReadOnlyList<GradientStop>>.Default.Equals(stops, other.stops));

	public override EmfRecord Clone() => new EmfGradientRecord(this);
}

internal sealed class DrawingElementCollection : ElementCollection<DrawingElement>
{
	private PageMargins2 container;

	/// <summary>
	/// The base receives null as its second argument. The container starts null until SetContainer
	/// is called.
	/// </summary>
	internal DrawingElementCollection(Element owner) : base(owner, null)
	{
	}

	internal PageMargins2 GetContainer()
	{
		return this.container;
	}

	internal void SetContainer(PageMargins2 v)
	{
		this.container = v;
	}
}

/// <summary>
/// Packs two pixels per byte, high nibble first. Each row starts on a fresh byte and uses
/// (width+1)/2 bytes.
/// </summary>
internal sealed class Gray4Reader<T> : VectorReaderBase<T> where T : unmanaged, IPixel<T>
{
	public Gray4Reader()
	{
	}

	public override void Decode(ReadOnlySpan<byte> bytes, ImageBuffer<T> bitmap, int x, int y, int width, int height)
	{
		int rowSize, cell, byteIndex;
		T entry = default(T);
		rowSize = width;
		byteIndex = 0;
		bool odd = (rowSize & 1) == 1;
		// One source value and one pixel are reused for every cell, and each store into the bitmap
		// takes a copy.
		NormalizedVector4SourceF c = default(NormalizedVector4SourceF);

		for (int row = y; row < y + height; row++)
		{
			cell = x;

			// Handles pairs while at least two cells remain. For width 5 at x 0, the loop fills
			// cells 0 to 3 from two bytes, and the odd branch fills cell 4. Width 0 reads nothing.
			while (cell < x + rowSize - 1)
			{
				byte b = bytes[byteIndex++];

				// Multiplying by 17 spreads 0 to 15 over 0 to 255. For example, 15 gives 255 and 8
				// gives 136.
				byte u = (byte) (((b & 0xF0) >> 4) * 17);
				c.__n19283cd474b47d28d03c564b(u);
				entry.__n8a0207f0fa60bca105fd5197(c);
				bitmap[cell++, row] = entry;

				byte l = (byte) ((b & 0x0F) * 17);
				c.__n19283cd474b47d28d03c564b(l);
				entry.__n8a0207f0fa60bca105fd5197(c);
				bitmap[cell++, row] = entry;
			}

			if (odd)
			{
				// The last pixel of an odd-width row comes from the high nibble of one more byte.
				// Its low nibble is skipped, so the next row starts on a new byte.
				byte b = bytes[byteIndex++];
				byte u = (byte) (((b & 0xF0) >> 4) * 17);
				c.__n19283cd474b47d28d03c564b(u);
				entry.__n8a0207f0fa60bca105fd5197(c);
				bitmap[x + rowSize - 1, row] = entry;
			}
		}
	}
}
